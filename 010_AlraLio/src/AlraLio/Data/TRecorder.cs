using System;
using System.Windows.Forms;
using System.IO;

using log4net;
using DataArray = Tools.Data.DataArray;

namespace AlraLio.Data
{
    /// <summary>
    /// Serializes open, close and write on one FileStream through LFileAccess, so a write from a
    /// reader thread never sees a stream that another thread is closing or swapping. The form
    /// passed to the constructor is not kept.
    /// </summary>
    public class TRecorder
    {
        /// <summary>
        /// recorder class constructor
        /// </summary>
        /// <param name="formLogViewIn">the form where there are allocated the autosave/recorder  controls</param>
        public TRecorder(FormLogView formLogViewIn)
        {
            this.strPathFileName = "";
            this.fs = null;
            this.bIsRecording = false;
            this.LFileAccess = new Object();
        }

        /// <summary>
        /// open file to record incoming nmea/debug messages 
        /// </summary> 
        /// <param name="strPathNameFileIn">in: path + file name</param>
        /// <param name="eFileModeIn">in: open/create modes</param>
        /// <param name="eFileAccessIn">in: access mode</param> 
        /// <param name="eFileShareIn">in: share mode</param> 
        /// <returns>true open success, false on error</returns>
        /// 
        public bool openFile(string strPathNameFileIn, FileMode eFileModeIn, FileAccess eFileAccessIn, FileShare eFileShareIn)
        {
            bool b_Ret = false;
            try
            {
                // Closing and reopening happen under one lock, so no write can land on the old
                // stream once the swap has begun.
                lock (LFileAccess)
                {
                    // close file, if exist
                    if (fs != null)
                    {
                        // An earlier recording file is closed first, so calling openFile twice
                        // never leaks a handle; the old file simply stops receiving data.
                        fs.Close();
                        fs = null;
                    }
                    // [1]open file
                    fs = new System.IO.FileStream(strPathNameFileIn, eFileModeIn, eFileAccessIn, eFileShareIn);
                    // [2] set name file oprning
                    this.strPathFileName = strPathNameFileIn;
                    // [3] set recorder status
                    this.bIsRecording = true;
                    // log
                    log.Info("Record started");
                    // [4] return value
                    b_Ret = true;
                }
            }
            catch (Exception ex)
            {
                    // If the FileStream constructor throws, fs was already set to null above, so
                    // later writes return false until a new open succeeds. strPathFileName and
                    // bIsRecording keep the values they had before.
                    string strErr = string.Format(DataArray.vecData[(int)DataArray.EnumData.E_OPEN_FILE_ERROR], strPathNameFileIn, ex.Message);
                    log.Error(strErr);
                    b_Ret = false;
            }

            return b_Ret;
        }

        /// <summary>
        /// close recording file if opened
        /// </summary>
        /// <returns>true operation ok, false error</returns>
        public bool closeFile()
        {
            // A call with no open file is not an error and returns true with nothing logged.
            bool b_Ret = true;
            try
            {
                lock (LFileAccess)
                {
                    // close file, if exist
                    if (fs != null)
                    {
                        // The flush comes before Close, so buffered bytes reach the file before
                        // the handle is released.
                        fs.Flush();
                        fs.Close();
                        fs = null;

                        //reset recording status
                        this.bIsRecording = false;

                        // log
                        log.Info("Record stopped");
                    }
                }
            }
            catch (Exception ex)
            {
                string strErr = string.Format(DataArray.vecData[(int)DataArray.EnumData.E_CLOSE_FILE_ERROR], strPathFileName, ex.Message);
                log.Error(strErr);
                // Failures are only logged. The method returns true either way, so callers cannot
                // detect a failed close from the return value.
                b_Ret = true;
            }

            return b_Ret;
        }

        /// <summary>
        /// write on recording file incoming NMEA/Debug messages
        /// </summary>
        /// <param name="arrayToWriteIn">incoming NMEA/Debug message</param>
        /// <param name="nBytesToWriteIn">incoming message length</param>
        /// <returns>true write ok, false otherwise</returns>
        public bool writeFile(Byte[] arrayToWriteIn, int nBytesToWriteIn)
        {
            bool b_Ret = false;
            try
            {
                // Holding the lock across Write and Flush keeps each message whole in the file,
                // even when two callers write at the same time.
                lock (LFileAccess)
                {
                    // save incoming NMEA/Debug message on open recording file
                    if (fs != null)
                    {
                        // nBytesToWriteIn must lie between 0 and the array length. Otherwise Write
                        // throws, and the failure is logged and reported as false.
                        fs.Write(arrayToWriteIn, 0, nBytesToWriteIn);
                        // Each message is flushed right away, so the file stays current if the
                        // program stops; the cost is one disk flush per message.
                        fs.Flush();

                        // False is also returned when no file is open, so a false result does not
                        // always mean an I/O error.
                        b_Ret = true;
                    }
                }
            }
            catch (Exception ex)
            {
                string strErr = string.Format(DataArray.vecData[(int)DataArray.EnumData.E_WRITE_FILE_ERROR], strPathFileName, ex.Message);
                log.Error(strErr);
                b_Ret = false;
            }

            return b_Ret;
        }

        /// <summary>
        /// Read without taking the lock, so the value can lag behind an open or close that is
        /// running on another thread.
        /// </summary>
        public bool IsRecording
        {
            get { return bIsRecording; }
        }

        public string NameFileRecording
        {
            get { return strPathFileName; }
        }

        #region Private Data

        private static readonly ILog log = LogManager.GetLogger("TRecorder");

        /// <summary>
        /// data protection: serializes any access to the recording file
        /// </summary>
        private Object LFileAccess;

        /// <summary>
        /// string conaining path + name of the recorder file
        /// </summary>
        private string strPathFileName;

        /// <summary>
        /// true if recording is active
        /// </summary>
        private bool bIsRecording;

        /// <summary>
        /// binary stream used to manage the file
        /// </summary>
        private FileStream fs;

        #endregion
    }
}
