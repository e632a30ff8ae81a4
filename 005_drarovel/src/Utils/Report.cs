/*
 * Turns decoded NMEA sequences into report data for charts and diagnostics. UtilSpeed is fed one
 * sequence at a time in id order. It keeps GNSS, dead-reckoning and odometer speed series, plus
 * accelerations derived from consecutive speeds, and renders them as CSV rows and a legend string.
 * UtilsSatReport takes one sequence in its constructor and merges GSV, PSTMTS, GSA and the
 * residual sentences into per-satellite and per-constellation counts and CN0 averages.
 * UtilsSatDiagnosisReport reads a finished UtilsSatReport's overview to add per-sequence
 * tracked-satellite counts and tracked CN0 averages to two series.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Resources;

using SharpKml;
using SharpKml.Dom;
using SharpKml.Base;

using Tools.GNSS;

using drarovel.Utils;

using drarovel.Nmea;
using drarovel.Nmea.Messages;
using drarovel.Nmea.Messages.GNSS;
using drarovel.Nmea.Messages.ST;

using drarovel.Gnss;


namespace drarovel.Utils
{
    /// <summary>
    /// Accumulates per-sequence speed and acceleration series from GNSS, DR and odometer sentences,
    /// then pairs them for residual building and chart output. Add must be called with increasing
    /// ids so the time delta to the previous sequence is meaningful.
    /// </summary>
    internal class UtilSpeed
    {
        /// <summary>
        /// Timestamp of the previous valid sequence, used as the start of the acceleration time
        /// interval. The default value (year 1) acts as a "no usable previous time" marker.
        /// </summary>
        private DateTime PreviousDT = new DateTime();

        public UtilsCoupleSeqDouble Speed { get; set; }
        public UtilsCoupleSeqDouble Acceleration { get; set; }
        /// <summary>
        /// Pairs the GNSS series with the DR series so BuildResiduals can compare them. The
        /// instances are shared with the individual properties, so values added through Speed or
        /// DRSpeed also appear here.
        /// </summary>
        public UtilsCoupleUSCD Speeds { get; set; }
        public UtilsCoupleUSCD SpeedsOdo { get; set; }

        public UtilsCoupleUSCD Accelerations { get; set; }

        public UtilsCoupleSeqDouble DRSpeed { get; set; }
        public UtilsCoupleSeqDouble DRSpeedOdo { get; set; }
        public UtilsCoupleSeqDouble DRAcceleration { get; set; }


        /// <summary>
        /// True when any of the three speed series has data. Acceleration series are not
        /// considered.
        /// </summary>
        public bool IsOneSpeed
        {
            get { return (Speed.Is || DRSpeed.Is || DRSpeedOdo.Is); }
        }
        /// <summary>
        /// Speed is reused as the reference in both Speeds and SpeedsOdo, so GNSS speed is compared
        /// against DR state speed and against odometer speed alike.
        /// </summary>
        public UtilSpeed()
        {
            Speed = new UtilsCoupleSeqDouble("Speed", "GNSS", "m/s");
            DRSpeed = new UtilsCoupleSeqDouble("Speed", "DR", "m/s");
            DRSpeedOdo = new UtilsCoupleSeqDouble("Speed", "Odo", "m/s");

            Acceleration = new UtilsCoupleSeqDouble("Acceleration", "GNSS", "m/s-2");
            DRAcceleration = new UtilsCoupleSeqDouble("Acceleration", "DR", "m/s-2");


            Speeds = new UtilsCoupleUSCD(Speed,DRSpeed, "Speed");
            SpeedsOdo = new UtilsCoupleUSCD(Speed, DRSpeedOdo, "Odometer speed vs GNSS speed");
            Accelerations = new UtilsCoupleUSCD(Acceleration, DRAcceleration, "Acceleration");
            

        }

        /// <summary>
        /// Reads speeds out of one sequence and appends them under id. DR speed comes from
        /// PSTMDRSTATE and odometer speed from PSTMDRSTATE plus PSTMDRSTEP. GNSS speed is read only
        /// with a GPS, DGPS or PPS fix, preferring PSTMDRGPS over VTG. Any exception while reading
        /// one source is swallowed, so that series just gets no value for this id.
        /// </summary>
        public void Add(Sequence seq, int id)
        {

            // This local shadows the Speed property; the property is reached through this.Speed
            // below.
            double Speed;

            // NaN means no acceleration is computed for this sequence.
            double AccelerationDivider = Double.NaN;

            // At id 1 PreviousDT is still reset, so at id 2 the interval is measured from year 1,
            // is far above 1.5 s and yields no acceleration. Accelerations start once two
            // consecutive valid times are seen.
            if (seq.IsDateTimeValid && (id > 1))
            {
                AccelerationDivider = (seq.GetDateTime() - PreviousDT).TotalSeconds;
                PreviousDT = seq.GetDateTime();
            }
            else
            {
                // A sequence without a valid time, or an early id, resets the reference so the
                // next interval is not bridged across the gap.
                PreviousDT = new DateTime();
            }
            

            if (seq.ContainsMessageID(ESentenceID.PSTMDRSTATE))
            {
                // Dead Reckoning Speed
                try
                {
                    // If the lookup or cast throws, neither DRSpeed nor DRAcceleration is updated
                    // for this id.
                    Speed = seq.Get(ESentenceID.PSTMDRSTATE).As<PSTMDRSTATE>().Speed;

                    DRSpeed.Add(id, Speed);

                    // Acceleration is added only for intervals under 1.5 s. Example: a Delta of
                    // 0.5 m/s over 1.0 s gives 0.5 m/s-2; a 2 s interval is skipped.
                    if ((id > 0) && (!Double.IsNaN(AccelerationDivider)) && (AccelerationDivider < 1.5) && (!Double.IsNaN(DRSpeed.Delta(id))))
                    {
                        DRAcceleration.Add(id, DRSpeed.Delta(id) / AccelerationDivider);
                    }
                }
                catch (Exception)
                { }
                // Odometer speed
                if (seq.ContainsMessageID(ESentenceID.PSTMDRSTEP))
                {
                    try
                    {
                        // The name TimeDelta holds OdoScale here; the product with the odometer
                        // count is stored as the speed.
                        double TimeDelta = seq.Get(ESentenceID.PSTMDRSTATE).As<PSTMDRSTATE>().OdoScale;
                        double OdoCount = seq.Get(ESentenceID.PSTMDRSTEP).As<PSTMDRSTEP>().DeltaOdoCount;


                        // Example: OdoScale 0.02 with DeltaOdoCount 50 stores 1.0 m/s.
                        DRSpeedOdo.Add(id, TimeDelta * OdoCount);
                    }
                    catch (Exception)
                    { }
                }
               
            }
            // Only these fix qualities feed GNSS speed, so epochs without a fix leave gaps in the
            // GNSS series instead of zeros.
            if ((seq.FixQuality == EFixQuality.DGPS) ||
                (seq.FixQuality == EFixQuality.GPS) ||
                (seq.FixQuality == EFixQuality.PPS))
            {

                // When both PSTMDRGPS and VTG are present, only PSTMDRGPS is used.
                if (seq.ContainsMessageID(ESentenceID.PSTMDRGPS))
                {
                    try
                    {
                        Speed = seq.Get(ESentenceID.PSTMDRGPS).As<PSTMDRGPS>().Speed;

                        this.Speed.Add(id, Speed);

                        if ((id > 0) && (!Double.IsNaN(AccelerationDivider)) && (AccelerationDivider < 1.5) && (!Double.IsNaN(this.Speed.Delta(id))))
                        {
                            Acceleration.Add(id, this.Speed.Delta(id) / AccelerationDivider);
                        }
                    }
                    catch (Exception)
                    { }
                }
                else if  (seq.ContainsMessageID(ESentenceID.VTG))
                {
                    try
                    {
                        // VTG speed over ground, taken in m/s, with the same 1.5 s acceleration
                        // rule as above.
                        Speed = seq.Get(ESentenceID.VTG).As<VTG>().SoGMPS;
                        this.Speed.Add(id, Speed);
                        if ((id > 0) && (!Double.IsNaN(AccelerationDivider)) && (AccelerationDivider < 1.5) && (!Double.IsNaN(this.Speed.Delta(id))))
                        {
                            Acceleration.Add(id, this.Speed.Delta(id) / AccelerationDivider);
                        }
                    }
                    catch (Exception)
                    { }
                }
            }

        }


        // Report for Speed and acceleration without gyroscope
        public string ToString(int SeqId)
        {
            // Builds one CSV row: the sequence id, the GNSS cell, then the DR cell. Each cell's
            // text comes from the series' ToString for that id.
            StringBuilder sb = new StringBuilder();

            sb.Append(SeqId.ToString());

            sb.Append(",");
            sb.Append(Speed.ToString(SeqId));

            // The separator is added only when both series have data, matching the label count
            // written by ToLegend.
            if ((Speed.Is) && (DRSpeed.Is))
            {
                sb.Append(",");

            }
            sb.Append(DRSpeed.ToString(SeqId));

            

            return sb.ToString();

        }

        /// <summary>
        /// Produces a chart options literal whose labels list follows the same column order as
        /// ToString. With both series present it gives labels "Sequence ID", "GNSS", "DR".
        /// </summary>
        public string ToLegend()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("{ labels: [ \"Sequence ID\", ");

            if (Speed.Is)
            {
                sb.Append("\"GNSS\"");
            }
            if ((Speed.Is && DRSpeed.Is))
            {
                sb.Append(",");
            }
            if (DRSpeed.Is)
            {
                sb.Append("\"DR\"");
            }

            // If neither series has data, the labels array ends with a dangling comma after
            // "Sequence ID".
            sb.Append(" ] , legend: 'always', title: 'Speed' }");

            return sb.ToString();
        }

        /// <summary>
        /// Concatenates rows for ids 0 up to, but excluding, the larger SMax of the two series. If
        /// both SMax values are 0 the result is empty.
        /// </summary>
        public string ToCSV()
        {
            StringBuilder sb = new StringBuilder();

            for (int i = 0x00; i !=Math.Max(DRSpeed.SMax,Speed.SMax)  ; i++)
            {
                sb.Append(ToString(i));
                // Appends a backslash and an n as two characters, not a newline, so the text can
                // sit inside a quoted script string.
                sb.Append("\\n");
            }


            return sb.ToString();
        }


        /// <summary>
        /// Delegates to each pair. It is meant to run after every sequence has been added so
        /// residuals cover the full series.
        /// </summary>
        public void BuildResiduals()
        {
            Speeds.BuildResiduals();
            SpeedsOdo.BuildResiduals();
            Accelerations.BuildResiduals();
        }

        /// <summary>
        /// Same layout as ToString, but with the odometer speed as the second column.
        /// </summary>
        public string ToStringOdo(int SeqId)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(SeqId.ToString());

            sb.Append(",");
            sb.Append(Speed.ToString(SeqId));

            if ((Speed.Is) && (DRSpeedOdo.Is))
            {
                sb.Append(",");

            }
            sb.Append(DRSpeedOdo.ToString(SeqId));



            return sb.ToString();

        }

        /// <summary>
        /// The odometer column is labelled "DR" and the title stays 'Speed', matching ToLegend.
        /// </summary>
        public string ToLegendOdo()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("{ labels: [ \"Sequence ID\", ");

            if (Speed.Is)
            {
                sb.Append("\"GNSS\"");
            }
            if ((Speed.Is && DRSpeedOdo.Is))
            {
                sb.Append(",");
            }
            if (DRSpeedOdo.Is)
            {
                sb.Append("\"DR\"");
            }

            sb.Append(" ] , legend: 'always', title: 'Speed' }");

            return sb.ToString();
        }

        /// <summary>
        /// Same row loop as ToCSV over the GNSS and odometer series.
        /// </summary>
        public string ToCSVOdo()
        {
            StringBuilder sb = new StringBuilder();

            for (int i = 0x00; i != Math.Max(Speed.SMax, DRSpeedOdo.SMax); i++)
            {
                sb.Append(ToStringOdo(i));
                sb.Append("\\n");
            }


            return sb.ToString();
        }

    }

    


   

    /// <summary>
    /// Per-sequence satellite diagnostics built from finished UtilsSatReport instances: tracked
    /// count and tracked CN0 average.
    /// </summary>
    internal class UtilsSatDiagnosisReport
    {

        /// <summary>
        /// True when either diagnostic series has data.
        /// </summary>
        public bool Is 
        {
            get
            {
                return (DSatTracked.Is || DSatCN0AverageTracked.Is ) ; 
            }
        }

        /// <summary>
        /// The seq argument is not read. All values come from the report's ConstellationsOverview.
        /// </summary>
        public void Add(int SeqId, Sequence seq, UtilsSatReport USDR)
        {
            // The count is added even when it is zero, so epochs with no tracked satellite show as
            // 0.
            DSatTracked.Add(SeqId, USDR.CSO.SatTracked);

            // The CN0 average is skipped when nothing is tracked, because it would be a
            // meaningless 0 rather than a measurement.
            if (USDR.CSO.SatTracked > 0)
            {
                DSatCN0AverageTracked.Add(SeqId, USDR.CSO.CN0_AVerage_tracked);
            }

        }


        /// <summary>
        /// Both series are created inline, so they exist before the first Add.
        /// </summary>
        public UtilsCoupleSeqDouble DSatTracked = new UtilsCoupleSeqDouble("Number of tracked satellites", "count", "sat");
        public UtilsCoupleSeqDouble DSatCN0AverageTracked = new UtilsCoupleSeqDouble("CN0 average of tracked satellites", "CN0", "dB");

    }



    // Utils to analyse fix quality

    internal class UtilsSatReport
    {
        // Sattelite Information 
        public Dictionary<String, List<SatelliteInfo>> Sats { get; private set; }

        // Sattelite information concatenated by constellation (GPS,GLONASS ....)

        public SortedDictionary<string, ConstellationInfoScope> Constellation { get; private set; } 
        /// <summary>
        /// Holds only the last error message set while building. Later checks overwrite earlier
        /// ones, and it stays null when no check fails.
        /// </summary>
        public String Errors { get; private set; }


        /// <summary>
        /// Totals across all constellations. Its counts start at zero and are filled once by
        /// BuildReport from the constructor.
        /// </summary>
        public ConstellationsOverview CSO = new ConstellationsOverview();

        // Detection of GSV frame groups with lost sentences
        private List<uint> GSVGroupsWithLostMessages = new List<uint>() ;

        // Unused
        public GenericHTMLRenderer Content { get; private set; }

        // List of constellation name
        public static List<string> LCONSTELLATION_NAME { get { return SatTypeInfo.GetConstellationLabel(); } }

        

        /// <summary>
        /// Whole-report summary. Vres and Pres show "-" until a PSTMVRES or PSTMPRES RMS value
        /// replaces them.
        /// </summary>
        public class ConstellationsOverview
        {
            public ConstellationsOverview()
            {
                CN0_Average = 0;
                CN0_AVerage_tracked = 0;
                SatNb = 0;
                SatTracked = 0;
                Vres = "-";
                Pres = "-";
                
                
            }
            public int SatNb { get; set; }
            public int SatTracked { get; set; }
            public int CN0_Average { get; set; }
            public int CN0_AVerage_tracked { get; set; }
            public string Vres { get; set; }
            public string Pres { get; set; }
        }

        // Information concatenated by constellation
        public class ConstellationInfoScope 
        {
            /// <summary>
            /// Per-constellation counts and integer CN0 averages, filled in BuildReport.
            /// </summary>
            public ConstellationInfoScope()
            {
                CN0_Average = 0;
                CN0_AVerage_tracked = 0;
                SatNb = 0;
                SatTracked = 0;
               
            }
            public int SatNb { get; set; }
            public int SatTracked { get; set; }
            public int CN0_Average { get; set; }
            public int CN0_AVerage_tracked { get; set; }
        }
        /// <summary>
        /// Working list of satellites gathered while parsing one sequence.
        /// </summary>
        public class SatInfoScope
        {
            public SatInfoScope()
            {
                SatInfos = new SatelliteInfoList();
                Vres = "-";
                Pres = "-"; 
            }
            public SatelliteInfoList SatInfos { get; set; }
            public string Vres { get; set; }
            public string Pres { get; set; }
        }


        /// <summary>
        /// Starts at 4.10 and is overwritten by each GSV and GSA sentence read, so it ends as the
        /// version of the last one.
        /// </summary>
        public NMEAStandard.VERSION nmea_version = NMEAStandard.VERSION.VER_410;
        //Constructor with generic parameters
        public UtilsSatReport(Sequence Seq)
        {
            // The whole report is computed in the constructor, so every property is ready as soon
            // as the object exists.
            BuildReport(Seq);
        }

         
        // Get constellation corresponding to a id
        private string GetConstellationString( int prn)
        {
            return SatTypeInfo.SatIdToSatTypeString(prn);
        }
          
        /// <summary>
        /// Inclusive PRN range 65 to 98; PRN 64 and 99 fall outside it.
        /// </summary>
        private bool PRNIsGLONASS(int prn)
        {
            return ((65 <= prn) && (prn <= 98));
        }

        private void ReportTalkerConstellationMismatch(uint line ,ETalkerID talker, String constellation , int prn)
        {
        }



        // Functio nto build the report
        private void BuildReport( Sequence seq)
        {
            // Collects satellites from GSV, updates CN0 from PSTMTS, and marks tracked satellites
            // from GSA, attaching residuals. It then groups the result by constellation and
            // computes averages. The order matters: PSTMTS and GSA only update satellites already
            // found in GSV.
            SatInfoScope LSat = new SatInfoScope();

            // Residual lists stay empty when the matching sentence is absent, and the GSA step
            // then assigns none.
            List<double> Pres = new List<double>();
            List<double> Vres = new List<double>();

            if (seq.ContainsMessageID(ESentenceID.PSTMVRES))
            {
                PSTMVRES pstmvres = seq.Get(ESentenceID.PSTMVRES).As<PSTMVRES>();

                Vres = pstmvres.VelocityResiduals;
                // The RMS value is stored as text for display; the per-satellite residuals are
                // kept in Vres for the GSA step.
                CSO.Vres = pstmvres.RMSvel.ToString();
            }

            if (seq.ContainsMessageID(ESentenceID.PSTMPRES))
            {
                PSTMPRES pstmpres = seq.Get(ESentenceID.PSTMPRES).As<PSTMPRES>();

                Pres = pstmpres.PositionResiduals;
                CSO.Pres = pstmpres.RMSpos.ToString();
            }

            // Is a GSV frame present
            if ( seq.ContainsMessageID(ESentenceID.GSV))
            {
                IGroup grp = seq.GetMultiple(ESentenceID.GSV);

                // Parse all GSV frames
                for (int i= 0x00 ; i <grp.Count; i++)
                {
                    GSV gsv= grp[i].As<GSV>() ;

                    // Example: a GSV sentence whose group declares 3 sentences but holds only 2
                    // sets Errors.
                    nmea_version = gsv.NMEA_version;

                    // Check number of sentences received and number of sentences expected
                    // if this is different, send an error
                    if((gsv.Group.NumberOfSentences != gsv.Group.Count))
                    {

                        // GSVGroupsWithLostMessages is never added to here, so any incomplete
                        // group sets the error and break then leaves the whole GSV loop, which
                        // skips all later GSV sentences.
                        if (!GSVGroupsWithLostMessages.Contains(gsv.Group.GSVGroupId))
                        {
                            Errors = "GSV frame lost";
                            break;
                        }
                    }

               
                    // Get information of the satellite
                    for (int j=0x00 ; j < gsv.Satellites.Count ; j++)
                    {
                        // Only satellites with SNR above 0 are stored, so satellites in view
                        // without a signal never reach the report.
                        SatelliteInfo SI = gsv.Satellites[j];

                        // Is it used in the navigation solution ? CN0 > 0 means satellite used
                        if (SI.SNR >0)
                        {
                            // Check the constellation corresponds with the satellite sytem
                            // for NMEA 4.00
                            if ( ((SI.PRN != 0) && (SI.NMEA_4_10 == false)) || ((SI.NMEA_4_10 ==true)) ) 
                            {

                                // Store information satellite
                                if (SI.NMEA_4_10)
                                {
                                    // NMEA 4.10 ids repeat across constellations, so duplicates
                                    // are detected by id plus constellation. Older sentences use
                                    // the PRN alone.
                                    if (LSat.SatInfos.IsSatId(SI.satid,SI.Band.Constellation) == null)
                                    {
                                        LSat.SatInfos.SIL.Add(SI);
                                    }
                                }
                                else
                                {
                                    if (LSat.SatInfos.IsSatId(SI.PRN) == null)
                                    {
                                        LSat.SatInfos.SIL.Add(SI);
                                    }
                                }
                                //Checking talker ID
                                switch (gsv.TalkerId)
                                {
                                    // Multi-constellation talker: any constellation is accepted.
                                    case ETalkerID.GN: // Multi constellation
                                         // Nothing to do
                                         break;

                                    // GP sentences may carry GPS or SBAS satellites; anything else
                                    // sets the mismatch error.
                                    case ETalkerID.GP: // GPS
                                        if ((SI.Band.Constellation == GNSS.Constellation.GPS) ||
                                            (SI.Band.Constellation == GNSS.Constellation.SBAS))
                                        {
                                            // Nothing to do
                                        }
                                        else
                                        {
                                            Errors = "Prefix not relevant with constellation";
                                        }
                                        break;

                                    case ETalkerID.GL: // Glonass
                                        if (SI.Band.Constellation == GNSS.Constellation.GLONASS)
                                        {
                                            // Nothing to do
                                        }
                                        else
                                        {
                                            Errors = "Prefix not relevant with constellation";
                                        }
                                        break;

                                    case ETalkerID.GB: // Baidou
                                        if (SI.Band.Constellation == GNSS.Constellation.BEIDOU)
                                        {
                                            // Nothing to do
                                        }
                                        else
                                        {
                                            Errors = "Prefix not relevant with constellation";
                                        }
                                        break;


                                    case ETalkerID.GA : // Galileo
                                        if (SI.Band.Constellation == GNSS.Constellation.GALILEO)
                                        {
                                            // Nothing to do
                                        }
                                        else
                                        {
                                            Errors = "Prefix not relevant with constellation";
                                        }
                                        break;

                                    case ETalkerID.QZ: // Quazi zenithal 
                                        if (SI.Band.Constellation == GNSS.Constellation.QZSS)
                                        {
                                            // Nothing to do
                                        }
                                        else
                                        {
                                            Errors = "Prefix not relevant with constellation";
                                        }
                                        break;

                                    case ETalkerID.IR: // Indian constellation
                                        if (SI.Band.Constellation == GNSS.Constellation.IRNSS)
                                        {
                                            // Nothing to do
                                        }
                                        else
                                        {
                                            Errors = "Prefix not relevant with constellation";
                                        }
                                        break;

                                    // Talkers not listed, including none at all, are not checked.
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            // Parsing of PSTMTS sentence
            // Collect satellite CN0
            if (seq.ContainsMessageID(ESentenceID.PSTMTS))
            {
                IGroup grp = seq.GetMultiple(ESentenceID.PSTMTS);

                for (int i =0x00; i < grp.Count ; i++)
                {
                    PSTMTS PMTS = grp[i].As<PSTMTS>();

                    // PSTMTS CN0 replaces the GSV SNR only for non-GLONASS PRNs already collected.
                    // Example: PRN 12 with CN0 42 sets SNR to 42, while PRN 70 is ignored.
                    if (PMTS.CN0 > 0 && (!PRNIsGLONASS(PMTS.SatID) && (LSat.SatInfos.IsSatId(PMTS.SatID) != null)))
                    {
                       LSat.SatInfos.IsSatId(PMTS.SatID).SNR = PMTS.CN0;
                    }
                 }
            }

            // Search tracked satellite
            if (seq.ContainsMessageID(ESentenceID.GSA))
            {
                // Runs across all GSA sentences, so the nth matched tracked satellite gets the nth
                // residual. Example: residuals [1.2, -0.4] give the first match 1.2 and the second
                // -0.4; later matches keep no residual.
                int index = 0x00;
                IGroup grp = seq.GetMultiple(ESentenceID.GSA);

                for (int i = 0x00; i < grp.Count; i++)
                {
                    GSA gsa = grp[i].As<GSA>();

                    // Math.Min caps this at one pass, so it works as a "GSA lists at least one
                    // PRN" check; all SatInfos are then walked in that single pass.
                    for (int j = 0x00; j < Math.Min(gsa.SatPRNs.Count(), 1) ; j++)
                    {
                        nmea_version = gsa.NMEA_version;
                        if (gsa.NMEA_version == NMEAStandard.VERSION.VER_410)
                        {

                            foreach (SatelliteInfo SI in gsa.SatInfos)
                            {
                                // An id of 0 marks an empty slot and is skipped.
                                if (SI.satid != 0)
                                {
                                    if (LSat.SatInfos.IsSatId(SI.satid, SI.Band.Constellation) == null)
                                    {
                                         Errors = "NMEA 4.10, GSA satellite ID does not match with GSV frames";
                                    }
                                    else
                                    {
                                        LSat.SatInfos.IsSatId(SI.satid, SI.Band.Constellation).Tracked = true;
                                        // The index bound stops reading past the residual list
                                        // when GSA lists more satellites than residuals exist.
                                        if ((Pres.Count() > 0) && (index < Pres.Count()))
                                        {
                                            LSat.SatInfos.IsSatId(SI.satid, SI.Band.Constellation).Pres = Pres[index];
                                        }
                                        if ((Vres.Count() > 0) && (index < Vres.Count()))
                                        {
                                            LSat.SatInfos.IsSatId(SI.satid, SI.Band.Constellation).Vres = Vres[index];
                                        }
                                        index++;
                                    }
                                }
                            }
                        }
                        else
                        {
                            foreach (SatelliteInfo SI in gsa.SatInfos)
                            {
                                // Presence is checked by PRN, while the entry is updated through a
                                // satid lookup.
                                if (LSat.SatInfos.IsSatId(SI.PRN) == null)
                                {
                                    Errors = "NMEA 4.10, GSA satellite ID does not match with GSV frames";
                                }
                                else
                                {
                                    LSat.SatInfos.IsSatId(SI.satid).Tracked = true;
                                    if ((Pres.Count() > 0) && (index < Pres.Count()))
                                    {
                                        LSat.SatInfos.IsSatId(SI.satid).Pres = Pres[index];
                                    }
                                    if ((Vres.Count() > 0) && (index < Vres.Count()))
                                    {
                                        LSat.SatInfos.IsSatId(SI.satid).Vres = Vres[index];
                                    }
                                    index++;
                                }

                            }
                        }
                    }

                    
                }
            }

            // Build the report containing SatellitesInformations
            Sats = new Dictionary<string, List<SatelliteInfo>>();
            
            // Groups collected satellites by their constellation's text name, creating a list on
            // the first satellite seen for each.
            foreach ( SatelliteInfo SI in LSat.SatInfos.SIL)
            {
                if (!Sats.ContainsKey( SI.Band.Constellation.ToString()))
                {
                    Sats.Add( SI.Band.Constellation.ToString() , new List<SatelliteInfo>() { SI});
                    
                }
                else
                {
                    Sats[SI.Band.Constellation.ToString()].Add(SI);
                }

            }
            
                

            // Build a Dictionary with Constellation :  GPS,.... and a ConstellationInfoScope
            Constellation = new SortedDictionary<string, ConstellationInfoScope> ();

            foreach (KeyValuePair<string, List<SatelliteInfo>> KVP in Sats)
            {
                // Sums SNR into integer fields first, then divides, so the averages are truncated.
                // Example: tracked SNRs 40, 41 and 44 sum to 125, and 125/3 gives 41.
                ConstellationInfoScope cis = new ConstellationInfoScope();
                
                cis.SatNb = KVP.Value.Count();
                cis.CN0_Average = 0;
                cis.CN0_AVerage_tracked = 0;
                cis.SatTracked = 0;

                foreach (SatelliteInfo si in KVP.Value)
                {
                    CSO.SatNb ++;
                    if (si.Tracked)
                    {
                        cis.SatTracked++;
                        CSO.SatTracked++;

                        cis.CN0_AVerage_tracked += si.SNR;
                        // A tracked satellite counts toward both the tracked average and the
                        // all-satellite average.
                        cis.CN0_Average += si.SNR;

                        CSO.CN0_AVerage_tracked += si.SNR;
                        CSO.CN0_Average += si.SNR;
                    }
                    else
                    {
                        cis.CN0_Average += si.SNR;
                        CSO.CN0_Average += si.SNR;
                    }
                }
                // Compute average value per constellation (GPS,GLONASS,...)
                if (cis.SatTracked > 0)
                {
                    // Guarded so a constellation with no tracked satellite keeps 0 instead of
                    // dividing by zero.
                    cis.CN0_AVerage_tracked = cis.CN0_AVerage_tracked / cis.SatTracked;
                    
                }

                if (cis.SatNb > 0)
                {
                    cis.CN0_Average = (cis.CN0_Average / cis.SatNb);
                }

                // Constellation is a SortedDictionary, so constellations come out ordered by name.
                Constellation.Add(KVP.Key, cis);
            }

            // Compute average value
            if (CSO.SatTracked > 0)
            {
                // Overall averages divide the summed SNR across all constellations by the total
                // counts, so each satellite has equal weight regardless of constellation.
                CSO.CN0_AVerage_tracked = (CSO.CN0_AVerage_tracked / CSO.SatTracked);
            }
            
            if (CSO.SatNb > 0)
            {
                CSO.CN0_Average = (CSO.CN0_Average / CSO.SatNb);
            }
            
            

        }

        

        

        
    }

    
}
