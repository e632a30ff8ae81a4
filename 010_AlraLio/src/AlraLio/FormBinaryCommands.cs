/*
 * A Windows Forms tool that sends binary commands to a device on its open serial port. The user
 * picks a binary-mode device, picks a command the device's payload decoder describes, and fills
 * field values in a grid. Send then encodes the values, wraps them in a frame with a two-byte
 * checksum, shows the frame as hex and writes it to the port. `CB_CTRL_PORTS` items and
 * `_LBINDevices` are filled in the same order, so `SelectedDeviceIndex` indexes both.
 * `strcbClassMsgId` keeps the selected "class - msg - name" text, which is split again when the
 * command is sent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using AlraLio.Data;
using AlraLio.Utils;
using AlraLio.Serialization;
using DecodePayloadBinary;
namespace AlraLio
{
	public class FormBinaryCommands : Form
	{
		/// <summary>
		/// Each member's numeric value is its position in `vecMessages`, so a new member needs a
		/// new string at the same position in that array.
		/// </summary>
		private enum EnumMessage
		{
			E_ERR_INITIALIZE_CLB_NMEA_COM,
			E_ERR_INITIALIZE_CB_CLASS_MSG_ID,
			E_ERR_SEL_INDEX_CHANGED_CB_CLASSMSGID,
			E_ERR_UNABLE_DECODE_CLASS_MSG_NAMECOMMAND,
			E_ERR_UNABLE_RETRIEVE_PAYLOAD_INPUT_STRUCT_XML,
			E_ERR_SEND_BINARY_COM,
			E_ERR_BUILD_COMMAND_TO_SEND,
			E_ERR_CALC_CHECKSUM_COMMAND,
			E_ERR_UNABLE_SEND_COMMAND_ON_DEVICE,
			E_WARNING_SET_ALL_VALUES_COMMAND,
			E_WARNING_NO_DEVICE_SELECTED,
			E_CLASS_MSG_ID_NAMECOMMAND
		}
		/// <summary>
		/// The last entry builds the command combo text, for example "06 - 01 - NAME". The
		/// selection handler and the send handler split that text back on '-'.
		/// </summary>
		static string [] vecMessages = {
			"Exception in initializeClbNmeaCom function:{0}",
			"Exception in FormBinaryCommands::initializeCbClassMsgId function:{0}",
			"Exception in FormBinaryCommands::onSelIndexChangedcbClassMsgId function:{0}",
			"Unable to decode the ClassId, MsgId and NameCommand: [{0}]",
			"Unable to retrieve the structure of the xml payload input with ClassId [{0}] and MsgId [{1}]",
			"Exception in btnSendBinaryCom_Click function:{0}",
			"Exception in FormBinaryCommands::buildCommandToSend function:{0}",
			"Exception in FormBinaryCommands::calculateChecksumCommand function:{0}",
			"Unable to send command on device [{0}]: [{1}]",
			"FormBinaryCommands: set all values of command",
			"FormBinaryCommands: No device selected",
			"{0} - {1} - {2}"
		};
		/// <summary>
		/// Byte offsets in an outgoing frame: two sync bytes, class id, msg id, two length bytes,
		/// then the payload from offset 6 and two checksum bytes after it. A 3-byte payload gives 6
		/// + 3 + 2 = 11 bytes.
		/// </summary>
		const int STRUCT_COM_POS_SYNC_1 = 0;
		const int STRUCT_COM_POS_SYNC_2 = 1;
		const int STRUCT_COM_POS_CLASS_ID = 2;
		const int STRUCT_COM_POS_MSG_ID = 3;
		const int STRUCT_COM_POS_LENGTH_1 = 4;
		const int STRUCT_COM_POS_LENGTH_2 = 5;
		const int STRUCT_COM_POS_INIT_PAYLOAD = 6;
		
		private TSession objSession;
		private TLogView objLogView;
		/// <summary>
		/// The text of the selected command entry. It is set to empty when the selected device
		/// offers no commands.
		/// </summary>
		string strcbClassMsgId;
		
		/// <summary>
		/// The listed devices, kept in the same order as the `CB_CTRL_PORTS` items so that a combo
		/// index picks the matching device.
		/// </summary>
		List<TDevice> _LBINDevices;
		/// <summary>
		/// This is -1 until a device list with at least one entry is built; it is then set to 0.
		/// </summary>
		private int SelectedDeviceIndex;
		
		private System.ComponentModel.IContainer components = null;
		private GroupBox gbGeneral;
		public ComboBox cbClassMsgId;
		private Label labelClassMsgId;
		private GroupBox gbDevice;
		private Button btnRefreshDevice;
		private Button btnSendBinaryCom;
		private DataGridView dgViewCommand;
		private GroupBox gbAction;
		private GroupBox gbSendCommand;
		private TextBox tbCommandSent;
		private DataGridViewTextBoxColumn clLabel;
		private DataGridViewTextBoxColumn clValue;
		private ComboBox CB_CTRL_PORTS;
		
		/// <summary>
		/// `InitializeComponent` must run first because the two fill calls use its controls. The
		/// device list is filled before the command list because the command list reads the
		/// `SelectedDeviceIndex` that the device fill sets.
		/// </summary>
		public FormBinaryCommands(TSession objSessionInOut, FormLogView objFormLogViewIn)
		{
			// Required for Windows Form Designer support
			InitializeComponent();
			objSession = objSessionInOut;
			objLogView = new TLogView();
			objLogView.setFormLogView(objFormLogViewIn);
			this.strcbClassMsgId = "";
			this.SelectedDeviceIndex = -1;
			this._LBINDevices = new List<TDevice>();

			InitializeCBListOfCtrlPorts();
			initializecbClassMsgId();
		}

		//Initialize the combobox read from ports that are available at the opening time.
        public void InitializeCBListOfCtrlPorts()
        {
            // Both collections are cleared together so that their indices stay aligned.
            CB_CTRL_PORTS.Items.Clear();
			this._LBINDevices.Clear();
			
            try
            {
	            if(objSession != null) //for design window optimizing mitigation. 
				{
		            foreach (TDevice device in objSession.getListDeviceWithControlPort())
		            {
		                // A device is listed when its serial port exists and is open and it is in
		                // binary mode. Its name and the device object are added as a pair.
		                if(device.SerialPortNmea != null && device.SerialPortNmea.IsOpen && device.DeviceMode == TDevice.EDeviceMode.E_DEVICE_MODE_BINARY)
		                {
			                CB_CTRL_PORTS.Items.Add(device.DeviceName);
			                this._LBINDevices.Add(device);
		                }
		            }
				}
				
				// Preselecting the first entry keeps the combo text and `SelectedDeviceIndex`
				// pointing at `_LBINDevices[0]`.
				if(CB_CTRL_PORTS.Items.Count > 0)
				{
					CB_CTRL_PORTS.Text = (string)this.CB_CTRL_PORTS.Items[0];
					this.SelectedDeviceIndex = 0;
				}
            }
            catch (Exception ex)
            {
                // Failures here are reported through `AppSettings.News`, not the form's log view.
                AppSettings.News(AppEnv.AppModule.NMEA_COMMANDS, ex.ToString());
                
            }
        }

        /// <summary>
        /// This runs when the user commits a choice. The command list is rebuilt only when the
        /// index differs, so choosing the same device again keeps the grid as it is.
        /// </summary>
        private void CB_CTRL_PORTS_SelectionChangeCommitted(object sender, EventArgs e)
        {
	        int iNewIndex = this.CB_CTRL_PORTS.SelectedIndex;
	        string strDevNameSelected = this.CB_CTRL_PORTS.SelectedItem as string;
	        
	        if(this.SelectedDeviceIndex != iNewIndex)
	        {
		        this.CB_CTRL_PORTS.Text = strDevNameSelected;
		        this.SelectedDeviceIndex = iNewIndex;
		        initializecbClassMsgId();
	        }
        }
		
		/// <summary>
		/// Setting `SelectedIndex` to 0 after `Items.Clear` changes the index from -1, which raises
		/// `SelectedIndexChanged`. `onSelIndexChangedcbClassMsgId` then fills the grid for the
		/// first command.
		/// </summary>
		public void initializecbClassMsgId()
		{
			try
			{ 
				cbClassMsgId.Items.Clear();
				List<TPayloadXmlStruct> vecClassMsgNameCommand = new List<TPayloadXmlStruct>();
				if(_LBINDevices.Count > 0)
				{
					// The decoder fills the list passed by ref with the input payload structures
					// it knows.
					this._LBINDevices[this.SelectedDeviceIndex].ObjDecodePayloadBin.getLstPayloadStructInXmlInput(ref vecClassMsgNameCommand);
					foreach (TPayloadXmlStruct payloadXmlStruct in vecClassMsgNameCommand)
					{
						cbClassMsgId.Items.Add(String.Format(vecMessages[(int)EnumMessage.E_CLASS_MSG_ID_NAMECOMMAND], payloadXmlStruct.ClassId, payloadXmlStruct.MsgId, payloadXmlStruct.NameCommand ));
					}
					
					if(cbClassMsgId.Items.Count == 0){
						this.strcbClassMsgId = "";
					}else{
						cbClassMsgId.SelectedIndex = 0;
						this.strcbClassMsgId = cbClassMsgId.Text;
					}
				}
				
			}
			catch (Exception ex) 
			{
				string strMsg = String.Format(vecMessages[(int)EnumMessage.E_ERR_INITIALIZE_CB_CLASS_MSG_ID], ex.Message);
				this.objLogView.logMessage(strMsg, FormLogView.ELogLevel.ERROR);
			}
		}
		
		/// <summary>
		/// The grid is rebuilt for the chosen command. The combo text is split on '-', each part is
		/// trimmed, and exactly three parts are needed: class id, msg id and name. A name that
		/// itself contains '-' gives more parts, and that text is logged as undecodable.
		/// </summary>
		void onSelIndexChangedcbClassMsgId(object sender, System.EventArgs e)
		{
			string[] strVec;
			TPayloadXmlStruct objPayloadStruct = null;
			try{
				if(this._LBINDevices.Count > 0)
				{
					this.strcbClassMsgId = ((ComboBox)sender).Text;
					dgViewCommand.Rows.Clear();
					strVec = this.strcbClassMsgId.Split('-'); 
					
					for(int i = 0; i < strVec.Length ; ++i)
					{
						strVec[i] = strVec[i].Trim();
					}
		
					if(strVec.Length == 3)
					{
						// The class id and msg id strings are looked up; a null result is logged
						// as an error.
						objPayloadStruct = this._LBINDevices[this.SelectedDeviceIndex].ObjDecodePayloadBin.getPayloadXmlStructInput(strVec[0], strVec[1]);
						if(objPayloadStruct != null)
						{
							for(int iLabel = 0; iLabel < objPayloadStruct.LstLabelField.Count ; ++iLabel)
							{
								// Each label field gets one row, and its Value cell starts as an
								// empty string. Row order follows `LstLabelField`, and the send
								// handler collects values in that same order.
								dgViewCommand.Rows.Add(new object[] { objPayloadStruct.LstLabelField[iLabel], "" });
								// Rows whose label contains "[HEX]" get a light green background.
								if(objPayloadStruct.LstLabelField[iLabel].Contains("[HEX]")){
									dgViewCommand.Rows[dgViewCommand.Rows.Count - 1].DefaultCellStyle.BackColor = Color.LightGreen;
								}
							}
						}
						else
						{
							string strMsg = String.Format(vecMessages[(int)EnumMessage.E_ERR_UNABLE_RETRIEVE_PAYLOAD_INPUT_STRUCT_XML],strVec[0], strVec[1]);
							this.objLogView.logMessage(strMsg, FormLogView.ELogLevel.ERROR);
						}
					}
					else
					{
						string strMsg = String.Format(vecMessages[(int)EnumMessage.E_ERR_UNABLE_DECODE_CLASS_MSG_NAMECOMMAND], this.strcbClassMsgId);
						this.objLogView.logMessage(strMsg, FormLogView.ELogLevel.ERROR);
					}
				}
			}
			catch (Exception ex )
			{
				string strMsg = String.Format(vecMessages[(int)EnumMessage.E_ERR_SEL_INDEX_CHANGED_CB_CLASSMSGID], ex.Message);
				this.objLogView.logMessage(strMsg, FormLogView.ELogLevel.ERROR);
			}
		} 

		/// <summary>
		/// The device list is rebuilt before the command list, matching the order used in the
		/// constructor.
		/// </summary>
		void btnRefreshDevice_Click(object sender, EventArgs e)
		{
			InitializeCBListOfCtrlPorts();
			initializecbClassMsgId();
		}
		
		/// <summary>
		/// The send path is: collect grid values, parse class id and msg id, encode the payload
		/// with the device's decoder, build the frame, show it as hex, then write it. If encoding
		/// or frame building returns false, nothing is shown or sent and no message is logged here.
		/// </summary>
		void btnSendBinaryCom_Click(object sender, System.EventArgs e)
		{
			bool bFlagAllValueSetted = true;
			string strMsg;
			List<string> vecPayloadInput = new List<string>();
			string[] strVec;
			byte[] vecPayloadEncoded;
			byte[] vecCommandToSend = null;
			tbCommandSent.Text = "";
			string txLogCommand = "";
			try
			{
				if(this._LBINDevices.Count > 0 && SelectedDeviceIndex != -1){
		
				 	// The loop stops at the first row whose Value is null. In that case the flag
				 	// is false and a warning is logged in place of sending.
				 	for(int idx = 0; idx < dgViewCommand.Rows.Count && bFlagAllValueSetted != false ; idx++)
					{
					 	if(dgViewCommand.Rows[idx].Cells[1].Value != null ){
					 		vecPayloadInput.Add(dgViewCommand.Rows[idx].Cells[1].Value.ToString());
					 	}else{
					 		bFlagAllValueSetted = false;
					 	}
				 	}
				 	
					if(bFlagAllValueSetted)
					{
						// The stored selection text is parsed, not the live combo text.
						strVec = this.strcbClassMsgId.Split('-'); 
						
						for(int i = 0; i < strVec.Length ; ++i)
						{
							strVec[i] = strVec[i].Trim();
						}
						
						if(strVec.Length == 3 )
						{
							if(_LBINDevices[this.SelectedDeviceIndex].ObjDecodePayloadBin.encodePayload(strVec[0], strVec[1], vecPayloadInput, out vecPayloadEncoded))
							{ 
								if(FormBinaryCommands.buildCommandBinaryToSend(strVec[0], strVec[1], vecPayloadEncoded, out vecCommandToSend))
								{
									foreach (byte elemToConvert in vecCommandToSend)
									{
										// Each byte is written as two uppercase hex digits
										// followed by a space, and the trailing space is then
										// trimmed. For example, 0xAA, 0x06 becomes "AA 06".
										txLogCommand = txLogCommand + elemToConvert.ToString("X2") + " ";
									}
			        				txLogCommand = txLogCommand.TrimEnd(' ');
									tbCommandSent.Text = txLogCommand;
							
									// Write failures get their own handler, so the error message
									// names the device and the hex text stays visible.
									try
									{
										this._LBINDevices[this.SelectedDeviceIndex].SerialPortNmea.Write(vecCommandToSend, 0, vecCommandToSend.Length);
									}
									catch (Exception exception)
									{
										strMsg = String.Format(vecMessages[(int)EnumMessage.E_ERR_UNABLE_SEND_COMMAND_ON_DEVICE],_LBINDevices[this.SelectedDeviceIndex].DeviceName, exception.Message);
										this.objLogView.logMessage(strMsg, FormLogView.ELogLevel.ERROR);	                    
									}
								}
							}
						}
						else
						{
							strMsg = String.Format(vecMessages[(int)EnumMessage.E_ERR_UNABLE_DECODE_CLASS_MSG_NAMECOMMAND], this.strcbClassMsgId);
							this.objLogView.logMessage(strMsg, FormLogView.ELogLevel.ERROR);
						}
					}
					else
					{
					 	this.objLogView.logMessage(vecMessages[(int)EnumMessage.E_WARNING_SET_ALL_VALUES_COMMAND], FormLogView.ELogLevel.WARNING);
					}
				}
				else
				{
						this.objLogView.logMessage(vecMessages[(int)EnumMessage.E_WARNING_NO_DEVICE_SELECTED], FormLogView.ELogLevel.WARNING);
				}
					
			}
			catch (Exception ex)
			{
				strMsg = String.Format(vecMessages[(int)EnumMessage.E_ERR_SEND_BINARY_COM], ex.Message);
				this.objLogView.logMessage(strMsg, FormLogView.ELogLevel.ERROR);
			}
			
			return;
		}

		/// <summary>
		/// `strClassId` and `strMsgId` are parsed as hex. A value that is not hex or is above FF
		/// throws inside the try, which logs through `News` and returns false. A null payload
		/// throws on the first line, before the try, so the caller's handler reports it.
		/// </summary>
		public static bool buildCommandBinaryToSend(string strClassId, string strMsgId, byte[] vecPayloadEncoded, out byte[] vecCommandToSend)
		{
			UInt16 iAdditionalBytes = (UInt16)vecPayloadEncoded.Length;
            vecCommandToSend = null;
            bool bRet = false;
String strMsg;
			byte[] vecChkSum = null;
			
			try
			{
				if(iAdditionalBytes > 0){
					// The buffer holds 6 header bytes, the payload and 2 checksum bytes.
					vecCommandToSend = new byte[STRUCT_COM_POS_INIT_PAYLOAD + iAdditionalBytes + 2];
	            	
		            vecCommandToSend[STRUCT_COM_POS_SYNC_1] = Convert.ToByte(0xAA);
		            vecCommandToSend[STRUCT_COM_POS_SYNC_2] = Convert.ToByte(0xAA);
		            vecCommandToSend[STRUCT_COM_POS_CLASS_ID] = Convert.ToByte(strClassId, 16);
		            vecCommandToSend[STRUCT_COM_POS_MSG_ID] = Convert.ToByte(strMsgId,16);
		            
		            // The length is split into bits 0–7 in byte 4 and bits 8–9 in the low bits of
		            // byte 5. Byte 5 then gets its top three bits set with 0xE0. For a 300-byte
		            // payload (0x12C), byte 4 is 0x2C and byte 5 is 0x01 | 0xE0 = 0xE1. Bits 10
		            // and above of the length are not carried.
		            UInt16 iAdditionalBytesMask = (UInt16)(iAdditionalBytes & 0x00FF);
		            vecCommandToSend[STRUCT_COM_POS_LENGTH_1] = Convert.ToByte(iAdditionalBytesMask);
		            iAdditionalBytesMask = (UInt16)((iAdditionalBytes & 0x0300) >> 8);
		            vecCommandToSend[STRUCT_COM_POS_LENGTH_2] = Convert.ToByte(iAdditionalBytesMask);
		             vecCommandToSend[STRUCT_COM_POS_LENGTH_2] |= (byte)0xE0;
		            for (int i = 0; i < vecPayloadEncoded.Length ; i++){
		            	vecCommandToSend[STRUCT_COM_POS_INIT_PAYLOAD + i] = vecPayloadEncoded[i];
		            }
		            
		            // The checksum covers the header and payload only; the two checksum slots are
		            // left out.
		            byte[] vecCommandForChkSum = new byte[STRUCT_COM_POS_INIT_PAYLOAD + vecPayloadEncoded.Length];
		            Array.Copy(vecCommandToSend, vecCommandForChkSum, vecCommandForChkSum.Length);
		            if(calculateChecksumCommand(vecCommandForChkSum, out vecChkSum))
		            {
		            	vecChkSum.CopyTo(vecCommandToSend, STRUCT_COM_POS_INIT_PAYLOAD + vecPayloadEncoded.Length);
		            	bRet = true;
		            }
				}else{
					// With an empty payload the frame is 8 bytes. Both length bits are zero, so
					// byte 4 is 0x00 and byte 5 is 0xE0. The checksum over the 6 header bytes goes
					// at offset 6.
					vecCommandToSend = new byte[STRUCT_COM_POS_INIT_PAYLOAD + 2];
	            	
		            vecCommandToSend[STRUCT_COM_POS_SYNC_1] = Convert.ToByte(0xAA);
		            vecCommandToSend[STRUCT_COM_POS_SYNC_2] = Convert.ToByte(0xAA);
		            vecCommandToSend[STRUCT_COM_POS_CLASS_ID] = Convert.ToByte(strClassId, 16);
		            vecCommandToSend[STRUCT_COM_POS_MSG_ID] = Convert.ToByte(strMsgId,16);
		            
		            UInt16 iAdditionalBytesMask = (UInt16)(iAdditionalBytes & 0x00FF);
		            vecCommandToSend[STRUCT_COM_POS_LENGTH_1] = Convert.ToByte(iAdditionalBytesMask);
		            iAdditionalBytesMask = (UInt16)((iAdditionalBytes & 0x0300) );
		            vecCommandToSend[STRUCT_COM_POS_LENGTH_2] = Convert.ToByte(iAdditionalBytesMask);
		            vecCommandToSend[STRUCT_COM_POS_LENGTH_2] |= (byte)0xE0;
		            
		            byte[] vecCommandForChkSum = new byte[STRUCT_COM_POS_INIT_PAYLOAD + vecPayloadEncoded.Length];
		            Array.Copy(vecCommandToSend, vecCommandForChkSum, vecCommandForChkSum.Length);
		            if(calculateChecksumCommand(vecCommandForChkSum, out vecChkSum))
		            {
		            	vecChkSum.CopyTo(vecCommandToSend, STRUCT_COM_POS_INIT_PAYLOAD + vecPayloadEncoded.Length);
		            	bRet = true;
		            }
				}
			}
			catch (Exception ex)
			{
				strMsg = String.Format(vecMessages[(int)EnumMessage.E_ERR_BUILD_COMMAND_TO_SEND], ex.Message);
				AppSettings.News(AppEnv.AppModule.BIN_COMMANDS, strMsg);
				bRet = false;
			}
			return bRet;
		}

        /// <summary>
        /// This is an 8-bit Fletcher checksum. Byte 0 is the running sum of the input, and byte 1
        /// is the sum of those running sums, both wrapping at 256 through byte compound assignment.
        /// For input AA AA: the first step gives [AA, AA], the second gives [0x54, 0xFE]. The out
        /// array is assigned before the loop, so it is set even when false is returned.
        /// </summary>
        private static bool calculateChecksumCommand(byte[] vecToCalculateChecksum, out byte[] vecChecksum)
		{
			bool bRet = true;
            byte[] vecCommandChkSum = new byte[2] { 0, 0 };
            vecChecksum = vecCommandChkSum;

            try
            {
                for (int i = 0; i < vecToCalculateChecksum.Length; ++i)
                {
                    vecChecksum[0] += vecToCalculateChecksum[i];
                    vecChecksum[1] += vecChecksum[0];
                }
            }
            catch (Exception ex)
            {
            	string strMsg = String.Format(vecMessages[(int)EnumMessage.E_ERR_CALC_CHECKSUM_COMMAND], ex.Message);
                AppSettings.News(AppEnv.AppModule.BIN_COMMANDS, strMsg);
                bRet = false;
            }

            return bRet;
        }
		
		/// <summary>
		/// Cancelling the close keeps the instance and its lists alive, so showing it again brings
		/// back the previous device, command and grid.
		/// </summary>
		void onFormCLosing(object sender, FormClosingEventArgs e)
		{
			// The close is cancelled, except when the MDI parent closes, so the same instance can be reused.
			if (e.CloseReason != CloseReason.MdiFormClosing) e.Cancel = true;
			// Hide the form instead of closing it, so that it can be shown again
			if (e.CloseReason != CloseReason.MdiFormClosing) this.Visible = false;
		}
		
        /// <summary>
        /// This restores the form only when the saved layout marks it visible. The lists are
        /// rebuilt before `Show`, and the window state, size and location are applied after it. On
        /// this DropDownList combo, setting Text selects the matching saved command if one exists,
        /// and the selection handler then refills the grid. Drawing of the MDI parent is suspended
        /// until the restore is finished.
        /// </summary>
        public void onAfterDeserialize(FormSessionSetup formSessionSetup, TFormBinaryCommandsSer formBinCommandLayoutIn)
        {
        	if (formBinCommandLayoutIn.visible)
        	{
                MdiParent = formSessionSetup.MdiParent;
                WinFormComponentUtils.SuspendDrawing(MdiParent);
                
				InitializeCBListOfCtrlPorts();
				initializecbClassMsgId();
                
                Show();
                WindowState = formBinCommandLayoutIn.windowState;
                Size = formBinCommandLayoutIn.size;
                Location = formBinCommandLayoutIn.location;
                cbClassMsgId.Text = formBinCommandLayoutIn.strcbClassMsgIdNameCommand;
                
                WinFormComponentUtils.ResumeDrawing(MdiParent);
                formSessionSetup.RefreshMainGuiSession();
            }
        }
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Besides layout, this wires the Refresh and Send clicks, command selection, device
		/// selection commit and form closing to the handlers above.
		/// </summary>
		private void InitializeComponent()
		{
			this.gbGeneral = new GroupBox();
			this.gbAction = new GroupBox();
			this.btnRefreshDevice = new Button();
			this.btnSendBinaryCom = new Button();
			this.gbSendCommand = new GroupBox();
			this.tbCommandSent = new TextBox();
			this.cbClassMsgId = new ComboBox();
			this.dgViewCommand = new DataGridView();
			this.clLabel = new DataGridViewTextBoxColumn();
			this.clValue = new DataGridViewTextBoxColumn();
			this.labelClassMsgId = new Label();
			this.gbDevice = new GroupBox();
			this.CB_CTRL_PORTS = new ComboBox();
			this.gbGeneral.SuspendLayout();
			this.gbAction.SuspendLayout();
			this.gbSendCommand.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgViewCommand)).BeginInit();
			this.gbDevice.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbGeneral
			// 
			this.gbGeneral.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
			this.gbGeneral.Controls.Add(this.gbAction);
			this.gbGeneral.Controls.Add(this.gbSendCommand);
			this.gbGeneral.Controls.Add(this.gbDevice);
			this.gbGeneral.Location = new Point(7, 5);
			this.gbGeneral.Name = "gbGeneral";
			this.gbGeneral.Size = new Size(298, 493);
			this.gbGeneral.TabIndex = 0;
			this.gbGeneral.TabStop = false;
			this.gbGeneral.Text = "Binary Commands";
			// 
			// gbAction
			// 
			this.gbAction.Controls.Add(this.btnRefreshDevice);
			this.gbAction.Controls.Add(this.btnSendBinaryCom);
			this.gbAction.Location = new Point(192, 18);
			this.gbAction.Name = "gbAction";
			this.gbAction.Size = new Size(95, 92);
			this.gbAction.TabIndex = 5;
			this.gbAction.TabStop = false;
			this.gbAction.Text = "Action";
			// 
			// btnRefreshDevice
			// 
			this.btnRefreshDevice.Image = Properties.Resources.Refresh16;
			this.btnRefreshDevice.ImageAlign = ContentAlignment.MiddleLeft;
			this.btnRefreshDevice.Location = new Point(14, 24);
			this.btnRefreshDevice.Name = "btnRefreshDevice";
			this.btnRefreshDevice.Size = new Size(67, 22);
			this.btnRefreshDevice.TabIndex = 0;
			this.btnRefreshDevice.Text = "Refresh";
			this.btnRefreshDevice.TextAlign = ContentAlignment.MiddleRight;
			this.btnRefreshDevice.UseCompatibleTextRendering = true;
			this.btnRefreshDevice.UseVisualStyleBackColor = true;
			this.btnRefreshDevice.Click += new EventHandler(this.btnRefreshDevice_Click);
			// 
			// btnSendBinaryCom
			// 
			this.btnSendBinaryCom.Image = Properties.Resources.SendCom20;
			this.btnSendBinaryCom.ImageAlign = ContentAlignment.MiddleLeft;
			this.btnSendBinaryCom.Location = new Point(14, 52);
			this.btnSendBinaryCom.Name = "btnSendBinaryCom";
			this.btnSendBinaryCom.Size = new Size(67, 22);
			this.btnSendBinaryCom.TabIndex = 1;
			this.btnSendBinaryCom.Text = "Send";
			this.btnSendBinaryCom.TextAlign = ContentAlignment.MiddleRight;
			this.btnSendBinaryCom.UseCompatibleTextRendering = true;
			this.btnSendBinaryCom.UseVisualStyleBackColor = true;
			this.btnSendBinaryCom.Click += new EventHandler(this.btnSendBinaryCom_Click);
			// 
			// gbSendCommand
			// 
			this.gbSendCommand.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
			this.gbSendCommand.Controls.Add(this.tbCommandSent);
			this.gbSendCommand.Controls.Add(this.cbClassMsgId);
			this.gbSendCommand.Controls.Add(this.dgViewCommand);
			this.gbSendCommand.Controls.Add(this.labelClassMsgId);
			this.gbSendCommand.Location = new Point(10, 112);
			this.gbSendCommand.Name = "gbSendCommand";
			this.gbSendCommand.Size = new Size(278, 370);
			this.gbSendCommand.TabIndex = 4;
			this.gbSendCommand.TabStop = false;
			this.gbSendCommand.Text = "Edit/Send Command";
			// 
			// tbCommandSent
			// 
			this.tbCommandSent.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
			this.tbCommandSent.BackColor = SystemColors.Window;
			this.tbCommandSent.Location = new Point(8, 339);
			this.tbCommandSent.Name = "tbCommandSent";
			this.tbCommandSent.ReadOnly = true;
			this.tbCommandSent.Size = new Size(261, 20);
			this.tbCommandSent.TabIndex = 2;
			// 
			// cbClassMsgId
			// 
			this.cbClassMsgId.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
			this.cbClassMsgId.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbClassMsgId.FlatStyle = FlatStyle.System;
			this.cbClassMsgId.FormattingEnabled = true;
			this.cbClassMsgId.Location = new Point(8, 36);
			this.cbClassMsgId.Name = "cbClassMsgId";
			this.cbClassMsgId.Size = new Size(261, 21);
			this.cbClassMsgId.TabIndex = 0;
			this.cbClassMsgId.SelectedIndexChanged += new EventHandler(this.onSelIndexChangedcbClassMsgId);
			// 
			// dgViewCommand
			// 
			this.dgViewCommand.AllowUserToAddRows = false;
			this.dgViewCommand.AllowUserToDeleteRows = false;
			this.dgViewCommand.AllowUserToResizeRows = false;
			this.dgViewCommand.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
			this.dgViewCommand.BackgroundColor = SystemColors.Window;
			this.dgViewCommand.BorderStyle = BorderStyle.Fixed3D;
			this.dgViewCommand.Columns.AddRange(new DataGridViewColumn[] {
				this.clLabel,
				this.clValue});
			this.dgViewCommand.GridColor = SystemColors.GradientInactiveCaption;
			this.dgViewCommand.Location = new Point(8, 65);
			this.dgViewCommand.Name = "dgViewCommand";
			this.dgViewCommand.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.dgViewCommand.Size = new Size(261, 268);
			this.dgViewCommand.TabIndex = 1;
			// 
			// clLabel
			// 
			this.clLabel.HeaderText = "Label";
			this.clLabel.MinimumWidth = 30;
			this.clLabel.Name = "clLabel";
			this.clLabel.ReadOnly = true;
			this.clLabel.SortMode = DataGridViewColumnSortMode.NotSortable;
			this.clLabel.Width = 95;
			// 
			// clValue
			// 
			this.clValue.HeaderText = "Value";
			this.clValue.MinimumWidth = 30;
			this.clValue.Name = "clValue";
			this.clValue.SortMode = DataGridViewColumnSortMode.NotSortable;
			this.clValue.Width = 95;
			// 
			// labelClassMsgId
			// 
			this.labelClassMsgId.AutoSize = true;
			this.labelClassMsgId.Location = new Point(8, 20);
			this.labelClassMsgId.Name = "labelClassMsgId";
			this.labelClassMsgId.Size = new Size(172, 13);
			this.labelClassMsgId.TabIndex = 1;
			this.labelClassMsgId.Text = "Class Id - Msg Id - Name Command";
			// 
			// gbDevice
			// 
			this.gbDevice.Controls.Add(this.CB_CTRL_PORTS);
			this.gbDevice.Location = new Point(12, 18);
			this.gbDevice.Name = "gbDevice";
			this.gbDevice.Size = new Size(174, 92);
			this.gbDevice.TabIndex = 3;
			this.gbDevice.TabStop = false;
			this.gbDevice.Text = "Binary Devices";
			// 
			// CB_CTRL_PORTS
			// 
			this.CB_CTRL_PORTS.FormattingEnabled = true;
			this.CB_CTRL_PORTS.Location = new Point(6, 24);
			this.CB_CTRL_PORTS.Name = "CB_CTRL_PORTS";
			this.CB_CTRL_PORTS.Size = new Size(162, 21);
			this.CB_CTRL_PORTS.TabIndex = 2;
			this.CB_CTRL_PORTS.SelectionChangeCommitted += new EventHandler(this.CB_CTRL_PORTS_SelectionChangeCommitted);
			// 
			// FormBinaryCommands
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.AutoScroll = true;
			this.ClientSize = new Size(313, 504);
			this.Controls.Add(this.gbGeneral);
			this.Name = "FormBinaryCommands";
			this.ShowIcon = false;
			this.Text = "Binary Commands";
			this.FormClosing += new FormClosingEventHandler(this.onFormCLosing);
			this.gbGeneral.ResumeLayout(false);
			this.gbAction.ResumeLayout(false);
			this.gbSendCommand.ResumeLayout(false);
			this.gbSendCommand.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgViewCommand)).EndInit();
			this.gbDevice.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
