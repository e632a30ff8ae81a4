/*
 * Process-wide logger that drops each message whose level bit is not set in ReportLevel and passes
 * the rest to the current ILoggerOutput as one line. The public per-level methods all feed the
 * private WriteMessage overloads. The format-string overloads check the mask before formatting and
 * then hand the finished text to the core overload, which checks it again and builds the line.
 * MessageCount is shared state across all levels and grows only for messages that pass the mask.
 */
using drarovel.Logging;
using System;
using System.Collections.Concurrent;
using System.Globalization;
using Tools;

namespace drarovel.Logging
{
    public class Logger
    {
        /// <summary>
        /// Each level is its own power of two, so levels combine with | into a ReportLevel mask and
        /// Disable (0) as a mask lets nothing through.
        /// </summary>
        public static class MessageLevel
        {
            public const int Disable = 0;
            public const int Fatal = 1;
            public const int Error = 2;
            public const int Warning = 4;
            public const int Info = 8;
            public const int Debug = 16;
            public const int ConsoleOut = 32;

            /// <summary>
            /// The five level tags are each seven characters, so message text starts in the same
            /// column for every level.
            /// </summary>
            public const string InfoStr = "[INFO] ";
            public const string DebugStr = "[DEBUG]";
            public const string WarningStr = "[WARN] ";
            public const string ErrorStr = "[ERROR]";
            public const string FatalStr = "[FATAL]";
            public const string Console = "[CONSOLE]";

            /// <summary>
            /// Only exact single-level values map to a tag; a combined value such as Error | Fatal
            /// (3) falls to "[UNKNOWN]".
            /// </summary>
            public static string LevelToString(int level)
            {
                switch (level)
                {
                    case Info: return InfoStr;
                    case Debug: return DebugStr;
                    case Warning: return WarningStr;
                    case Error: return ErrorStr;
                    case Fatal: return FatalStr;
                    case ConsoleOut: return Console;
                    default: return "[UNKNOWN]";
                }
            }
        }

        private static Logger _Instance;
        private ILoggerOutput _Output;

        /// <summary>
        /// The instance is created on first access and the same one is returned afterwards.
        /// </summary>
        public static Logger Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new Logger();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Starts with timestamps and counters on, the "G" date pattern, every level but Debug, and
        /// console output.
        /// </summary>
        private Logger()
        {
            PrintMessageCount = true;
            PrintDateTime = true;
            DateTimeFormat = "G";
            ReportLevel = DefaultReportLevel;
            Output = new ConsoleLoggerOutput();
        }

        public bool PrintMessageCount { get; set; }

        public bool PrintDateTime { get; set; }

        public string DateTimeFormat { get; set; }

        public int ReportLevel { get; set; }

        public ILoggerOutput Output
        {
            get { return _Output; }
            // Refusing null lets WriteMessage call Output.write without checking for it.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Logger output can't be null.", "value");
                }
                _Output = value;
            }
        }

        /// <summary>
        /// A running number shared by all levels; it is only bumped for messages that pass the
        /// mask, even when PrintMessageCount is off.
        /// </summary>
        private long MessageCount = 0;
        private void WriteMessage(int level, string levelString, string message, Exception ex = null)
        {
            // With the default mask 47 (1|2|4|8|32), a Debug call gives 16 & 47 = 0 and returns
            // before anything is counted or written.
            if ((level & ReportLevel) == 0)
            {
                return;
            }
            string date = "";
            string count = "";
            string exDetail = "";
            MessageCount++;
            if (PrintDateTime)
            {
                // The timestamp uses InvariantCulture, so the pattern in DateTimeFormat gives the
                // same text whatever the machine's locale.
                date = "{0} - ".FormatInvariant(DateTime.Now.ToString(DateTimeFormat, CultureInfo.InvariantCulture));
            }
            if (PrintMessageCount)
            {
                count = "#{0} - ".FormatInvariant(MessageCount);
            }
            if (ex != null)
            {
                // When an exception is given, its type name, target site, source and message are
                // appended in parentheses after the text.
                exDetail = " ({0} From {1} - {2}: {3})".FormatInvariant(ex.GetType().Name, ex.TargetSite, ex.Source, ex.Message);
            }
            // Parts are joined tag, space, date, count, text and detail, e.g. "[ERROR] <time> - #5
            // - disk full", with each empty part adding nothing.
            Output.write("{0} {1}{2}{3}{4}".FormatInvariant(levelString, date, count, message, exDetail));
        }

        private void WriteMessage(int level, string levelString, string format, params object[] args)
        {
            // Checking here means the arguments are not formatted for a message that would be
            // dropped.
            if ((level & ReportLevel) == 0)
            {
                return;
            }
            // The cast to Exception makes this call pick the core overload instead of binding back
            // to this params overload.
            WriteMessage(level, levelString, format.FormatInvariant(args), (Exception)null);
        }

        private void WriteMessage(int level, string levelString, Exception ex, string format, params object[] args)
        {
            if ((level & ReportLevel) == 0)
            {
                return;
            }
            WriteMessage(level, levelString, format.FormatInvariant(args), ex);
        }
        /// <summary>
        /// Every level except Debug, which equals 47.
        /// </summary>
        const int DefaultReportLevel = (MessageLevel.Info | MessageLevel.ConsoleOut | MessageLevel.Warning | MessageLevel.Error | MessageLevel.Fatal);

        public void Info(string message, Exception ex)
        {
            WriteMessage(MessageLevel.Info, MessageLevel.InfoStr, message, ex);
        }
        public void Info(string message)
        {
            // Passing null sends the call to the two-argument overload with no exception detail.
            Info(message, null);
        }

        public void InfoFormat(string format, params object[] args)
        {
            WriteMessage(MessageLevel.Info, MessageLevel.InfoStr, format, args);
        }
        public void InfoFormat(Exception ex, string format, params object[] args)
        {
            WriteMessage(MessageLevel.Info, MessageLevel.InfoStr, ex, format, args);
        }

        public void Debug(string message, Exception ex)
        {
            WriteMessage(MessageLevel.Debug, MessageLevel.DebugStr, message, ex);
        }
        public void Debug(string message)
        {
            Debug(message, null);
        }
        public void DebugFormat(string format, params object[] args)
        {
            WriteMessage(MessageLevel.Debug, MessageLevel.DebugStr, format, args);
        }
        public void DebugFormat(Exception ex, string format, params object[] args)
        {
            WriteMessage(MessageLevel.Debug, MessageLevel.DebugStr, ex, format, args);
        }

        public void Warning(string message, Exception ex)
        {
            WriteMessage(MessageLevel.Warning, MessageLevel.WarningStr, message, ex);
        }
        public void Warning(string message)
        {
            Warning(message, null);
        }
        public void WarningFormat(string format, params object[] args)
        {
            WriteMessage(MessageLevel.Warning, MessageLevel.WarningStr, format, args);
        }
        public void WarningFormat(Exception ex, string format, params object[] args)
        {
            WriteMessage(MessageLevel.Warning, MessageLevel.WarningStr, ex, format, args);
        }

        public void Error(string message, Exception ex)
        {
            WriteMessage(MessageLevel.Error, MessageLevel.ErrorStr, message, ex);
        }
        public void Error(string message)
        {
            Error(message, null);
        }
        public void ErrorFormat(string format, params object[] args)
        {
            WriteMessage(MessageLevel.Error, MessageLevel.ErrorStr, format, args);
        }
        public void ErrorFormat(Exception ex, string format, params object[] args)
        {
            WriteMessage(MessageLevel.Error, MessageLevel.ErrorStr, ex, format, args);
        }

        public void Fatal(string message, Exception ex)
        {
            WriteMessage(MessageLevel.Fatal, MessageLevel.FatalStr, message, ex);
        }
        public void Fatal(string message)
        {
            Fatal(message, null);
        }
        public void FatalFormat(string format, params object[] args)
        {
            WriteMessage(MessageLevel.Fatal, MessageLevel.FatalStr, format, args);
        }
        public void FatalFormat(Exception ex, string format, params object[] args)
        {
            WriteMessage(MessageLevel.Fatal, MessageLevel.FatalStr, ex, format, args);
        }

        /// <summary>
        /// Writes straight to TSConsole rather than to Output. It adds no tag, timestamp or count,
        /// and does not touch MessageCount. Only a ReportLevel of exactly 0 silences it, so the
        /// ConsoleOut bit alone does not control it.
        /// </summary>
        public void ConsoleFormat(string format, params object[] args)
        {
            if (ReportLevel != 0)
            {
                TSConsole.Write(format, args);
            }
        }

    }
}
