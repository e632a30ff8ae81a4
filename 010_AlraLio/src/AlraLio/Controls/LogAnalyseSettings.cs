/*
 * Builds one command line per log file from the command template in the history combo box and runs
 * each command as an external process. The template's "[LOGS]" placeholder is replaced by each
 * file path. The executable part is split from its arguments at the index found by matching
 * `pattern_exe`. Every finished or failed command goes through `P__ProcessusCompleted`, which
 * counts completions against `cmds`. The public `_ProcessusCompleted` event is raised once, when
 * that count reaches the number of commands. `cmds` and `ProcessPoolSize` are shared between
 * `ProcessAnalysis` and that handler, so they are reset at the start of each run.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Threading.Tasks;
using Tools;
using Tools.Proc;
using Tools.MessageBoxes;

namespace AlraLio.Controls
{
    public partial class LogAnalyseSettings : UserControl
    {
        public delegate void ProcessusCompleted(string ProcessusName, Tools.Proc.Processus.OPERATION_RESULT res, string StdOutput);
        public event ProcessusCompleted _ProcessusCompleted;

        /*PRIVATE*/
        private List<string> pattern_exe = new List<string> { ".exe", ".pl", ".bat", ".py", ".sh", ".bash" };
        private List<string> LFiles; // Files who need to be analyzed
        private string Label;
        private List<string> cmds; // cmds contain all the commands to exec
        private int ProcessPoolSize;

        /// <summary>
        /// The control is disabled when `lfiles` is null or empty, and the check box starts out
        /// matching that state. The command history is loaded from a per-label XML file in the
        /// local user data folder.
        /// </summary>
        public LogAnalyseSettings(string label, List<string> lfiles)
        {
            LFiles = lfiles;
            Label = label;
            InitializeComponent();
            GB_LOG_SETTINGS.Text = Label;
            CBH_Commands.Load(Path.Combine(AppSettings.GetLocalUserData("ProcessLogsAnalyse"), "ProcessLogsAnalyse_" + Label + ".xml"), 10);

            this.Enabled = lfiles != null && lfiles.Count > 0;
            CB_ENABLE.Checked = this.Enabled;
        }

        private void BT_SAVE_Click(object sender, EventArgs e)
        {
            // Add new command or validate new command
            CBH_Commands.ForceValidated(null);
        }

        private void Help()
        {
            // Cancelling any of the three dialogs, or picking a path that does not exist, stops
            // the wizard and leaves the combo box text unchanged.
            if (ToolMessageBoxes.Information("First select your script/program to analyse logs") == DialogResult.Cancel)
                return;
            string file = "";
            if (ToolMessageBoxes.GiveMeAFile(ref file, null) == DialogResult.Cancel)
                return;

            if (!File.Exists(file))
                return;

            if (ToolMessageBoxes.Information("The logs will be inserted into your command with pattern [LOGS]" +
                                            "\nSamples :" +
                                            "\n - script.pl -format rtcm [LOGS]" +
                                            "\n- conv2observable -format rtcm3 [LOGS]" +
                                            "\n- diagnosis.exe -nmea [LOGS]") == DialogResult.Cancel) { return; }

            // The chosen file is placed first in the template so that its extension can later be
            // found and used to split the executable from its arguments.
            CBH_Commands.Text = file + " add your option .... [LOGS] add your option";

        }



        #region PROPERTY
        public bool IsEnable
        {
            get
            {
                // This getter has a side effect: an empty history or empty text unchecks the check
                // box. The user must therefore re-check it after entering a command.
                if (CBH_Commands.Items.Count == 0 ||
                    CBH_Commands.Text == null ||
                    CBH_Commands.Text.Length == 0)
                    CB_ENABLE.Checked = false;
                return this.Enabled && CB_ENABLE.Checked;
            }
        }
        #endregion

        #region METHOD
        /// <summary>
        /// Returns true whenever the control is enabled, even if building or starting the commands
        /// threw. It returns false only when nothing was run.
        /// </summary>
        public bool ProcessAnalysis()
        {
            if (IsEnable)
            {
                try
                {
                    cmds = new List<string>();

                    foreach (string file in LFiles)
                    {
                        // For example, the template "script.pl -format rtcm [LOGS]" with files
                        // a.log and b.log gives two commands, one ending in a.log and one ending
                        // in b.log.
                        cmds.Add(CBH_Commands.Text.Replace("[LOGS]", file));
                    }
                    ProcessPoolSize = 0;
                    // `Wait` blocks the caller until the loop over `cmds` has returned.
                    Task.Run( () =>
                       {
                           foreach (string command in cmds)
                           {

                               try
                               {
                                   int iPattern = command.GetLastIndexofListInString(pattern_exe);

                                   // A return value of -1 is treated as "no executable found".
                                   // Presetting the counter to `cmds.Count - 1` makes the
                                   // following handler call reach `cmds.Count`, so the ERROR
                                   // result is raised at once and no further command is started.
                                   // For example, with 3 commands the counter becomes 2, then 3.
                                   if (iPattern == -1)
                                   {
                                       ToolMessageBoxes.Error("Cannot find executable into " + command);
                                       ProcessPoolSize = cmds.Count - 1;
                                       P__ProcessusCompleted("", Tools.Proc.Processus.OPERATION_RESULT.ERROR, "");
                                       return;
                                   }

                                   
                                   // `Path.GetFileName` takes the text after the last directory
                                   // separator in the whole command line. The text before
                                   // `iPattern` and the text from `iPattern` onward become the
                                   // second and third arguments.
                                   Tools.Proc.Processus p = new Tools.Proc.Processus(Path.GetFileName(command),
                                                                        command.Substring(0, iPattern),
                                                                        command.Substring(iPattern));

                                   p._ProcessusCompleted += P__ProcessusCompleted;

                                   p.Start();
                               }
                               catch (Exception)
                               {
                                   // The failed command still counts as completed, so the total
                                   // can still reach `cmds.Count`.
                                   P__ProcessusCompleted("", Tools.Proc.Processus.OPERATION_RESULT.ERROR, "");
                               }
                           }
                       }).Wait();
           
                }
                catch (Exception) { }
                return true;
            }
            return false;
        }

        private void P__ProcessusCompleted(string ProcessusName, Tools.Proc.Processus.OPERATION_RESULT res, string StdOutput)
        {
            ProcessPoolSize++;
            // Only the call that brings the count to `cmds.Count` is forwarded. It passes that
            // last call's name, result and output. For example, with three files the event fires
            // on the third completion.
            if (ProcessPoolSize == cmds.Count)
            {
                if (_ProcessusCompleted != null) _ProcessusCompleted.Invoke(ProcessusName, res, StdOutput);
            }
        }
        #endregion

        private void BT_HELP_Click(object sender, EventArgs e)
        {
            Help();
        }
    }
}
