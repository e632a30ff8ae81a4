#region Using directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using AlraLio.Serialization;
using GNSSStationCore;

#endregion
namespace AlraLio
{
	/// <summary>
	/// Session panel: the session name and the devices of the session. The device edition itself
	/// (add / remove / replace) is raised to the session through FormGUIEvent.
	/// </summary>
    public class FormSessionSetup : System.Windows.Forms.Form
    {
        #region Nested types
        /// <summary>
        /// Change of the session asked from this panel
        /// </summary>
        public class TSessionGUIEventArgs : EventArgs
        {
            public enum evt { NEW, REMOVE, REMOVEALL, REPLACE }

            public evt Event { get; set; }
            /// <summary> Name of the device to remove or replace </summary>
            public string Device { get; set; }
            /// <summary> Identity of the device to add </summary>
            public RoverStationIdentity RSI { get; set; }

            public TSessionGUIEventArgs(evt Event, string Device, RoverStationIdentity RSI)
            {
                this.Event = Event;
                this.Device = Device;
                this.RSI = RSI;
            }
        }

        public delegate void FormGUISessionEvent(object sender, TSessionGUIEventArgs e);
        #endregion Nested types

        #region Fields
        System.ComponentModel.IContainer components = null;
        private ToolStrip toolStripMain;
        private FormLogView formLogView;
        private Data.TConfiguration objConfiguration;
        private Label labelSessionName;
        public TextBox textBoxSessionName;
        private TableLayoutPanel tableDevices;
        private Button buttonAddDevice;
        private Button buttonConnectAll;
        private Button buttonRemoveAll;

        /// <summary>
        /// One row of the device table per device of the session, by device name
        /// </summary>
        private Dictionary<string, TGraphicDevice> GraphicDevices = new Dictionary<string, TGraphicDevice>();

        /// <summary>
        /// Session whose events this panel follows (the session object changes when a layout is loaded)
        /// </summary>
        private TSession AttachedSession = null;

        /// <summary>
        /// Titles of the device table columns, in the order of the row controls
        /// </summary>
        static readonly string[] ColumnTitles = new string[] { "Device", "Protocol", "Control", "Control port", "Rec.", "Debug", "Debug port", "Rec.", "", "", "" };

        public event FormGUISessionEvent FormGUIEvent;
        #endregion Fields

        #region Constructors
        public FormSessionSetup(ref ToolStrip toolStripMainIn, FormLogView formLogViewIn, ref Data.TConfiguration objConfigurationIn)
        {
            InitializeComponent();

            toolStripMain = toolStripMainIn;
            formLogView = formLogViewIn;
            objConfiguration = objConfigurationIn;

            if (objSession != null)
            {
                objSession.formSessionSetup = this;
                textBoxSessionName.Text = objSession.SessionName;
            }
            UpdateGUISessionSetup();
        }

        /// <summary>
        /// Follows the events of the current session (connect all, devices changed)
        /// </summary>
        private void AttachSession()
        {
            TSession session = objSession;
            if (session == AttachedSession)
                return;
            if (AttachedSession != null)
            {
                AttachedSession.SessionEvt -= Session_SessionEvt;
                AttachedSession.SuspendPort -= Session_SuspendPort;
                AttachedSession.ResumePort -= Session_ResumePort;
            }
            AttachedSession = session;
            if (AttachedSession != null)
            {
                AttachedSession.SessionEvt -= Session_SessionEvt;
                AttachedSession.SessionEvt += Session_SessionEvt;
                AttachedSession.SuspendPort -= Session_SuspendPort;
                AttachedSession.SuspendPort += Session_SuspendPort;
                AttachedSession.ResumePort -= Session_ResumePort;
                AttachedSession.ResumePort += Session_ResumePort;
                AttachedSession.formSessionSetup = this;
            }
        }

        /// <summary>
        /// Another tool takes the control port of a device (test plan, firmware upgrade, loader):
        /// the device's control stream is stopped until ResumePort
        /// </summary>
        private void Session_SuspendPort(object sender, TSessionEventArgs e)
        {
            GSM.IRover(e.Device).Stop(StreamRouter.TYPE.CONTROL);
        }

        private void Session_ResumePort(object sender, TSessionEventArgs e)
        {
            GSM.IRover(e.Device).Start(StreamRouter.TYPE.CONTROL);
        }

        private void Session_SessionEvt(object sender, TSessionEventArgs e)
        {
            if (this.IsDisposed)
                return;
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() => Session_SessionEvt(sender, e)));
                return;
            }
            switch (e.Event)
            {
                case TSessionEventArgs.evt.CONNECT_ALL:
                    ConnectAllDevices();
                    break;
                case TSessionEventArgs.evt.UPDATE_DEVICES:
                    UpdateGUISessionSetup();
                    break;
            }
        }

        /// <summary>
        /// Selects every port of each device of the table that is not connected yet, then connects it
        /// (the Rec. boxes stay as the user set them)
        /// </summary>
        private void ConnectAllDevices()
        {
            UpdateGUISessionSetup();
            foreach (TGraphicDevice gd in GraphicDevices.Values.ToList())
            {
                if (gd.IsDeviceConnected || gd.IsVirtual())
                    continue;
                if (gd.ControlPortRadioButton.Enabled)
                    gd.ControlPortRadioButton.Checked = true;
                if (gd.DebugPortRadioButton.Enabled)
                    gd.DebugPortRadioButton.Checked = true;
                gd.ConnectDevice();
            }
        }
        #endregion Constructors

        #region Properties
        public TSession objSession
        {
            get { return AppSession.GetApplicationSession(); }
        }

        public string SetSessionName
        {
            set
            {
                textBoxSessionName.Text = value;
                if (objSession != null)
                    objSession.SessionName = value;
            }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Raises a session change to the subscribers (the session)
        /// </summary>
        public void RaiseGUIEvent(TSessionGUIEventArgs.evt Event, string Device, RoverStationIdentity RSI)
        {
            if (FormGUIEvent != null)
                FormGUIEvent(this, new TSessionGUIEventArgs(Event, Device, RSI));
        }

        /// <summary>
        /// Lists the devices of the session again
        /// </summary>
        public void UpdateGUISessionSetup()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(UpdateGUISessionSetup));
                return;
            }
            AttachSession();
            List<string> devices = (objSession != null) ? objSession.LstRovers.ToList() : new List<string>();

            tableDevices.SuspendLayout();
            // Rows of devices gone from the session are dropped, the others are refreshed (a replay's
            // row has no serial settings to show)
            foreach (string device in GraphicDevices.Keys.ToList())
            {
                if (!devices.Contains(device) || GNSSStationCore.GSM.Manager.GetRoverInformation(device) == null)
                {
                    RemoveRow(GraphicDevices[device]);
                    GraphicDevices.Remove(device);
                }
                else if (!GraphicDevices[device].IsVirtual())
                {
                    // GDeviceUpdate ticks the boxes from the ports, all unticked for a closed port: a
                    // disconnected row keeps the boxes the user set, on the ports the device has
                    TGraphicDevice gd = GraphicDevices[device];
                    CheckBox[] boxes = { gd.ControlPortRadioButton, gd.RecordControlRadioButton, gd.DebugPortRadioButton, gd.RecordDebugRadioButton };
                    bool[] ticked = gd.IsDeviceConnected ? null : boxes.Select(box => box.Checked).ToArray();
                    gd.GDeviceUpdate();
                    for (int i = 0; ticked != null && i < boxes.Length; i++)
                        boxes[i].Checked = ticked[i] && boxes[i].Enabled;
                }
            }
            foreach (string device in devices)
            {
                if (!GraphicDevices.ContainsKey(device) && GNSSStationCore.GSM.Manager.GetRoverInformation(device) != null)
                {
                    TGraphicDevice gd = new TGraphicDevice(device);
                    gd.EventRemoveDeviceFromTable = (name) => RaiseGUIEvent(TSessionGUIEventArgs.evt.REMOVE, name, null);
                    gd.EventReplaceDeviceFromTable = (name, rsi) => RaiseGUIEvent(TSessionGUIEventArgs.evt.REPLACE, name, rsi);
                    // The row sets its own boxes on connect and disconnect, and a port it has just closed can
                    // still read open: the rows are not read again, only Remove all and the tool bar follow it
                    gd.EventRefreshMainGuiSession = () =>
                    {
                        buttonRemoveAll.Enabled = gd.DeleteButton.Enabled && !GraphicDevices.Values.Any(other => other != gd && other.IsDeviceConnected);
                        if (toolStripMain != null && toolStripMain.Items.Count > 0)
                            toolStripMain.Items[0].Enabled = true; //enable button edit session configuration
                    };
                    GraphicDevices.Add(device, gd);
                }
            }
            // The rows follow the order of the session
            int row = 1;
            foreach (string device in devices.Where(d => GraphicDevices.ContainsKey(d)))
            {
                GraphicDevices[device].RowIndexInTableLayoutPanel = row;
                Control[] cells = RowControls(GraphicDevices[device]);
                for (int col = 0; col < cells.Length; col++)
                    tableDevices.Controls.Add(cells[col], col, row);
                row++;
            }
            tableDevices.RowCount = row + 1;
            tableDevices.ResumeLayout(true);

            textBoxSessionName.Enabled = (devices.Count == 0);
            buttonAddDevice.Enabled = (devices.Count < 4);
            buttonConnectAll.Enabled = (devices.Count > 0);
            buttonRemoveAll.Enabled = (devices.Count > 0) && !GraphicDevices.Values.Any(gd => gd.IsDeviceConnected);
        }

        private static Control[] RowControls(TGraphicDevice gd)
        {
            return new Control[] { gd.DeviceNameTextBox, gd.ProtocolTextBox,
                                   gd.ControlPortRadioButton, gd.ControlPortNameTextBox, gd.RecordControlRadioButton,
                                   gd.DebugPortRadioButton, gd.DebugPortNameTextBox, gd.RecordDebugRadioButton,
                                   gd.ConnectButton, gd.SettingsButton, gd.DeleteButton };
        }

        private void RemoveRow(TGraphicDevice gd)
        {
            foreach (Control c in RowControls(gd))
            {
                if (c != null)
                    tableDevices.Controls.Remove(c);
            }
            gd.Dispose();
        }

        /// <summary>
        /// Names of the devices listed in the table
        /// </summary>
        public List<string> ListedDevices
        {
            get { return GraphicDevices.Keys.ToList(); }
        }

        /// <summary>
        /// Refreshes the panel after a change of the session made elsewhere in the main window
        /// </summary>
        public void RefreshMainGuiSession()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(RefreshMainGuiSession));
                return;
            }
            UpdateGUISessionSetup();
            if (toolStripMain != null && toolStripMain.Items.Count > 0)
                toolStripMain.Items[0].Enabled = true; //enable button edit session configuration
        }

        /// <summary>
        /// Selects every port of every device of the session, then connects them all (ConnectAllDevices,
        /// on the session's connect-all event)
        /// </summary>
        public void SelectAllAndConnect()
        {
            if (objSession != null)
                objSession.RequestConnectAllDevices();
            RefreshMainGuiSession();
        }

        /// <summary>
        /// Shows the panel in the main window, or hides it when it is shown
        /// </summary>
        public void ToggleView(Form parent)
        {
            if (this.Visible)
            {
                this.Hide();
            }
            else
            {
                this.MdiParent = parent;
                this.Show();
                this.Activate();
            }
        }

        /// <summary>
        /// Gives back the panel the layout saved with the session
        /// </summary>
        public void onAfterDeserialize(FormSessionSetupSer layout)
        {
            if (layout == null)
                return;
            this.WindowState = layout.windowState;
            this.Size = layout.size;
            this.Location = layout.location;
            this.Visible = layout.visible;
            if (objSession != null)
                textBoxSessionName.Text = objSession.SessionName;
            UpdateGUISessionSetup();
        }

        private void textBoxSessionName_TextChanged(object sender, EventArgs e)
        {
            if (objSession != null)
                objSession.SessionName = textBoxSessionName.Text;
        }

        /// <summary>
        /// "Add device": the device set up in the dialog joins the session
        /// </summary>
        private void buttonAddDevice_Click(object sender, EventArgs e)
        {
            FormSetupDevice frmSetupDevice = new FormSetupDevice();
            if (frmSetupDevice.ShowDialog(this) == DialogResult.OK)
            {
                RaiseGUIEvent(TSessionGUIEventArgs.evt.NEW, "", frmSetupDevice.RoverIdentity);
            }
            frmSetupDevice.Dispose();
        }

        private void buttonConnectAll_Click(object sender, EventArgs e)
        {
            SelectAllAndConnect();
        }

        private void buttonRemoveAll_Click(object sender, EventArgs e)
        {
            RaiseGUIEvent(TSessionGUIEventArgs.evt.REMOVEALL, "", null);
        }

        private void FormSessionSetup_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The panel lives as long as the main window: closing it by hand only hides it. The
            // main window takes it from the session before closing it to put a new one in its place.
            if (e.CloseReason == CloseReason.UserClosing && objSession != null && objSession.formSessionSetup == this)
            {
                e.Cancel = true;
                this.Hide();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && AttachedSession != null)
            {
                AttachedSession.SessionEvt -= Session_SessionEvt;
                AttachedSession.SuspendPort -= Session_SuspendPort;
                AttachedSession.ResumePort -= Session_ResumePort;
                AttachedSession = null;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Methods

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.labelSessionName = new System.Windows.Forms.Label();
            this.textBoxSessionName = new System.Windows.Forms.TextBox();
            this.tableDevices = new System.Windows.Forms.TableLayoutPanel();
            this.buttonAddDevice = new System.Windows.Forms.Button();
            this.buttonConnectAll = new System.Windows.Forms.Button();
            this.buttonRemoveAll = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelSessionName
            // 
            this.labelSessionName.Location = new System.Drawing.Point(8, 11);
            this.labelSessionName.Name = "labelSessionName";
            this.labelSessionName.Size = new System.Drawing.Size(80, 20);
            this.labelSessionName.Text = "Session name:";
            // 
            // textBoxSessionName
            // 
            this.textBoxSessionName.Location = new System.Drawing.Point(92, 8);
            this.textBoxSessionName.Name = "textBoxSessionName";
            this.textBoxSessionName.Size = new System.Drawing.Size(200, 20);
            this.textBoxSessionName.TabIndex = 0;
            this.textBoxSessionName.TextChanged += new System.EventHandler(this.textBoxSessionName_TextChanged);
            // 
            // buttonAddDevice
            // 
            this.buttonAddDevice.Image = AlraLio.Properties.Resources.AddDevice16;
            this.buttonAddDevice.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonAddDevice.Location = new System.Drawing.Point(300, 6);
            this.buttonAddDevice.Name = "buttonAddDevice";
            this.buttonAddDevice.Size = new System.Drawing.Size(100, 24);
            this.buttonAddDevice.TabIndex = 1;
            this.buttonAddDevice.Text = "Add device";
            this.buttonAddDevice.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonAddDevice.Click += new System.EventHandler(this.buttonAddDevice_Click);
            // 
            // buttonConnectAll
            // 
            this.buttonConnectAll.Location = new System.Drawing.Point(406, 6);
            this.buttonConnectAll.Name = "buttonConnectAll";
            this.buttonConnectAll.Size = new System.Drawing.Size(100, 24);
            this.buttonConnectAll.TabIndex = 2;
            this.buttonConnectAll.Text = "Connect all";
            this.buttonConnectAll.Click += new System.EventHandler(this.buttonConnectAll_Click);
            // 
            // buttonRemoveAll
            // 
            this.buttonRemoveAll.Location = new System.Drawing.Point(512, 6);
            this.buttonRemoveAll.Name = "buttonRemoveAll";
            this.buttonRemoveAll.Size = new System.Drawing.Size(100, 24);
            this.buttonRemoveAll.TabIndex = 3;
            this.buttonRemoveAll.Text = "Remove all";
            this.buttonRemoveAll.Click += new System.EventHandler(this.buttonRemoveAll_Click);
            // 
            // tableDevices
            // 
            this.tableDevices.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tableDevices.AutoScroll = true;
            this.tableDevices.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            this.tableDevices.ColumnCount = ColumnTitles.Length;
            this.tableDevices.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 110F));
            this.tableDevices.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.tableDevices.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableDevices.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableDevices.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            this.tableDevices.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableDevices.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableDevices.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            this.tableDevices.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 34F));
            this.tableDevices.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 34F));
            this.tableDevices.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 34F));
            for (int col = 0; col < ColumnTitles.Length; col++)
            {
                Label title = new Label();
                title.Text = ColumnTitles[col];
                title.Dock = System.Windows.Forms.DockStyle.Fill;
                title.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                this.tableDevices.Controls.Add(title, col, 0);
            }
            this.tableDevices.Location = new System.Drawing.Point(8, 36);
            this.tableDevices.Name = "tableDevices";
            this.tableDevices.RowCount = 2;
            this.tableDevices.Size = new System.Drawing.Size(690, 150);
            this.tableDevices.TabIndex = 4;
            // 
            // FormSessionSetup
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(706, 194);
            this.Controls.Add(this.labelSessionName);
            this.Controls.Add(this.textBoxSessionName);
            this.Controls.Add(this.buttonAddDevice);
            this.Controls.Add(this.buttonConnectAll);
            this.Controls.Add(this.buttonRemoveAll);
            this.Controls.Add(this.tableDevices);
            this.Name = "FormSessionSetup";
            this.Text = "Session";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormSessionSetup_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
