/*
 * Parses a line-based GNSS setup file into constellation and band definitions, then publishes them
 * into the shared GNSS and PRNMapping tables. LoadSetup opens the file and calls Scheduler
 * repeatedly. Scheduler looks at CurrentLine and hands a "[Name]" header to LoadConstellation and
 * a "[Name-Band]" header to ExtractBand; each of these pulls a fixed sequence of "key = value"
 * lines through the Read helpers and GetCurrentLine. A constellation's bands collect in LBandDef
 * and move into DConstBands when the next constellation header appears or when reading stops.
 * Nothing is published unless the whole file parsed without an Error call. Instance state is never
 * reset, so a second LoadSetup on the same builder still holds the first file's entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;

namespace Tools.GNSS
{
    public class GNSSCfgBuilder
    {
        /// <summary>
        /// Shared by all instances. Error and the loaders report through this logger.
        /// </summary>
        static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.PARSER, (int)ApplicationSystem.ID.GNSS_CONFIG, Vortex.Collect);

        /// <summary>
        /// Opened by LoadSetup. Every line is read through GetCurrentLine.
        /// </summary>
        TextReader TR;
        /// <summary>
        /// The next BandID to hand out. It starts at 0 and rises by one per band across all
        /// constellations, so IDs are unique within one load.
        /// </summary>
        int CurrentBandID;
        /// <summary>
        /// Set by Error or by an exception caught in LoadSetup. Once set, LoadSetup skips
        /// publishing and returns false.
        /// </summary>
        bool ErrorFlag;
        /// <summary>
        /// Counts every line read, comment lines included, so it holds the 1-based number of
        /// CurrentLine.
        /// </summary>
        int LinePosition; //in order to track any error in configuration file
        /// <summary>
        /// Formatted text of the latest Error call; each call overwrites it.
        /// </summary>
        string Errorlabel = "";
        /// <summary>
        /// STALLED searches for the first constellation header, BAND handles band headers and any
        /// later constellation headers, and STOP ends the LoadSetup loop.
        /// </summary>
        enum STATE
        { STALLED, RUN, CONSTELATION, BAND, STOP }

        STATE state;
        /// <summary>
        /// Maps a constellation label to its bands. An entry is added when that constellation is
        /// closed.
        /// </summary>
        Dictionary<String, List<GNSS.BandDefinition>> DConstBands = new Dictionary<string, List<GNSS.BandDefinition>>(); // for reading frequency definition withing satellite database
        /// <summary>
        /// Maps a constellation label to its header fields. LoadConstellation rejects a label that
        /// appears twice.
        /// </summary>
        Dictionary<String, GNSS.ConstellationDefinition> DConstDefinition = new Dictionary<string, GNSS.ConstellationDefinition>(); // for reading frequency definition withing satellite database
        string CurrentConstellation { get; set; }
        string CurrentBand { get; set; }
        /// <summary>
        /// Bands of the constellation currently being read. It stays null until the first band or a
        /// switch of constellation creates it.
        /// </summary>
        List<GNSS.BandDefinition> LBandDef { get; set; }
        string CurrentLine { get; set; }

        public GNSSCfgBuilder()
        {
            state = STATE.STALLED;
            CurrentConstellation = "";
        }
        /// <summary>
        /// Moves to the next line that does not start with "#". End of file, or a line equal to
        /// "[END]" after trimming, sets STOP and returns false; at end of file CurrentLine is left
        /// null. Blank lines are not skipped, so callers receive them as ordinary lines.
        /// </summary>
        bool GetCurrentLine()
        {
            do
            {
                CurrentLine = TR.ReadLine();
                LinePosition++;
                if (CurrentLine == null)
                {
                    TSConsole.WriteLine(CurrentLine);
                    state = STATE.STOP;
                    return false;
                }
                if (CurrentLine.Trim() == "[END]")
                {
                    TSConsole.WriteLine(" INGORE " + CurrentLine);
                    state = STATE.STOP;
                    return false;
                }
            }
            while (state != STATE.STOP && (CurrentLine != null && CurrentLine.StartsWith("#")));
            return true;
        }
        /// <summary>
        /// Returns false when the file cannot be opened, when any parse or publish step called
        /// Error, or when an exception escaped.
        /// </summary>
        public bool LoadSetup(string FileName)
        {
            try
            {
                TR = IOService.OpenReadOnlyText(FileName);
                if (TR == null)
                    return false;
                // Loads the first line into CurrentLine, because Scheduler only inspects the
                // current line and advances it by itself.
                GetCurrentLine();
                log.SetInfo("Load GNSS setup constellation description");
                // list constellation
                while (state != STATE.STOP)
                    Scheduler();
                TR.Close();
                log.SetInfo("Build GNSS setup");

                // process only if no error 
                if (!ErrorFlag)
                {
                    //publish frequency band

                    GNSS.LBands = DConstBands.SelectMany(constellation => constellation.Value, (constellation, banddef) => banddef).ToList<GNSS.BandDefinition>();

                    // build talker from constellation description
                    GNSS.DTalkerID.Clear();
                    // Each NMEA talker prefix of a constellation maps to that constellation's ID,
                    // so one constellation can own several prefixes.
                    foreach (String key in DConstDefinition.Keys)
                    {
                        foreach (String id in DConstDefinition[key].NMEA_TALKER_ID)
                            GNSS.DTalkerID.Add(id, GNSS.ConstellationID(key));
                    }

                    // handle case where several constellation does not report their master talker id 
                    // in case you meet no other talker id -> default to generic 
                    GNSS.DTalkerID.Add("GN", GNSS.Constellation.GENERIC);

                    // building mapping table  NMEA Signal Id <-> identifier in data base as it is done in DLL signal management
                    PRNMapping.DMapTable = new Dictionary<GNSS.Constellation, Dictionary<int, int>>();
                    // The key packs RTCMFreqIndex above the constellation's RTCM system ID, and
                    // the entry maps to BandID. Example: index 2 with system 1 gives 2<<8|1 = 513.
                    // Keys stay distinct only while system IDs fit in 8 bits.
                    GNSS.DSatConvRTCM = new Dictionary<int, int>();
                    foreach (String key in DConstBands.Keys)
                    {
                        var NMEABands = new Dictionary<int, int>();

                        try
                        {
                            foreach (GNSS.BandDefinition banddef in DConstBands[key])
                            {
                                try
                                {
                                    // Dictionary.Add throws on a repeated key. The catch reports
                                    // it and moves on to the next band, so one duplicate marks the
                                    // load failed without stopping the loop.
                                    NMEABands.Add(banddef.FrequencyID_NMEA4_10, banddef.PRN_MIN);
                                    GNSS.DSatConvRTCM.Add(banddef.RTCMFreqIndex << 8 | DConstDefinition[key].RTCMNavigationSystemID, banddef.BandID);
                                }
                                catch (Exception)
                                { Error("Duplicated entry in band {0}:{1}", key, banddef.BandLabel); }

                            }
                        }
                        catch (Exception)
                        {
                            Error("Duplicated entry in constellation {0}", key);
                        }

                        // Added even when some bands were rejected. If ConstellationID maps two
                        // labels to the same value, this Add throws and the outer catch ends
                        // publishing.
                        PRNMapping.DMapTable.Add(GNSS.ConstellationID(key), NMEABands);
                    }
                }

            }
            catch (Exception e)
            {
                log.SetError(e);
                ErrorFlag = true;
            }

            return (!ErrorFlag);
        }
        /// <summary>
        /// Runs one step of the state machine on CurrentLine and returns the new state. Exceptions
        /// are logged, not rethrown. When the step ends in STOP, the constellation still open is
        /// stored in DConstBands together with LBandDef.
        /// </summary>
        STATE Scheduler()
        {
            try
            {
                switch (state)
                {
                    // Lines before the first constellation header are skipped one at a time.
                    case STATE.STALLED:
                        if (IsConstellation())
                        {
                            if (!LoadConstellation())
                                state = STATE.STOP;
                            else
                                state = STATE.BAND;
                        }
                        else
                            GetCurrentLine();
                        break;
                    // A band header is read together with its nine field lines. The constellation
                    // check below then sees the last field line, so it only fires when CurrentLine
                    // was itself a constellation header.
                    case STATE.BAND:
                        if (IsBand())
                        {
                            if (!ExtractBand())
                                state = STATE.STOP;
                            else
                                state = STATE.BAND;
                        }
                        if (IsConstellation())
                        {
                            if (!LoadConstellation())
                                state = STATE.STOP;
                            else
                                state = STATE.BAND;
                        }
                        // Steps past the last line the loaders consumed, or past a line that was
                        // neither kind of header.
                        GetCurrentLine();
                        break;
                    case STATE.STOP:
                        if (!LoadConstellation())
                            state = STATE.STOP;

                        break;
                }

            }
            catch (Exception e)
            {
                log.SetError(e);
            }
            if (state == STATE.STOP)
            {

                if (CurrentConstellation != "")
                    DConstBands.Add(CurrentConstellation, LBandDef);

            }
            return state;


        }
        /// <summary>
        /// A bracketed line without "-", such as "[GPS]". IsBand is the same test with "-"
        /// required, so every bracketed line is exactly one of the two.
        /// </summary>
        bool IsConstellation()
        {
            return CurrentLine.StartsWith("[") && CurrentLine.EndsWith("]") && !CurrentLine.Contains("-");
        }

        /// <summary>
        /// Closes the previous constellation, then reads four fields in fixed order: ImageSkyView,
        /// RTCMNavigationSystem, NMEA_Prefix and NMEA410id. The first missing or malformed field
        /// returns false, and by then the Read helper has already called Error.
        /// </summary>
        bool LoadConstellation()
        {
            string s = "";
            // continue with the last constellation if any
            if (CurrentConstellation != "")
            {
                // A constellation without bands is stored with an empty list.
                DConstBands.Add(CurrentConstellation, LBandDef ?? new List<GNSS.BandDefinition>());
                LBandDef = new List<GNSS.BandDefinition>();
                CurrentConstellation = "";
            }

            int Val;
            List<string> sList;

            GNSS.ConstellationDefinition construct = new GNSS.ConstellationDefinition();
            // For example, "[GPS]" gives the label GPS.
            construct.ConstellationLabel = CurrentLine.Replace("[", "").Replace("]", "");
            CurrentConstellation = construct.ConstellationLabel;
            log.SetInfo("Extract constellation {0} line {1}", CurrentConstellation,LinePosition);
            if (ReadLabel("ImageSkyView = ", out s))
            {
                construct.ImageSkyView = s;
                if (ReadInt("RTCMNavigationSystem = ", out Val))
                {
                    construct.RTCMNavigationSystemID = Val;
                    if (ReadListLabel("NMEA_Prefix = ", out sList))
                    {
                        construct.NMEA_TALKER_ID = sList;
                        if (ReadInt("NMEA410id = ", out Val))
                        {
                            construct.NMEA410ID = Val;
                            // A repeated label is reported and returns false. At this point
                            // CurrentConstellation already holds the repeated label.
                            if(DConstDefinition.ContainsKey(CurrentConstellation))
                            {
                                Error("Constellation {0} already exists line {1}", CurrentConstellation,LinePosition);
                                return false;
                            }
                            DConstDefinition.Add(CurrentConstellation, construct);
                            return true;
                        }
                    }
                }

            }
            return false;
        }
        /// <summary>
        /// Logs the message, marks the load as failed and keeps the formatted text. Parsing goes on
        /// unless the caller returns false.
        /// </summary>
        public void Error(string format, params object[] arg)
        {
            log.SetError(format, arg);
            ErrorFlag = true;
            Errorlabel = String.Format(format, arg);
        }
        /// <summary>
        /// Reads the next line, which must start with prefix exactly, spaces included. The value is
        /// the rest of the line with every double quote removed, then trimmed: ImageSkyView =
        /// "sky.png" gives sky.png.
        /// </summary>
        bool ReadLabel(string prefix, out string para)
        {
            para = "";
            if (!GetCurrentLine())
            {
                Error("Extraction of {0} line {1} has failed", prefix, LinePosition);
                return false;
            }

            if (CurrentLine.StartsWith(prefix))
            {
                para = CurrentLine.Replace(prefix, "").Replace("\"", "").Trim();
                return true;
            }
            Error("Extraction of {0} line {1} has failed", prefix, LinePosition);
            return false;
        }
        /// <summary>
        /// A missing prefix or a value that does not parse calls Error and returns false.
        /// </summary>
        public bool ReadInt(string prefix, out int para)
        {
            para = 0;
            if (!GetCurrentLine())
            {
                Error("Extraction of {0} line {1} has failed", prefix, LinePosition);
                return false;
            }

            if (CurrentLine.StartsWith(prefix))
            {
                // CurrentLine is replaced by the bare value, so later header checks in Scheduler
                // see only that value. "RTCMNavigationSystem = 3" gives 3.
                CurrentLine = CurrentLine.Replace(prefix, "").Trim();
                if (Int32.TryParse(CurrentLine, out para))
                    return true;
            }
            Error("Extraction of {0} line {1} has failed", prefix, LinePosition);
            return false;
        }
        /// <summary>
        /// Works like ReadInt but parses hexadecimal without a 0x prefix. With the prefix
        /// "BandColor = #", the line "BandColor = #FF8000" gives 0xFF8000 = 16744448.
        /// </summary>
        public bool ReadHexa(string prefix, out int para)
        {
            para = 0;
            if (!GetCurrentLine())
            {
                Error("Extraction of {0} line {1} has failed", prefix, LinePosition);
                return false;
            }
            if (CurrentLine.StartsWith(prefix))
            {
                CurrentLine = CurrentLine.Replace(prefix, "").Trim();
                if (Int32.TryParse(CurrentLine, System.Globalization.NumberStyles.HexNumber, null, out para))
                    return true;

            }
            Error("Extraction of {0} line {1} has failed", prefix, LinePosition);
            return false;
        }
        /// <summary>
        /// Splits the value on commas and double quotes and drops empty pieces: NMEA_Prefix =
        /// "GP","GL" gives GP and GL. Pieces are not trimmed, so a space after a comma becomes an
        /// entry of its own. An empty value yields an empty list and still counts as success.
        /// </summary>
        public bool ReadListLabel(string prefix, out List<string> lS)
        {
            lS = new List<string>();
            if (!GetCurrentLine())
            {
                Error("Extraction of {0} line {1} has failed", prefix, LinePosition);
                return false;
            }
            if (CurrentLine.StartsWith(prefix))
            {
                CurrentLine = CurrentLine.Replace(prefix, "").Trim();
                lS = CurrentLine.Split(new char[] { ',', '\"' }, StringSplitOptions.RemoveEmptyEntries).ToList<string>();
                // A value such as " ", which is spaces inside quotes, leaves one blank piece; it
                // is removed here.
                if (lS.Count == 1 && lS[0].Trim().Length == 0)
                    lS.Clear();
                return true;
            }
            Error("Extraction of {0} line {1} has failed", prefix, LinePosition);
            return false;
        }
        bool IsBand()
        {
            return CurrentLine.StartsWith("[") && CurrentLine.EndsWith("]") && CurrentLine.Contains("-");
        }
        /// <summary>
        /// Reads one band's nine fields in fixed order: PrnMin, PrnMax, BandLabel, BandColor,
        /// BandTextColor, FrequencyID_NMEA4.10, ImageSignalBarUsedForFix, ImageSignalBarTracked and
        /// RTCMFreqIndex. The band gets a BandID and is added to LBandDef only after all nine
        /// succeed. The first failure returns false, with Error already called.
        /// </summary>
        bool ExtractBand()
        {
            string s = "";
            if (LBandDef == null)
                LBandDef = new List<GNSS.BandDefinition>();
            int Val;

            GNSS.BandDefinition banddef = new GNSS.BandDefinition();
            // Takes the label from the header, so "[GPS-L1]" under GPS gives L1. The BandLabel
            // field read below replaces it.
            banddef.BandLabel = CurrentLine.Replace("[" + CurrentConstellation + "-", "").Replace("]", "");
            banddef.Constellation = GNSS.ConstellationID(CurrentConstellation);
            if (ReadInt("PrnMin = ", out Val))
            {
                banddef.PRN_MIN = Val;
                if (ReadInt("PrnMax = ", out Val))
                {
                    banddef.PRN_MAX = Val;
                    if (ReadLabel("BandLabel = ", out s))
                    {
                        banddef.BandLabel = s;
                        if (ReadHexa("BandColor = #", out Val))
                        {
                            banddef.BandColor = Val;
                            if (ReadHexa("BandTextColor = #", out Val))
                            {
                                banddef.BandTextColor = Val;
                                if (ReadInt("FrequencyID_NMEA4.10 = ", out Val))
                                {
                                    banddef.FrequencyID_NMEA4_10 = Val;
                                    if (ReadLabel("ImageSignalBarUsedForFix = ", out s))
                                    {
                                        banddef.ImageSignalBarUsedForFix = s;
                                        if (ReadLabel("ImageSignalBarTracked = ", out s))
                                        {
                                            banddef.ImageSignalBarTracked = s;

                                            if (ReadInt("RTCMFreqIndex = ", out Val))
                                            {
                                                banddef.RTCMFreqIndex = Val;
                                                banddef.BandID = CurrentBandID++;
                                                LBandDef.Add(banddef);
                                                log.SetInfo("Extract Band {0}:{1}",banddef.Constellation,banddef.BandLabel);
                                                return true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }
    }
}
