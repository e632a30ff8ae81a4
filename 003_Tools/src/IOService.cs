/*
 * Wraps the FileStream, StreamReader and StreamWriter constructors so that opening a file never
 * throws: any failure returns null, and when PopupMessage is true a message box names the file.
 * Readers check that the file exists first and report a missing file separately from an open
 * failure. Writers create whatever is missing. The caller owns the returned stream and must check
 * it for null and dispose it.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Tools.MessageBoxes;

namespace Tools
{
    /// <summary>
    /// Helper for basic file operations
    /// </summary>
    public class IOService
    {
        /// <summary>
        /// Open a file in read only 
        /// </summary>
        public static FileStream OpenReadOnly (string filename,
            bool PopupMessage = false)
        {
            FileStream res = null;
            // A missing file returns null without attempting the open, so the "does not exist" and
            // "Cannot open" messages tell the two cases apart.
            if (!File.Exists(filename))
            { if (PopupMessage) ToolMessageBoxes.Error(string.Format("File {0} does not exist", filename));}
            else
            {
                try
                {
                    // Any exception, such as a sharing violation or missing permission, is
                    // swallowed here and leaves res null.
                    res = new FileStream(filename, FileMode.Open, FileAccess.Read);
                }
                catch (Exception )
                { if (PopupMessage) ToolMessageBoxes.Error(string.Format("Cannot open file {0} in read only", filename)); }
            }
            return res;
        }

        /// <summary>
        /// Open a file in read/shared write only 
        /// </summary>
        public static FileStream OpenReadWriteShared(string filename,
            bool PopupMessage = false)
        {
            FileStream res = null;
            if (!File.Exists(filename))
            { if (PopupMessage) ToolMessageBoxes.Error(string.Format("File {0} does not exist", filename)); }
            else
            {
                try
                {
                    // Access stays read-only, but FileShare.ReadWrite lets the file be opened
                    // while another process still holds it for writing.
                    res = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                }
                catch (Exception)
                { if (PopupMessage) ToolMessageBoxes.Error(string.Format("Cannot open file {0} in read only", filename)); }
            }
            return res;
        }

        /// <summary>
        /// Open with a text Reader
        /// </summary>
        public static TextReader OpenReadOnlyText (string filename,
            bool PopupMessage = false)
        {
            StreamReader res = null;
            if (!File.Exists(filename))
            { if (PopupMessage) ToolMessageBoxes.Error(string.Format("File {0} does not exist", filename)); }
            else
            {
                try
                {
                    // Opened with StreamReader's own sharing defaults; OpenReadWriteShared is the
                    // variant that lets another writer keep the file open.
                    res = new StreamReader (filename);
                }
                catch (Exception)
                { if (PopupMessage) ToolMessageBoxes.Error(string.Format("Cannot open file {0} in read only", filename)); }
            }
            return res;
        }

        /// <summary>
        /// Open a file, and create if it doesn't exist
        /// </summary>
        public static FileStream OpenCreateOnly(string filename, bool ReadShared = false, bool WriteShared = false,
            bool PopupMessage = false)
        {
            FileStream res = null;

            try
            {
                FileShare share = FileShare.None;
                // Both flags give ReadWrite, a single flag gives just that share, and neither
                // gives None, which keeps other processes out while the stream is open.
                if (ReadShared && WriteShared)
                    share = FileShare.ReadWrite;
                else
                {
                    if (ReadShared)
                        share = FileShare.Read;
                    if (WriteShared)
                        share = FileShare.Write;
                }
                // OpenOrCreate does not truncate, so writing to an existing file overwrites bytes
                // from the start and leaves any longer old tail in place.
                res = new FileStream(filename, FileMode.OpenOrCreate, FileAccess.Write, share);

            }
            catch (Exception)
            { if (PopupMessage) ToolMessageBoxes.Error(string.Format("Cannot open file {0}", filename)); }

            return res;
        }

        /// <summary>
        /// Open write only using StreamWriter
        /// </summary>
        public static TextWriter OpenWriteOnlyText(string filename, bool append=false,
            bool PopupMessage = false)
        {
            StreamWriter res = null;
            // The existence check applies only when appending; with append false, a missing file
            // is simply created.
            if (!File.Exists(filename) && append!=false)
            { 
                if (PopupMessage) 
                    ToolMessageBoxes.Error(string.Format("File {0} does not exist", filename)); 
            }
            else
            {
                try
                {
                    // Create parent repertory if it does not exist
                    string directory = Path.GetDirectoryName(filename);
                    // GetDirectoryName returns an empty string for a bare file name, and this
                    // guard keeps CreateDirectory from being called with it.
                    if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                        Directory.CreateDirectory(directory);

                    // With append false an existing file is truncated; with append true, text is
                    // added at its end.
                    res = new StreamWriter(filename, append);
                }
                catch (Exception)
                {
                    if (PopupMessage)
                        ToolMessageBoxes.Error(string.Format("Cannot open file {0} in read only", filename));
                }
            }
            return res;
        }

        /// <summary>
        /// Create a create only file to write
        /// </summary>
        public static FileStream OpenWriteOnly(string filename,
            bool PopupMessage = false)
        {
            FileStream res = null;
            try
            {
                // Create parent repertory if it does not exist
                string directory = Path.GetDirectoryName(filename);
                if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                    Directory.CreateDirectory(directory);

                // FileMode.Create replaces any existing file with an empty one, or creates it if
                // absent.
                res = new FileStream(filename, FileMode.Create);
            }
            catch (Exception)
            { if (PopupMessage) ToolMessageBoxes.Error(string.Format("Cannot open file {0}", filename)); }
            return res;
        }
    }
}
