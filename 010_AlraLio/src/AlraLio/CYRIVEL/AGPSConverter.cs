/*
 * Drives two native converter libraries that write binary and NMEA seed files, calling each
 * library's C-style main entry with an argv-like string array. Callers can first check that a
 * library loads with CheckLibrary or CheckLibraryV8 and, on failure, format the Windows loader
 * error. Download or Convert then builds the arguments from _getBaseParamList, a mode flag, and
 * seed file paths derived from the constellation list and seed timestamp. A nonzero native return
 * becomes the nested AGPSConverter.Exception, whose message comes from GetErrorString.
 * RealTimeConfig holds settings whose Options use the SeedOption bit flags, and gps2utc turns a
 * GPS-epoch second count into a two-digit year and a day of year.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using AlraLio.Utils;
using System.IO;
using AlraLio.Properties;

using System.Windows.Forms;


namespace AlraLio.CYRIVEL
{
    /// <summary>
    /// Serializable settings object. The parameterless constructor sets only the time, the retry
    /// delay and the two use-current flags, leaving RTConstellations and EphemerisDirectory null
    /// and Options zero, so callers that need a complete object use Default.
    /// </summary>
    [Serializable]
    public class RealTimeConfig
    {
        public RealTimeConfig()
        {
            EphemerisTime = DateTime.Now;
            RetryDelay = 1;
            UseCurrentDate = true;
            UseCurrentTime = true;
        }
        public DateTime EphemerisDate { get; set; }
        public DateTime EphemerisTime { get; set; }
        public List<Controls.RealTimeAGNSSPanel.E_RT_CONSTELLATIONS> RTConstellations { get; set; }
        /// <summary>
        /// Holds a combination of the SeedOption bits.
        /// </summary>
        public int Options { get; set; }
        public double RetryDelay { get; set; }
        public string EphemerisDirectory { get; set; }
        public bool UseCurrentDate { get; set; }
        public bool UseCurrentTime { get; set; }

        
        /// <summary>
        /// Builds a fresh instance on every read, with EphemerisDate and EphemerisTime both at the
        /// current local time and only GPS selected. Options is DOWNLOAD|CONVERT|SEND, which is 7,
        /// the same value as SeedOption.ALL.
        /// </summary>
        public static RealTimeConfig Default
        {
            get
            {
                RealTimeConfig rtConfig = new RealTimeConfig();
                rtConfig.EphemerisDate = DateTime.Now;
                rtConfig.RTConstellations = new List<Controls.RealTimeAGNSSPanel.E_RT_CONSTELLATIONS>();
                rtConfig.RTConstellations.Add(Controls.RealTimeAGNSSPanel.E_RT_CONSTELLATIONS.E_GPS);
                rtConfig.Options = AGPSConverter.SeedOption.DOWNLOAD | AGPSConverter.SeedOption.CONVERT | AGPSConverter.SeedOption.SEND;
                rtConfig.RetryDelay = 1;
                rtConfig.EphemerisDirectory = "";
                rtConfig.UseCurrentDate = true;
                rtConfig.UseCurrentTime = true;
                return rtConfig;
            }
        }
    }

    public static class AGPSConverter
    {
        /// <summary>
        /// Three-letter labels that form the constellation part of seed file names and the V7
        /// constellation argument. Each selected constellation contributes its label followed by an
        /// underscore.
        /// </summary>
        public static Dictionary<Constellation, string> DConstLabel = new Dictionary<Constellation, string>
        {
            {Constellation.GPS, "GPS"},
            {Constellation.GLONASS, "GLO"},
            {Constellation.GALILEO, "GAL"},
            {Constellation.BEIDOU, "BEI"}
        };

        /// <summary>
        /// Single-letter codes concatenated into the constellation argument for the V8 library, so
        /// GPS and GLONASS become "gr".
        /// </summary>
        public static Dictionary<Constellation, string> DConstLabelDLL = new Dictionary<Constellation, string>
        {
            {Constellation.GPS, "g"},
            {Constellation.GLONASS, "r"},
            {Constellation.GALILEO, "e"},
            {Constellation.BEIDOU, "c"}
        };

        /// <summary>
        /// Inside AGPSConverter this type hides System.Exception, so the unqualified throw new
        /// Exception(response) in Download and Convert creates this type and carries the native
        /// return code.
        /// </summary>
        [Serializable]
        public class Exception : System.Exception
        {
            public int ErrorCode { get; set; }
            public Exception(
                int errorcode,
                string message,
                System.Exception innerException = null)
                : base(message, innerException)
            {
                ErrorCode = errorcode;
            }
            /// <summary>
            /// Takes its message from GetErrorString, so code -5 yields "Download error" and an
            /// unlisted code such as -2 yields "Unknown error".
            /// </summary>
            public Exception(
                int errorcode,
                System.Exception innerException = null)
                : base(AGPSConverter.GetErrorString(errorcode), innerException)
            {
                ErrorCode = errorcode;
            }

            /// <summary>
            /// Prefixes the base text with the code, giving for example "Return code: -4.
            /// Exception: ...".
            /// </summary>
            public override string ToString()
            {
                return string.Format("Return code: {0}. Exception: {1}", ErrorCode, base.ToString());
            }
        }

        public const int NBR_OF_SUPPORTED_CONSTELLATION = 4;
        public const string ConstellationSeparator = "|";
        /// <summary>
        /// Both converter imports use cdecl and marshal argv as an array of ANSI strings whose
        /// length is read from the argc parameter (SizeParamIndex 0). Callers therefore pass argc
        /// equal to the array length, as Download and Convert do.
        /// </summary>
        [DllImport("agps_converter_dll.dll", EntryPoint = "?agps_converter_main@@YAHHQAPAD@Z", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        static extern Int32 agps_converter_main(System.Int32 argc, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr, SizeParamIndex = 0)] string[] argv);
        [DllImport("agps_converterv8_dll.dll", EntryPoint = "?agps_converterv8_main@@YAHHQAPAD@Z", CallingConvention = CallingConvention.Cdecl, SetLastError = false)]
        static extern Int32 agps_converterv8_main(System.Int32 argc, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr, SizeParamIndex = 0)] string[] argv);
        /// <summary>
        /// SetLastError on LoadLibrary lets the runtime record the load failure code for
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "LoadLibrary", SetLastError = true)]
        static extern IntPtr LoadLibrary(string lpFileName);

        [DllImport("kernel32", EntryPoint = "GetLastError", SetLastError = true)]
        static extern uint GetLastError();

        public const string LibraryFilenameV7 = "agps_converter_dll.dll";
        public const string LibraryFilenameV8 = "agps_converterv8_dll.dll";

        public const string LibraryName = "AGPS Converter";
        /// <summary>
        /// Loads the V7 library by full path from the application base directory rather than the
        /// search path, and reports whether a handle came back. The handle is neither kept nor
        /// released, so the module stays loaded in the process.
        /// </summary>
        public static bool CheckLibrary()
        {
            IntPtr p = LoadLibrary(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, LibraryFilenameV7));
            return !(p == IntPtr.Zero);
        }

        public static bool CheckLibraryV8()
        {
            IntPtr p = LoadLibrary(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, LibraryFilenameV8));
            return !(p == IntPtr.Zero);
        }


        public static uint GetLibraryError()
        {
            return GetLastError();
        }

        /// <summary>
        /// Combines the number from a direct GetLastError call with the system message for the
        /// runtime-recorded last Win32 error. It replaces the %1 placeholder in that message with
        /// the V7 file name and returns "#code - message". The result is only meaningful right
        /// after a failed CheckLibrary, before other Win32 calls change the error.
        /// </summary>
        public static string GetLibraryErrorString()
        {
            uint loaderrnum = GetLibraryError();
            string strErrorMessage = new Win32Exception(Marshal.GetLastWin32Error()).Message;
            strErrorMessage = strErrorMessage.Replace("%1", LibraryFilenameV7);
            return string.Format("#{0} - {1}", loaderrnum, strErrorMessage);
        }

        /// <summary>
        /// Same as GetLibraryErrorString, but names the V8 file in the message, pairing with
        /// CheckLibraryV8.
        /// </summary>
        public static string GetLibraryErrorStringV8()
        {
            uint loaderrnum = GetLibraryError();
            string strErrorMessage = new Win32Exception(Marshal.GetLastWin32Error()).Message;
            strErrorMessage = strErrorMessage.Replace("%1", LibraryFilenameV8);
            return string.Format("#{0} - {1}", loaderrnum, strErrorMessage);
        }

        private const int LENGTH_DAYS = 41;
        /// <summary>
        /// Returns an empty string for a null or empty list. Otherwise each label is followed by
        /// "_", so [GPS, GLONASS] gives "GPS_GLO_".
        /// </summary>
        private static string _getConstellationFlagString(List<Constellation> constellations)
        {
            if (constellations == null || constellations.Count == 0)
            {
                return "";
            }

            StringBuilder sb = new StringBuilder();
            foreach (Constellation cst in constellations)
            {
                sb.Append(string.Format("{0}_", DConstLabel[cst]));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Concatenates the letters with no separator, so [GPS, BEIDOU] gives "gc"; a null or empty
        /// list gives "".
        /// </summary>
        private static string _getConstellationFlagStringForDLL(List<Constellation> constellations)
        {
            if (constellations == null || constellations.Count == 0)
            {
                return "";
            }

            StringBuilder sb = new StringBuilder();
            foreach (Constellation cst in constellations)
            {
                sb.Append(string.Format("{0}", DConstLabelDLL[cst]));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Always yields "GPS_GLO_".
        /// </summary>
        private static string _getDefaultConstellationFlagString()
        {
            return _getConstellationFlagString(new List<Constellation>(NBR_OF_SUPPORTED_CONSTELLATION)
            { Constellation.GPS, Constellation.GLONASS });
        }

        /// <summary>
        /// The constellation string already ends in "_" and the format adds another, so [GPS] with
        /// seedDate 1234 gives "GPS__1234", and a null list gives "_1234". A seedDate of 0 means
        /// now, and the clock is read on each call, so every file name built for one command takes
        /// its own reading.
        /// </summary>
        private static string _getSeedFilenameSuffix(List<Constellation> constellationFlag, long seedDate)
        {
            string s_suffix = "";
            string s_date_suffix = "";
            s_suffix = _getConstellationFlagString(constellationFlag).Replace(ConstellationSeparator, "_");
            if (seedDate == 0)
            { s_date_suffix = DateTimeUtils.ToTimestamp(System.DateTime.Now).ToString(); }
            else
            { s_date_suffix = seedDate.ToString(); }
            return string.Format("{0}_{1}", s_suffix, s_date_suffix);
        }

        /// <summary>
        /// Joins with a backslash, so folder "seeds", [GPS] and seedDate 1234 give
        /// "seeds\BinarySeed_GPS__1234.bin".
        /// </summary>
        public static string GetSeedFilename(string folder, List<Constellation> constellationFlag, long seedDate)
        {
            return string.Format("{0}\\BinarySeed_{1}.bin", folder, _getSeedFilenameSuffix(constellationFlag, seedDate));
        }

        /// <summary>
        /// Same name with a .json extension, used by Convert for any version other than V7.
        /// </summary>
        public static string GetSeedFilenameV8(string folder, List<Constellation> constellationFlag, long seedDate)
        {
            return string.Format("{0}\\BinarySeed_{1}.json", folder, _getSeedFilenameSuffix(constellationFlag, seedDate));
        }

        /// <summary>
        /// Uses the same suffix as the binary seed, so both files from one call share their
        /// constellation and date parts unless the clock is read on either side of a timestamp
        /// change.
        /// </summary>
        public static string GetNMEASeedFilename(string folder, List<Constellation> constellationFlag, long seedDate)
        {
            return string.Format("{0}\\NMEAseed_{1}.nmea", folder, _getSeedFilenameSuffix(constellationFlag, seedDate));
        }

        
        /// <summary>
        /// Always drives the V7 library with "-d". The first argument to _getBaseParamList (7, 8 or
        /// 6) only presizes the list and does not change the arguments. A port such as "COM4" is
        /// passed as "4". The argv is [V7 file name, port, baud, "-d", binary path, NMEA path,
        /// constellation string], and the last element is left out for a null or empty list.
        /// </summary>
        [Obsolete]
        public static void Download(string comPort, int baudRate, string seedFolder, string nmeaSeedFolder, List<Constellation> constellationFlag = null, long seedDate = 0)
        {
            List<string> arg_list = null;
            if (constellationFlag != null && seedDate == 0)
            {
                arg_list = _getBaseParamList(7, comPort.Replace("COM", ""), baudRate.ToString(), CYRIVEL.PredictiveConfig.ProcotolVersion.V7);
            }
            else if(constellationFlag != null && seedDate != 0)
            {
                arg_list = _getBaseParamList(8, comPort.Replace("COM", ""), baudRate.ToString(), CYRIVEL.PredictiveConfig.ProcotolVersion.V7);
            }
            else
            {
                arg_list = _getBaseParamList(6, comPort.Replace("COM", ""), baudRate.ToString(), CYRIVEL.PredictiveConfig.ProcotolVersion.V7);
            }

            arg_list.Add("-d");
            arg_list.Add(GetSeedFilename(seedFolder, constellationFlag, seedDate));
            arg_list.Add(GetNMEASeedFilename(nmeaSeedFolder, constellationFlag, seedDate));
            if (constellationFlag != null && constellationFlag.Count > 0)
            {
                arg_list.Add(_getConstellationFlagString(constellationFlag));
            }

            Tools.TSConsole.WriteLine("Issue AGPS Converter command: [{0}]", Utils.CollectionsUtils.Join(arg_list, ", "));
            int response = agps_converter_main(arg_list.Count, arg_list.ToArray());
            Tools.TSConsole.WriteLine("\r\nResponse: {0}", response);
            // Any nonzero native return surfaces as AGPSConverter.Exception, with its text taken
            // from GetErrorString.
            if (response != 0)
            {
                throw new Exception(response);
            }
        }

        /// <summary>
        /// Runs the "-c" mode without a serial port, so the port and baud slots hold "UNUSED". The
        /// base list is built with V7 in both branches, so argv[0] is always the V7 file name. The
        /// version only picks the seed extension (.bin or .json), the constellation format and
        /// which native entry point runs.
        /// </summary>
        public static void Convert(string seedFolder, string nmeaSeedFolder, List<Constellation> constellationFlag = null, long seedDate = 0, CYRIVEL.PredictiveConfig.ProcotolVersion version = CYRIVEL.PredictiveConfig.ProcotolVersion.V7)
        {
            List<string> arg_list = null;
            if (version == CYRIVEL.PredictiveConfig.ProcotolVersion.V7)
            { arg_list = _getBaseParamList(6, "UNUSED", "UNUSED", CYRIVEL.PredictiveConfig.ProcotolVersion.V7); }
            else
            { arg_list = _getBaseParamList(7, "UNUSED", "UNUSED", CYRIVEL.PredictiveConfig.ProcotolVersion.V7); }
             
            arg_list.Add("-c");
            if (version == CYRIVEL.PredictiveConfig.ProcotolVersion.V7)
            { arg_list.Add(GetSeedFilename(seedFolder, constellationFlag, seedDate)); }
            else
            { arg_list.Add(GetSeedFilenameV8(seedFolder, constellationFlag, seedDate)); }
            arg_list.Add(GetNMEASeedFilename(nmeaSeedFolder, constellationFlag, seedDate));
            
            
            // The command is logged before the constellation argument is appended, so the log
            // leaves that argument out.
            Tools.TSConsole.WriteLine("Issue AGPS Converter command: [{0}]", Utils.CollectionsUtils.Join(arg_list, ", "));
            // This starting value is replaced in both branches below.
            int response = -3;

            if (version == CYRIVEL.PredictiveConfig.ProcotolVersion.V7)
            {
                // The V7 call gets a constellation argument only when exactly one constellation is
                // selected; for example [GALILEO] adds "GAL_". With none, or with two or more, the
                // library receives six arguments.
                if (constellationFlag != null && constellationFlag.Count == 1)
                {
                    arg_list.Add(_getConstellationFlagString(constellationFlag));
                }

                response = agps_converter_main(arg_list.Count, arg_list.ToArray());
                Tools.TSConsole.WriteLine("\r\nResponse: [{0}] {1}\r\n", response, GetErrorString(response));
            }
            else
            {
                // The V8 call always gets the letter string, which is empty for a null or empty
                // list, so its argc is always seven.
                arg_list.Add(_getConstellationFlagStringForDLL(constellationFlag));

                response = agps_converterv8_main(arg_list.Count, arg_list.ToArray());
                Tools.TSConsole.WriteLine("\r\nResponse: [{0}] {1}\r\n", response, GetErrorString(response));
            }

            if (response != 0)
            {
                throw new Exception(response);
            }

        }

        /// <summary>
        /// Returns three entries shaped like a C argv: the library file name in the program-name
        /// slot, then port and baud. nbrParams only sets the initial capacity.
        /// </summary>
        private static List<string> _getBaseParamList(int nbrParams = 3, string comPort = "UNUSED", string baudRate = "UNUSED", CYRIVEL.PredictiveConfig.ProcotolVersion version = CYRIVEL.PredictiveConfig.ProcotolVersion.V7)
        {
            List<string> _returnedList = new List<string>(nbrParams);
            if (version == CYRIVEL.PredictiveConfig.ProcotolVersion.V7)
            {
                _returnedList.Add(LibraryFilenameV7);
            }
            else
            { 
                _returnedList.Add(LibraryFilenameV8);
            }
            _returnedList.Add(comPort);
            _returnedList.Add(baudRate);

            return _returnedList;
        }

        /// <summary>
        /// 0 means success. Any value not listed, including -2 and every positive value, maps to
        /// "Unknown error".
        /// </summary>
        public static string GetErrorString(int error)
        {
            const int ERROR = -1;
            const int COM_OPEN_ERROR = -3;
            const int SEED_WRITE_ERROR = -4;
            const int DOWNLOAD_ERROR = -5;

            switch (error)
            {
                case 0:
                    return "OK";
                case ERROR:
                    return "Argument count error";
                case COM_OPEN_ERROR:
                    return "Convert error opening binary seed, or COM port error opening port";
                case SEED_WRITE_ERROR:
                    return "Convert error opening NMEA seed for writing";
                case DOWNLOAD_ERROR:
                    return "Download error";
                default:
                    return "Unknown error";
            }

        }

        /// <summary>
        /// Single-bit flags 1, 2 and 4 that combine into RealTimeConfig.Options, with ALL equal to
        /// 7.
        /// </summary>
        public static class SeedOption
        {
            public const int DOWNLOAD = (1 << 0);
            public const int CONVERT = (1 << 1);
            public const int SEND = (1 << 2);
            public const int ALL = (DOWNLOAD | CONVERT | SEND);

            /// <summary>
            /// True only when every bit of any is set in val. With the single-bit callers below
            /// this is a plain bit test; for example, val 5 reports download and send but not
            /// convert.
            /// </summary>
            private static bool IsAny(int val, int any)
            {
                return (val & any) == any;
            }

            public static bool IsDownload(int val)
            {
                return IsAny(val, DOWNLOAD);
            }

            public static bool IsConvert(int val)
            {
                return IsAny(val, CONVERT);
            }

            public static bool IsSend(int val)
            {
                return IsAny(val, SEND);
            }
        }

        /// <summary>
        /// The member order fixes the values 0 to 3, and both label dictionaries key on these
        /// members.
        /// </summary>
        public enum Constellation
        {
            GPS,
            GLONASS,
            GALILEO,
            BEIDOU
        }


        /// <summary>
        /// Sums the twelve month lengths, giving 366 for leap years and 365 otherwise.
        /// </summary>
        private static long DaysInYear(int year)
        {
            int totalDaysInMonths = 0;

            /* Add days of months*/
            for (int monthIndex = 1; monthIndex < 13; monthIndex++)
            {
                totalDaysInMonths += DateTime.DaysInMonth(year, monthIndex);

            }
            return totalDaysInMonths;
        }

        /// <summary>
        /// The year index counts from 1980. Index 0 has 361 days because the GPS epoch is 6 January
        /// 1980, five days into that leap year.
        /// </summary>
        private static long DaysInGPSYear(int year)
        {
            if (year == 0)
                return 361;
            return DaysInYear(year + 1980);
        }

        /// <summary>
        /// January of year index 0 likewise has 26 days: its 31 less the five days before the
        /// epoch.
        /// </summary>
        private static int DaysInGPSMonth(int year, int month)
        {
            if ((month == 1) && (year == 0))
                return 26;

            return DateTime.DaysInMonth(year + 1980, month);
        }
        /// <summary>
        /// gpstime is seconds since the GPS epoch. out_year is the calendar year minus 2000, and
        /// out_day_of_the_year counts from 1, but in 1980 it counts from the epoch, so gpstime 0
        /// gives day 1. Example: 401 days plus one hour leaves 40 days in 1981; January takes 31,
        /// leaving day index 9, which is reported as day 41 (10 February).
        /// </summary>
        public static void gps2utc(long gpstime, out int out_year, out int out_day_of_the_year)
        {
            int year, day, hour, min, day_of_year;
            long day_stamp = 0;
            int gps_year = 0;


            // Whole GPS years are removed one at a time until the remainder goes negative.
            long second = gpstime - DaysInGPSYear(gps_year) * 86400L;

            while (second >= 0)
            {
                day_stamp += DaysInGPSYear(gps_year);

                gps_year++;

                second = second - DaysInGPSYear(gps_year) * 86400;
            }

            // After the loop, second is always negative and holds the overshoot. Adding the last
            // year's length back leaves the offset into gps_year, from zero up to just under one
            // year.
            if (second < 0)
            {
                second += DaysInGPSYear(gps_year) * 86400;
            }

            /* Convert to UTC here */
            year = gps_year + 1980;

            day_of_year = 0;
            int month_index = 0;

            // Months are stripped the same way, but this loop stops at zero as well as below it,
            // and the zero case is handled separately.
            second = second - DaysInGPSMonth(gps_year, month_index + 1) * 86400L;

            while ((second > 0) && (month_index < 12))
            {

                day_of_year += DaysInGPSMonth(gps_year, month_index + 1);
                day_stamp = day_stamp + DaysInGPSMonth(gps_year, month_index + 1);
                month_index++;
                second = second - DaysInGPSMonth(gps_year, month_index + 1) * 86400;

            }

            // Zero means midnight at the end of the month just subtracted. That month's days are
            // counted here without advancing month_index, so exactly 31 days into 1981 ends as day
            // 32.
            if (second == 0)
            {
                day_of_year += DaysInGPSMonth(gps_year, month_index + 1);
                day_stamp = day_stamp + DaysInGPSMonth(gps_year, month_index + 1);
            }

            // Otherwise the overshoot is undone, leaving the offset within the current month.
            if (second < 0)
            {
                second += DaysInGPSMonth(gps_year, month_index+1) * 86400;
            }

            // Integer division of the non-negative long already floors, giving the zero-based day
            // within the month.
            day = (int)Math.Floor((double)(second / 86400));

            second = second - (day * 24 * 3600);

            // Makes the day one-based, so the first second of a month counts as day 1.
            day += 1;


            // Both branches add the one-based day to day_of_year, so its final value is the days
            // of the months passed plus the day within the current month.
            if (second == 0)
            {
                day_stamp += day;
                day_of_year += day;
                hour = 0;
                min = 0;
            }
            else
            {
                day_stamp += day;
                day_of_year += day;

                hour = (int)Math.Floor((double)(second / 3600));
                second = second - hour * 3600;

                if (second == 0)
                {
                    min = 0;
                }
                else
                {
                    min = (int)Math.Floor((double)(second / 60));
                    second = second - min * 60;
                }

            }

            int day_of_week_gps = (int)(day_stamp % 7);
            day_of_week_gps++;


            day_of_week_gps = (day_of_week_gps > 6 ? 1 : day_of_week_gps);

            out_year = year - 2000;
            // Ranges from 1 to 366 for years after 1980; within 1980 it stops at 361.
            out_day_of_the_year = day_of_year;
        }


    }
}
