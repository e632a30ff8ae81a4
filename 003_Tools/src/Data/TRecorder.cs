/*
 * Records bytes to one file at a time: CreateFile opens it, writeFile appends and flushes each
 * chunk, and closeFile flushes and releases it. All three take the same lock on LFileAccess, so
 * calls from different threads do not interleave on the stream. Errors are logged through the
 * shared log rather than thrown to the caller.
 */
using System;
using System.IO;

namespace Tools.Data
{
    public class TRecorder
    {
        /// <summary>
        /// Lock object held by every file method around fs, strPathFileName and bIsRecording.
        /// </summary>
        object LFileAccess;
        string strPathFileName;
        bool bIsRecording;
        FileStream fs;

        static ErrorIO log = new ErrorIO(11, 38, Vortex.Collect);
        public TRecorder()
        {
            strPathFileName = "";
            fs = null;
            bIsRecording = false;
            LFileAccess = new object();
        }
        public bool CreateFile(string strPathNameFileIn, FileShare eFileShareIn)
        {
            bool bIsOK = false;
            try
            {
                lock (LFileAccess)
                {
                    // Opening a new file first closes any one already open, so only one stream is
                    // held at a time.
                    if (fs != null)
                    {
                        fs.Close();
                        fs = null;
                    }
                    // The FileShare value is split into two flags: Read gives (true, false), Write
                    // gives (false, true), ReadWrite gives (true, true), and any other value gives
                    // (false, false).
                    fs = IOService.OpenCreateOnly(strPathNameFileIn, eFileShareIn == FileShare.Read || eFileShareIn == FileShare.ReadWrite, eFileShareIn == FileShare.Write || eFileShareIn == FileShare.ReadWrite, false);
                    strPathFileName = strPathNameFileIn;
                    bIsRecording = true;
                    log.SetInfo("Record started");
                    bIsOK = true;
                }
            }
            catch (Exception e)
            {
                string msg = string.Format(DataArray.vecData[41], strPathNameFileIn, e.Message);
                log.SetError(msg);
                bIsOK = false;
            }
            return bIsOK;
        }
        /// <summary>
        /// Closing with no open file does nothing and returns true, and a failure while closing is
        /// logged and also returns true.
        /// </summary>
        public bool closeFile()
        {
            bool bIsOk = true;
            try
            {
                lock (LFileAccess)
                {
                    if (fs != null)
                    {
                        fs.Flush();
                        fs.Close();
                        fs = null;
                        bIsRecording = false;
                        log.SetInfo("Record stopped");
                    }
                }
            }
            catch (Exception e)
            {
                string msg = string.Format(DataArray.vecData[42], strPathFileName, e.Message);
                log.SetError(msg);
                bIsOk = true;   // Continue to process ...
            }
            return bIsOk;
        }

        public bool writeFile(byte[] arrayToWriteIn, int nBytesToWriteIn)
        {
            bool bIsOk = false;
            try
            {
                lock (LFileAccess)
                {
                    if (fs != null)
                    {
                        // Writes the first nBytesToWriteIn bytes of the array and flushes at once;
                        // with no open file it writes nothing and returns false.
                        fs.Write(arrayToWriteIn, 0, nBytesToWriteIn);
                        fs.Flush();
                        bIsOk = true;
                    }
                }
            }
            catch (Exception e)
            {
                string msg = string.Format(DataArray.vecData[43], strPathFileName, e.Message);
                log.SetError(msg);
                bIsOk = false;
            }
            return bIsOk;
        }
        public bool IsRecording { get {return bIsRecording;} }
        public string NameFileRecording { get { return strPathFileName; } }
  
    }
}
