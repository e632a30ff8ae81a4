/*
 * Names the program's modules twice: as display labels in AppModuleName and as the AppModule enum,
 * whose numeric values index that array. The logging methods in AppSettings print
 * AppModuleName[(Int32)Module], so the two lists are bound by position, not by spelling.
 */
namespace Tools
{
    public static class AppEnv
    {
        /// <summary>
        /// Holds 24 labels, one for each enum value from 0 to 23. Inserting or removing an entry
        /// here without the same change in AppModule shifts every later label onto the wrong
        /// module. Labels need not match enum names: NMEA_DECODER (1) prints as "NMEA DECODER".
        /// </summary>
        public static string[] AppModuleName = new string[] {
                                                "SYSTEM",
                                                "NMEA DECODER",
                                                "BINARY DECODER",
                                                "STREAM FILTER",
                                                "DATA BASE",
                                                "GPS DATA",
                                                "MONITOR",
                                                "DB_SUPERVISOR",
                                                "SIGNALVIEW",
                                                "SKYVIEW",
                                                "NMEA MONITORING",
                                                "NMEA_COMMANDS",
                                                "DECODE_NMEA",
                                                "TEST_PLAN",
                                                "CHART_VIEW",
                                                "DR_MAIN",
                                                "ALMANACH",
                                                "EPHEMERIS",
                                                "SESSION",
                                                "FW_CONFIG",
                                                "BIN_COMMANDS",
                                                "GMAP",
                                                "CYRIVEL",
                                                "GENERAL"
                                                                        };

        public enum AppModule
        {
            SYSTEM = 0,
            NMEA_DECODER = 1,
            BINARY_DECODER = 2,
            STREAM_FILTER = 3,
            DATA_BASE = 4,
            GPS_DATA = 5,
            MONITOR = 6,
            DB_SUPERVISOR = 7,
            SIGNALVIEW = 8,
            SKYVIEW = 9,
            NMEA_MONITORING = 10,
            NMEA_COMMANDS = 11,
            DECODE_NMEA = 12,
            TEST_PLAN = 13,
            CHART_VIEW = 14,
            DR_MAIN = 15,
            ALMANACH = 16,
            EPHEMERIS = 17,
            SESSION = 18,
            FW_CONFIG = 19,
            BIN_COMMANDS = 20,
            GMAP = 21,
            CYRIVEL = 22,
            /// <summary>
            /// This is the highest value, and it prints as "GENERAL" (index 23). Newxs and Trace
            /// drop any module above it, so a value added after this one would be ignored by those
            /// methods.
            /// </summary>
            NOT_AFFECTED = 23
        }
    }
}
