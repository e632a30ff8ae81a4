/*
 * Collects log messages in memory as typed LogEntry items, formatting and prefixing each text at
 * the moment it is logged. Log.log hands out one shared DynLog, created on first access. Filter
 * pulls entries of the chosen types back out in logging order.
 */
using System;
using System.Collections.Generic;

namespace Tools
{
    /// <summary>
    /// Abstract class for logging mechanism, contains List of LogEntries, 
    /// Associated with several helper functions
    /// </summary>
    public abstract class LogAbstract
    {
        bool TimeStampTag;

        public List<LogEntry> Llogs = new List<LogEntry>();

        /// <summary>
        /// Prepended to every message; LogPrefix stores it with a trailing space, and Clear resets
        /// it along with the entries.
        /// </summary>
        protected string PreFix = "";
        public void Clear()
        { Llogs.Clear(); PreFix = ""; }

        /// <summary>
        /// Always calls String.Format, so a message containing braces with no arguments throws
        /// FormatException.
        /// </summary>
        public void LogError(String format, params object[] arg)
        { Llogs.Add(new LogEntry(LogEntry.TYPE.ERROR, PreFix + String.Format(format, arg))); }

        public void LogWarning (String format, params object[] arg)
        { Llogs.Add(new LogEntry(LogEntry.TYPE.WARNING, PreFix + String.Format(format, arg))); }

        public void LogInfo(String format, params object[] arg)
        { Llogs.Add(new LogEntry(LogEntry.TYPE.INFO, PreFix + String.Format(format, arg))); }

        public void LogBegin(String format, params object[] arg)
        { Llogs.Add(new LogEntry(LogEntry.TYPE.BEGIN, PreFix + String.Format(format, arg))); }

        public void LogEnd(String format, params object[] arg)
        { Llogs.Add(new LogEntry(LogEntry.TYPE.END, PreFix + String.Format(format, arg))); }

        /// <summary>
        /// LogPrefix("GPS") makes later messages start with "GPS "; entries already logged keep
        /// their old text.
        /// </summary>
        public void LogPrefix (String Prefix)
        { PreFix = Prefix + " "; }

        public void TimeStampActivation (bool TS = true)
        { TimeStampTag = TS; }

        public List<LogEntry> Filter (List<LogEntry.TYPE> LType)
        {
            List<LogEntry> Filtered = new List<LogEntry>();
            // Keeps logging order; the returned list is new, but its entries are the same objects
            // held in Llogs.
            foreach (LogEntry le in Llogs)
                if (LType.Contains (le.type))
                    Filtered.Add(le);
            return Filtered;
        }
    }

    /// <summary>
    /// Standard logger
    /// </summary>
    public static class Log
    {
        private static DynLog _log;

        public static DynLog log
        {
            get {
                // Created on first read; every later read returns the same instance.
                if (_log == null)
                    _log = new DynLog();
                return _log;
            }
        }
    }

    /// <summary>
    /// Standard logger
    /// </summary>
    public class DynLog : LogAbstract
    {
    }

    public class LogEntry
    {
        public enum TYPE { INFO, ERROR, WARNING, BEGIN, END }

        public TYPE type { get; private set; }
        public String Text { get; private set; }
        public LogEntry(TYPE typ, String text)
        {
            this.type = typ;
            this.Text = text;
        }
        /// <summary>
        /// Entries built from text alone get type INFO.
        /// </summary>
        public LogEntry(String text)
        {
            this.type = TYPE.INFO;
            this.Text = text;
        }
    }
}
