#region Using directives

using System;
using System.Drawing;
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
        private ListView listViewDevices;
        private ColumnHeader columnDevice;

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
            listViewDevices.BeginUpdate();
            listViewDevices.Items.Clear();
            if (objSession != null)
            {
                foreach (string device in objSession.LstRovers)
                {
                    listViewDevices.Items.Add(device);
                }
            }
            listViewDevices.EndUpdate();
        }

        /// <summary>
        /// Refreshes the panel after a change of the session made elsewhere in the main window
        /// </summary>
        public void RefreshMainGuiSession()
        {
            UpdateGUISessionSetup();
            if (toolStripMain != null && toolStripMain.Items.Count > 0)
                toolStripMain.Items[0].Enabled = true; //enable button edit session configuration
        }

        /// <summary>
        /// Connects every device of the session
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

        protected override void Dispose(bool disposing)
        {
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
            this.listViewDevices = new System.Windows.Forms.ListView();
            this.columnDevice = new System.Windows.Forms.ColumnHeader();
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
            this.textBoxSessionName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxSessionName.Location = new System.Drawing.Point(92, 8);
            this.textBoxSessionName.Name = "textBoxSessionName";
            this.textBoxSessionName.Size = new System.Drawing.Size(200, 20);
            this.textBoxSessionName.TabIndex = 0;
            this.textBoxSessionName.TextChanged += new System.EventHandler(this.textBoxSessionName_TextChanged);
            // 
            // columnDevice
            // 
            this.columnDevice.Text = "Device";
            this.columnDevice.Width = 270;
            // 
            // listViewDevices
            // 
            this.listViewDevices.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewDevices.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.columnDevice });
            this.listViewDevices.FullRowSelect = true;
            this.listViewDevices.Location = new System.Drawing.Point(8, 36);
            this.listViewDevices.Name = "listViewDevices";
            this.listViewDevices.Size = new System.Drawing.Size(284, 150);
            this.listViewDevices.TabIndex = 1;
            this.listViewDevices.View = System.Windows.Forms.View.Details;
            // 
            // FormSessionSetup
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(300, 194);
            this.Controls.Add(this.labelSessionName);
            this.Controls.Add(this.textBoxSessionName);
            this.Controls.Add(this.listViewDevices);
            this.Name = "FormSessionSetup";
            this.Text = "Session";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
