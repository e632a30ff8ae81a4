/*
 * Drives a line-oriented serial instrument from text commands: Analyse parses a comma-separated
 * request and dispatches to opening or closing the port, sending text, waiting for a pattern, or
 * logging received lines to a file. Received data reaches this class through the port wrapper's
 * NewLineEvent, whose handler pulls finished text, splits it into lines, writes them to the open
 * log and releases a pending WaitFor when a line contains the awaited pattern. The Separator list
 * is shared by the receive handler and the log methods, so opening a CSV log changes how incoming
 * text is cut until EndLog restores it. Configure must succeed before Send, WaitFor or Leave are
 * used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Timers;

namespace Tools
{
    public class TEquipmentPort : IDisposable
    {
        protected static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.MANAGER, (int)ApplicationSystem.ID.SERIAL_PORT, Vortex.Collect);
        /// <summary>
        /// Pattern WaitFor is waiting for; while it is empty the receive handler never signals the
        /// wait event. It keeps its last value after WaitFor returns.
        /// </summary>
        private string StringTrigger = "";
        TGenericSerialPort _GSP;
        private StreamWriter _SW;
        /// <summary>
        /// Guards _SW so the receive handler, which runs on the serial port's event thread, never
        /// writes to a writer that is being opened or closed.
        /// </summary>
        private object LSW = new object();
        private ManualResetEventSlim EventTriggerTerminated;
        private System.Timers.Timer Texe;
        /// <summary>
        /// Strings that mark line ends in received text; it always starts with "\n", and LogCsv
        /// appends the CSV separator so each field is also treated as its own line.
        /// </summary>
        private List<string> Separator = new List<string>();
        private string PortComName;
        private bool disposed = false;

        public TEquipmentPort()
        {
            Separator.Add("\n");
        }

        public bool Configure(string Config)
        {
            // Expects exactly four fields, e.g. "COM3,OPEN,9600,8": field 0 is the port name,
            // field 2 the baud rate and field 3 the data bits; field 1 is the verb Analyse matched
            // and is not read here. Any other field count returns false without touching the port.
            string[] TabConfig = Config.Split(',');
            if (TabConfig.Length != 4)
            {
                return false;
            }
            try
            {
                PortComName = TabConfig[0];
                // Parity, stop bits and the 1000 ms read and write timeouts are fixed; a
                // non-numeric baud rate or data-bits field throws, is logged as info and returns
                // false.
                _GSP = new TGenericSerialPort(TabConfig[0], int.Parse(TabConfig[2]), int.Parse(TabConfig[3]), Parity.None, StopBits.One, 1000,1000);
                // The handler is attached before Open, so it is in place for the first received
                // data.
                _GSP.NewLineEvent += new NewLine(_GSP_NewLineEvent);
                return _GSP.Open();
            }
            catch (Exception ex)
            {
                log.SetInfo("TEquipmentPort : [ Configure ] : " + ex.ToString());
                return false;
            }
        }

        public void _GSP_NewLineEvent(object sender, NewLineEventArgs e)
        {
            string BufferLines = "";
            // GetChunck moves everything before the last separator seen into BufferLines and keeps
            // the rest buffered, so a line split across two receive events is only handled once
            // its end arrives; with no usable separator BufferLines stays empty.
            _GSP.GetChunck(ref BufferLines, Separator.ToArray());
            // StringSplitOptions.None keeps empty pieces, e.g. the chunk "\nVOLT 1.2\r" gives ""
            // and "VOLT 1.2\r"; the empty piece is skipped by the length check below.
            foreach (string line in BufferLines.Split(Separator.ToArray(), StringSplitOptions.None))
            {
                if (StringTrigger.Length != 0 && line.Contains(StringTrigger))
                {
                    EventTriggerTerminated.Set();
                }
                lock (LSW)
                {
                    // TrimEnd with an empty character array strips trailing white space, so
                    // carriage returns are removed and lines holding only white space are not
                    // written.
                    if (_SW != null && line.TrimEnd(new char[] { }).Length != 0)
                    {
                        _SW.WriteLine(line.TrimEnd(new char[] { }));
                    }
                }
            }
        }

        /// <summary>
        /// Detaches the handler before closing the port, then closes any open log; info is filled
        /// only on success, and an exception from the port is logged and returns false.
        /// </summary>
        public bool Leave(ref string info)
        {
            try
            {
                _GSP.NewLineEvent -= new NewLine(_GSP_NewLineEvent);
                _GSP.Close();
                info = "TEquipmentPort : [ Leave ] : Close port " + PortComName;
                EndLog();
                return true;
            }
            catch (Exception ex)
            {
                log.SetError("TEquipmentPort : [ Leave ] : " + ex.ToString());
                return false;
            }
        }

        public bool Send(string Command)
        {
            bool cmdretCode = false;
            // Tries the send up to four times, stopping at the first success; returns false only
            // if all four attempts failed.
            for (int count = 4; !cmdretCode && count > 0; count--)
            {
                cmdretCode = _GSP.Send(Command);
            }
            return cmdretCode;
        }

        public bool WaitFor(string Pattern, int TimeOut)
        {
            // An empty pattern returns false at once without waiting.
            if (Pattern.Length == 0) return false;
            StringTrigger = Pattern;
            // The timer calls TimElapsed after TimeOut milliseconds, which releases the wait even
            // if no line matched.
            Texe = new System.Timers.Timer(TimeOut);
            Texe.Elapsed += new ElapsedEventHandler(TimElapsed);
            Texe.Enabled = true;
            // A new event is created for each wait, then the calling thread blocks until the
            // receive handler sees a line containing Pattern or the timer elapses.
            EventTriggerTerminated = new ManualResetEventSlim();
            EventTriggerTerminated.Wait();
            Texe.Enabled = false;
            Texe.Elapsed -= new ElapsedEventHandler(TimElapsed);
            // Returns true in both cases, so callers cannot tell a match from a timeout by the
            // result.
            return true;
        }

        /// <summary>
        /// Runs on a thread-pool thread when the timeout expires; it releases WaitFor and disables
        /// the timer so it does not fire again.
        /// </summary>
        public void TimElapsed(Object obj, EventArgs ea)
        {
            EventTriggerTerminated.Set();
            Texe.Enabled = false;
            Texe.Elapsed -= new ElapsedEventHandler(TimElapsed);
        }

        public bool Log(string LogName)
        {
            lock (LSW)
            {
                if (_SW == null)
                {
                    try
                    {
                        // Creates the log's parent folder when the path names one that does not
                        // exist; a bare file name has no directory part and is opened relative to
                        // the current directory.
                        if (!string.IsNullOrEmpty(Path.GetDirectoryName(LogName)) && !Directory.Exists(Path.GetDirectoryName(LogName)))
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(LogName));
                        }
                        // appened to the file, not overwriting it
                        _SW = new StreamWriter(LogName, true);
                        // Only one log can be open at a time; a second Log or LogCsv call fails
                        // until EndLog closes the first.
                        return true;
                    }
                    catch (Exception ex)
                    {
                        log.SetError("TEquipmentPort : [ Log ] : " + ex.ToString());
                        return false;
                    }
                }
                else
                {
                    log.SetError("TEquipmentPort : [ Log ] : already opened");
                    return false;
                }
            }
        }

        public bool LogCsv(string LogName, string Sep)
        {
            lock (LSW)
            {
                if (_SW == null)
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(Path.GetDirectoryName(LogName)) && !Directory.Exists(Path.GetDirectoryName(LogName)))
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(LogName));
                        }
                        // Double quotes are stripped, so a separator given as ";" wrapped in quote
                        // marks becomes just ";"; from then on received text is also split at each
                        // ";" and every field is written on its own line.
                        Separator.Add(Sep.Replace("\"", ""));
                        // appened to the file, not overwriting it
                        _SW = new StreamWriter(LogName, true);
                        return true;
                    }
                    catch (Exception ex)
                    {
                        log.SetError("TEquipmentPort : [ LogCsv ] : " + ex.ToString());
                        return false;
                    }
                }
                else
                {
                    log.SetError("TEquipmentPort : [ LogCsv ] : already opened");
                    return false;
                }
            }
        }

        public bool EndLog()
        {
            lock (LSW)
            {
                if (_SW != null)
                {
                    try
                    {
                        // Separators are reset to the single "\n" before closing, undoing any CSV
                        // separator added by LogCsv.
                        Separator = new List<string>();
                        Separator.Add("\n");
                        _SW.Close();
                        _SW = null;
                        return true;
                    }
                    catch (Exception ex)
                    {
                        log.SetError("TEquipmentPort : [ EndLog ] : " + ex.ToString());
                        return false;
                    }
                }
                else
                {
                    log.SetWarning("TEquipmentPort : [ EndLog ] : not opened");
                    // Closing when no log is open only warns and still reports success, so Leave
                    // can call this unconditionally.
                    return true;
                }
            }
        }

        public bool Analyse(string Request)
        {
            // The verb is field 1, compared after trimming and upper-casing, so " send " and
            // "SEND" match alike; a request with fewer than two fields throws and is caught below
            // as a grammar error.
            string[] split = Request.Split(',');
            try
            {
                // OPEN passes the whole request to Configure, which also requires exactly four
                // fields.
                if (split[1].Trim().ToUpper().CompareTo("OPEN") == 0) return Configure(Request);
                if (split[1].Trim().ToUpper().CompareTo("CLOSE") == 0)
                {
                    string dummy = "";
	                return Leave(ref dummy);
                }
                // The file name is field 2 of the comma split, so it cannot itself contain a
                // comma.
                if (split[1].Trim().ToUpper().CompareTo("LOG") == 0) return Log(split[2]);
                if (split[1].Trim().ToUpper().CompareTo("LOGCSV") == 0)
                {
                    // With three fields the CSV separator defaults to ","; otherwise it is the
                    // text between the first and last double quote. A quoted comma such as
                    // COM3,LOGCSV,out.csv,"," splits into five fields but still yields "," from
                    // between the quotes.
                    if (split.Length < 4)
                    {
                        return LogCsv(split[2], ",");
                    }
                    else
                    {
                        // A single quote mark gives equal first and last indices, so the
                        // difference check rejects it and the request returns false.
                        int FindBeg = Request.IndexOf('"');
                        int FindEnd = Request.LastIndexOf('"');
                        if ((FindBeg != -1) && (FindEnd != -1) && (FindBeg != -1) && (FindEnd != -1) && FindEnd - FindBeg > 0)
                        {
                            return LogCsv(split[2], Request.Substring(FindBeg + 1, FindEnd - (FindBeg + 1)));
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                if (split[1].Trim().ToUpper().CompareTo("ENDLOG") == 0) return EndLog();
                // e.g. COM3,WAITFOR,5000,"READY" waits up to 5000 ms for a line containing READY;
                // field 2 must be the timeout, and the pattern is everything between the first and
                // last quote, so it may contain commas.
                if (split[1].Trim().ToUpper().CompareTo("WAITFOR") == 0)
                {
                    int FindBeg = Request.IndexOf('"');
                    int FindEnd = Request.LastIndexOf('"');
                    if ((FindBeg != -1) && (FindEnd != -1) && (FindBeg != -1) && (FindEnd != -1) && FindEnd - FindBeg > 0)
                    {
                        return WaitFor(Request.Substring(FindBeg + 1, FindEnd - (FindBeg + 1)), int.Parse(split[2]));
                    }
                    else
                    {
                        return false;
                    }
                }
                // SEND writes the text between the first and last quote, e.g. COM3,SEND,"*RST"
                // sends *RST followed by "\n".
                if (split[1].Trim().ToUpper().CompareTo("SEND") == 0)
                {
                    int FindBeg = Request.IndexOf('"');
                    int FindEnd = Request.LastIndexOf('"');
                    if ((FindBeg != -1) && (FindEnd != -1) && FindEnd - FindBeg > 0)
                    {
                        return Send(Request.Substring(FindBeg + 1, FindEnd - (FindBeg + 1)));
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failed number parsing and missing fields land here and are logged with the full
                // request.
                log.SetError("TEquipmentPort : [ Analyse ] : grammar error [" + Request + "] " + ex.ToString());
                return false;
            }
            // Unknown verbs fall through to false.
            return false;
        }
        #region IDisposable Membres

        protected virtual void Dispose(bool disposing)
        {
            // The disposed flag makes repeat calls do nothing; the log writer, wait event, timer
            // and port wrapper are each released and nulled, and the wrapper disposes its serial
            // port.
            if (!this.disposed)
            {
                if (disposing)
                {
                    ///////////////////////////////////////////////////////////////////
                    //////////// MANAGED RESSOURCES RELEASE ///////////////////////////
                    ///////////////////////////////////////////////////////////////////

                    if (_SW != null)
                    {
                        _SW.Dispose();
                        _SW = null;
                    }

                    if (EventTriggerTerminated != null)
                    {
                        EventTriggerTerminated.Dispose();
                        EventTriggerTerminated = null;
                    }
                    if (Texe != null)
                    {
                        Texe.Dispose();
                        Texe = null;
                    }
                    if (_GSP != null)
                    {
                        _GSP.Dispose();
                        _GSP = null;
                    }
                }
                /////////////////////////////////////////////////////////////////////////
                //////////// UNMANAGED RESSOURCES RELEASE ///////////////////////////////
                /////////////////////////////////////////////////////////////////////////
                this.disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        #endregion
    }
}
