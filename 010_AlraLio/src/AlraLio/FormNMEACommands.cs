/*
 * Sends text commands to the control port of one GNSS device, chosen from the session's devices
 * that are connected for control and not in replay. The first tab builds a command line from the
 * chosen command label plus the values typed into a parameter grid. The second tab keeps a script
 * of lines in a rich text box, edited from the cbCMD combo and sent either whole or by selection,
 * with a delay between lines. Both paths end in SendCMDtoDevices, and only lines starting with "$"
 * are sent. _LNMEADevices and SelectedDeviceIndex stay index-aligned with the port combo, and
 * _Table is rebuilt for each command and read back when sending or restoring history.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using static GNSSStationCore.NMEA;
using Tools;
using System.Threading.Tasks;

namespace AlraLio
{    
    public partial class FormNMEACommands : Form
    {
        /// <summary>
        /// Session that supplies the list of devices with a control port; if it is null, the device
        /// list stays empty.
        /// </summary>
        private TSession _ObjSession;      
        /// <summary>
        /// Parameter table bound to the grid; it is replaced on every command choice. Column 1
        /// ("Value") holds what the user typed.
        /// </summary>
        private DataTable _Table;
        /// <summary>
        /// Grid created in code rather than by the designer, and placed inside PANEL_PARAMETERS.
        /// </summary>
        private DataGridView _DgvEditor;
        
        /// <summary>
        /// One error log shared by all instances; most caught exceptions in this form are written
        /// to it.
        /// </summary>
        private static Tools.ErrorIO log = new Tools.ErrorIO((int)Tools.ApplicationSystem.GroupID.FORM, (int)Tools.ApplicationSystem.ID.COMMAND_NMEA, Vortex.Collect);

        /// <summary>
        /// Device IDs in the same order as CB_CTRL_PORTS items, so a combo index also indexes this
        /// list.
        /// </summary>
        private List<String> _LNMEADevices;
        /// <summary>
        /// Index into _LNMEADevices of the device commands go to; -1 means none, and then
        /// SendCMDtoDevices sends nothing.
        /// </summary>
        private int SelectedDeviceIndex;
        private const int MAX_HISTORY = 30;

        public FormNMEACommands(TSession objSessionInOut)
        {
            // The designer controls must exist before the lists below fill them.
            InitializeComponent();
            this._ObjSession = objSessionInOut;
            this._LNMEADevices = new List<string>();
            SelectedDeviceIndex = -1;
            // The port list must be filled first, because InitializeNMEACommandList reads
            // _LNMEADevices at SelectedDeviceIndex.
            InitializeCBListOfCtrlPorts();
            InitializeNMEACommandList();
            InitializeNMEAParameterEditor();            
        }
       
        private void InitializeNMEAParameterEditor()
        {
            _DgvEditor = new DataGridView();
            _DgvEditor.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            _DgvEditor.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedHeaders;
            // Sized 5 pixels smaller than the panel and anchored on all sides, so it grows and
            // shrinks with the panel.
            _DgvEditor.Size = new System.Drawing.Size(PANEL_PARAMETERS.Width-5, PANEL_PARAMETERS.Height - 5);
            _DgvEditor.Location = new System.Drawing.Point(0, 0);
            _DgvEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _DgvEditor.ScrollBars = ScrollBars.Both;
            // Rows come only from CreateTableofDecoding, so users may edit values but not add or
            // delete parameters.
            _DgvEditor.AllowUserToAddRows = false;
            _DgvEditor.AllowUserToDeleteRows = false;
            _DgvEditor.AllowUserToResizeRows = true;
            _DgvEditor.Enabled = true;
            PANEL_PARAMETERS.Controls.Add(_DgvEditor);
        }

        
        /// <summary>
        /// Obtain the list of NMEA command
        /// </summary>
        private void InitializeNMEACommandList()
        {
            CB_COMMANDS.Items.Clear();
            // With no device there is nothing to query, so the combo stays empty.
            if(_LNMEADevices.Count>0)
            {
                // Labels come from the selected device's NMEA output configuration. The label
                // later becomes the start of the sent line.
                foreach (Command NMEACommand in GNSSStationCore.GSM.GetProduct(_LNMEADevices[SelectedDeviceIndex]).GetNmeaConfiguration().NMEAOutputConfig.LCommand)
                {
                    CB_COMMANDS.Items.Add(NMEACommand.Label);
                }               
            }           
        }

        public void InitializeCBListOfCtrlPorts()
        {
            // Both lists are cleared together so their indexes stay aligned.
            CB_CTRL_PORTS.Items.Clear();
            _LNMEADevices.Clear();
            try
            {
                if(_ObjSession != null)
                {
                    foreach (String DevID in _ObjSession.getListDeviceWithControlPort())
                    {
                        // A device is listed only while its control port is connected and it is
                        // not a replay.
                        if ((GNSSStationCore.GSM.IRover(DevID).GetInformation().Connected_control) && (!GNSSStationCore.GSM.IRover(DevID).GetInformation().Replay))
                        {
                            CB_CTRL_PORTS.Items.Add(DevID);
                            _LNMEADevices.Add(DevID);
                        }
                    }
                }
                if(CB_CTRL_PORTS.Items.Count>0)
                {
                    // The first device is preselected, so commands can be listed without the user
                    // picking a port.
                    CB_CTRL_PORTS.Text = (string)CB_CTRL_PORTS.Items[0];
                    SelectedDeviceIndex = 0;
                }                
            }
            catch (Exception e)
            {
                // An exception stops the loop, and the devices added before it stay listed.
                log.SetError(e.ToString());
            }
        }

        private void CB_CTRL_PORTS_SelectionChangeCommitted(object sender, EventArgs e)
        {
            int newIndex = CB_CTRL_PORTS.SelectedIndex;
            string SelectedItem = CB_CTRL_PORTS.SelectedItem as string;
            // The command list is reloaded only when a different device is chosen.
            if(SelectedDeviceIndex!= newIndex)
            {
                CB_CTRL_PORTS.Text = SelectedItem;
                SelectedDeviceIndex = newIndex;
                InitializeNMEACommandList();
            }
        }
        
        private void CB_COMMANDS_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The combo text is the command label used to look up the parameter elements.
            UpdateCommandEditor((sender as ComboBox).Text);
        }        

        private void UpdateCommandEditor(string CommandLabel)
        {
            try
            {
                // With SelectedDeviceIndex at -1 or out of range, this throws, and the outer catch
                // logs it without enabling BT_SEND.
                List<Element> LElements = GNSSStationCore.GSM.GetProduct(_LNMEADevices[SelectedDeviceIndex]).GetNmeaConfiguration().OutputParameterElement(CommandLabel);
                try
                {
                    // A command without parameters hides the grid. BuildASCIINMEACommand then
                    // sends the label alone.
                    if ((LElements == null) || (LElements.Count == 0))
                    {
                        _DgvEditor.Visible = false;
                        if (_Table != null)
                        {
                            // Rows are cleared so history restore writes no stale values.
                            _Table.Clear();
                        }
                    }

                    else
                    {
                      _DgvEditor.Visible = true;
                      _DgvEditor.Show();
                     // A new table replaces _Table; see CreateTableofDecoding.
                     _DgvEditor.DataSource = CreateTableofDecoding(LElements);
                    }
                    }
                catch (Exception updateError)
                {
                    log.SetError(" Cannot update command editor :"+updateError.ToString());
                }
                // Send is enabled once a device lookup succeeded, even if updating the grid
                // failed.
                BT_SEND.Enabled = true;
            }
            catch (Exception cmdError)
            {
                log.SetError("Header of message not found into Combo List"+cmdError.ToString());
            }
        }

        private void BT_REFRESH_Click(object sender, EventArgs e)
        {
            InitializeCBListOfCtrlPorts();
            InitializeNMEACommandList();
        }

        /// <summary>
        /// Joins the label and the Value column with commas. For example, label "$ABC" with values
        /// "1" and "2" gives "$ABC,1,2". An empty value still adds a comma, so "$ABC" with two
        /// empty values gives "$ABC,,".
        /// </summary>
        private string BuildASCIINMEACommand()
        {
            string NMEACmd = CB_COMMANDS.Text;
            // A visible grid means _Table matches the current command; a hidden grid means there
            // are no parameters.
            if(_DgvEditor.Visible)
            {
                for (int line = 0; line < _Table.Rows.Count; line++)
                {
                    NMEACmd += "," + _Table.Rows[line][1];
                }
            }
            return NMEACmd;
        }
        
        private void BT_SEND_Click(object sender, EventArgs e)
        {
            string cmd = "";
            
            /// Build the message to send by using the values shown in the parameter Editor
            cmd = BuildASCIINMEACommand();
            
            // Lines not starting with "$" are not sent, but they are still recorded in the history
            // below.
            if ((cmd.Length > 0) && (cmd.StartsWith("$")))
            {
                SendCMDtoDevices(cmd);
            }
            CB_HISTORY.ForceValidated(cmd);
        }
        
        /// <summary>
        /// Despite the plural name, the command goes only to the device at SelectedDeviceIndex.
        /// </summary>
        private void SendCMDtoDevices(String CMD)
        {
            byte[] bytes;
            // A single trailing "\n" ends each command; one is appended only when it is missing,
            // so a line is never terminated twice.
            if (CMD.EndsWith("\n"))
            {
                bytes = System.Text.Encoding.ASCII.GetBytes(CMD);
            }
            else
            {
                bytes = System.Text.Encoding.ASCII.GetBytes(CMD + "\n");
            }

            if (SelectedDeviceIndex != -1)
            {
                try
                {
                    GNSSStationCore.GSM.GetProduct(_LNMEADevices[SelectedDeviceIndex]).SendCtrlCommand(bytes, (ulong)bytes.Length);
                }
                catch (Exception e)
                {
                    log.SetError("Send cmd :" + e);
                }
            }
        }

        /// <summary>
        /// This method create a DataTable from a list of element in order to edit every element of the selected NMEA frame
        /// </summary>
        /// <param name="Parameters"> List of element related to the selected NMEA frame</param>
        /// <returns>DataTable to edit</returns>
        public DataTable CreateTableofDecoding(List<Element> Parameters)
        {
            // Stored in the field as well as returned, so BuildASCIINMEACommand and the history
            // handler read the same table the grid shows.
            _Table = new DataTable();
            this._Table.Columns.Add("Label", typeof(string));
            this._Table.Columns.Add("Value", typeof(string));
            this._Table.Columns.Add("Description", typeof(string));

            
            foreach (Element parameter in Parameters)
            {
                try
                {
                    // Values start empty; the user fills column 1 in the grid.
                    _Table.Rows.Add(parameter.Label, "", parameter.Comment);
                }
                catch (Exception e1)
                {
                    log.SetError("Table value out of range :" + e1.ToString());
                }
                
            }
            return _Table;
        }

        private void CB_HISTORY_SelectedIndexChanged(object sender, EventArgs e)
        {
           
            // History entries have the same form that BuildASCIINMEACommand produces: the label,
            // then comma-separated values.
            string hist = CB_HISTORY.Text;
            if (!hist.Contains(','))
            {
                CB_COMMANDS.Text = hist;
                UpdateCommandEditor(hist);
            }
            else
            {

                // The label is everything before the first comma, and UpdateCommandEditor rebuilds
                // the table for it before any values are restored.
                string actual = hist.Remove(hist.IndexOf(","));
                CB_COMMANDS.Text = actual;
                UpdateCommandEditor(actual);
                string[] history = hist.Split(',');
                // Values are restored in row order. For "$ABC,1,2,3" with two rows, rows 0 and 1
                // get "1" and "2", and "3" is dropped. With fewer values than rows, the remaining
                // rows stay empty.
                for (int line = 0; _Table != null && line < _Table.Rows.Count && line + 1 < history.Length; line++)
                {
                    _Table.Rows[line][1] = history[line + 1];
                }
            }
        }

        private void FormNMEACommands_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Closing by the user is cancelled and only hides the window, so the instance and its
            // state are reused.
            e.Cancel = e.CloseReason == CloseReason.UserClosing;
            if (e.Cancel)
            {
                this.Visible = false;
            }
        }

        ///CUSTOM NMEA COMMANDS
        private void btnAdd_Click(object sender, EventArgs e)
        {
            // Appends the combo text as a new last line of the script.
            if (cbCMD.Text != string.Empty)
            {
                RTB_CMD.AppendText(cbCMD.Text);
                RTB_CMD.AppendText("\n");
                RTB_CMD.ScrollToCaret();
                cbCMD.ForceValidated(null);
            }
        }

        private void btnInsert_Click(object sender, EventArgs e)
        {
            // A selection is required, and the caret's line is the position used.
            if( (cbCMD.Text != string.Empty)&&(RTB_CMD.SelectedText != string.Empty) )
            {
                int j = 0;
                // k is the index of the line containing the caret.
                int k = RTB_CMD.GetLineFromCharIndex(RTB_CMD.GetFirstCharIndexOfCurrentLine());
                // One extra slot holds the new line, which goes right after line k. For example,
                // lines A, B, C with the caret on B become A, B, new, C.
                string[] LinesFinal = new string[RTB_CMD.Lines.Length + 1];
                foreach (string line in RTB_CMD.Lines)
                {
                    LinesFinal[j] = line;
                    if (j == k)
                    {
                        j++;
                        LinesFinal[j] = cbCMD.Text;
                    }
                    j++;
                }
                // The script is rebuilt line by line. Empty lines are dropped, so blank lines in
                // the editor disappear after an edit.
                RTB_CMD.Clear();

                foreach (string line in LinesFinal)
                {
                    if(line != string.Empty)
                    { 
                        RTB_CMD.AppendText(line);
                        RTB_CMD.AppendText("\n");
                    }
                }
                RTB_CMD.ScrollToCaret();
                cbCMD.ForceValidated(null);
            } 
        }

        private void btnReplace_Click(object sender, EventArgs e)
        {
            if ((cbCMD.Text != string.Empty) && (RTB_CMD.SelectedText != string.Empty))
            {
                int j = 0;
                // Same caret-line lookup as in Insert; line k is overwritten with the combo text.
                int k = RTB_CMD.GetLineFromCharIndex(RTB_CMD.GetFirstCharIndexOfCurrentLine());
                string[] LinesFinal = new string[RTB_CMD.Lines.Length];
                foreach (string line in RTB_CMD.Lines)
                {
                    if (j == k)
                    {
                        LinesFinal[j] = cbCMD.Text;
                    }
                    else
                    {
                        LinesFinal[j] = line;
                    }
                    j++;
                }
                RTB_CMD.Clear();

                foreach (string line in LinesFinal)
                {
                    if(line != string.Empty)
                    { 
                        RTB_CMD.AppendText(line);
                        RTB_CMD.AppendText("\n");
                    }
                }
                RTB_CMD.ScrollToCaret();
                cbCMD.ForceValidated(null);
            }
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            if(RTB_CMD.SelectedText != string.Empty)
            {
                int j = 0;
                int k = RTB_CMD.GetLineFromCharIndex(RTB_CMD.GetFirstCharIndexOfCurrentLine());
                // The slot for line k is left null; the null check below skips it, which removes
                // the line.
                string[] LinesFinal = new string[RTB_CMD.Lines.Length];
                foreach (string line in RTB_CMD.Lines)
                {
                    if (j != k)
                    {
                        LinesFinal[j] = line;
                    }                 
                    j++;
                }
                RTB_CMD.Clear();

                foreach (string line in LinesFinal)
                {
                    if (line != string.Empty && line != null)
                    {
                        RTB_CMD.AppendText(line);
                        RTB_CMD.AppendText("\n");
                    }
                }
                RTB_CMD.ScrollToCaret();
                cbCMD.ForceValidated(null);
            }
        }

        private void btnSaveAs_Click(object sender, EventArgs e)
        {
            SaveFileDialog ofd = new SaveFileDialog();
            ofd.Filter = "txt|*.txt";
            ofd.Title = "Choose a txt file to save the script";
            if( DialogResult.OK == ofd.ShowDialog() )
            {
                try
                {
                    // Saved as plain text, one command per line, so Load can read it back
                    // directly.
                    RTB_CMD.SaveFile(ofd.FileName, RichTextBoxStreamType.PlainText);
                }
                catch (Exception ex)
                {
                    log.SetError(ex);
                }
            }
        }

        private void btnLoad_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "txt|*.txt";
            ofd.Title = "Select the file to load (TXT)";
            if (DialogResult.OK == ofd.ShowDialog())
            {
                try
                {
                    // Replaces the whole script with the file contents; a read error is logged and
                    // the script is left as it was.
                    RTB_CMD.LoadFile(ofd.FileName, RichTextBoxStreamType.PlainText);
                }
                catch (Exception ex)
                {
                    log.SetError(ex);
                }
            }
        }

        private void btnSendSel_Click(object sender, EventArgs e)
        {
            if(RTB_CMD.SelectedText != string.Empty)
            {                
                try
                {
                    // Converts the selection's start and end character positions into line
                    // indexes. Every line from the first to the last is sent, including partly
                    // selected lines.
                    int firstSelectedLineStart = RTB_CMD.GetLineFromCharIndex(RTB_CMD.SelectionStart);
                    // A selection that ends just after a line break counts the next line as
                    // selected too.
                    int lastSelectedLineEnd = RTB_CMD.GetLineFromCharIndex(RTB_CMD.SelectionStart + RTB_CMD.SelectionLength);
                    if (firstSelectedLineStart < RTB_CMD.Lines.Length)
                    {
                        //loop through selected text and send all lines. 
                        while (firstSelectedLineStart <= lastSelectedLineEnd)
                        {
                            // Only lines starting with "$" are sent; others in the selection are
                            // skipped.
                            if (RTB_CMD.Lines[firstSelectedLineStart].StartsWith("$"))
                            {
                                SendCMDtoDevices(RTB_CMD.Lines[firstSelectedLineStart]);
                            }
                            firstSelectedLineStart++;
                        }
                    }
                    else
                    {
                        Tools.MessageBoxes.ToolMessageBoxes.Warning("Please, select commands.");
                    }
                }
                catch (System.Exception)
                {
                    // An exception mid-loop shows the warning, but lines already sent are not
                    // undone.
                    Tools.MessageBoxes.ToolMessageBoxes.Warning("Please, select commands.");
                }


            }
            else
            {
                Tools.MessageBoxes.ToolMessageBoxes.Warning("Please, select commands.");
            }
        }

        private async void btnSend_Click(object sender, EventArgs e)
        {
            /// disable buttons to avoid to relaunch the task
            btnSend.Enabled = false;
            btnSendSel.Enabled = false;
            int j = 0;
            int sleepTime;
            // The lines are copied before the await, so edits made while sending do not change
            // what is sent.
            String[] LinesFinal = new string[RTB_CMD.Lines.Length];
            foreach (string line in RTB_CMD.Lines)
            {
                LinesFinal[j] = line;
                j++;
            }
            if(Delay.Enabled)
            {
                // Delay is in seconds with one decimal and is turned into milliseconds; for
                // example 1.5 gives 1500. Convert.ToInt16 fails above 32767, which
                // Delay_ValueChanged prevents.
                sleepTime = Convert.ToInt16(Delay.Value*1000);
            }
            else
            {
                // With the delay control disabled (two or fewer lines), a fixed 100 ms is used.
                sleepTime = 100;
            }
            // Awaiting keeps the window responsive. Both send buttons stay disabled until every
            // line has been sent.
            string resultTask = await SendCMDAsynchronously(LinesFinal, sleepTime);
            btnSend.Enabled = true;
            btnSendSel.Enabled = true;
            Tools.TSConsole.WriteLine(resultTask);
        }
        
        public async Task<string> SendCMDAsynchronously(String[] listCMD, int sleepTime)
        {
            foreach (string line in listCMD)
            {
                // A pause follows each sent line, including the last; skipped lines add no pause.
                if ((line != "") && (line.StartsWith("$")))
                {
                    SendCMDtoDevices(line);
                    // Task.Delay waits without blocking the UI thread, and the loop resumes on it
                    // after each wait.
                    await Task.Delay(sleepTime);
                }
            }
            return " Finished Send CMD Async";
        }

        private void tbListCMd_TextChanged(object sender, EventArgs e)
        {
            // The delay setting is enabled only when RTB_CMD.Lines has more than two entries.
            if(RTB_CMD.Lines.Length>2)
            {
                Delay.Enabled = true;                
            }
            else
            {
                Delay.Enabled = false;                
            }
        }
        private void Delay_ValueChanged(object sender, EventArgs e)
        {
            // This keeps Delay.Value * 1000 within the Int16 range used by btnSend_Click. For
            // example, 40 gives 40000, over 32767, so the value resets to 32, which gives 32000.
            // Setting Value fires this handler again, but 32 passes the check.
            if(Delay.Value * 1000 > 32767)
            {
                Delay.Value = 32;
            }
        }

        private void FormNMEACommands_Load(object sender, EventArgs e)
        {
            // The three history stores are read from the user's NMEACommand data folder.
            cbCMD.Load(Path.Combine(Tools.AppSettings.GetLocalUserData("NMEACommand"), "CustomCommandCB.xml"), 20);
            CB_HISTORY.Load(Path.Combine(Tools.AppSettings.GetLocalUserData("NMEACommand"), "StandardCommand.xml"), 20);
            RTB_CMD.Load(Path.Combine(Tools.AppSettings.GetLocalUserData("NMEACommand"), "CustomCommandRTB.xml"));
            /// Just after doing "cbCMD.Load" SelectedIndexChanged is called and is not attended to take it, may be overwritten 
            /// by another process when doing "RTB_CMD.Load" so as to doing indistinctly the association should be done after....RTB_CMD.Load 
            CB_HISTORY.SelectedIndexChanged += CB_HISTORY_SelectedIndexChanged;
        }

        private void btn_CLEAR_EDITOR_Click(object sender, EventArgs e)
        {
            // Clearing the text also fires TextChanged, which disables the delay setting.
            RTB_CMD.Clear();
        }
    }
}
