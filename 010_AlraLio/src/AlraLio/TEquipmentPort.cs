/*
 * Drives one piece of serial equipment from comma-separated text commands and can copy its output
 * to a log file. Analyse parses a command and dispatches to Configure, Leave, Log, LogCsv, EndLog,
 * WaitFor or Send. Configure opens a TGenericSerialPort and subscribes _GSP_NewLineEvent, which
 * pulls the received text, splits it on Separator, releases a pending WaitFor when a line holds
 * the trigger, and writes non-blank lines to the log. _SW and Separator are shared between the
 * caller's thread and the port's receive thread, with LSW guarding the writer. Configure has to
 * run before Send, WaitFor or Leave, because those use _GSP.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Timers;
using System.Threading;
using System.Collections.Generic;
using Tools;

namespace AlraLio
{
    public class TEquipmentPort : IDisposable
    {

        /// <summary>
        /// Created by Configure and stays null until then.
        /// </summary>
        private TGenericSerialPort _GSP = null;
        /// <summary>
        /// Open log file; null means no logging, and at most one file is open at a time.
        /// </summary>
        private StreamWriter _SW = null;
        /// <summary>
        /// Text that WaitFor is waiting for; while it is empty, received lines never set the event.
        /// </summary>
        private String StringTrigger = "";
        /// <summary>
        /// Released either by a line containing StringTrigger or by the Texe timer.
        /// </summary>
        private ManualResetEventSlim EventTriggerTerminated;
        private System.Timers.Timer Texe;
        /// <summary>
        /// Lock that keeps the receive thread from writing to _SW while Log, LogCsv or EndLog
        /// replace it.
        /// </summary>
        private Object LSW = new Object();
        private String PortComName;

        /// <summary>
        /// Strings that received text is split on: "\n" by default, plus the CSV separator while
        /// LogCsv is active.
        /// </summary>
        List<String> Separator = new List<string>();

        public TEquipmentPort()                                                 // constructeur
        {
            Separator.Add("\n");
             
        }
     
        #region public methods

        /// <summary>
        /// Expects four fields, for example "COM3,OPEN,9600,8": port name, the command word (not
        /// read here), baud rate and data bits. Parity, stop bits and the 1000 ms timeouts are
        /// fixed. A bad number is caught, reported, and gives false.
        /// </summary>
        public bool Configure(String Config)
        {
            String[] BoxValue = Config.Split(',');
            if (BoxValue.Length != 4)              {  return (false); }

            try // Ouvre et configure le port
            {
                PortComName = BoxValue[0];
                _GSP = new TGenericSerialPort(BoxValue[0], int.Parse(BoxValue[2]), int.Parse(BoxValue[3]),Parity.None, StopBits.One, 1000, 1000);
                _GSP.NewLineEvent += new NewLine(_GSP_NewLineEvent);
                return _GSP.Open();
            }
            catch (System.Exception ex) { AppSettings.News(AppEnv.AppModule.TEST_PLAN, "TEquipmentPort : [ Configure ] : " + ex.ToString()); return false; }          
        }
        /// <summary>
        /// Runs on the port's receive thread while TGenericSerialPort still holds its buffer lock,
        /// so the GetChunck call re-enters that lock on the same thread. Only text up to the last
        /// separator is taken, so a partial line waits for more data. With a CSV separator added,
        /// every field becomes its own log line.
        /// </summary>
        public void _GSP_NewLineEvent(object sender, NewLineEventArgs e)
        {
           
            {
                String DataIn = "";
                _GSP.GetChunck(ref DataIn,Separator.ToArray());            
                String[] lines = DataIn.Split(Separator.ToArray(), StringSplitOptions.None);
                foreach (String buffer in lines)                                                                                      // Add received string into log if needed
                {
                    // Any line containing the pattern releases WaitFor; the pattern is not removed
                    // from the text that gets logged.
                    if (StringTrigger.Length > 0)
                        if (buffer.Contains(StringTrigger)) { EventTriggerTerminated.Set(); }


                    lock (LSW)
                    {
                        // Trailing whitespace is removed and lines that end up empty are skipped,
                        // so the "\r" of a "\r\n" ending never reaches the file.
                        if (_SW != null)
                            if (buffer.TrimEnd().Length > 0)
                                _SW.WriteLine(buffer.TrimEnd());
                    }
                }



            }


        }
        /// <summary>
        /// Unsubscribing with a new delegate works because delegates compare equal by target and
        /// method. Any open log is closed too, and Separator goes back to "\n".
        /// </summary>
        public bool Leave(ref String info)                                // Libere la com indiquee
        {
            try 
            {
                _GSP.NewLineEvent -= new NewLine(_GSP_NewLineEvent); // Delegate event removal
                _GSP.Close();
                info = "TEquipmentPort : [ Leave ] : Close port " + PortComName;
                EndLog();
            }
            catch (System.Exception ex)
            { 
                AppSettings.News(AppEnv.AppModule.TEST_PLAN, "TEquipmentPort : [ Leave ] : " + ex.ToString()); return false;
            }
            return (true);
        }
        /// <summary>
        /// Makes up to four attempts and stops at the first one that _GSP.Send reports as
        /// successful.
        /// </summary>
        public bool Send(String Command)                                  // Envoyer une commande par le port Serie
        {
            bool RVD = false;
            for (int i = 4; !RVD && i > 0; )
            {
                RVD = _GSP.Send(Command); i--;
            }
            return RVD;
        }
        /// <summary>
        /// Blocks the caller until a received line contains Pattern or TimeOut milliseconds pass.
        /// The result is true in both cases; false comes only from an empty pattern. A fresh event
        /// is made per call, and the timer is what provides the timeout.
        /// </summary>
        public bool WaitFor(String Pattern, int TimeOut)                  // attend 1 chaine de caracteres du  receveur
        {
            if (Pattern.Length == 0) { return false; }
            EventTriggerTerminated = new ManualResetEventSlim();                // Event reset
            StringTrigger = Pattern;
            // System.Timers.Timer throws ArgumentException for an interval of zero or less; called
            // through Analyse, that lands in its catch.
            Texe = new System.Timers.Timer(TimeOut);
            Texe.Elapsed += new System.Timers.ElapsedEventHandler(TimElapsed);
            Texe.Enabled = true;
            EventTriggerTerminated.Wait();
            Texe.Enabled = false;
            Texe.Elapsed -= new System.Timers.ElapsedEventHandler(TimElapsed);
            return true;
        }
        /// <summary>
        /// Runs on a thread-pool thread when the timeout expires and unblocks WaitFor the same way
        /// a matching line does.
        /// </summary>
        public void TimElapsed(Object obj, EventArgs ea)
        {
            EventTriggerTerminated.Set();
            Texe.Enabled = false;
            Texe.Elapsed -= new System.Timers.ElapsedEventHandler(TimElapsed);
        }
        /// <summary>
        /// Creates the missing directory before opening the file. Returns false if a log is already
        /// open; failures are reported and also give false.
        /// </summary>
        public bool Log(String LogName)                                      // Ouvrir un fichier texte
        {
            bool retVal = false;
            lock (LSW)
            {
                if (_SW == null)
                {
                    try
                    {
                        String LogDir = Path.GetDirectoryName(LogName);
                        if (!String.IsNullOrEmpty(LogDir) && !Directory.Exists(LogDir))
                        {
                            Directory.CreateDirectory(LogDir);
                        }
                        _SW = new StreamWriter(LogName);
                        retVal = true;
                    }
                    catch (Exception ex) { AppSettings.News(AppEnv.AppModule.TEST_PLAN, "TEquipmentPort : [ Log ] : " + ex.ToString()); retVal = false; }

                }
                else { AppSettings.News(AppEnv.AppModule.TEST_PLAN, "TEquipmentPort : [ Log ] : already opened"); retVal = false; }
            }
            return retVal;
        }
        public bool LogCsv(String LogName, String Sep)                       // Ouvrir un fichier texte
        {
            bool retVal = false;
            lock (LSW)
            {
                if (_SW == null)
                {
                    try
                    {
                        String LogDir = Path.GetDirectoryName(LogName);
                        if (!String.IsNullOrEmpty(LogDir) && !Directory.Exists(LogDir))
                        {
                            Directory.CreateDirectory(LogDir);
                        }
                        // Quotes are removed, so both ";" and "\";\"" end up as the separator ;.
                        Separator.Add(Sep.Replace("\"", ""));
                        _SW = new StreamWriter(LogName);
                        retVal = true;
                    }
                    catch (Exception ex) { AppSettings.News(AppEnv.AppModule.TEST_PLAN, "TEquipmentPort : [ LogCsv ] : " + ex.ToString()); retVal = false; }

                }
                else { AppSettings.News(AppEnv.AppModule.TEST_PLAN, "TEquipmentPort : [ LogCsv ] : already opened"); retVal = false; }
            }
            return retVal;
        }
        /// <summary>
        /// Resets Separator even if closing fails afterwards. Having no open log counts as success
        /// and returns true.
        /// </summary>
        public bool EndLog()                                                // Fermer le fichier texte
        {
            bool retValue = false;
            lock (LSW)
            {
                if (_SW != null)
                {
                    try 
                    {
                        Separator = new List<string>();
                        Separator.Add("\n");
                        _SW.Close();
                        _SW = null;
                        retValue = true;
                    }
                    catch (Exception ex) { AppSettings.News(AppEnv.AppModule.TEST_PLAN, "TEquipmentPort : [ EndLog ] : " + ex.ToString()); retValue = false; }

                }
                else { AppSettings.News(AppEnv.AppModule.TEST_PLAN, "TEquipmentPort : [ EndLog ] : not opened"); retValue = true; }
            }
            return retValue;
        }
        /// <summary>
        /// Field 1 is the command word, matched without regard to case or surrounding spaces. A
        /// missing field or a bad number throws, gets reported as a grammar error, and returns
        /// false. An unknown command also returns false.
        /// </summary>
        public bool Analyse(String Request)                           // Analyse les ordres en provenance de l'arret/demarrage des logs de test
        {
            String[] values = Request.Split(',');       // decoupage de la chaine d'entrée
            try
            {

                if (values[1].Trim().ToUpper().CompareTo("OPEN") == 0)                   // Open the specified port
                    return Configure(Request);
                if (values[1].Trim().ToUpper().CompareTo("CLOSE") == 0)                                       // leave the port
                {
                    String info = "";
                    return Leave(ref info);
                }

                if (values[1].Trim().ToUpper().CompareTo("LOG") == 0)
                    return Log(values[2]);

                if (values[1].Trim().ToUpper().CompareTo("LOGCSV") == 0)
                {
                    if (values.Length >= 4)
                    {

                        // The separator is the text between the first and last double quote, for
                        // example "COM3,LOGCSV,out.csv,\";\"" gives ;. With fewer than four fields
                        // the separator is a comma.
                        int start = Request.IndexOf('"'); int end = Request.LastIndexOf('"');                 // Compute Format  
                        if ((start != -1) && (end != -1) && (start != -1) && (end != -1) && ((end - start) > 0))
                            return LogCsv(values[2], Request.Substring(start + 1, end - (start + 1)));
                        else return false;
                    }
                    else return LogCsv(values[2], ",");
                }

                if (values[1].Trim().ToUpper().CompareTo("ENDLOG") == 0)
                    return EndLog();

                if (values[1].Trim().ToUpper().CompareTo("WAITFOR") == 0)
                {
                    // For example "COM3,WAITFOR,5000,\"READY\"" waits up to 5000 ms for READY.
                    // Because the pattern is cut out of the full request, it may contain commas.
                    int start = Request.IndexOf('"'); int end = Request.LastIndexOf('"');
                    if ((start != -1) && (end != -1) && (start != -1) && (end != -1) && ((end - start) > 0))
                        return WaitFor(Request.Substring(start + 1, end - (start + 1)), int.Parse(values[2]));
                    else return false;
                }
                if (values[1].Trim().ToUpper().CompareTo("SEND") == 0)
                {
                    // For example "COM3,SEND,\"*RST\"" sends *RST. The quotes are needed; without
                    // them the result is false.
                    int start = Request.IndexOf('"'); int end = Request.LastIndexOf('"');
                    if ((start != -1) && (end != -1) && ((end - start) > 0))
                        return Send(Request.Substring(start + 1, end - (start + 1)));
                    else return false;
                }

            }
            catch (System.Exception e) { AppSettings.News(AppEnv.AppModule.TEST_PLAN, "TEquipmentPort : [ Analyse ] : grammar error [" + Request + "] " + e.ToString()); return false; }


            return false;
        }

        #endregion

        #region IDisposable members
        /// <summary>
        /// Makes repeated Dispose calls do nothing.
        /// </summary>
        private bool disposed = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Release Specific Ressources.
                    if (_SW != null) { _SW.Dispose(); _SW = null; }
                    // The event and the timer exist only after WaitFor has run, so both can still
                    // be null here.
                    if (EventTriggerTerminated != null) { EventTriggerTerminated.Dispose(); EventTriggerTerminated = null; }
                    if (Texe != null) { Texe.Dispose(); Texe = null; }
                    if (_GSP != null) { _GSP.Dispose(); _GSP = null; }
                }

                // Note disposing has been done.
                disposed = true;

            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
