/*
 * Helpers that pick or create text files for export. The save dialogs open in the folder of the
 * static LastFile when that folder still exists. The dialog version of GiveFileHandleTextWriter
 * records each file it creates in LastFile, while ChooseFileName only reads it. Failure comes back
 * as null or false rather than as an exception, and callers own and must close any TextWriter they
 * receive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
namespace Tools.ExportInFile
{
    public class ToolExportInFile
    {
        public static string LastFile {get; private set;}
                
        /// <summary>
        /// This writes the shared static LastFile, so every new instance resets the starting folder
        /// for all callers. Passing nothing clears it.
        /// </summary>
        public ToolExportInFile(string lastfile=null)
        {
            LastFile = lastfile;
        }
        public static  TextWriter GiveFileHandleTextWriter()
        {
            SaveFileDialog DialogSave = new SaveFileDialog();
            if (LastFile != null && Directory.Exists(Path.GetDirectoryName(LastFile)))
                DialogSave.InitialDirectory = Path.GetDirectoryName(LastFile);
                // Cancel returns null. If the file cannot be created, a message box is shown, the
                // exception is logged and null is returned as well.
                if (DialogSave.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // File.CreateText overwrites a file that already exists.
                        TextWriter TextToFile = File.CreateText(DialogSave.FileName);
                        LastFile = DialogSave.FileName;
                        return TextToFile;
                    }
                    catch (Exception e)
                    {
                        Tools.MessageBoxes.ToolMessageBoxes.Error("Cannot open file");
                        Log.log.LogError(e.ToString());
                    }
                }
            return null;
        }
        /// <summary>
        /// Overwrites Location with one line per string and returns false if creating or writing
        /// throws. An empty list produces an empty file.
        /// </summary>
        public static bool ListStringIntoTxtFile(string Location, List<string> Lines)
        {
            TextWriter textToFile = null;
            try
            {
                textToFile = File.CreateText(Location);

                if (textToFile != null)
                {
                    foreach (string s in Lines)
                        textToFile.WriteLine(s);
                }
                else
                {
                    return false;
                }
                textToFile.Close();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Only asks for a name and creates nothing. filename is set to "" first, so a cancelled
        /// dialog leaves it empty and returns false. PrefName, when given, pre-fills the name box.
        /// </summary>
        public static bool ChooseFileName(ref string filename, string PrefName = null)
        {
            SaveFileDialog DialogSave = new SaveFileDialog();
            if (PrefName != null)
                DialogSave.FileName = PrefName;
            filename = "";
            if (LastFile != null && Directory.Exists(Path.GetDirectoryName(LastFile)))
                DialogSave.InitialDirectory = Path.GetDirectoryName(LastFile);
            if (DialogSave.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    filename = (DialogSave.FileName);
                    return true;
                }
                catch (Exception e)
                {
                    Tools.MessageBoxes.ToolMessageBoxes.Error("Cannot open file");
                    Log.log.LogError(e.ToString());
                }
            }
            return false;
        }
        /// <summary>
        /// Creates any folders missing from the path before the file itself, and returns null on
        /// any failure.
        /// </summary>
        public static TextWriter GiveFileHandleTextWriter(string textfile)
        {
            try
            {
                if (!Directory.Exists(Path.GetDirectoryName(textfile)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(textfile));
                }
                return File.CreateText(textfile);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
