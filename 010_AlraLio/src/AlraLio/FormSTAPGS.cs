/*
 * Runs an assisted GNSS job against one selected device, from either the predictive tab or the
 * real-time tab. Start builds a Predictive or RealTime task from the configuration of the tab
 * shown and subscribes to its update, error and finish events. Those events reach the log box and
 * the button state through Log and SetRunning, which re-post themselves to the UI thread when
 * called from another thread. Other code reports receiver answers through the write-only
 * properties and the wait handle. Closing only hides the window unless the application is exiting.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using AlraLio.Controls;
using AlraLio.CYRIVEL;
using AlraLio.Serialization;
using AlraLio.Utils;

namespace AlraLio
{
    /// <summary>
    /// Assisted GNSS window: the predictive panel and the real-time panel, each in its tab, the
    /// device the assistance goes to, Start / Stop of the job of the tab shown, and its log.
    /// </summary>
    public class FormSTAPGS : Form, ISerializable
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary> Answer of the receiver to an ephemeris upload </summary>
        public enum EnumACKNACK
        {
            E_CYRIVEL_ACK = 0,
            E_CYRIVEL_NACK
        }

        private TSession _Session;
        private List<string> _Devices = new List<string>();
        /// <summary>
        /// Starts unsignalled; as an AutoResetEvent, each Set releases a single wait and then
        /// resets itself.
        /// </summary>
        private AutoResetEvent _EventWaitHandle = new AutoResetEvent(false);

        /// <summary>
        /// Stays null until the first Start and keeps the last task afterwards, so IsRunning tells
        /// whether a job is still active.
        /// </summary>
        private CYRIVEL_Task _Task = null;

        public FormSTAPGS(TSession Session)
        {
            InitializeComponent();
            _Session = Session;
            UpdateDeviceList(_Session.getListDeviceWithControlPortNotVirtual());
        }

        /// <summary> Set by the data supervisor when the receiver answers </summary>
        public EventWaitHandle GetEventWaitHandle
        {
            get { return _EventWaitHandle; }
        }

        /// <summary>
        /// Writable from outside only; the getter is private to this form.
        /// </summary>
        public int SetCYRIVELProcessingStatus { set; private get; }

        public EnumACKNACK SetUpldRealEphmResp { set; private get; }

        /// <summary>
        /// The value is kept in GetLastUpldRealEphmSatId, which is the readable side of this pair.
        /// </summary>
        public int SetUpldRealEphmSatId { set { GetLastUpldRealEphmSatId = value; } }

        public int GetLastUpldRealEphmSatId { get; private set; }

        public void UpdateDeviceList(List<string> LDevice)
        {
            // The list is copied. The previous selection is kept if its name is still listed,
            // otherwise the first device is chosen. With an empty list nothing is selected, and
            // Start then warns.
            _Devices = new List<string>(LDevice);
            string selected = (string)comboDevice.SelectedItem;
            comboDevice.Items.Clear();
            comboDevice.Items.AddRange(_Devices.ToArray());
            if (selected != null && _Devices.Contains(selected))
                comboDevice.SelectedItem = selected;
            else if (_Devices.Count > 0)
                comboDevice.SelectedIndex = 0;
        }

        private void buttonStart_Click(object sender, EventArgs e)
        {
            // A second Start while a job runs is ignored.
            if (_Task != null && _Task.IsRunning)
                return;
            if (comboDevice.SelectedItem == null)
            {
                MessageBox.Show("No device connected.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            string device = (string)comboDevice.SelectedItem;
            textLog.Clear();
            try
            {
                if (tabControl.SelectedTab == tabPredictive)
                {
                    // The panel saves its current configuration before that configuration is read
                    // for the task.
                    predictiveGPSPanel.SaveCurrentConfiguration();
                    _Task = new Predictive(predictiveGPSPanel.GetConfigurationObject(), device);
                }
                else
                {
                    realTimeAGNSSPanel.SaveCurrentConfiguration();
                    _Task = new RealTime(realTimeAGNSSPanel.GetConfiguration(), device);
                }
                _Task.OnUpdate += (task, text) => Log(text);
                // For text "timeout" and an exception with message "x", the log reads "ERROR:
                // timeout (x)".
                _Task.OnError += (task, text, ex) => Log("ERROR: " + text + (ex == null ? "" : " (" + ex.Message + ")"));
                _Task.OnFinish += (task, success) => { Log(success ? "Done." : "Finished with errors."); SetRunning(false); };
                // Controls are locked before Start, so a finish reported during Start itself still
                // ends with them unlocked.
                SetRunning(true);
                _Task.Start();
            }
            catch (Exception ex)
            {
                // An exception from building or starting the task is logged, and the controls are
                // unlocked again.
                Log("ERROR: " + ex.Message);
                SetRunning(false);
            }
        }

        private void buttonStop_Click(object sender, EventArgs e)
        {
            if (_Task != null && _Task.IsRunning)
                _Task.Cancel();
        }

        private void Log(string text)
        {
            // Events that arrive after the log box is disposed are dropped.
            if (textLog.IsDisposed)
                return;
            if (textLog.InvokeRequired)
            {
                // BeginInvoke posts the call to the UI thread without waiting, and the re-entered
                // Log then appends the text.
                textLog.BeginInvoke(new Action<string>(Log), text);
                return;
            }
            // Every "\r\n" and every lone "\n" become Environment.NewLine; for example, "a\nb" is
            // shown as two lines followed by a line break.
            textLog.AppendText(text.Replace("\r\n", "\n").Replace("\n", Environment.NewLine) + Environment.NewLine);
        }

        private void SetRunning(bool running)
        {
            if (buttonStart.IsDisposed)
                return;
            if (buttonStart.InvokeRequired)
            {
                buttonStart.BeginInvoke(new Action<bool>(SetRunning), running);
                return;
            }
            // While a job runs, only Stop is enabled, and the device and tab cannot change under
            // the task.
            buttonStart.Enabled = !running;
            buttonStop.Enabled = running;
            comboDevice.Enabled = !running;
            tabControl.Enabled = !running;
        }

        private void onFormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason != CloseReason.ApplicationExitCall)
            {
                // Any close except Application.Exit only hides the form: the session shows it again.
                e.Cancel = true;
                this.Visible = false;
            }
        }

        public void ShowPanel()
        {
            this.Show();
        }

        public void HidePanel()
        {
            this.Hide();
        }

        public object Serialize()
        {
            return new FormCYRIVELSer(this);
        }

        public void Deserialize(object input)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            // The input must be a TLayoutFormSer; any other type fails the cast.
            WinFormComponentUtils.DeserializeLayout(this, (TLayoutFormSer)input);
        }

        protected override void Dispose(bool disposing)
        {
            // A running task is cancelled before the form's components are released.
            if (disposing && _Task != null && _Task.IsRunning)
            {
                _Task.Cancel();
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private TabControl tabControl;
        private TabPage tabPredictive;
        private TabPage tabRealTime;
        private PredictiveGPSPanel predictiveGPSPanel;
        private RealTimeAGNSSPanel realTimeAGNSSPanel;
        private Panel panelCommand;
        private Label labelDevice;
        private ComboBox comboDevice;
        private Button buttonStart;
        private Button buttonStop;
        private System.Windows.Forms.TextBox textLog;
        private SplitContainer splitContainer;

        private void InitializeComponent()
        {
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPredictive = new System.Windows.Forms.TabPage();
            this.tabRealTime = new System.Windows.Forms.TabPage();
            this.predictiveGPSPanel = new AlraLio.Controls.PredictiveGPSPanel();
            this.realTimeAGNSSPanel = new AlraLio.Controls.RealTimeAGNSSPanel();
            this.panelCommand = new System.Windows.Forms.Panel();
            this.labelDevice = new System.Windows.Forms.Label();
            this.comboDevice = new System.Windows.Forms.ComboBox();
            this.buttonStart = new System.Windows.Forms.Button();
            this.buttonStop = new System.Windows.Forms.Button();
            this.textLog = new System.Windows.Forms.TextBox();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.SuspendLayout();
            // 
            // predictiveGPSPanel
            // 
            this.predictiveGPSPanel.Name = "predictiveGPSPanel";
            // 
            // realTimeAGNSSPanel
            // 
            this.realTimeAGNSSPanel.Name = "realTimeAGNSSPanel";
            // 
            // tabPredictive
            // 
            this.tabPredictive.AutoScroll = true;
            this.tabPredictive.Controls.Add(this.predictiveGPSPanel);
            this.tabPredictive.Name = "tabPredictive";
            this.tabPredictive.Text = "Predictive";
            // 
            // tabRealTime
            // 
            this.tabRealTime.AutoScroll = true;
            this.tabRealTime.Controls.Add(this.realTimeAGNSSPanel);
            this.tabRealTime.Name = "tabRealTime";
            this.tabRealTime.Text = "Real time";
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPredictive);
            this.tabControl.Controls.Add(this.tabRealTime);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Name = "tabControl";
            // 
            // labelDevice
            // 
            this.labelDevice.AutoSize = true;
            this.labelDevice.Location = new System.Drawing.Point(6, 9);
            this.labelDevice.Name = "labelDevice";
            this.labelDevice.Text = "Device:";
            // 
            // comboDevice
            // 
            this.comboDevice.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboDevice.Location = new System.Drawing.Point(60, 5);
            this.comboDevice.Name = "comboDevice";
            this.comboDevice.Size = new System.Drawing.Size(160, 21);
            // 
            // buttonStart
            // 
            this.buttonStart.Location = new System.Drawing.Point(230, 4);
            this.buttonStart.Name = "buttonStart";
            this.buttonStart.Size = new System.Drawing.Size(75, 23);
            this.buttonStart.Text = "Start";
            this.buttonStart.Click += new System.EventHandler(this.buttonStart_Click);
            // 
            // buttonStop
            // 
            this.buttonStop.Enabled = false;
            this.buttonStop.Location = new System.Drawing.Point(310, 4);
            this.buttonStop.Name = "buttonStop";
            this.buttonStop.Size = new System.Drawing.Size(75, 23);
            this.buttonStop.Text = "Stop";
            this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
            // 
            // panelCommand
            // 
            this.panelCommand.Controls.Add(this.labelDevice);
            this.panelCommand.Controls.Add(this.comboDevice);
            this.panelCommand.Controls.Add(this.buttonStart);
            this.panelCommand.Controls.Add(this.buttonStop);
            this.panelCommand.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelCommand.Height = 32;
            this.panelCommand.Name = "panelCommand";
            // 
            // textLog
            // 
            this.textLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textLog.Multiline = true;
            this.textLog.Name = "textLog";
            this.textLog.ReadOnly = true;
            this.textLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textLog.WordWrap = false;
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer.Panel1.Controls.Add(this.tabControl);
            this.splitContainer.Panel2.Controls.Add(this.textLog);
            this.splitContainer.SplitterDistance = 300;
            // 
            // FormSTAPGS
            // 
            this.ClientSize = new System.Drawing.Size(600, 500);
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.panelCommand);
            this.Name = "FormSTAPGS";
            this.Text = "CYRIVEL";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.onFormClosing);
            this.ResumeLayout(false);
        }
    }
}
