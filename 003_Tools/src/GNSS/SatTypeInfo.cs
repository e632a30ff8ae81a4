/*
 * Maps satellite PRNs to constellation labels and band definitions, tells NMEA 3.x from 4.10 by
 * counting the fields of GSA and GSV sentences, turns an RTCM3 frequency index plus a received PRN
 * into the PRN numbering of the GNSS ranges, and loads per-signal PRN settings from a
 * comma-separated file. SatRTCM2SatPRN and SatIdToSatBand read the shared static GNSS.LBands, so
 * that list has to be filled before they are called. PRNMapping works only from its static tables,
 * and NMEAStandard's detection methods are static and keep no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tools.GNSS
{
    /// <summary>
    /// PRN helpers built on the range constants and band list of GNSS.
    /// </summary>
    public static class SatTypeInfo
    {
        /// <summary>
        /// Uses the same 33..51 bounds as GNSS.MIN_PNR_GSV_SBAS and MAX_PNR_GSV_SBAS, both
        /// inclusive: 51 gives true, 52 gives false.
        /// </summary>
        public static bool IsTranslatedSBASPRN(int PRN)
        {
            bool IsTranslated = false;
            if ((PRN >= 33) && (PRN <= 51))
            {
                IsTranslated = true;
            }
            return IsTranslated;
        }

        /// <summary>
        /// Converts a 1-based satellite index inside a band into an absolute PRN. If
        /// bandDefinitionID is past the end of LBands, the index comes back unchanged. Example: a
        /// band whose PRN_MIN is 65, with PRNIndex 3, gives 65 - 1 + 3 = 67.
        /// </summary>
        public static int SatRTCM2SatPRN(int bandDefinitionID, int PRNIndex)
        {
            if (GNSS.LBands.Count() <= bandDefinitionID)
            {
                return PRNIndex;
            }

            return GNSS.LBands[bandDefinitionID].PRN_MIN - 1 + PRNIndex;
        }

        /// <summary>
        /// Returns the band only when exactly one LBands entry covers the PRN. No match, or
        /// overlapping bands that both contain it, returns null, so callers must check for null.
        /// </summary>
        public static GNSS.BandDefinition SatIdToSatBand(int PRN)
        {
            var queryBand = from BandDefinition in GNSS.LBands where ((PRN >= BandDefinition.PRN_MIN) && (PRN <= BandDefinition.PRN_MAX)) select BandDefinition;

            if (queryBand.Count() == 1)
            {
                return queryBand.ToList()[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Each label is also a key in GNSS.DConstellation, so GNSS.ConstellationID turns these
        /// strings back into enum values.
        /// </summary>
        public const string STR_CONSTELLATION_GPS = "GPS";
        public const string STR_CONSTELLATION_GLONASS = "GLONASS";
        public const string STR_CONSTELLATION_BEIDOU = "BEIDOU";
        public const string STR_CONSTELLATION_QZSS = "QZSS";
        public const string STR_CONSTELLATION_GALILEO = "GALILEO";
        public const string STR_CONSTELLATION_IRNSS = "IRNSS";
        public const string STR_CONSTELLATION_SBAS = "SBAS";

        /// <summary>
        /// Tests the ranges in turn and returns the first match. The ranges do not overlap, so the
        /// order does not change the result: 470 falls in the GLONASS L2C range and gives GLONASS.
        /// PRNs 33..51 and the QZSS L2C and L5 ranges (203..222) are not tested here and give
        /// "UNKNOWN", which none of the constants above holds.
        /// </summary>
        public static string SatIdToSatTypeString(int PRN)
        {
            // GPS
            if ((PRN >= GNSS.MIN_PNR_GPS) && (PRN <= GNSS.MAX_PNR_GPS))
            {
                return STR_CONSTELLATION_GPS;
            }
            // GLONASS
            else if ((PRN >= GNSS.MIN_PNR_GLONASS) && (PRN <= GNSS.MAX_PNR_GLONASS))
            {
                return STR_CONSTELLATION_GLONASS;
            }
            else if ((PRN >= GNSS.MIN_PNR_GLO_L2C) && (PRN <= GNSS.MAX_PNR_GLO_L2C))
            {
                return STR_CONSTELLATION_GLONASS;
            }
            // SBAS
            else if ((PRN >= GNSS.MIN_PNR_SBAS) && (PRN <= GNSS.MAX_PNR_SBAS))
            {
                return STR_CONSTELLATION_SBAS;
            }
            // BEIDOU
            else if ((PRN >= GNSS.MIN_PNR_COMPASS) && (PRN <= GNSS.MAX_PNR_COMPASS))
            {
                return STR_CONSTELLATION_BEIDOU;
            }
            else if ((PRN >= GNSS.MIN_PNR_BEI_L2C) && (PRN <= GNSS.MAX_PNR_BEI_L2C))
            {
                return STR_CONSTELLATION_BEIDOU;
            }
            // QZSS
            else if ((PRN >= GNSS.MIN_PNR_QZSS_L1_SAIF) && (PRN <= GNSS.MAX_PNR_QZSS_L1_SAIF))
            {
                return STR_CONSTELLATION_QZSS;
            }
            else if ((PRN >= GNSS.MIN_PNR_QZSS_L1_CA) && (PRN <= GNSS.MAX_PNR_QZSS_L1_CA))
            {
                return STR_CONSTELLATION_QZSS;
            }
            else if ((PRN >= GNSS.MIN_PNR_QZSS_L1C) && (PRN <= GNSS.MAX_PNR_QZSS_L1C))
            {
                return STR_CONSTELLATION_QZSS;
            }
            // GALILEO
            else if ((PRN >= GNSS.MIN_PNR_GALILEO) && (PRN <= GNSS.MAX_PNR_GALILEO))
            {
                return STR_CONSTELLATION_GALILEO;
            }
            // GPS
            else if ((PRN >= GNSS.MIN_PNR_GPS_L2C) && (PRN <= GNSS.MAX_PNR_GPS_L2C))
            {
                return STR_CONSTELLATION_GPS;
            }
            else if ((PRN >= GNSS.MIN_PNR_GPS_L5) && (PRN <= GNSS.MAX_PNR_GPS_L5))
            {
                return STR_CONSTELLATION_GPS;
            }
            // GALILEO
            else if ((PRN >= GNSS.MIN_PNR_GALILEO_E5a) && (PRN <= GNSS.MAX_PNR_GALILEO_E5a))
            {
                return STR_CONSTELLATION_GALILEO;
            }
            else if ((PRN >= GNSS.MIN_PNR_GALILEO_E5b) && (PRN <= GNSS.MAX_PNR_GALILEO_E5b))
            {
                return STR_CONSTELLATION_GALILEO;
            }
            else if ((PRN >= GNSS.MIN_PNR_GALILEO_E6c) && (PRN <= GNSS.MAX_PNR_GALILEO_E6c))
            {
                return STR_CONSTELLATION_GALILEO;
            }
            // IRNSS
            else if ((PRN >= GNSS.MIN_PNR_IRNSS_L5) && (PRN <= GNSS.MAX_PNR_IRNSS_L5))
            {
                return STR_CONSTELLATION_IRNSS;
            }
            return "UNKNOWN";
        }

        /// <summary>
        /// Builds a new list on every call, so callers may change it freely. SBAS is left out,
        /// leaving six labels.
        /// </summary>
        public static List<string> GetConstellationLabel()
        {
            return new List<string>()
            {
                STR_CONSTELLATION_GPS,
                STR_CONSTELLATION_GLONASS,
                STR_CONSTELLATION_BEIDOU,
                STR_CONSTELLATION_QZSS,
                STR_CONSTELLATION_GALILEO,
                STR_CONSTELLATION_IRNSS
            };
        }
    }

    /// <summary>
    /// Holds the NMEA version a stream was detected as. The constructor sets VER_3X until detection
    /// says otherwise.
    /// </summary>
    [Serializable]
    public class NMEAStandard
    {
        /// <summary>
        /// These counts are compared with the number of pieces from splitting a sentence on ',',
        /// one more than its comma count. For both GSA and GSV, a 4.10 sentence has exactly one
        /// field more than a 3.x one.
        /// </summary>
        [NonSerialized]
        private const int GSA_NMEA_410_COMMA = 19;
        [NonSerialized]
        private const int GSA_NMEA_3x_COMMA = 18;
        [NonSerialized]
        private const int GSV_NMEA_410_COMMA = 21;
        [NonSerialized]
        private const int GSV_NMEA_3x_COMMA = 20;


        public enum VERSION
        {
            VER_3X = 0,
            VER_410,
            UNKNOWN
        }

        /// <summary>
        /// Display text for each version, including UNKNOWN, so a lookup by any enum value
        /// succeeds.
        /// </summary>
        public static Dictionary<VERSION, string> DVersionLabel = new Dictionary<VERSION, string>()
        {
            { VERSION.VER_3X, "3.1" },
            { VERSION.VER_410, "4.10"},
            { VERSION.UNKNOWN, "Unknown version"}
        };

        public VERSION version { get; set; }
        public bool IsNMEA_4_10 { get { return version == VERSION.VER_410; } }
        public bool IsNMEA_3_X { get { return version == VERSION.VER_3X; } }

        public NMEAStandard()
        {
            version = VERSION.VER_3X; //default
        }

        /// <summary>
        /// Splits the buffer on '$' and looks only at items holding '*', the checksum marker of a
        /// whole sentence. The three characters after the two-letter talker ID give the type, so
        /// "GPGSV,..." gives "GSV". The first GSA or GSV whose field count matches one of the known
        /// values decides the result. An item with '*' but fewer than five characters makes
        /// Substring throw, which ends the scan and returns UNKNOWN, as does a buffer with no
        /// match.
        /// </summary>
        public static VERSION NMEAStandardDetection(System.Text.StringBuilder SB)
        {
            string[] NMEAItems = SB.ToString().Split(new char[] { '$' }, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                foreach (string item in NMEAItems)
                {
                    if (item.Contains('*'))
                    {
                        string header = item.Substring(2, 3);

                        switch (header)
                        {
                            case "GSA":
                                // The checksum stays attached to the last field and does not
                                // change the count.
                                int nbcomma = item.Split(new char[] { ',' }).Count();
                                switch (nbcomma)
                                {
                                    case GSA_NMEA_3x_COMMA:
                                        return VERSION.VER_3X;
                                    case GSA_NMEA_410_COMMA:
                                        return VERSION.VER_410;
                                    default:
                                        // In C#, continue inside a switch moves on to the next
                                        // foreach item, so a GSA with an unexpected count is
                                        // skipped rather than ending detection.
                                        continue;
                                }
                            case "GSV":
                                int length = item.Split(new char[] { ',' }).Count();
                                switch (length)
                                {
                                    case GSV_NMEA_3x_COMMA:
                                        return VERSION.VER_3X;
                                    case GSV_NMEA_410_COMMA:
                                        return VERSION.VER_410;
                                    default:
                                        continue;
                                }
                        }
                    }
                }
            }
            catch (Exception)
            {
                ;
            }
            return VERSION.UNKNOWN;
        }

        /// <summary>
        /// Same choice as the GSV branch above, for a caller that has already counted the split
        /// fields.
        /// </summary>
        public static VERSION NMEAStandardDetection_GSV(int nb_elements)
        {
            switch (nb_elements)
            {
                case GSV_NMEA_3x_COMMA:
                    return VERSION.VER_3X;
                case GSV_NMEA_410_COMMA:
                    return VERSION.VER_410;
                default:
                    return VERSION.UNKNOWN;
            }
        }

        /// <summary>
        /// GSA version of the method above; any count other than 18 or 19 gives UNKNOWN.
        /// </summary>
        public static VERSION NMEAStandardDetection_GSA(int nb_elements)
        {
            switch (nb_elements)
            {
                case GSA_NMEA_3x_COMMA:
                    return VERSION.VER_3X;
                case GSA_NMEA_410_COMMA:
                    return VERSION.VER_410;
                default:
                    return VERSION.UNKNOWN;
            }
        }
    }

    /// <summary>
    /// Converts RTCM3 frequency indexes and received PRNs into PRNs in the GNSS range constants,
    /// using one offset table per constellation.
    /// </summary>
    public static class PRNMapping
    {
        // Given a constellation and a specific signal, try to offset the received PRN into a parsing PRN
        // Return true if it success
        // Return false if it failed
        public static bool TryParsePRN(GNSS.Constellation constellation, int frequencyIdx, int PRN, out int ShiftedPRN)
        {
            // If the PRN is comprise between SBAS constraints, apply a particular translation. 
            Dictionary<int, int> DMap;
            // SBAS, GENERIC and UNKNOWN have no table and end in the else branch, returning false
            // with ShiftedPRN set to 0.
            if (DMapTable.TryGetValue(constellation, out DMap))
            {
                // A PRN from 33 to 63 takes the SBAS path whatever the frequency index, but only
                // for constellations listed in DMapSBAS. For GPS, PRN 40 gives 87 + 40 = 127.
                if (((PRN > 32) && (PRN < 64)) && DMapSBAS.ContainsKey(constellation))
                {
                    if (!DMapSBAS.TryGetValue(constellation, out ShiftedPRN))
                    {
                        return false;
                    }
                    ShiftedPRN += PRN;
                }
                else
                {
                    // An index missing from the table returns false; ShiftedPRN is then 0, the
                    // value TryGetValue leaves on failure.
                    if (!DMap.TryGetValue(frequencyIdx, out ShiftedPRN)) 
                    {
                        return false;
                    }

                    // The table holds the first PRN of the band, so received PRN 1 lands on the
                    // band start. Galileo index 1 with PRN 3 gives 601 + 3 - 1 = 603.
                    // NOT_APPLICABLE entries still return true: GPS index 2 with PRN 5 gives 65535
                    // + 5 - 1 = 65539.
                    ShiftedPRN = PRN + ShiftedPRN - 1;
                }
            }
            else
            {
                ShiftedPRN = 0;
                return false;
            }
            return true;
        }

        // Frequency index vs first PRN of the signal band
        public static Dictionary<int, int> DFreqIdxGPS_vs_offset = new Dictionary<int, int>() 
        { 
            { 0, 1 },
            { 1, 1 },
            { 2, GNSS.NOT_APPLICABLE },
            { 3, GNSS.NOT_APPLICABLE },
            { 4, GNSS.NOT_APPLICABLE },
            { 5, GNSS.MIN_PNR_GPS_L2C },
            { 6, GNSS.MIN_PNR_GPS_L2C },
            { 7, GNSS.MIN_PNR_GPS_L5 },
            { 8, GNSS.MIN_PNR_GPS_L5 }
        };

        /// <summary>
        /// Index 3 points at the GLONASS L2C range, so PRN 2 gives 466. Indexes 0 and 1 keep the
        /// received number, since 1 + PRN - 1 = PRN.
        /// </summary>
        public static Dictionary<int, int> DFreqIdxGLONASS_vs_offset = new Dictionary<int, int>() 
        { 
            { 0, 1 },
            { 1, 1 },
            { 2, GNSS.NOT_APPLICABLE },
            { 3, GNSS.MIN_PNR_GLO_L2C },
            { 4, GNSS.NOT_APPLICABLE }
        };

        /// <summary>
        /// Indexes 0 and 6 share the E1 range starting at 301; 1, 2 and 5 go to the E5a, E5b and
        /// E6c ranges.
        /// </summary>
        public static Dictionary<int, int> DFreqIdxGALILEO_vs_offset = new Dictionary<int, int>()
        { 
            { 0, GNSS.MIN_PNR_GALILEO }, 
            { 1, GNSS.MIN_PNR_GALILEO_E5a }, 
            { 2, GNSS.MIN_PNR_GALILEO_E5b }, 
            { 3, GNSS.NOT_APPLICABLE }, 
            { 4, GNSS.NOT_APPLICABLE }, 
            { 5, GNSS.MIN_PNR_GALILEO_E6c }, 
            { 6, GNSS.MIN_PNR_GALILEO }, 
            { 7, GNSS.NOT_APPLICABLE }
        };

        /// <summary>
        /// Indexes 0 and 1 share the range starting at 141; index 2 goes to the L2C range from 541.
        /// Any other index returns false.
        /// </summary>
        public static Dictionary<int, int> DFreqIdxBEIDOU_vs_offset = new Dictionary<int, int>() 
        { 
            { 0, GNSS.MIN_PNR_COMPASS }, 
            { 1, GNSS.MIN_PNR_COMPASS }, 
            { 2, GNSS.MIN_PNR_BEI_L2C }
        };

        /// <summary>
        /// Only index 0 is known, mapping PRN 1 to 801.
        /// </summary>
        public static Dictionary<int, int> DFreqIdxIRNSS_vs_offset = new Dictionary<int, int>() 
        { 
                // L5
            { 0, GNSS.MIN_PNR_IRNSS_L5 }      
        };

        /// <summary>
        /// Each QZSS signal has its own range: index 0 with PRN 1 gives 193, index 1 gives 183 and
        /// index 2 gives 293.
        /// </summary>
        public static Dictionary<int, int> DFreqIdxQZSS_vs_offset = new Dictionary<int, int>() 
        { 
                // L1 CA
            { 0, GNSS.MIN_PNR_QZSS_L1_CA },   
                
                // L1 SAIF
            { 1, GNSS.MIN_PNR_QZSS_L1_SAIF }, 
                
                // L1 C
            { 2, GNSS.MIN_PNR_QZSS_L1C }      
        };


        // Maps RTCM3 frequency indexes to a receiver signal PRNs
        public static Dictionary<GNSS.Constellation, Dictionary<int, int>> DMapTable = new Dictionary<GNSS.Constellation, Dictionary<int, int>>() 
        { 
            { GNSS.Constellation.GPS, DFreqIdxGPS_vs_offset},
            { GNSS.Constellation.GLONASS, DFreqIdxGLONASS_vs_offset},
            { GNSS.Constellation.GALILEO, DFreqIdxGALILEO_vs_offset},
            { GNSS.Constellation.BEIDOU, DFreqIdxBEIDOU_vs_offset},
            { GNSS.Constellation.IRNSS, DFreqIdxIRNSS_vs_offset},
            { GNSS.Constellation.QZSS, DFreqIdxQZSS_vs_offset}
        };

        /// <summary>
        /// Only GPS is listed, so an SBAS-range PRN reported under any other constellation uses its frequency table.
        /// </summary>
        public static Dictionary<GNSS.Constellation, int> DMapSBAS = new Dictionary<GNSS.Constellation, int>() 
        { 
            { GNSS.Constellation.GPS, GNSS.SBAS_GSV_TRANSLATION }
        };
    }

    /// <summary>
    /// Reads user PRN offsets per constellation and signal into the private list LPrnSettings.
    /// </summary>
    public class CustomPRNSettings
    {
        /// <summary>
        /// One parsed line of the settings file, with its fields in the file's order.
        /// </summary>
        public class PRNSettings
        {
            public GNSS.SatType sattype;
            public int SignalID;
            public string SignalShortNickName;
            public int offset;
        }

        /// <summary>
        /// Lookup is case-sensitive and uses "COMPASS", not "BEIDOU". SBAS has no key, so a line
        /// naming it makes loading stop and return false.
        /// </summary>
        [NonSerialized]
        public Dictionary<string, GNSS.SatType> DConstellationHashname = new Dictionary<string, GNSS.SatType>()
        {
            {"GPS", GNSS.SatType.SAT_GPS},
            {"GLONASS", GNSS.SatType.SAT_GLONASS},
            {"GALILEO", GNSS.SatType.SAT_GALILEO},
            {"COMPASS", GNSS.SatType.SAT_COMPASS},
            {"IRNSS", GNSS.SatType.SAT_IRNSS},
            {"QZSS", GNSS.SatType.SAT_QZSS}
        };

        // List the current Custom Settigns concerning PRN Constellation

        private List<PRNSettings> LPrnSettings = new List<PRNSettings>();        

        public CustomPRNSettings()
        {
        }

        /// <summary>
        /// Expects lines like "GPS,1,L1C,0". A line that does not split into exactly four fields, a
        /// blank one for example, is skipped. The first bad field returns false, and lines read
        /// before it stay in the list. A missing file returns true with nothing added, and each
        /// call appends to what earlier calls loaded.
        /// </summary>
        public bool LoadPRNSettings(string SettingsFile)
        {
            if (System.IO.File.Exists(SettingsFile))
            {
                List<string> CustomFileAllPRN = System.IO.File.ReadAllLines(SettingsFile).ToList();

                foreach (string customFilePRN in CustomFileAllPRN)
                {
                    PRNSettings SettingsPRN = new PRNSettings();
                    string[] VectPRN = customFilePRN.Split(new char[] { ',' });

                    if (VectPRN.Length == 4)
                    {
                        if (!DConstellationHashname.TryGetValue(VectPRN[0].Trim(), out SettingsPRN.sattype))
                        {
                            return false;
                        }
                        if (!int.TryParse(VectPRN[1].Trim(), out SettingsPRN.SignalID))
                        {
                            return false;
                        }
                        if (VectPRN[2] != null)
                        {
                            // Unlike the other fields, the nickname is kept untrimmed, so " L1C"
                            // keeps its leading space.
                            SettingsPRN.SignalShortNickName = VectPRN[2];
                        }
                        else
                        {
                            return false;
                        }
                        if (!int.TryParse(VectPRN[3].Trim(), out SettingsPRN.offset))
                        {
                            return false;
                        }
                        LPrnSettings.Add(SettingsPRN);
                    }
                }
            }
            return true;
        }
    }
}
