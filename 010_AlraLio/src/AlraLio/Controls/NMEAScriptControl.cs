/*
 * Manages NMEA scripts stored as ".nms" files in the user settings folder. The combo box lists
 * script names, the rich text box edits a script's text, and the text box holds the name used for
 * saving, deleting and sending. The constructor fills the list, shows the first script (or
 * placeholder help when there is none) and attaches the tooltip, in that order. Sending only
 * disables the send button and raises `_Status` with the script name. The button stays disabled
 * until `UnlockExecution` is called. `GiveScriptContent` builds a whole control just to reuse
 * `LoadScript` and read back the editor text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using Tools.DirectoryContent;
using Tools.MessageBoxes;
using Tools;

namespace AlraLio.Controls
{
    /// <summary>
    /// Script for custom NMEA command
    /// </summary>
    public partial class NMEAScriptControl : UserControl
    {
        #region SCRIPT_EDITOR
        /// <summary>
        /// This text is used three ways: as the editor tooltip, as the help dialog, and as the
        /// editor content when no script exists.
        /// </summary>
        private const string Help = "Enter your NMEA command here" +
                                    "\nSend a command :             $PSTMHOT" +
                                    "\nDelay :                      DELAY 10 (10 milliseconds)" +
                                    "\nComment into script :        # My comment" +
                                    "\n" +
                                    "\nCall your script bellow by typing >Name of my script";
        #endregion

        #region PUBLIC
        public delegate void Status(object sender, NMEAScriptControlEventArgs e);
        public event Status _Status;
        #endregion

        public NMEAScriptControl()
        {
            InitializeComponent();

            FullFillListOfScript();
            ReloadDefaultScript();
            LoadTips();
        }

        /// <summary>
        /// Re-enables sending after `BT_SEND_Click` has disabled the button.
        /// </summary>
        public void UnlockExecution()
        {
            BT_SEND.Enabled = true;
        }

        private void LoadTips()
        {
            ToolTip tlt = new ToolTip();
            tlt.SetToolTip(RTB_SCRIPT_EDITOR, Help);
        }

        #region SCRIPT MANAGER
        /// <summary>
        /// This field initializer runs before the constructor body, so the folder is already set
        /// when the constructor fills the list.
        /// </summary>
        string LocalStoreFolder = Tools.AppSettings.Settings.User.SettingsPath;

        private void FullFillListOfScript()
        {
            // Open directory
            List<string> pfms = DirectoryContent.DirectoryContentFilter(LocalStoreFolder, new List<string>() { "*.nms" }, SearchOption.TopDirectoryOnly); // all script in local folder
            CB_SCRIPTS.Items.Clear();
            foreach (string file in pfms)
            {
                // Items hold names without the extension; `LoadScript`, `SaveScript` and
                // `DeleteScript` add ".nms" back. A file named only ".nms" has an empty name and
                // is skipped.
                if (Path.GetFileNameWithoutExtension(file).Count() != 0)
                    CB_SCRIPTS.Items.Add(Path.GetFileNameWithoutExtension(file));
            }
        }

        private bool LoadScript(string Name_nms)
        {
            // A missing file shows an error and returns false, and the editor keeps its current
            // text.
            if (!File.Exists(Path.Combine(LocalStoreFolder, Name_nms + ".nms")))
            {
                ToolMessageBoxes.Error("Cannot find " + Name_nms);
                return false;
            }

            try
            {
                TextReader tr = IOService.OpenReadOnlyText(Path.Combine(LocalStoreFolder, Name_nms + ".nms"), false);
                RTB_SCRIPT_EDITOR.Clear();
                RTB_SCRIPT_EDITOR.Text = tr.ReadToEnd();
                tr.Close();
            }
            catch (Exception) { ToolMessageBoxes.Error("Cannot read " + Name_nms); return false; }

            return true;
        }

        private bool SaveScript(string Name_nms)
        {
            try
            {
                TSConsole.WriteLine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
                // Text of length 0 or 1 is refused, so a single character such as "x" cannot be
                // saved.
                if (RTB_SCRIPT_EDITOR.Text == null || RTB_SCRIPT_EDITOR.Text.Count() <= 1)
                {
                    ToolMessageBoxes.Error("The content of your editor is empty or the format is not text (copy/paste).\n\nCannot save it");
                    return false;
                }
                TextWriter tw = IOService.OpenWriteOnlyText(Path.Combine(LocalStoreFolder, Name_nms + ".nms"), false, false);
                tw.Write(RTB_SCRIPT_EDITOR.Text);
                tw.Close();
            }
            catch (Exception) { ToolMessageBoxes.Error("Cannot save " + Name_nms); return false; }

            return true;
        }

        private bool DeleteScript(string Name_nms)
        {
            // A file that does not exist counts as deleted and returns true, so the caller still
            // refreshes the list and the editor.
            if (File.Exists(Path.Combine(LocalStoreFolder, Name_nms + ".nms")))
            {
                // Answering No returns false, so the delete handler leaves the list and the editor
                // as they are.
                if (ToolMessageBoxes.QuestionYesNo("Would you delete " + Name_nms + "?") == DialogResult.No) return false;
                try
                {
                    File.Delete(Path.Combine(LocalStoreFolder, Name_nms + ".nms"));
                }
                catch (Exception) { ToolMessageBoxes.Error("Cannot delete " + Name_nms); return false; }
                return true;
            }
            // File not exist no need to delete file
            return true;
        }
        #endregion

        #region UI
        private void BT_SAVE_Click(object sender, EventArgs e)
        {
            // Names that are only whitespace are refused. The list is then refreshed whatever
            // `SaveScript` returned.
            if (TB_EDITED_SCRIPT.Text.Trim().Count() == 0)
            {
                ToolMessageBoxes.Warning("Please enter a script name before saving !");
                return;
            }
            SaveScript(TB_EDITED_SCRIPT.Text);
            FullFillListOfScript();
        }

        private void BT_DELETE_Click(object sender, EventArgs e)
        {
            if (DeleteScript(TB_EDITED_SCRIPT.Text))
            {
                FullFillListOfScript();
                // After a deletion, the editor moves to the first remaining script, or to the
                // placeholder when none is left.
                ReloadDefaultScript();
            }
        }

        private void ReloadDefaultScript()
        {
            // With scripts present, the first item is loaded and its name is shown in both the
            // combo box and the name box. Otherwise the placeholder name and the help text fill
            // the editor.
            if (CB_SCRIPTS.Items.Count != 0)
            {
                LoadScript(((string)CB_SCRIPTS.Items[0]));
                CB_SCRIPTS.Text = ((string)CB_SCRIPTS.Items[0]); // show name
                TB_EDITED_SCRIPT.Text = (string)CB_SCRIPTS.Items[0];
            }
            else
            {
                CB_SCRIPTS.Text = ""; // show name
                TB_EDITED_SCRIPT.Text = "My nmea script name";
                RTB_SCRIPT_EDITOR.Text = Help;
            }
        }

        private void CB_SCRIPTS_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The name box follows the selection only when the script loaded, so a failed load
            // keeps the previous name.
            if (LoadScript(CB_SCRIPTS.Text))
                TB_EDITED_SCRIPT.Text = CB_SCRIPTS.Text;
        }

        private void BT_HELP_Click(object sender, EventArgs e)
        {
            ToolMessageBoxes.Information(Help);
        }

        private void BT_SEND_Click(object sender, EventArgs e)
        {
            // Only an empty name is rejected here; a name of spaces passes.
            if (TB_EDITED_SCRIPT.Text.Count() == 0)
            {
                ToolMessageBoxes.Error("Please give a name to your script and save.");
                return;
            }
            BT_SEND.Enabled = false;
            // `_Status` is invoked without a null check, so a handler must be attached before the
            // button is clicked.
            _Status(this, new NMEAScriptControlEventArgs(NMEAScriptControlEventArgs.Result.EXECUTE, TB_EDITED_SCRIPT.Text));
        }

        #endregion

        #region METHODE

        /// <summary>Give the contents of nms file</summary>
        /// <param name="nms">File name without extension</param>
        /// <returns>Content of you nms script into local folder (persistent file)</returns>
        public static string GiveScriptContent(string nms)
        {
            try
            {
                NMEAScriptControl nsc = new NMEAScriptControl();
                // The name is trimmed before loading. A missing or unreadable script returns null,
                // and the error dialog from `LoadScript` is still shown.
                if (nsc.LoadScript(nms.Trim()) == false)
                    return null; // error loading script
                return nsc.RTB_SCRIPT_EDITOR.Text; // OK
            }
            catch (Exception)
            {
            }
            return null;
        }
        #endregion
    }

    /// <summary>
    /// Carries the requested action and, for EXECUTE, the script name taken from the name box.
    /// </summary>
    public class NMEAScriptControlEventArgs : EventArgs
    {
        public enum Result
        {
            EXECUTE
        }
        public Result status { get; private set; }
        public string TextLine { get; private set; }

        public NMEAScriptControlEventArgs(Result result, string Text = "")
        {
            this.status = result;
            this.TextLine = Text;
        }
    }
}
