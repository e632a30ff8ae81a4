/*
 * Wraps a KML generation run. The settings constructor copies each option into a SETUP_ property
 * and writes it to the static log. Start later builds a KmlGenerator from those properties on a
 * thread-pool task and runs it with the caller's cancellation token. Generator events are relayed
 * through progress. That event is also raised with ERROR when the run throws or when both the DR
 * and barometer slope options are on, and with ABORTED when cancellation was requested.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;





namespace drarovel
{
    public class kml
    {
        /// <summary>
        /// Shared by every instance; its collected information is passed to Tools.Vortex.Collect.
        /// </summary>
        private static Tools.ErrorIO log = new Tools.ErrorIO((int)Tools.ApplicationSystem.GroupID.KML, (int)Tools.ApplicationSystem.ID.API, new Action<Tools.ApplicationSystem.Information>(Tools.Vortex.Collect));
        public delegate void Progress(KML.KmlGenerator.KmlEvent kmlevent);
        /// <summary>
        /// generator_progress and the slope-conflict branch invoke this directly, so a handler must
        /// be attached before Start. The catch and abort paths use a null-conditional call.
        /// </summary>
        public event Progress progress;


        /// <summary>
        /// Null until AccessTheWebAsync creates it; each Start replaces it with a fresh generator.
        /// </summary>
        private KML.KmlGenerator generator { get; set; }

        public List<String> NMEA_FILES { get; private set; }
        public Boolean SETUP_KML_USEFILENAME { get; set; }
        public Boolean SETUP_KML_SPLITKML { get; set; }
        public String SETUP_KML_NICKNAME { get; set; }

        public Boolean SETUP_KML_SLOPE_GNSS { get; set; }
        public Boolean SETUP_KML_SLOPE_DR { get; set; }
        public Boolean SETUP_KML_SLOPE_BAROMETER { get; set; }
        public int SETUP_KML_SLOPE_TRIGGER { get; set; }
        public Boolean SETUP_KML_NOFIX_PRINTOUT { get; set; }

        public Boolean SETUP_MSG_FILTER { get; set; }
        public List<Nmea.Messages.ESentenceID> SETUP_MSG_FILTER_MSGID { get; set; }
        public Boolean SETUP_KMZ { get; set; }

        /// <summary>
        /// Reads the current generator's list. Before Start has created a generator, the field is
        /// null and this getter throws a NullReferenceException.
        /// </summary>
        public List<string> LProducedFiles
        {
            get
            {
                return generator.LProducedFiles;
            }
        }



        /// <summary>
        /// Only constructs a KMLGeneratorInLine from the feeding list and file name and keeps no
        /// reference to it. None of this object's settings are assigned, so NMEA_FILES stays null.
        /// </summary>
        public kml(String FileName, List<KML.KMLGeneratorInLine.GNSS_Feeding> LFeeding)
        {
            new KML.KMLGeneratorInLine(LFeeding, FileName);
        }

        /// <summary>
        /// Defaults: file names are used, output is split, the nickname is empty, no slope
        /// channels, slope trigger 1, no filtering and no KMZ. A null MsgID is stored as null and
        /// nothing is logged for it.
        /// </summary>
        public kml(List<String> nmea_files, Boolean usefilename = true, Boolean splitkml = true, String nickname = "", Boolean NoFixPrintOut = false, Boolean slopeGNSS = false, Boolean slopeDR = false, Boolean slopebarometer = false, Int32 slopetrigger = 1, Boolean filter = false, List<Nmea.Messages.ESentenceID> MsgID = null, Boolean kmz = false)
        {
            // Any exception while storing or logging is logged and swallowed, which can leave
            // later settings unset. For example, a null nmea_files throws at the foreach, so
            // SETUP_KML_SLOPE_TRIGGER stays 0 instead of taking the parameter.
            try
            {
                //File
                SETUP_KML_USEFILENAME = usefilename;


                log.SetInfo("USEFILENAME: {0}", usefilename.ToString());
                //KML
                SETUP_KML_SPLITKML = splitkml;
                log.SetInfo("SPLIT KML: {0}", splitkml.ToString());
                SETUP_KML_NICKNAME = nickname;
                log.SetInfo("NICK NAME: {0}",nickname);


                NMEA_FILES = nmea_files;

                foreach (var file in NMEA_FILES)
                    log.SetInfo("nmea file : {0}",file);


                SETUP_KML_SLOPE_GNSS = slopeGNSS;
                log.SetInfo("SLOPE GNSS: {0}", slopeGNSS.ToString());
                SETUP_KML_SLOPE_DR = slopeDR;
                log.SetInfo("SLOPE DR: {0}", slopeDR.ToString());
                SETUP_KML_SLOPE_BAROMETER = slopebarometer;
                log.SetInfo("SLOPE BAROMETER: {0}", slopebarometer.ToString());
                SETUP_KML_SLOPE_TRIGGER = slopetrigger;
                log.SetInfo("SLOPE TRIGGER: {0}", slopetrigger);

                //Removed fix positions.
                SETUP_KML_NOFIX_PRINTOUT = NoFixPrintOut;
                log.SetInfo("no fix print out: {0}", NoFixPrintOut.ToString());
                //message filtering is set.
                SETUP_MSG_FILTER = filter;
                log.SetInfo("Filter activated : {0}", filter.ToString());
                SETUP_MSG_FILTER_MSGID = MsgID;
                if (MsgID != null)
                    foreach (var id in MsgID)
                        log.SetInfo("msg id : {0}", id.ToString());

                SETUP_KMZ = kmz;




            }
            catch (Exception ex)
            {
                log.SetError(ex);

            }





        }
        /// <summary>
        /// Relays generator events to this object's subscribers, on whatever thread the generator
        /// raises them.
        /// </summary>
        void generator_progress(KML.KmlGenerator.KmlEvent kmlevent)
        {
            progress(kmlevent);
        }

        /// <summary>
        /// Being async void, the caller cannot await the run or observe its completion. Control
        /// returns to the caller at the first await, and the run can only be followed through
        /// progress events.
        /// </summary>
        public async void Start(System.Threading.CancellationToken cancelationtoken)
        {

            await AccessTheWebAsync(cancelationtoken);

        }
        /// <summary>
        /// Exceptions thrown inside the task surface at the await and are turned into an ERROR
        /// event.
        /// </summary>
        async Task AccessTheWebAsync(System.Threading.CancellationToken canceltoken)
        {
            try
            {


                await Task.Run(() =>
                {

                    // The generator is created inside the task, so LProducedFiles becomes usable
                    // only after this line has run.
                    this.generator = new KML.KmlGenerator();
                    this.generator.progress += generator_progress;
                    this.generator.InputFile = NMEA_FILES;
                    // The nickname serves as both the output file name and the KML root folder
                    // name.
                    this.generator.OutputFile = SETUP_KML_NICKNAME;
                    this.generator.KmlRootFolderName = SETUP_KML_NICKNAME;
                    this.generator.SplitKML = SETUP_KML_SPLITKML;

                    this.generator.UseFileName = SETUP_KML_USEFILENAME;
                    // The DR slope option maps to the generator's SlopeAHRS setting.
                    this.generator.SlopeAHRS = SETUP_KML_SLOPE_DR;
                    this.generator.SlopeBarometer = SETUP_KML_SLOPE_BAROMETER;
                    this.generator.SlopeGNSS = SETUP_KML_SLOPE_GNSS;
                    this.generator.SlopeTrigger = SETUP_KML_SLOPE_TRIGGER;
                    this.generator.NoFixPrintOut = SETUP_KML_NOFIX_PRINTOUT;
                    this.generator.LMsgIdFiltering = SETUP_MSG_FILTER_MSGID;
                    this.generator.KMZ = SETUP_KMZ;


                    // Reads the generator's underscore-prefixed members after the properties above
                    // are set. When both AHRS and barometer slopes are on, an ERROR event is
                    // raised but the run still starts.
                    if (this.generator._SlopeAHRS && this.generator._SlopeBarometer)
                    {
                        progress(new KML.KmlGenerator.KmlEvent() { type = KML.KmlGenerator.KmlGeneratorDashBoard.ERROR });
                    }
                    this.generator.Start(canceltoken);
                });
            }
            catch (Exception)
            {
                // The null-conditional call keeps a failure with no subscribers from throwing
                // again.
                progress?.Invoke(new KML.KmlGenerator.KmlEvent() { type = KML.KmlGenerator.KmlGeneratorDashBoard.ERROR });
            }
            // Checked after the task finishes or fails, so a cancelled run that also threw reports
            // ERROR and then ABORTED.
            if (canceltoken.IsCancellationRequested)
            {
                progress?.Invoke(new KML.KmlGenerator.KmlEvent() { type = KML.KmlGenerator.KmlGeneratorDashBoard.ABORTED });

            }

        }
    }




}
