using System;
using System.Linq;
using System.Windows.Forms;

namespace Tools.MessageBoxes
{
    /// <summary>
    /// Library of messageBoxes.
    /// Show message expecting from user a text input or dialog box for choosing existing file or path.
    /// </summary>
    public static class ToolMessageBoxes
    {
       /// <summary>
       /// Shows a MessageBox with OK Button and an icon error.
       /// </summary>
       /// <param name="Msg"> String of message.</param> 
        public static DialogResult Error(String Msg)
        {
            // Hand shows the error icon. With only an OK button the result is OK.
            return MessageBox.Show(Msg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// Shows a MessageBox with OK Button and an icon warning.
        /// </summary>
        /// <param name="Msg"> String of message.</param> 
        public static DialogResult Warning(String Msg)
        {
            // Exclamation shows the warning icon.
            return MessageBox.Show(Msg, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Shows a MessageBox with OK Button and an icon information.
        /// </summary>
        /// <param name="Msg"> String of message.</param> 
        public static DialogResult Information(String Msg)
        {
            // Asterisk shows the information icon.
            return MessageBox.Show(Msg, "Information", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Shows a MessageBox with YES/NO Buttons and an icon question.
        /// </summary>
        /// <param name="Msg"> String of message.</param> 
        public static DialogResult QuestionYesNo(String Msg)
        {
            // Returns Yes or No. The YesNo box cannot be dismissed without a choice.
            return MessageBox.Show(Msg, "Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
        }

        /// <summary>
        /// Shows a FolderBrowserDialog for choosing a path.
        /// </summary>
        /// <param name="Directory">Return a string of the path chosen by user.</param>
        /// <param name="LastPath">The optional given last path.</param>
        /// <returns>The DialogResult (OK/CANCEL).</returns>
        public static DialogResult GiveMeAPath(ref string Directory,String LastPath=null)
        {
            // Directory is changed only when the user confirms with OK, so a caller's default
            // survives a cancel. A null LastPath keeps the dialog's default selection.
            FolderBrowserDialog fbd = new FolderBrowserDialog();

            if (LastPath!=null)
                fbd.SelectedPath = LastPath;

            DialogResult result = fbd.ShowDialog();
            if (result == DialogResult.OK)
            {
                Directory = fbd.SelectedPath;
            }
            return result;
        }

        /// <summary>
        /// Shows a FolderBrowserDialog for choosing a path.
        /// </summary>
        /// <param name="Directory">Return a string of the path chosen by user.</param>
        /// <param name="Prompt">Prompt message to show.</param>
        /// <param name="LastPath">The optional given last path.</param>
        /// <returns>The DialogResult (OK/CANCEL)</returns>
        public static DialogResult GiveMeAPathPrompt(ref string Directory, string Prompt, String LastPath = null)
        {
            // Behaves like GiveMeAPath, with Prompt shown as the description above the folder
            // tree.
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.Description = Prompt;

            if (LastPath!=null)
                fbd.SelectedPath = LastPath;

            DialogResult result = fbd.ShowDialog();
            if (result == DialogResult.OK)
            {
                Directory = fbd.SelectedPath;
            }
            return result;
        }

        /// <summary>
        /// Shows an OpenFileDialog for choosing a file.
        /// </summary>
        /// <param name="FilePath">Return a string of the file chosen by user.</param>
        /// <param name="LastFile"> The optional given last file loaded.</param>
        /// <returns>The DialogResult (OK/CANCEL)</returns>
        public static DialogResult GiveMeAFile(ref String FilePath,String LastFile=null)
        {
            // FilePath is written only on OK. LastFile pre-fills the file name box.
            OpenFileDialog fbd = new OpenFileDialog();

            if (LastFile != null)
                fbd.FileName = LastFile;

            DialogResult result = fbd.ShowDialog();
            if (result == DialogResult.OK)
            {
                FilePath = fbd.FileName;
            }
            return result;
        }

        /// <summary>
        /// Shows an OpenFileDialog for choosing a file.
        /// </summary>
        /// <param name="FilePath">Return a string of the file chosen by user.</param>
        /// <param name="Prompt">Prompt message to show.</param>
        /// <param name="LastFile"> The optional given last file loaded.</param>
        /// <returns>The DialogResult (OK/CANCEL)</returns>
        public static DialogResult GiveMeAFilePrompt(ref String FilePath, string Prompt,String LastFile = null)
        {
            // Prompt becomes the dialog title; otherwise this behaves like GiveMeAFile.
            OpenFileDialog fbd = new OpenFileDialog();
            fbd.Title = Prompt;

            if (LastFile != null)
                fbd.FileName = LastFile;

            DialogResult result = fbd.ShowDialog();
            if (result == DialogResult.OK)
            {
                FilePath = fbd.FileName;
            }
            return result;
        }

        /// <summary>
        /// Shows an OpenFileDialog for choosing a file with specific extension filter.
        /// </summary>
        /// <param name="FilePath">Return the FilePath</param>
        /// <param name="Folder">Given initial Folder</param>
        /// <param name="filter">If filter not null then fix filter of filtered file extension.</param>
        /// <returns>The DialogResult (OK/CANCEL).</returns>
        public static DialogResult GiveMeAFile(ref String FilePath, String Folder, String filter)
        {
            // A null Folder keeps the default start folder. A null or empty filter keeps the
            // default filter. Otherwise the filter must be "description|pattern" pairs, or setting
            // Filter throws ArgumentException.
            OpenFileDialog fbd = new OpenFileDialog();
            if (Folder != null)
                fbd.InitialDirectory = Folder;

            if (filter != null && filter.Count() != 0)
                fbd.Filter = filter;

            DialogResult result = fbd.ShowDialog();
            if (result == DialogResult.OK)
            {
                FilePath = fbd.FileName;
            }
            return result;
        }

        /// <summary>
        /// Shows a SaveFileDialog for saving a file with specific extension filter.
        /// </summary>
        /// <param name="FilePath">Return the FilePath</param>
        /// <param name="Directory">Given initial Folder</param>
        /// <param name="filter">If filter not null then fix filter of filtered file extension.</param>
        /// <returns>The DialogResult (OK/CANCEL).</returns>
        public static DialogResult SaveMeAFile(ref String FilePath, String Directory, String filter)
        {
            // Follows the same rules as GiveMeAFile. By default, SaveFileDialog asks before
            // overwriting an existing file.
            SaveFileDialog fbd = new SaveFileDialog();
            if (Directory != null)
                fbd.InitialDirectory = Directory;

            if (filter != null && filter.Count() != 0)
                fbd.Filter = filter;

            DialogResult result = fbd.ShowDialog();
            if (result == DialogResult.OK)
            {
                FilePath = fbd.FileName;
            }
            return result;

        }
    }
}
