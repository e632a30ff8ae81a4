/*
 * Wraps one text writer opened on a file when the object is built, either emptying the file first
 * (CREATE) or adding to its end (APPEND). Any exception while opening, writing or closing sets
 * Busy. From then on Write, WriteLine and Close skip the writer. Callers check IsBusy right after
 * construction to learn whether the file opened.
 */
using System;
using System.IO;

namespace Tools.Logs
{
    public class LogHandle:ILogHandle
    {
        public enum Mode
        {
            /// <summary>
            /// Erase previous file with same name and create a new file.
            /// </summary>
            CREATE,
            /// <summary>
            /// Append the following data to the end of the existing file.
            /// </summary>
            APPEND
        };

        public string  Alias { get; private set; }

        /// <summary>
        /// Set once any file operation has thrown and never cleared, so the handle stays inert
        /// afterwards.
        /// </summary>
        bool Busy { get; set; }
        TextWriter TW { get; set; }

        public LogHandle(String alias, String FilePath, Mode mode=Mode.CREATE)
        {
            // --- Create the Filewriter

            try
            {
                Busy = false;
                switch (mode)
                {
                    case Mode.APPEND:
                        TW = IOService.OpenWriteOnlyText(FilePath, true, false); ;
                        break;
                    case Mode.CREATE:
                    default:
                        // CREATE removes an existing file before opening, so old log lines are
                        // never mixed with new ones; a missing file is simply created.
                        if (File.Exists(FilePath))
                        {
                            File.Delete(FilePath);
                        }
                        TW = IOService.OpenWriteOnlyText(FilePath, false, false); ;
                        break;
                }
                // Reached only when opening succeeded, so a failed handle keeps a null Alias.
                Alias = alias;
            }
            catch (System.Exception)
            {
                Busy = true;
            }
        }

        public Boolean IsBusy()
        { 
            return Busy; 
        }

        public bool Close()
        {
            try
            {
                if (TW!=null && !Busy)
                {
                    TW.Close();
                }
                return true;
            }
            catch (System.Exception)
            {
                Busy = true;
                return false ;
            }
        }

        public bool Write(string content)
        {
            // Returns false only when the writer itself throws; a busy or writerless handle
            // returns true without writing anything.
            try
            {
                if (TW != null && !Busy)
                {
                    TW.Write(content);
                }
                return true;
            }
            catch (System.Exception)
            {
                Busy = true;
                return false;
            }
        }

        public bool WriteLine(string content)
        {
            try
            {
                if (TW != null && !Busy)
                {
                    TW.WriteLine(content);
                }
                return true;
            }
            catch (System.Exception)
            {
                Busy = true;
                return false;
            }
        }
    }
}
