/*
 * Builds one row of WinForms controls for a GNSS rover known by name: checkboxes for the control
 * and debug ports and their recording, read-only text boxes for name, protocol and port names, and
 * connect, delete and settings buttons. The constructor reads the rover information from
 * GSM.Manager once to set the initial enabled and checked states, and GDeviceUpdate re-reads it
 * later. The connect button starts or stops rover streams through GSM.IRover. Delete, settings and
 * connect notify the owner through three delegate properties, which must be assigned before those
 * actions run because they are invoked directly. A session EDIT_DEVICE event for this device opens
 * the settings dialog, and the owner places the exposed controls in its table while this object
 * disposes them.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using GNSSStationCore;

using Tools;
using Tools.MessageBoxes;

using MapLibrary;

namespace AlraLio
{
	/// <summary>
	/// Keeps no rover state of its own besides the device name, the row index and two tooltip
	/// strings; every connected or recording decision is read again from the rover when it is
	/// needed.
	/// </summary>
	internal class TGraphicDevice : IDisposable
	{
		#region private members
		/// <summary>
		/// Row this device occupies in the owner's table; it is only stored here, through
		/// RowIndexInTableLayoutPanel.
		/// </summary>
		private int RowIndex = 0;
		/// <summary>
		/// Serial settings text for the control port, built by GDeviceUpdate; empty when the rover
		/// has no control port.
		/// </summary>
		string toolTipCtrlPortInfo;
		string toolTipDbgPortInfo;
		private CheckBox cbControlPort;
		private CheckBox cbDebugPort;
		private CheckBox cbRecordControl;
		private CheckBox cbRecordDebug;
		private Button btConnectDevice;
		private TextBox tbDeviceName;
		private TextBox tbProtocol;
		private TextBox tbCtrlPortName;
		private TextBox tbDbgPortName;
		private Button btnDeleteDevice;
		private Button btnSettings;
		/// <summary>
		/// Shared by all rows; exceptions from the settings dialog, delete and log-directory
		/// creation go to SetError instead of propagating.
		/// </summary>
		private static Tools.ErrorIO log = new Tools.ErrorIO((int)Tools.ApplicationSystem.GroupID.GRAPHICS, (int)Tools.ApplicationSystem.ID.DEVICE, new Action<Tools.ApplicationSystem.Information>(Tools.Vortex.Collect));
		#endregion

		#region constructor()
		/// <summary>
		/// AssociatedDevice must be set before InitializeComponent, which looks the rover up by
		/// that name; the session subscription is removed only after a delete or an accepted
		/// settings dialog.
		/// </summary>
		public TGraphicDevice(String DeviceName)
		{
			AssociatedDevice = DeviceName;
			InitializeComponent();
			AppSession.GetApplicationSession().SessionEvt += TGraphicDevice_SessionEvt;
		}

		/// <summary>
		/// Both the device name and the event kind must match, so edit requests for other rows are
		/// ignored; the settings handler is reused with null EventArgs.
		/// </summary>
		void TGraphicDevice_SessionEvt(object sender, TSessionEventArgs e)
		{
			if(e.Device == this.AssociatedDevice && e.Event == TSessionEventArgs.evt.EDIT_DEVICE)
			{
				btnPortSettings_Click(this, null);
			}
		}
		#endregion

		#region local methods
		/// <summary>
		/// Reads the rover information once. Replay rovers get no handlers on the port checkboxes
		/// or connect button, so connect stays disabled and the protocol shows "VIRTUAL". A port
		/// checkbox is checked and enabled only when the rover has that port, and recording mirrors
		/// Record_*. If either port is connected, or the rover is replay, settings and all four
		/// checkboxes are locked; delete is enabled only with both ports disconnected. Example:
		/// control configured, not connected, not replay gives control and record enabled, connect
		/// enabled with the connect image, delete and settings enabled.
		/// </summary>
		void InitializeComponent()
		{
			GNSSStationRover.Information  ri = GSM.Manager.GetRoverInformation(AssociatedDevice);

            // Control port checkbox
            cbControlPort = new CheckBox();

            // Debug port checkbox
            cbDebugPort = new CheckBox();

            // record the control data
            cbRecordControl = new CheckBox();

            // record the debug data
            cbRecordDebug = new CheckBox();

            // Connect device
            btConnectDevice = new Button();

            // device name
            tbDeviceName = new TextBox();

            // Protocol
            tbProtocol = new TextBox();

            // Control port name
            tbCtrlPortName = new TextBox();

            // debug port name
            tbDbgPortName = new TextBox();

            // Delete device
            btnDeleteDevice = new Button();

            // Port settings
            btnSettings = new Button();

            // DEVICE NAME
            tbDeviceName.Dock = DockStyle.Fill;
			tbDeviceName.Name = "tbDeviceName";
			tbDeviceName.TabIndex = 0;
			tbDeviceName.Text = AssociatedDevice;
			tbDeviceName.Dock = DockStyle.Fill;
            tbDeviceName.Enabled = false;
			
			//
			// rbControlPort
			//
			cbControlPort.AutoSize = true;
			cbControlPort.Dock = DockStyle.Fill;
			cbControlPort.Name = "rbControlPort";
			cbControlPort.UseVisualStyleBackColor = true;
			cbControlPort.TabIndex = 1;
            if(!ri.Replay)
			cbControlPort.CheckedChanged += new System.EventHandler(this.cbControlPort_CheckedChanged);

            //
            // rbDebugPort
            //
            cbDebugPort.AutoSize = true;
            cbDebugPort.Dock = DockStyle.Fill;
            cbDebugPort.Name = "rbDebugPort";
            cbDebugPort.UseVisualStyleBackColor = true;
			cbDebugPort.TabIndex = 2;
			if(!ri.Replay)
            cbDebugPort.CheckedChanged += new System.EventHandler(this.cbDebugPort_CheckedChanged);
	
            //
            // rbRecordControl
            //
            cbRecordControl.AutoSize = true;
			cbRecordControl.Dock = DockStyle.Fill;
			cbRecordControl.Name = "rbRecordControl";
			cbRecordControl.UseVisualStyleBackColor = true;
			cbRecordControl.TabIndex = 3;
			
			//
			// rbRecordDebug
			//
			cbRecordDebug.AutoSize = true;
			cbRecordDebug.Dock = DockStyle.Fill;
			cbRecordDebug.Name = "rbRecordDebug";
			cbRecordDebug.UseVisualStyleBackColor = true;
			cbRecordDebug.TabIndex = 4;		
			
			//
			// btConnectDevice
			// 

            //the button refresh the button status, if the device is virtual. In that case process return with a false value

            btConnectDevice.AutoSize = false;
            btConnectDevice.Dock = DockStyle.None;
            btConnectDevice.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            btConnectDevice.Name = "btConnectDevice";
			btConnectDevice.Size = new System.Drawing.Size(28, 28);
			btConnectDevice.TabIndex = 5;
			btConnectDevice.UseVisualStyleBackColor = true;
            btConnectDevice.Image = AlraLio.Properties.Resources.connect_devices;
            btConnectDevice.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
			
			btConnectDevice.Enabled = false;
            if(!ri.Replay)
            { 	
	            btConnectDevice.Click += new System.EventHandler(this.btConnectDevice_Click);
                btConnectDevice.Enabled = (ri.Control || ri.Debug);
                btConnectDevice.Image = ((ri.Connected_control || ri.Connected_debug) ?
                    AlraLio.Properties.Resources.disconnect_devices
                    : AlraLio.Properties.Resources.connect_devices);
            }

            //
            // tbProtocol
            //
            tbProtocol.Dock = DockStyle.Fill;
            tbProtocol.Name = "tbProtocol";
            tbProtocol.TabIndex = 6;
            tbProtocol.Enabled = false;

            if(!ri.Replay )
	            tbProtocol.Text = ri.DecoderToString;
            else	
				tbProtocol.Text = "VIRTUAL";

            //
            // tbCtrlPortName
            //
            tbCtrlPortName.Dock = DockStyle.Fill;
            tbCtrlPortName.Name = "tbCtrlPortName";
			tbCtrlPortName.TabIndex = 7;
            tbCtrlPortName.Enabled = false;

            if (!ri.Replay && ri.Control)
            {
                tbCtrlPortName.Text = ri.Connected_control_PortName;
                cbControlPort.Enabled = true;
                cbRecordControl.Enabled = true;

                cbControlPort.Checked = true;
                if (ri.Record_control)
                    cbRecordControl.Checked = true;

            }
            else
            {
                tbCtrlPortName.Text = "";
                toolTipCtrlPortInfo = "";
                cbControlPort.Enabled = false;
                cbRecordControl.Enabled = false;

                cbControlPort.Checked = false;
                cbRecordControl.Checked = false;
            }

            tbDbgPortName.Dock = DockStyle.Fill;
            tbDbgPortName.Name = "tbDbgPortName";
			tbDbgPortName.TabIndex = 8;
			tbDbgPortName.Enabled = false;

            if (ri.Debug)
            {
                tbDbgPortName.Text = ri.Connected_debug_PortName;
                cbDebugPort.Enabled = true;
                cbDebugPort.Checked = true;
                cbRecordDebug.Enabled = true;                
                if (ri.Record_debug)
                    cbRecordDebug.Checked = true;
            }
            else
            {
                tbDbgPortName.Text = "";
                cbDebugPort.Enabled = false;
                cbRecordDebug.Enabled = false;
                cbRecordDebug.Checked = false;
            }

            //
            // btDeleteDevice
            //
            btnDeleteDevice.Image = AlraLio.Properties.Resources.DelDevice16;
            btnDeleteDevice.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            btnDeleteDevice.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            btnDeleteDevice.Margin = new Padding(2);
            btnDeleteDevice.Name = "btnDeleteDevice";
			btnDeleteDevice.Size = new System.Drawing.Size(28, 28);
			btnDeleteDevice.TabIndex = 9;
            btnDeleteDevice.UseVisualStyleBackColor = true;
            btnDeleteDevice.Click += new System.EventHandler(this.btnDeleteDevice_Click);

            if (ri.Connected_debug == false && ri.Connected_control == false)
            	btnDeleteDevice.Enabled = true;
            else
            	btnDeleteDevice.Enabled = false;
            
            //
            // btSetting
            //
            btnSettings.Image = AlraLio.Properties.Resources.setup;
            btnSettings.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            btnSettings.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            btnSettings.Margin = new Padding(2);
            btnSettings.Name = "btnSettings";
            btnSettings.Size = new System.Drawing.Size(28, 28);
		    btnSettings.TabIndex = 10;
            btnSettings.UseVisualStyleBackColor = true;
            btnSettings.Click += new System.EventHandler(this.btnPortSettings_Click);

            if ( (!ri.Replay)
                    && ((ri.Connected_debug == false ) && ( ri.Connected_control == false )) )
            	btnSettings.Enabled = true;
            else
            {
                btnSettings.Enabled = false;
                cbControlPort.Enabled = false;
                cbDebugPort.Enabled = false;
                cbRecordControl.Enabled = false;
                cbRecordDebug.Enabled = false;
            }
            
        }
		/// <summary>
		/// Opens FormSetupDevice on the rover's identity; only an OK result asks the owner to
		/// replace this row with the new identity, while Cancel changes nothing.
		/// </summary>
		void btnPortSettings_Click(object sender, EventArgs e)
        {
            try
            {
                TSession session = AppSession.GetApplicationSession();
                FormSetupDevice frmSetupport = new FormSetupDevice(GSM.Manager.GetRoverID(AssociatedDevice));
                if(frmSetupport.ShowDialog() == DialogResult.OK)
                {
                    EventReplaceDeviceFromTable(AssociatedDevice, frmSetupport.RoverIdentity);
                    // The row is being replaced, so it stops reacting to EDIT_DEVICE events for
                    // this name.
                    AppSession.GetApplicationSession().SessionEvt -= TGraphicDevice_SessionEvt;
                }
            }
            catch(Exception er)
            {
                log.SetError(er);
            }
        }
        /// <summary>
        /// Works in two passes: first each port's text, checked states and tooltip follow its
        /// configuration, then the connection state overrides them, disabling every editing control
        /// if either port is connected. The second block must stay last or the lock would be
        /// undone.
        /// </summary>
        public void  GDeviceUpdate()
        {

            GNSSStationCore.RoverStationIdentity ri = GSM.Manager.GetRoverID(AssociatedDevice);
            GNSSStationCore.GNSSStationRover.Information gi = GSM.Manager.GetRoverInformation(AssociatedDevice);

            if((gi.Control))
            {
                this.tbProtocol.Text = gi.DecoderToString;
                this.tbCtrlPortName.Text = gi.Connected_control_PortName;
				cbControlPort.Enabled = true;
                this.cbRecordControl.Enabled = true;
                this.cbControlPort.Checked = gi.Connected_control;
                this.cbRecordControl.Checked = gi.Record_control;
                // Five serial values joined with "; " in this fixed order: baud rate, data bits,
                // parity, stop bits, read timeout.
                this.toolTipCtrlPortInfo = ri.MainSerial.StrBaudRate + "; " + ri.MainSerial.StrDataBits + "; " + ri.MainSerial.StrParity + "; " + ri.MainSerial.StrStopBits + "; " + ri.MainSerial.StrReadTimeout;
          }
            else
			{
                this.tbCtrlPortName.Text = "";
				this.tbProtocol.Text = "";				
                this.cbControlPort.Checked = false;
                cbControlPort.Enabled = false;
                this.cbRecordControl.Checked = false;
                this.cbRecordControl.Enabled = false;
                this.toolTipCtrlPortInfo = "";
            }
            if((gi.Debug))
            {
                this.tbDbgPortName.Text = gi.Connected_debug_PortName;
                cbDebugPort.Enabled = true;
                cbDebugPort.Checked = true;
                this.cbRecordDebug.Enabled = true;
                // Overwrites the value set just above, so the final checked state follows
                // Connected_debug.
                this.cbDebugPort.Checked = gi.Connected_debug;
                this.cbRecordDebug.Checked = gi.Record_debug;
                this.toolTipDbgPortInfo = ri.SecondserialSettings.StrBaudRate + "; " + ri.SecondserialSettings.StrDataBits + "; " + ri.SecondserialSettings.StrParity + "; " + ri.SecondserialSettings.StrStopBits + "; " + ri.SecondserialSettings.StrReadTimeout;
            }
            else
            {
                this.tbDbgPortName.Text = "";
                this.cbDebugPort.Checked = false;
                this.cbDebugPort.Enabled = false;
                this.cbRecordDebug.Checked = false;
                this.cbRecordDebug.Enabled = false;
                this.toolTipDbgPortInfo = "";
            }
			// Connected on either port means disconnect image, and delete, settings and all
			// checkboxes disabled.
			if(gi.Connected_control || gi.Connected_debug)
            {
                btConnectDevice.Image = AlraLio.Properties.Resources.disconnect_devices;
                btnDeleteDevice.Enabled = false;
                btnSettings.Enabled = false;
                cbControlPort.Enabled = false;
                cbDebugPort.Enabled = false;
                cbRecordControl.Enabled = false; 
                cbRecordDebug.Enabled = false;
			}
			else
			{
                btConnectDevice.Image = AlraLio.Properties.Resources.connect_devices;
                btnDeleteDevice.Enabled = true;
                btnSettings.Enabled = true;
            }
		}
		/// <summary>
		/// Asks the owner to drop this row, then unsubscribes; the button is enabled only while
		/// both ports are disconnected.
		/// </summary>
		void btnDeleteDevice_Click(object sender, EventArgs e)
        {
            try
            {
				eventRemoveDeviceFromTable(AssociatedDevice);
				AppSession.GetApplicationSession().SessionEvt -= TGraphicDevice_SessionEvt;
            }
            catch(Exception er)
            {
                log.SetError(er);
            }
        }
		/// <summary>
		/// Stops all streams without touching the controls; false when GSM.IRover finds no rover,
		/// otherwise the result of Stop.
		/// </summary>
		public bool closeDevice()
		{
			if(GSM.IRover(AssociatedDevice) != null)
				return GSM.IRover(AssociatedDevice).Stop(StreamRouter.TYPE.ALL);
			return false;
		}
		/// <summary>
		/// Programmatic toggle that acts only when connected; true means the toggle ran, not that
		/// the disconnect succeeded.
		/// </summary>
		public bool DisconnectDevice()
		{
			if(DeviceConnected == true)
			{
				btConnectDevice_Click(this, null);
				return true;
			}
			return false;
		}
		/// <summary>
		/// Mirror of DisconnectDevice: it toggles only when disconnected, so it never stops a
		/// running device.
		/// </summary>
		public bool ConnectDevice()
		{
			if(DeviceConnected == false)
			{
				btConnectDevice_Click(this, null);
				return true;
			}
			return false;
		}
        /// <summary>
        /// Chooses the branch from DeviceConnected read at entry. Disconnect suspends the CTRL and
        /// DEBUG tags of the checked ports, unlocks the controls and then stops all streams.
        /// Connect opens each checked port, clears its checkboxes if it did not connect, and starts
        /// recording where requested. Both branches end by raising the refresh event.
        /// </summary>
        void btConnectDevice_Click(object sender, EventArgs e)
        {
			if(DeviceConnected == true)
			{
                //suspend dei canali associati al rover
                if(cbControlPort.Checked == true)
                    GSM.IRover(AssociatedDevice).Suspend(GNSSTag.Factory(null, "CTRL", null));
                if(cbDebugPort.Checked == true)
                    GSM.IRover(AssociatedDevice).Suspend(GNSSTag.Factory(null, "DEBUG", null));

			    // Only ports the rover actually has are unlocked again, matching the rule used at
			    // construction.
			    if(GSM.IRover(AssociatedDevice).GetInformation().Control == true)
			    {
                    this.cbControlPort.Enabled = true;
                    this.cbRecordControl.Enabled = true;
                }
                if(GSM.IRover(AssociatedDevice).GetInformation().Debug == true)
                {
                    this.cbDebugPort.Enabled = true;
                    this.cbRecordDebug.Enabled = true;
                }
                btConnectDevice.Image = AlraLio.Properties.Resources.connect_devices;
                btnDeleteDevice.Enabled = true;
                btnSettings.Enabled = true;

    			//alla chiusura elimina informazioni dal rover(disconnette COm e chiude file whlle), ma non disalloca il rover
				GSM.IRover(AssociatedDevice).Stop(StreamRouter.TYPE.ALL);

			}
			else
			    
			{
				// Wait cursor and disabled button while the ports open; both are restored in the
				// connected block below.
				Cursor.Current = Cursors.WaitCursor;
				btConnectDevice.Enabled = false;
                if(cbControlPort.Checked == true)
                {
                    if(GSM.IRover(AssociatedDevice).Start(StreamRouter.TYPE.CONTROL) == false)
                        ToolMessageBoxes.Error("Cannot open control stream");
					// A failed Start only shows an error; the checkboxes are cleared from the
					// rover's real Connected_control state.
					if(GSM.IRover(AssociatedDevice).GetInformation().Connected_control == false)
					{
						cbControlPort.Checked = false;
						cbRecordControl.Checked = false;
					}
					// cbRecordControl may have been cleared just above, so recording starts only
					// on a connected port.
					if(cbRecordControl.Checked == true)
						StartStopControlDataRecorder();
                }
                if(cbDebugPort.Checked == true)
                {
                    if(GSM.IRover(AssociatedDevice).Start(StreamRouter.TYPE.DEBUG) == false)
                        ToolMessageBoxes.Error("Cannot open debug stream");
                    if (GSM.IRover(AssociatedDevice).GetInformation().Connected_debug == false)
                    {
                        cbDebugPort.Checked = false;
                        cbRecordDebug.Checked = false;
                    }
                    if (cbRecordDebug.Checked == true)
                        StartStopDebugDataRecorder();
                }
				// Controls are locked only when at least one port really connected; otherwise they
				// stay editable.
				if((GSM.IRover(AssociatedDevice).GetInformation().Connected_control == true) || (GSM.IRover(AssociatedDevice).GetInformation().Connected_debug == true))
				{
					cbControlPort.Enabled = false;
					cbRecordControl.Enabled = false;
					cbDebugPort.Enabled = false;
					cbRecordDebug.Enabled = false;
					btConnectDevice.Image = AlraLio.Properties.Resources.disconnect_devices;
					btnSettings.Enabled = false;
					btnDeleteDevice.Enabled = false;
					Cursor.Current = Cursors.Default;
					btConnectDevice.Enabled = true;
    			}
            }
            // Raised on both connect and disconnect so the owner's toolbar matches the new state.
            this.eventRefreshMainGuiSession();
        }

        /// <summary>
        /// The connect button is usable only while at least one port is checked; these handlers
        /// exist only for non-replay rovers.
        /// </summary>
        void cbControlPort_CheckedChanged(object sender, EventArgs e)
        {
            btConnectDevice.Enabled = IsDeviceConnectable();            
        }
        void cbDebugPort_CheckedChanged(object sender, EventArgs e)
        {
            btConnectDevice.Enabled = IsDeviceConnectable();
        }

		/// <summary>
		/// True when either port checkbox is checked, e.g. control unchecked and debug checked
		/// gives true.
		/// </summary>
		bool IsDeviceConnectable()
        {

            bool _enableButtonConnect = false;
            if ( this.cbControlPort.Checked  || this.cbDebugPort.Checked )
            {
	                    _enableButtonConnect = true;
            }
            return _enableButtonConnect;
		}
        /// <summary>
        /// Reads the replay flag live from the rover information each call.
        /// </summary>
        public bool IsVirtual()
        {
			return GSM.Manager.GetRoverInformation(AssociatedDevice).Replay;
		}
		/// <summary>
		/// Toggles control recording from the rover's current Record_control: if it is not
		/// recording, it makes sure the log folder exists and resumes the CTRL tag; otherwise it
		/// suspends it. A folder creation failure is logged and resume is still attempted.
		/// </summary>
		void StartStopControlDataRecorder()
		{
			TSession session = AppSession.GetApplicationSession();
			
			if(GSM.IRover(AssociatedDevice).GetInformation().Record_control == false)
            {
				if(!System.IO.Directory.Exists(Tools.AppSettings.Settings.User.LogPath))
				{
					try
					{
						System.IO.Directory.CreateDirectory(Tools.AppSettings.Settings.User.LogPath);
					}
					catch(System.Exception xe)
					{
						log.SetError(xe);
					}
				}
                //riattiva registrazione
                GSM.IRover(AssociatedDevice).Resume(GNSSTag.Factory(null, "CTRL", null));
			}
			else
            {
                //sospende registrazione
                GSM.IRover(AssociatedDevice).Suspend(GNSSTag.Factory(null, "CTRL", null));
			}
		}
		/// <summary>
		/// Same toggle for the debug stream, driven by Record_debug and the DEBUG tag.
		/// </summary>
		void StartStopDebugDataRecorder()
		{
			TSession session = AppSession.GetApplicationSession();

			if(GSM.IRover(AssociatedDevice).GetInformation().Record_debug == false)
            {
				if(!System.IO.Directory.Exists(Tools.AppSettings.Settings.User.LogPath))
				{
					try
					{
						System.IO.Directory.CreateDirectory(Tools.AppSettings.Settings.User.LogPath);
					}
					catch(System.Exception xe)
					{
						log.SetError(xe);
					}
				}
                //riattiva registrazione
                GSM.IRover(AssociatedDevice).Resume(GNSSTag.Factory(null, "DEBUG", null));
			}
			else
            {
                //sospende registrazione
                GSM.IRover(AssociatedDevice).Suspend(GNSSTag.Factory(null, "DEBUG", null));
			}
		}
        #endregion
        #region events
        /// <summary>
        /// The property setter replaces the whole delegate instead of adding to it, so only the
        /// last handler assigned is kept.
        /// </summary>
        event DelRefreshMaintoolBarEventHandler eventRefreshMainGuiSession;
        public DelRefreshMaintoolBarEventHandler EventRefreshMainGuiSession
        {
            get { return eventRefreshMainGuiSession; }
            set { eventRefreshMainGuiSession = value; }
        }
		/// <summary>
		/// Raised with the device name by the delete button; the owner removes the row.
		/// </summary>
		event DelRemoveDeviceFromTableEventHandler eventRemoveDeviceFromTable;
        public DelRemoveDeviceFromTableEventHandler EventRemoveDeviceFromTable
        {
            get { return eventRemoveDeviceFromTable; }
            set { eventRemoveDeviceFromTable = value; }
        }
        /// <summary>
        /// Raised with the old name and the new identity after an accepted settings dialog.
        /// </summary>
        event DelReplaceDeviceFromTableEventHandler eventReplaceDeviceFromTable;
        public DelReplaceDeviceFromTableEventHandler EventReplaceDeviceFromTable
        {
            get { return eventReplaceDeviceFromTable; }
            set { eventReplaceDeviceFromTable = value; }
        }		
		#endregion

		#region public interface
        /// <summary>
        /// This function it's used to recognize a device
        /// </summary>
        public String AssociatedDevice
        {
            // Fixed after construction; the key for every GSM lookup in this class.
            get;
            private set;
        }
        /// <summary>
        /// Same value as AssociatedDevice.
        /// </summary>
        public String GetDeviceAssociatedToGraphic
        {
            get { return AssociatedDevice; }
        }
		/// <summary>
		/// This function it's used to updateand/or set the global variable that identys the row into the table. Care
		/// I can have more device connected and there rows are not incremental
		/// </summary>
		public int RowIndexInTableLayoutPanel
		{
			// Not derived from device order; rows need not be consecutive, so the owner sets it.
			get { return RowIndex; }
			set { RowIndex = value; }
		}

        /// <summary>
        /// Queries the rover on every access, so two reads in one method can differ; true when
        /// either port is connected.
        /// </summary>
        private bool DeviceConnected
        {
            get { return ((GSM.Manager.GetRoverInformation(AssociatedDevice).Connected_control || GSM.Manager.GetRoverInformation(AssociatedDevice).Connected_debug) ? true : false); }
        }
		/// <summary>
		/// Public read of the same live state.
		/// </summary>
		public bool IsDeviceConnected
		{
			get {	return DeviceConnected; }
		}
        /// <summary>
        /// Null until GDeviceUpdate runs, except that construction sets it empty when there is no
        /// control port.
        /// </summary>
        public string GetControlPortInfo
        {
            get { return toolTipCtrlPortInfo ; }
        }
        /// <summary>
        /// Null until GDeviceUpdate runs; empty when the rover has no debug port.
        /// </summary>
        public string GetDebugPortInfo
        {
            get { return toolTipDbgPortInfo; }
        }
		/// <summary>
		/// Controls are exposed so the owner can add them to its layout; this object still disposes
		/// them.
		/// </summary>
		public CheckBox ControlPortRadioButton
        {
			get { return cbControlPort; }
        }
        public CheckBox DebugPortRadioButton
        {
			get { return cbDebugPort; }
        }
        public CheckBox RecordControlRadioButton
        {
			get { return cbRecordControl; }
        }
        public CheckBox RecordDebugRadioButton
        {
			get { return cbRecordDebug; }
        }
        public  Button ConnectButton
        {
			get { return btConnectDevice; }
        }
        public  TextBox DeviceNameTextBox
        {
			get { return tbDeviceName; }
        }
        public TextBox ProtocolTextBox
        {
			get { return tbProtocol; }
        }
        public TextBox ControlPortNameTextBox
        {
			get { return tbCtrlPortName; }
        }
        public TextBox DebugPortNameTextBox
        {
			get { return tbDbgPortName; }
        }
        public Button DeleteButton
        {
			get { return btnDeleteDevice; }
        }
        public Button SettingsButton
        {
			get { return btnSettings; }
        }
		#endregion

		/// <summary>
		/// Disposes each of the eleven controls once and nulls its field, so a second call skips
		/// them.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (cbControlPort != null)
				{
					cbControlPort.Dispose();
					cbControlPort = null;
				}

				if (cbDebugPort != null)
				{
					cbDebugPort.Dispose();
					cbDebugPort = null;
				}

				if (cbRecordControl != null)
				{
					cbRecordControl.Dispose();
					cbRecordControl = null;
				}

				if (cbRecordDebug != null)
				{
					cbRecordDebug.Dispose();
					cbRecordDebug = null;
				}

				if (btConnectDevice != null)
				{
					btConnectDevice.Dispose();
					btConnectDevice = null;
				}

				if (btnDeleteDevice != null)
				{
					btnDeleteDevice.Dispose();
					btnDeleteDevice = null;
				}

				if (btnSettings != null)
				{
					btnSettings.Dispose();
					btnSettings = null;
				}

				if (tbCtrlPortName != null)
				{
					tbCtrlPortName.Dispose();
					tbCtrlPortName = null;
				}

				if (tbDbgPortName != null)
				{
					tbDbgPortName.Dispose();
					tbDbgPortName = null;
				}

				if (tbDeviceName != null)
				{
					tbDeviceName.Dispose();
					tbDeviceName = null;
				}

				if (tbProtocol != null)
				{
					tbProtocol.Dispose();
					tbProtocol = null;
				}
			}
		}

		/// <summary>
		/// Standard dispose entry that runs the managed cleanup above.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}
	}
}
