using System;
using System.Collections.Generic;
using System.Linq;

namespace Tools.GNSS
{
    public static class GNSS
    {
        /// <summary>
        /// Adding 87 moves a GSV SBAS number onto the native SBAS range: 33 + 87 = 120 and 51 + 87
        /// = 138, which are the SBAS bounds below.
        /// </summary>
        public const int SBAS_GSV_TRANSLATION = 87; // Translation factor for SBAS

        // Minimum and Maximum PRN numbers for SBASs
        public const int MIN_PNR_GPS = 1;
        public const int MAX_PNR_GPS = 32;
        public const int MIN_PNR_GSV_SBAS = 33;    // Between 33 and 51 identify a SBAS Satellite in the NMEA message GSV-3x
        public const int MAX_PNR_GSV_SBAS = 51;
        public const int MIN_PNR_GLONASS = 65;
        public const int MAX_PNR_GLONASS = 98;
        public const int MIN_PNR_SBAS = 120;
        public const int MAX_PNR_SBAS = 138;
        public const int MIN_PNR_COMPASS = 141;
        public const int MAX_PNR_COMPASS = 177;
        public const int MIN_PNR_QZSS_L1_SAIF = 183;
        public const int MAX_PNR_QZSS_L1_SAIF = 192;
        public const int MIN_PNR_QZSS_L1_CA = 193;
        public const int MAX_PNR_QZSS_L1_CA = 202;
        public const int MIN_PNR_QZSS_L2C = 203;
        public const int MAX_PNR_QZSS_L2C = 212;
        public const int MIN_PNR_QZSS_L5 = 213;
        public const int MAX_PNR_QZSS_L5 = 222;
        public const int MIN_PNR_QZSS_L1C = 293;
        public const int MAX_PNR_QZSS_L1C = 297;
        public const int MIN_PNR_GALILEO = 301;
        public const int MAX_PNR_GALILEO = 336;
        public const int MIN_PNR_GPS_L2C = 401;
        public const int MAX_PNR_GPS_L2C = 432;
        public const int MIN_PNR_GLO_L2C = 465;
        public const int MAX_PNR_GLO_L2C = 498;
        public const int MIN_PNR_BEI_L2C = 541;
        public const int MAX_PNR_BEI_L2C = 577; 
        public const int MIN_PNR_GPS_L5 = 501;
        public const int MAX_PNR_GPS_L5 = 532;
        public const int MIN_PNR_GALILEO_E5a = 601;
        public const int MAX_PNR_GALILEO_E5a = 636;
        public const int MIN_PNR_GALILEO_E5b = 651;
        public const int MAX_PNR_GALILEO_E5b = 686;
        public const int MIN_PNR_GALILEO_E6c = 701;
        public const int MAX_PNR_GALILEO_E6c = 751;
        public const int MIN_PNR_IRNSS_L5 = 801;
        public const int MAX_PNR_IRNSS_L5 = 814;
        /// <summary>
        /// Adding 400 shifts the base GLONASS range onto its L2C range: 65 + 400 = 465 and 98 + 400
        /// = 498.
        /// </summary>
        public const int GLO_L2C_PRN_OFFSET = 400;
        /// <summary>
        /// Adding 400 shifts the base BeiDou range onto its L2C range: 141 + 400 = 541 and 177 +
        /// 400 = 577.
        /// </summary>
        public const int BEI_L2C_PRN_OFFSET = 400;
        /// <summary>
        /// This is 65535, and it marks a frequency index with no PRN band in the PRNMapping tables.
        /// </summary>
        public const int NOT_APPLICABLE = UInt16.MaxValue;

        public enum Constellation
        {
            /// <summary>
            /// UNKNOWN is -1, so GPS takes 0 and the known members count up from there.
            /// </summary>
            UNKNOWN = -1,
            GPS,
            GLONASS,
            SBAS,
            BEIDOU,
            QZSS,
            GALILEO,
            IRNSS,
            GENERIC
        }

        public enum FreqBandEnum
        {
            E_L1_BAND,
            E_L2_BAND,
            E_L5_BAND,
            E_E1_BAND,
            E_E5_BAND,
            E_E6_BAND,
            UNKNOWN
        }

        public enum SatType
        {
            SAT_GPS,
            SAT_GLONASS,
            SAT_BAS,
            SAT_COMPASS,
            SAT_GALILEO,
            SAT_QZSS,
            SAT_QZSS_L2,
            SAT_QZSS_L5,
            SAT_QZSS_L1C,
            SAT_GPS_L2C,
            SAT_GPS_L5,
            SAT_GALILEO_E5,
            SAT_GALILEO_E6,
            SAT_GLO_L2C,
            SAT_BEI_L2C,
            SAT_IRNSS,
            SAT_UNKNOWN
        }

        /// <summary>
        /// This has no initializer, so it stays null until assigned, and the SatTypeInfo methods
        /// that read it throw until then.
        /// </summary>
        public static List<BandDefinition> LBands;

        /// <summary>
        /// RINEX 3.2.2 NAVIGATION SYSTEM is GNSS constellation code
        /// 
        /// RTCM navigation system is a discrimination id to define a constellation in RTCM3
        /// 
        /// NMEA frequency band: is an id corresponding to a constellation found in $GPGSV NMEA item on v4.1
        /// </summary>
        public class ConstellationDefinition
        {
            public string ConstellationLabel;                       // A string that describe the constellation: i.e: GPS, GLONASS, SBAS... 
            public List<string> NMEA_TALKER_ID;                           // A valid Talker ID. 
            public string ImageSkyView;                                  // Image to display for Sky view visualization configuration
            
            public int RTCMNavigationSystemID;              // RTCM 3- MT 1012 or MT 1013: Navigation system ID         
            public int NMEA410ID;                           // A unique id for the constellation
        }

        /// <summary>
        /// Frequency Band where each satellite PRNs identified by a unique ID 
        /// 
        /// A frequency band is associated to a constellation, ranges of PRN indexes
        /// </summary>
        public class BandDefinition
        {
            public int BandID;
            public Constellation Constellation; // Constellation providing a band frequency 
                                                  
            /// <summary>
            /// Bounds are inclusive, since SatIdToSatBand tests PRN_MIN &lt;= PRN &lt;= PRN_MAX.
            /// </summary>
            public int PRN_MIN;                 // A contiguous Range of PRN. Specify the lower bound
            public int PRN_MAX;                 // A contiguous Range of PRN. Specify the upper bound 

            public string BandLabel;            // A string which give detailed information about the band: i.e: L1BGPS, L2BGPS, L1BGLONASS, SBAS
            
            public int BandColor; // Color to represent satellites (graphics or messages) in the Sky view
            public int BandTextColor; // Color to represent satellites identifiers (number) in the Sky view

            public int FrequencyID_NMEA4_10;        // A unique id representing a frequency band defined in the NMEA v4.10 specification 
            public int RTCMFreqIndex;               // RTCM 3zzzz (zzzzz: Satellite numbers where PRN == 0) MT 1009, 1010, 1011 or 1012: L1 or E1 frequencies, L2 or E5b frequencies, L5 or E5a frequencies, E6 frequency...

            public string ImageSignalBarTracked;   // The representation of a bar for a tracked satellite
            public string ImageSignalBarUsedForFix; // The representation of a bar for a satellite used for the fix. 
        };

        // Constellation identifiers defined within NMEA v4.10 GSA or GSV item: 
        // Table 26 NMEA v4.10 standard done on februray 2016
        public static Dictionary<string, Constellation> DConstellation = new Dictionary<string, Constellation>()
        {
            { "GPS", Constellation.GPS},
            { "GLONASS", Constellation.GLONASS},
            { "SBAS", Constellation.SBAS},
            { "BEIDOU", Constellation.BEIDOU},
            { "GALILEO", Constellation.GALILEO},
            { "QZSS", Constellation.QZSS},
            { "IRNSS", Constellation.IRNSS}
        };

        /// <summary>
        /// Only system IDs 1 to 6 are known. Any other value, including 0, makes
        /// TryParseSystemID4NMEA410 return false.
        /// </summary>
        public static Dictionary<int, Constellation> DSystemID410 = new Dictionary<int, Constellation>()
        {
            { 0x1, Constellation.GPS},
            { 0x2, Constellation.GLONASS},
            { 0x3, Constellation.GALILEO},
            { 0x4, Constellation.BEIDOU},
            { 0x5, Constellation.QZSS},
            { 0x6, Constellation.IRNSS}
        };

        /// <summary>
        /// "BD" and "GB" both name BeiDou. Keys are upper case because TryParseTalkerID upper-cases
        /// its input.
        /// </summary>
        public static Dictionary<string, Constellation> DTalkerID = new Dictionary<string, Constellation>()
        {
            { "GP", Constellation.GPS},
            { "GL", Constellation.GLONASS},
            { "GA", Constellation.GALILEO},
            { "BD", Constellation.BEIDOU},
            { "GB", Constellation.BEIDOU},
            { "IR", Constellation.IRNSS},
            { "QZ", Constellation.QZSS}
        };

        // Return the constellation matching a label, UNKNOWN otherwise
        public static Constellation ConstellationID(string ConstellationLabel)
        {
            // The lookup is case-sensitive, so "Gps" gives UNKNOWN.
            if (DConstellation.Keys.Contains(ConstellationLabel))
            {
                return DConstellation[ConstellationLabel];
            }
            return Constellation.UNKNOWN;
        }

        // Return true if the NMEA v4.10 system id matches a known constellation
        public static bool TryParseSystemID4NMEA410(int sysid, out Constellation constellation)
        {
            return DSystemID410.TryGetValue(sysid, out constellation);
        }

        // Return true if the talker id (following the '$') matches a known constellation
        public static bool TryParseTalkerID(string TalkerID, out Constellation type)
        {
            // Index 0 is skipped as the '$', so the text must hold at least three characters or
            // Substring throws. Upper-casing lets "gp" match "GP".
            return DTalkerID.TryGetValue(TalkerID.Substring(1, 2).ToUpper(), out type);
        }

        // Return true if PRN concerns a BBAS 
        public static bool IsSBAS(int PRN)
        {
            // This accepts both the GSV-translated range 33–51 and the native range 120–138.
            return ((PRN >= MIN_PNR_GSV_SBAS) && (PRN <= MAX_PNR_GSV_SBAS)) || ((PRN >= MIN_PNR_SBAS) && (PRN <= MAX_PNR_SBAS));
        }

        /// <summary>
        /// Entries follow FreqBandEnum order, so (int)band indexes this array, and UNKNOWN gives an
        /// empty label. Keep both in step.
        /// </summary>
        public static string[] FrequencyBand = new string[] { "L1", "L2", "L5", "E1", "E5", "E6", "" };

        // RTCM3 Constellation Numerical Identification
        // RTCM SC-104 = Navigation Sattellite Model
        public enum SATSYS_RTCMID
        {
            /// <summary>
            /// Each system is a single bit, so systems can be ORed into a mask. SYS_ALL sets all
            /// eight bits.
            /// </summary>
            SYS_NONE = 0x00,
            SYS_GPS = 0x01,
            SYS_SBS = 0x02,
            SYS_GLO = 0x04,
            SYS_GAL = 0x08,
            SYS_QZS = 0x10,
            SYS_CMP = 0x20,
            SYS_IRN = 0x40,
            SYS_LEO = 0x80,        // Currently defined in RINEX but not in RTCM SC-104 v3 standard
            SYS_ALL = 0xFF
        }

        // RTCM3 Cell Mask Frequency Band Index
        // RTCM SC-104 = Navigation Sattellite Model
        public enum SAT_RTCMFREQUENCY
        {
            /// <summary>
            /// Band values sit above the low byte, so ORing one with a SATSYS_RTCMID never touches
            /// the system bits.
            /// </summary>
            FREQ1 = 0x100,         // L1 or E1
            FREQ2 = 0x200,         // L2 or E5b
            FREQ3 = 0x300          // L5 or E5a or E6
        }

        /// <summary>
        /// Each key is a SAT_RTCMFREQUENCY value ORed with a SATSYS_RTCMID bit. For example, FREQ2
        /// | SYS_GPS = 0x200 | 0x01 = 0x201 for GPS L2. A pair not listed here has no key.
        /// </summary>
        public static Dictionary<int, int> DSatConvRTCM = new Dictionary<int, int>()
        {
            { 0x101,  0 },   // GPS L1                       1001 GPS L1       - 1004 GPS L1_L2
            { 0x201,  9 },   // GPS L2 C                     1008 GPS L1_L2
            { 0x301, 10 },   // GPS L5                       1006 GPS L1_L2_L5

            { 0x104,  1 },   // GLONASS L1                   1009 GLONASS L1    - 1012 GLONASS L1_L2

            { 0x204, 13 },   // GLONASS L2 C                 1010 GLONASS L1_L2
            { 0x304, 16 },   // GLONASS L5                   1011 GLONASS L1_L2_L5

            { 0x108,  4 },   // Galileo L1                   1009 GALILEO L1   - 1012 GALILEO L1_L2

            { 0x208, 11 },   // Galileo E5b                  1010 GALILEO L1_L2
            { 0x308, 12 },   // Galileo E5a                  1011 GALILEO L1_L2_L5

            { 0x110,  5 },   // QZSS L1                      1011 QZSS L1       - 1014 QZSS L1_L2_L5_L6

            { 0x210,  6 },   // QZSS L5                      1011 QZSS L1_L2_L5
            { 0x310,  7 },   // QZSS L6                      1014 QZSS L1_L2_L5_L6

            { 0x120,  3 },   // COMPASS B1                   1012 BeiDou B1_B2  - 1016 BeiDou B1_B2_B3,

            { 0x220, 16 },   // COMPASS B2                   1012 BeiDou B1_B2
            { 0x320, 16 },   // COMPASS B3                   1016 BeiDou B1_B2_B3 or 1008 GPS L1_L2_L5

            { 0x140, 15 },   // IRNSS L5                     1012 IRNSS L5 
            { 0x240, 16 },
            { 0x340, 16 },
        };
    };
}
