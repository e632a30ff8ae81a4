/*
 * Names the application modules that can write to the log files. AppModule gives each module a
 * number from 0 up, and AppModuleName holds a readable name for each one at the same position. A
 * module's name is looked up as AppModuleName[(int)module], so the enum and the array must stay in
 * the same order and have the same count, currently 24 entries each.
 */
using System.Windows.Forms;

namespace AlraLio
{
    public static class AppEnv
    {
        /// <summary>
        /// \struct AppModule 
        /// \brief This structure contains a list of application modules.
        /// \details This structure is used to list all modules that can log into the log files.
        /// \sa   AppDebugMsg.cs AppDebugMsg.Algo.cs
        /// </summary>
        public enum AppModule : int
        {
            /// <summary>
            /// SYSTEM is pinned to 0, and every later member counts up by one, so each value
            /// doubles as an array index. A new member must be inserted into AppModuleName at the
            /// same position.
            /// </summary>
            SYSTEM = 0,
            NMEA_DECODER,
            BINARY_DECODER,
            STREAM_FILTER,
            DATA_BASE,
            GPS_DATA,
            MONITOR,
            DB_SUPERVISOR,
            SIGNALVIEW,
            SKYVIEW,
            NMEA_MONITORING,
            NMEA_COMMANDS,
            DECODE_NMEA,
            TEST_PLAN,
            CHART_VIEW,
            DR_MAIN,
            ALMANACH,
            EPHEMERIS,
            SESSION,
            FW_CONFIG,
            BIN_COMMANDS,
            GMAP,
            CYRIVEL,
            /// <summary>
            /// NOT_AFFECTED has value 23, and its name in the array is "GENERAL", not its own
            /// identifier.
            /// </summary>
            NOT_AFFECTED /* Just for settings purpose */
        };

        /// <summary>
        /// Index this array with (int)AppModule. For example, (int)AppModule.GPS_DATA is 5, which
        /// gives "GPS DATA". Some names use spaces where the enum uses underscores, so
        /// Enum.ToString() does not give the same text.
        /// </summary>
        public static string[] AppModuleName = { "SYSTEM",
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
                                                 "GENERAL" };
    }
}
