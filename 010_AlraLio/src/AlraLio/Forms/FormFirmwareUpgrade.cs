/*
 * Drives a serial firmware upgrade through a FlashBridge engine and reflects its progress in the
 * window. The constructor fills the baud-rate and port lists, preselects the last port that
 * completed an upgrade and subscribes to the engine's LoadProgress event. BT_START_Click validates
 * the inputs, takes the port away from the application session if it holds it, optionally prepares
 * a patched copy of the binary, and then hands everything to FlashBridge.Update. Progress, errors,
 * aborts and success all come back through FFB_LoadProgress, which updates the status box and
 * progress bar. On completion or failure it restores the buttons through RestartGUI and, after the
 * final reset step, gives the port back to the session. CurrentPortCom is the state shared along
 * this path, from the start of an upgrade to its end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using FWConfig;
using Flasher;
using Tools.MessageBoxes;
using AlraLio.Utils;

namespace AlraLio.Forms
{
    public partial class FormFirmwareUpgrade : Form
    {
        #region Session and status update, events
        public delegate void RefreshSession();

        /// <summary>
        /// Starting from an empty delegate lets the form raise the event with no subscribers
        /// without a null check; it is raised each time this form closes or reopens a session port.
        /// </summary>
        public event RefreshSession NewPortState = delegate { };

        #endregion

        #region variables
        /// <summary>
        /// Flashing engine, created once in the constructor and reused for every run; its
        /// LoadProgress callbacks are the only way results reach the window.
        /// </summary>
        FlashBridge FFB;

        /// <summary>
        /// Created lazily on the first automatic recovery retry and reused on later ones.
        /// </summary>
        System.Timers.Timer Tim;


        #endregion
        #region constructors
        /// <summary>
        /// The two baud lists are copied into their combo boxes as strings, so the "115200"
        /// defaults below only take effect if that exact string is in the lists. A non-empty Binary
        /// replaces the path restored from settings by the data binding.
        /// </summary>
        public FormFirmwareUpgrade(List<string> PortCom, List<string> BaudRate, List<string> BaudRateProg, bool NoEraseConfiguration, String Binary = "")
        {
            InitializeComponent();

            // HELP
            HelpOnLine.Help(CB_FLASHER_BAUDRATE, "Define the baud rate of programmer after synchronizing phase");
            HelpOnLine.Help(CB_SOFTWARE_BAUDRATE, "Define the user software baudrate");
            HelpOnLine.Help(CB_PORT, "Define the control port used for loading");
            HelpOnLine.Help(CHK_RECOVERY, "Enable recovery if your product has been erased or programming has previously failed.Next, reset your product and launch upgrade");
            HelpOnLine.Help(CHKB_NVM_ERASE, "Erase settings area of teseo product");
            HelpOnLine.Help(TB_BINARY, "Update binary file location");
            HelpOnLine.Help(TB_NVM_SIZE, "If default settings area size has been modify in new binary, modify this range");

            // general
            foreach (string B in BaudRate)
            {
                CB_SOFTWARE_BAUDRATE.Items.Add(B);
            }
            foreach (string B in BaudRateProg)
            {
                CB_FLASHER_BAUDRATE.Items.Add(B);
            }

            // fill in port com list
			RefreshPorts();

            // try to find port COM already connected
            try
            {
                // COMBestPort yields "" when the remembered port is gone; any exception while
                // reading settings leaves the port box empty.
                CB_PORT.Text = COMBestPort();
            }
            catch (Exception)
            {
            }

            // save binary location
            if (Binary.Count() > 0)
            {
                TB_BINARY.Text = Binary;
            }

            // The NVM size box starts at decimal 1024 and accepts input only while "Erase NVM" is
            // checked.
            TB_NVM_SIZE.Text = "1024";
            TB_NVM_SIZE.Enabled = CHKB_NVM_ERASE.Checked;
            CB_SOFTWARE_BAUDRATE.SelectedItem = "115200";
            CB_FLASHER_BAUDRATE.SelectedItem = "115200";

            // Disable Stop button
            BT_STOP.Enabled = false;

            // FLASHING ENGINE
            FFB = new FlashBridge();
            // Subscribed before any Update call, so no status from the first run is missed.
            FFB.LoadProgress += FFB_LoadProgress;

            // RECOVERY MODE : HARDWARE RESET (RTS/DTR)
            TLP_GPIO_RESET.Enabled = CHK_RECOVERY.Checked;
        }
        #endregion
        #region ports
        private string COMBestPort()
        {
            return COMHistory();
        }

        /// <summary>
        /// Last port used for a successful upgrade, if still present
        /// </summary>
        private string COMHistory()
        {
            // Example: LastCOMUpgrader is "COM5" and the system lists COM3 and COM5, so "COM5" is
            // returned; after the device is unplugged the result is "".
            String LastPort = "";
            LastPort = AlraLio.Properties.Settings.Default.LastCOMUpgrader;
            if (SerialPort.GetPortNames().ToList().Contains(LastPort))
                return LastPort;
            return "";
        }

        public void RefreshPorts()
        {
            // The list is cleared first, so calling this again does not add duplicates. Sorting is
            // by string, so "COM10" comes before "COM2".
            CB_PORT.Items.Clear();
            List<string> Ports = SerialPort.GetPortNames().ToList();
            Ports.Sort();
            foreach (string P in Ports)
            {
                CB_PORT.Items.Add(P);
            }
        }
        #endregion
        #region GUI events
        /// <summary>
        /// Port of the run in progress: set by BT_START_Click, cleared on ERROR and ABORT, saved as
        /// LastCOMUpgrader on each SUCCESS step, and used to hand the port back to the session.
        /// </summary>
        String CurrentPortCom;
        private void BT_LOAD_Click(object sender, EventArgs e)
        {
            OpenFileDialog OpenFileDialog = new OpenFileDialog();
            OpenFileDialog.CheckFileExists = true;
            OpenFileDialog.CheckPathExists = true;
            OpenFileDialog.Filter = "Binary (*.bin)|*.bin|All files (*.*)|*.*";
            OpenFileDialog.FilterIndex = 1;
            OpenFileDialog.RestoreDirectory = true;
            try
            {
                // An empty or malformed stored path makes GetDirectoryName throw; the catch then
                // lets the dialog open at its default folder.
                if (Directory.Exists(Path.GetDirectoryName(AlraLio.Properties.Settings.Default.LastBinaryNameUpgrade)))
                {
                    OpenFileDialog.InitialDirectory = Path.GetDirectoryName(AlraLio.Properties.Settings.Default.LastBinaryNameUpgrade);
                }
            }
            catch (Exception)
            {
            }
            if (OpenFileDialog.ShowDialog() == DialogResult.OK)
            {
                TB_BINARY.Text = OpenFileDialog.FileName;
                // TB_BINARY is already bound to this setting; assigning it here and calling Save
                // writes the choice to disk right away.
                AlraLio.Properties.Settings.Default.LastBinaryNameUpgrade = TB_BINARY.Text;
                Properties.Settings.Default.Save();
            }
        }

        void DragEnter(object sender, DragEventArgs e)
        {
            // Only file drops set the Copy effect; any other data leaves the effect at None, so
            // the drop is refused.
            if (e.Data.GetDataPresent(DataFormats.FileDrop)) e.Effect = DragDropEffects.Copy;
        }

        void DragDrop(object sender, DragEventArgs e)
        {
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
            // A drop of several files is ignored; only a single file replaces the binary path.
            if (files.Count() == 1)
            {
                Properties.Settings.Default.LastBinaryNameUpgrade = files[0];
                Properties.Settings.Default.Save();
                TB_BINARY.Text = files[0];
            }
        }

        private void FormFirmwareUpgrade_Load(object sender, EventArgs e)
        {
            // manage DD
            GB_FIRMWARE.AllowDrop = true;
            // The drag handlers are attached to the Firmware group box, so files must be dropped
            // on that box.
            GB_FIRMWARE.DragEnter += DragEnter;
            GB_FIRMWARE.DragDrop += DragDrop;
        }

        private void FormFirmwareUpgrade_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing by the user is cancelled. The form is hidden so the same instance keeps its
            // FlashBridge and handlers for the next time it is shown.
            e.Cancel = e.CloseReason == CloseReason.UserClosing;

            if (e.Cancel)
                Hide();
        }
        private void TB_NVM_SIZE_TextChanged(object sender, EventArgs e)
        {
            int Value = 0;
            // Only colours the box red when the text cannot be parsed; BT_START_Click parses the
            // text again on its own and does not read this colour.
            if (ParseNVMSize(ref Value) == false)
                TB_NVM_SIZE.BackColor = Color.Red;
            else
                TB_NVM_SIZE.BackColor = Color.White;
        }
        private bool ParseNVMSize(ref int Value)
        {
            // decimal
            try
            {
                // Decimal first; Int32.Parse accepts surrounding spaces by default, so " 1024 "
                // gives 1024.
                Value = Int32.Parse(TB_NVM_SIZE.Text);
                return true;
            }
            catch (Exception)
            {
                // hexadecimal
                try
                {
                    // Hex is tried only when the text carries a 0x prefix: "0x400" gives 1024,
                    // while "ABC" without a prefix is rejected.
                    if (TB_NVM_SIZE.Text.ToUpper().Trim().StartsWith("0X"))
                    {
                        Value = Int32.Parse(TB_NVM_SIZE.Text.Replace("0x", "").Replace("0X", "").Trim(), NumberStyles.AllowHexSpecifier);
                        return true;
                    }
                    else
                        return false;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        private void CHKB_NVM_ERASE_CheckedChanged(object sender, EventArgs e)
        {
            TB_NVM_SIZE.Enabled = CHKB_NVM_ERASE.Checked;
        }

        private void BT_STOP_Click(object sender, EventArgs e)
        {
            if (FFB != null)
            {
                // Stop is disabled so the abort is requested once; the ABORT status that follows
                // calls RestartGUI, which brings back Start.
                TB_STATUS.Text = "Please wait cancelation is completed ...";
                BT_STOP.Enabled = false;
                Stop();
            }
        }

        private void RestartGUI()
        {
            // stop button
            BT_STOP.Hide();
            // Stop is hidden but re-enabled, so it is ready when the next run shows it again.
            BT_STOP.Enabled = true;

            BT_START.Show();
            BT_START.Enabled = true;

            // progress bar
            TSPB_UPGRADE.Value = 0;

            // delete all temporary binary files
            try
            {
                if (File.Exists(TB_BINARY.Text))
                {
                    // Deletes side files that sit next to the binary. For C:\fw\app.bin these are
                    // app.tmp (the factory-reset copy made by BT_START_Click), app.cfg and
                    // app.bin.stdout. Each delete has its own try, so one locked file does not
                    // stop the others.
                    String DestinationBin = TB_BINARY.Text;
                    // remove other
                    try
                    {
                        if (File.Exists(Path.Combine(Path.GetDirectoryName(DestinationBin), Path.GetFileNameWithoutExtension(DestinationBin) + ".tmp")))
                        {
                            File.Delete(Path.Combine(Path.GetDirectoryName(DestinationBin), Path.GetFileNameWithoutExtension(DestinationBin) + ".tmp"));
                        }
                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        if (File.Exists(Path.Combine(Path.GetDirectoryName(DestinationBin), Path.GetFileNameWithoutExtension(DestinationBin) + ".cfg")))
                        {
                            File.Delete(Path.Combine(Path.GetDirectoryName(DestinationBin), Path.GetFileNameWithoutExtension(DestinationBin) + ".cfg"));
                        }
                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        if (File.Exists(Path.Combine(Path.GetDirectoryName(DestinationBin), Path.GetFileName(DestinationBin) + ".stdout")))
                        {
                            File.Delete(Path.Combine(Path.GetDirectoryName(DestinationBin), Path.GetFileName(DestinationBin) + ".stdout"));
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Handler function which is called when progress has been changed
        /// 
        /// </summary>
        /// <param name="item"></param>
        /// <param name="state"></param>
        /// <param name="progress"></param>
        void FFB_LoadProgress(FlashBridge.STATUS_ITEM item, FlashBridge.STATUS_STATE state, int progress)
        {
            // Invoke runs the body on the form's UI thread and blocks the caller until it
            // finishes, so the handler works whichever thread raises the event.
            Invoke(new MethodInvoker(() =>
            {
                if (FFB != null)
                {
                    switch (state)
                    {
                        case FlashBridge.STATUS_STATE.NONE:
                            break;
                        case FlashBridge.STATUS_STATE.RUNNING:
                            // The ToolStripProgressBar keeps its default maximum of 100, and a
                            // larger value would throw, so progress is clamped first.
                            if (progress > 100)
                                progress = 100;
                            if (TSPB_UPGRADE.Value != progress)
                                TSPB_UPGRADE.Value = progress;
                            TB_STATUS.Text = FlashBridge.DLabelItem[item] + " in progress";
                            break;
                        case FlashBridge.STATUS_STATE.ERROR:
                            CurrentPortCom = "";
                            TB_STATUS.Text = FlashBridge.DError[item];
                            // Automatic recovery: when recovery is off and at least one reset line
                            // (RTS or DTR) is chosen, the form waits 1500 ms and then starts again
                            // with recovery on. Checking CHK_RECOVERY fires its CheckedChanged
                            // handler, which hides the software baud rate and defaults the reset
                            // timing to 100. The return skips RestartGUI, so Start stays hidden
                            // until Tim_Tick reruns it. Because recovery is now checked, a second
                            // invalid-parameter error shows the message box instead of retrying
                            // again.
                            if (item == FlashBridge.STATUS_ITEM.ERROR_INVALID_PARAM)
                            {
                                // ask recovery
                                if (CHK_RECOVERY.Checked == false && (CB_DTR.Checked || CB_RTS.Checked))
                                {
                                    TB_STATUS.Text = FlashBridge.DError[item]+", will initiate a recovery";
                                    if (Tim == null)
                                    {
                                        Tim = new System.Timers.Timer();
                                        Tim.Elapsed += Tim_Tick;
                                    }
                                    Tim.Interval = 1500;
                                    Tim.Enabled = true;
                                    Tim.Start();
                                    CHK_RECOVERY.Checked = true;
                                    return;
                                }
                                else
                                    MessageBox.Show(FlashBridge.DError[item] + "\n Please check software baud rate \n or select recovery mode", "Error", MessageBoxButtons.OK);
                            }
                            else
                                MessageBox.Show(FlashBridge.DError[item], "Error", MessageBoxButtons.OK);
                            RestartGUI();
                            break;
                        case FlashBridge.STATUS_STATE.IDLE:
                            TB_STATUS.Text = "...";
                            TSPB_UPGRADE.Value = 0;
                            break;
                        case FlashBridge.STATUS_STATE.ABORT:
                            TB_STATUS.Text = "Operation has been aborted !";
                            CurrentPortCom = "";
                            RestartGUI();
                            break;
                        case FlashBridge.STATUS_STATE.SUCCESS:
                            // Every successful step records the port, so the next opening of the
                            // form preselects it.
                            AlraLio.Properties.Settings.Default.LastCOMUpgrader = CurrentPortCom;
                            AlraLio.Properties.Settings.Default.Save();
                            TB_STATUS.Text = FlashBridge.DLabelItem[item] + " ok";
                            TSPB_UPGRADE.Value = 0;
                            // Only RESET_AFTER ends the run. The form polls up to 4 times 300 ms
                            // (about 1.2 s) for the session to reconnect on its own, blocking the
                            // UI thread while it waits, and opens the device itself if it is still
                            // closed.
                            if (item == FlashBridge.STATUS_ITEM.RESET_AFTER)
                            {
                                RestartGUI();
                                TB_STATUS.Text = "Done";
                                // wait browse restart
                                Task.Factory.StartNew( () => {
                                  for(int i = 4; i > 0; i--)
                                  {
                                    if(AlraLio.AppSession.GetApplicationSession().IsPortComNMEAConnected(CurrentPortCom))
                                        break;
                                    Thread.Sleep(300);
                                  }
                                } ).Wait();
                                if (AlraLio.AppSession.GetApplicationSession().IsPortComNMEAConnected(CurrentPortCom) == false && CurrentPortCom != "")
                                {
                                    AlraLio.AppSession.GetApplicationSession().OpenDevice(CurrentPortCom);
                                    NewPortState();
                                }
                            }
                            break;
                    }
                }
            }));
        }
        //  Specify what you want to happen when the Elapsed event is raised.
        private void Tim_Tick(Object sender, ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, hence the Invoke. The
            // timer is stopped first so it fires only once, and the null arguments are fine
            // because BT_START_Click does not read them.
            Invoke(new MethodInvoker(() => {
                Tim.Stop();
                Tim.Enabled = false;
                BT_START_Click(null, null);
                }));
        }

        /// <summary>
        /// Stop loding
        /// </summary>
        private void Stop()
        {
            // The engine reports completion through the ABORT status, which restores the GUI in
            // FFB_LoadProgress.
            FFB.AbortProcess();
        }

        /// <summary>
        /// Reopens the session port that BT_START_Click closed when the upgrade does not start.
        /// </summary>
        private void ReopenClosedPort(bool CloseCOMConnected)
        {
            // Only reopens the port when BT_START_Click closed it during this call, so a port the
            // session did not hold stays closed.
            if (CloseCOMConnected)
            {
                AlraLio.AppSession.GetApplicationSession().OpenDevice(CurrentPortCom);
                NewPortState();
            }
        }

        /// <summary>
        /// Start flashing engine
        /// </summary>
        private void BT_START_Click(object sender, EventArgs e)
        {
            // Set when this call closes the session's port; each later failure path uses it to
            // give the port back.
            bool CloseCOMConnected = false;
            string LogFlasherFile = null;

            // reset status
            TB_STATUS.Text = "";

            // logs
            if (Environment.GetEnvironmentVariables().Contains("TS_LOG_FLASHER"))
            {
                // The base file name gets a timestamp prefix with a 12-hour clock, so
                // TS_LOG_FLASHER=C:\logs\flash.txt becomes C:\logs\<ddMMyyyy_hhmmss_>flash.txt.
                // When the variable is absent, LogFlasherFile stays null.
                string File = Environment.GetEnvironmentVariable("TS_LOG_FLASHER");
                // time stamped
                File = File.Replace(Path.GetFileNameWithoutExtension(File), (DateTime.Now.ToString("ddMMyyyy_hhmmss_") + Path.GetFileNameWithoutExtension(File)));
                LogFlasherFile = File;
            }

            // The binary, NVM size and baud rates are all checked before the port is touched, so
            // these early returns leave the session as it was.
            if (System.IO.File.Exists(TB_BINARY.Text) == false)
            {
                MessageBox.Show("Cannot find binary file", "Binary error", MessageBoxButtons.OK);
                return;
            }
            String fBinaryOut = TB_BINARY.Text;

            // The size is parsed even when erase is off. Here the hex prefix is optional: "400"
            // reads as decimal 400, "1A0" fails as decimal and gives 416 as hex, and "0x400" gives
            // 1024.
            Int32 NVMSize = 1024;
            bool ErasingNVM = CHKB_NVM_ERASE.Checked;
            try
            {
                NVMSize = Int32.Parse(TB_NVM_SIZE.Text.Trim());
            }
            catch (Exception)
            {
                try
                {
                    NVMSize = Int32.Parse(TB_NVM_SIZE.Text.Trim().Replace("0x", "").Replace("0X", ""), NumberStyles.AllowHexSpecifier);
                }
                catch (Exception)
                {
                    MessageBox.Show("NVM size is invalid", "Input error", MessageBoxButtons.OK);
                    return;
                }
            }

            Int32 SoftwareBaudRate, FlasherBaudRate;
            // Both boxes must hold whole numbers; the short-circuit stops at the first one that
            // does not.
            if (!Int32.TryParse(CB_SOFTWARE_BAUDRATE.Text, out SoftwareBaudRate) || !Int32.TryParse(CB_FLASHER_BAUDRATE.Text, out FlasherBaudRate))
            {
                MessageBox.Show("Baud rate is invalid", "Input error", MessageBoxButtons.OK);
                return;
            }

            // disconnect it : thereis no other choice
            CurrentPortCom = CB_PORT.Text;

            // The session and the flasher cannot share the port, so the session's connection is
            // closed and listeners are notified. The form then polls up to 4 times 300 ms for the
            // close to take effect.
            if (AlraLio.AppSession.GetApplicationSession().IsPortComNMEAConnected(CurrentPortCom))
            {
                AlraLio.AppSession.GetApplicationSession().CloseDevice(CurrentPortCom);
                CloseCOMConnected = true;
                NewPortState();

                // wait closetion
                Task.Factory.StartNew(() =>
                {
                    for (int i = 4; i > 0; i--)
                    {
                        if (AlraLio.AppSession.GetApplicationSession().IsPortComNMEAConnected(CurrentPortCom) == false)
                            break;
                        Thread.Sleep(300);
                    }
                }).Wait();
                if (AlraLio.AppSession.GetApplicationSession().IsPortComNMEAConnected(CurrentPortCom) == true)
                {
                    MessageBox.Show(CurrentPortCom + " port is busy", "COM error", MessageBoxButtons.OK);
                    return;
                }
            }
            // restore factory setting flag ?
            if (CHK_RESTORE_FACTORY_SETTINGS.Checked)
            {
                // Factory reset: the value under key "134" is read as hex from the binary,
                // increased by one and wrapped into a byte, then written into a .tmp copy beside
                // the binary. Example: "1A" becomes 27, and "FF" (255) wraps to 0.
                bool DidIt = false;

                int val;
                var candidate_name = Path.Combine(Path.GetDirectoryName(fBinaryOut), Path.GetFileNameWithoutExtension(fBinaryOut) + ".tmp");
                // prepare temporary binary file with update version
                // increment version
                Dictionary<string, string> Values = new Dictionary<string, string>();
                FWConfigEngine MyFWConfEng = new FWConfigEngine();
                // A non-zero loading status means the config engine could not start, so the run is
                // abandoned and the port is handed back.
                if (MyFWConfEng.getFwEngLoadingStatus != 0)
                {
                    ToolMessageBoxes.Error(MyFWConfEng.getFWEngStatusMsg);
                    ReopenClosedPort(CloseCOMConnected);
                    return;
                }

                if (MyFWConfEng.ReadFirwareSettings(fBinaryOut, ref Values) == 0)
                {
                    if (Values.Keys.Contains("134"))
                    {
                        try
                        {
                            val = Int32.Parse(Values["134"], NumberStyles.AllowHexSpecifier);
                            // set next version
                            val = (val + 1) % (0x100);
                            // write key valid
                            if (0 == MyFWConfEng.WriteFirwareSettings(fBinaryOut, candidate_name, "134", val, 2))
                                DidIt = true;
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                // format error
                if (DidIt == false)
                {
                    MessageBox.Show("Cannot reset factory settings into " + fBinaryOut, "Binary error", MessageBoxButtons.OK);
                    ReopenClosedPort(CloseCOMConnected);
                    return;
                }
                // From here on the patched .tmp copy is the file that is flashed; RestartGUI
                // deletes it afterwards.
                fBinaryOut = candidate_name;
            }

            //
            // RECOVERY
            if (CHK_RECOVERY.Checked)
            {
                // With recovery on, the chosen RTS or DTR lines pulse for the given number of
                // milliseconds. With no line chosen, the GPIO reset is set to off.
                if (CB_RTS.Checked || CB_DTR.Checked)
                {
                    int ResetTimining = 0;
                    if (!Int32.TryParse(TB_RESET_TIMING.Text.Trim(), out ResetTimining))
                    {
                        ToolMessageBoxes.Error("Reset timing in Export page has a wrong format or exceed limit");
                        ReopenClosedPort(CloseCOMConnected);
                        return;
                    }
                    FFB.SetupResetGPIO(CB_RTS.Checked, CB_DTR.Checked, ResetTimining);
                }
                else
                {
                    FFB.SetupResetGPIO(false, false, 0);
                }
            }


            // A return of 0 means the engine accepted the job and runs it asynchronously, so Start
            // is swapped for Stop. Any other value is reported as an upgrade already in progress,
            // and the port is given back to the session.
            if (0 == FFB.Update(fBinaryOut, LogFlasherFile, CurrentPortCom,
                SoftwareBaudRate,
                FlasherBaudRate,
                NVMSize,
                0x100000,
                ErasingNVM,
                false, // no debug by default
                CHK_RECOVERY.Checked
                ))
            {
                TB_STATUS.Text = "...";
                BT_START.Enabled = false;
                BT_START.Hide();

                BT_STOP.Enabled = true;
                BT_STOP.Show();
            }
            else
            {
                if (CloseCOMConnected == true)
                {
                    AlraLio.AppSession.GetApplicationSession().OpenDevice(CurrentPortCom);
                    NewPortState();
                }
                MessageBox.Show("An existing loading or upgrading session is in progress\nPlease wait for other session is completed", "Warning", MessageBoxButtons.OK);
            }
        }

        private void TSPB_UPGRADE_Click(object sender, EventArgs e)
        {

        }
        private void fb()
        {
            for (int i = 4; i > 0; i--)
            {
                if (AlraLio.AppSession.GetApplicationSession().IsPortComNMEAConnected(CurrentPortCom) == false)
                    break;
                Thread.Sleep(300);
            }
        }
        private void CHK_RECOVERY_CheckedChanged(object sender, EventArgs e)
        {
            // The reset-line controls follow the Recovery box. In recovery mode the software baud
            // rate is hidden, and an empty timing box gets 100 ms.
            TLP_GPIO_RESET.Enabled = ((CheckBox)sender).Checked;
            if (((CheckBox)sender).Checked == false)
            {
                LBL_SBR.Show();
                CB_SOFTWARE_BAUDRATE.Show();
                TLP_GPIO_RESET.Enabled = false;
            }
            else
            {
                LBL_SBR.Hide();
                CB_SOFTWARE_BAUDRATE.Hide();
                if (TB_RESET_TIMING.Text.Trim() == "")
                    TB_RESET_TIMING.Text = "100";
            }
        }

        private void CB_PORT_SelectedIndexChanged(object sender, EventArgs e)
        {
            string PortName = CB_PORT.GetItemText(CB_PORT.Text);
            TB_STATUS.Text = "";
            // When the session already talks to the selected port, its baud rate is selected and
            // the device name is shown. A baud rate not in the list gives IndexOf -1, which clears
            // the selection.
            if (AlraLio.AppSession.GetApplicationSession().IsPortComNMEA(PortName))
            {
                CB_SOFTWARE_BAUDRATE.SelectedIndex = CB_SOFTWARE_BAUDRATE.Items.IndexOf(AlraLio.AppSession.GetApplicationSession().BaudRate(PortName));
                TB_STATUS.Text = AlraLio.AppSession.GetApplicationSession().GetDeviceName(PortName);
            }
        }
        #endregion
    }
}
