/*
 * Represents one connected or replayed receiver device, with a control port and a debug port.
 * Incoming serial bytes arrive through DataReceived handlers, or through a polling thread under
 * Mono. In binary mode the bytes go to THandlerBinary, which calls back onRcvData with framed
 * messages for payload decoding; in text mode they go to TDecodeNmea. The same bytes are copied to
 * recorder delegates, test log files and monitor forms. Outgoing commands are sent as text lines
 * or as binary frames with a two-byte running checksum. Test-plan waits (fix, almanac, RTC,
 * control, parameter, tracked satellites) each pair a timer with a completion call from elsewhere
 * and share the TestPlanFailure flag.
 */
using ProtocolBinary;
using System;
using System.IO;
using System.Data;
using System.Text;
using log4net;
using MapLibrary;
using System.Linq;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.IO.Ports;
using System.Collections.Generic;
using System.Threading;
using System.Globalization;
using Tools;
using AlraLio.Utils;
using AlraLio.Data;
using System.Runtime.Serialization.Formatters.Binary;
using AlraLio.Serialization;
using System.Diagnostics;
using AlraLio.DataTestPlan;

using DecodePayloadBinary;
using DataArray = Tools.Data.DataArray;
using TimerCancelator = Tools.TimerCancelator;

namespace AlraLio.Data
{
	/// <summary>
	/// Fields marked NonSerialized come back as null or default after BinaryFormatter
	/// deserialization, because no constructor runs; initializeAfterDeserialize rebuilds them.
	/// onRcvData fulfils IHandlerRcvDataBinary for the binary decoder, and logDecodePayloadMessage
	/// fulfils IDecodePayloadLog for the payload decoder.
	/// </summary>
	[Serializable]
	public class TDevice : IHandlerRcvDataBinary, IDecodePayloadLog
	{
		/// <summary>
		/// Binary is the default, so the replay constructor keeps binary mode for E_LIVE and
		/// E_BINARY_REPLAY, since it only overrides the mode for NMEA replays and database headers.
		/// </summary>
		private EDeviceMode eDeviceMode = EDeviceMode.E_DEVICE_MODE_BINARY;
		
		public bool LoadingInProgress = false;
		
		/// <summary>
		/// The replay constructor uses this value: E_NMEA_REPLAY forces text mode,
		/// E_DATABASE_REPLAY takes the mode from the file header, and any value other than E_LIVE
		/// opens TDataBaseBinary on the replay file.
		/// </summary>
		public enum EReplayType
		{
			E_LIVE = 0,
			E_NMEA_REPLAY = 1,
			E_BINARY_REPLAY = 2,
			E_DATABASE_REPLAY = 3
		}
		
		/// <summary>
		/// The initializer runs only inside constructors, so a deserialized device keeps the ID
		/// stored in the stream, while each new device gets a fresh one.
		/// </summary>
		public readonly Guid ID = Guid.NewGuid();
		
		/// <summary>
		/// Triggered when new raw data is received on the debug port.
		/// </summary>
		public event NewDebugEvent _NewDebugEvent;
		
		/// <summary>
		/// The two delays set the read buffer size in openPort: the buffer holds the bytes a port
		/// can deliver in 300 + 200 = 500 ms at its baud rate.
		/// </summary>
		private const int nSleepRead = 300;
		private const int nSleepDeltaSecurity = 200;
		
		public enum EDeviceMode
		{
            E_DEVICE_MODE_BINARY = 0,
			E_DEVICE_MODE_TEXT = 1
		}
		
		/// <summary>
		/// Each value is an index into vecMessages.
		/// </summary>
		private enum EnumMessage
		{
			E_WARNING_LOAD_CONFIG_FILE = 0,
            E_ERROR_PROTOCOLBINARY_RCVDATA = 1,
            E_ERROR_ON_RCV_DATA = 2,
            E_ERROR_PROTOCOLBINARY_RCVRDATA = 3,
            E_ERROR_ON_RCV_RAW_DATA = 4,
            E_ERROR_PAYL_UNHANDLED = 5
		}
		
		/// <summary>
		/// Indexed by EnumMessage, so these entries must stay in the same order as that enum; each
		/// holds one {0} placeholder for String.Format.
		/// </summary>
		static string[] vecMessages =
		{
			"Loading the configuration file [{0}] failed; for details, view log",
		    "ProtocolBinary - onRcvData: {0}",
            "Exception in IHandlerRcvData:onRcvData function:{0}",
            "ProtocolBinary - onRcvData checksum error >> {0}",
            "Exception in IHandlerRcvDataBinary:onRcvData function:{0}",
            ">> {0}"
		};
		
		/// <summary>
		/// Listed in the same order as the E_HW_TYPE values at the end of the class.
		/// </summary>
		public static string[] vecHWType = { "STA8088", "STA8089", "STA8090" };
		
		public enum EnumMountStatus
		{
			E_NO_ERROR = 0,
			E_ERROR = 1
		}
		
		static ILog log = LogManager.GetLogger("TDevice");
		
		/// <summary>
		/// Holds the text after the last newline of the previous debug chunk, so a line split
		/// across two serial reads is shown whole in text view.
		/// </summary>
		private String debugLastIncompleteLineBuffer = "";
		
		/// <summary>
		/// Set by openPort after a successful open and cleared by closePort; onAfterDeserialize
		/// also clears ConnectedCtrl, because a restored device has no open port.
		/// </summary>
		public bool ConnectedCtrl { get; private set; }
		public bool ConnectedDbg { get; private set; }
	
		/// <summary>
		/// Builds a live device. Fields are initialised first, then the decoder chain for the
		/// chosen mode, and the database, supervisor and forms only when the decoder chain mounted;
		/// a caller must check GetMountingStatus, since several members stay null on error.
		/// </summary>
		public TDevice(FormLogView formLogViewIn, TSession objSessionIn,  EDeviceMode Mode, string DeviceName, DeviceInfoSt InfoSt)
		{
			ErrorInMountingDevice = EnumMountStatus.E_NO_ERROR;
			IsDeviceDeleted = false;
			IsCtrlPortClosing = false;
			IsDbgPortClosing = false;
			ReplayType = EReplayType.E_LIVE;
			ReplayFile="";
			NbMsgErrors=0;
			portCtrl=null;
			portDebug=null;
			this.DeviceName = DeviceName;
			AlmanachOnLive = new AlmanachMng();
			objLogView = new TLogView();
			DeviceInfo = InfoSt;
			
			objLogView.setFormLogView(formLogViewIn);
			
			eViewModeNmea = DataArray.EnumViewMode.E_VIEW_TEXT;
			eViewModeDebug = DataArray.EnumViewMode.E_VIEW_TEXT;
			
			objRecorderNmea = new TRecorder(formLogViewIn);
			objRecorderDebug = new TRecorder(formLogViewIn);
			
			// The delegates start as no-op lambdas, so the receive handlers and onRcvData can
			// invoke them without a null check; subscribers are added to or replace these later.
			eventStartRecorderNmea = new DelStartRecorderEventHandler((byte[] param0, int param1) => { return true; });
			eventStartRecorderDebug = new DelStartRecorderEventHandler((byte[] param0, int param1) => { return true; });
			eventRefreshGuiSession = new DelRefreshGuiSession(() => { return; });

            eventRefreshDB = new DelRefreshDBEventHandler((String param0, String param1, List<string> param2, FormBinaryDecoding.EAckNack param3) => { return; });
            eventRefreshBinViewMonitor = new TMessageBinEventHandler((TBinaryMessage param0) => { return; });
			 
			eventDeviceDisconnected = new DeviceDisconnected(() => { return; });
			eventDelBinMsgError = new DelBinMsgError((int param0) => { return; });
			
			// Starts as a no-op; DebugProxy is subscribed next to it later in the constructor, so
			// both run for each debug chunk.
			_NewDebugEvent = new NewDebugEvent((String param0) => { return; });
			
			lockStartRecNmea = new Object();
			lockStartRecDebug = new Object();
			objSession = objSessionIn;
			
			lstFileLogNmea = new List<FileStream>();
			lstFileLogDebug = new List<FileStream>();
			lstFileLogFix = new List<FileStream>();
			lockLstFileLogNmea = new Object();
			lockLstFileLogDebug = new Object();
			lockLstFileLogFix = new Object();
			nMsWaitFix = 0;
			// int.MaxValue means a fix timeout never marks the test plan as failed until
			// SetTTFFMargin sets a real limit.
			FixFailureMargin = int.MaxValue ;
			DeviceMode = Mode;
			
			// Binary chain: serial bytes go to THandlerBinary, which frames them and calls
			// onRcvData on this device, and onRcvData decodes payloads with TDecodePayload using
			// the selected XML definition.
			if(DeviceMode == EDeviceMode.E_DEVICE_MODE_BINARY)
			{
				String pathToBINPayload = SelectSTBINPayload();
				
				//Set payload
				objDecodePayloadBin = new TDecodePayload();
				objDecodePayloadBin.setDecodeEvent(this);
				
				// If the payload XML cannot be loaded, a warning dialog is shown and the mount
				// status becomes E_ERROR, which skips the database and form setup below.
				if(objDecodePayloadBin.setPathConfigXmlFile(pathToBINPayload))
				{
					objDecodeBinary = new THandlerBinary();
					objDecodeBinary.setHandlerRcvData(this);
					objDynBinFilter = new Filter(DeviceName);
					formBinaryMonitor = new FormBinaryMonitor(this);
					objDecodeNmea = null;
					objNMEAConfig = null;
				}
				else
				{
					showDialogWarningLoadConfigFile(pathToBINPayload);
					ErrorInMountingDevice = EnumMountStatus.E_ERROR;
				}
			}
			else // Text Mode
			{
				// NMEASettings is built with this device, and its status flag decides whether the
				// text decoder is created.
				objNMEAConfig = new NMEASettings(this);
				if(objNMEAConfig.NMEASettingsStatus == true)
				{
					objDecodeNmea = new TDecodeNmea(formLogViewIn,objSessionIn);
					objDecodeNmea.Device = this;

					this.NmeaProxy = new DataProxy<TMessage>("TDevice._nmeaProxy");

					// Each database refresh raised by the NMEA decoder is forwarded to NmeaProxy's
					// handler.
					objDecodeNmea.EventRefreshNmeaDataBase += this.NmeaProxy.NewDataHandler;
				}
				else
				{
					ErrorInMountingDevice = EnumMountStatus.E_ERROR;
					log.Error("TDevice: Error when loading payload file");
				}
					
				objDecodeBinary = null;
				objDecodePayloadBin = null;
				objDynBinFilter = null;
				formBinaryMonitor = null;
			}
			
			// Runs only when the decoder chain mounted; the binary database is registered with the
			// supervisor, which then raises _RcvSWVersionMsg for software version replies.
			if(ErrorInMountingDevice == EnumMountStatus.E_NO_ERROR)
			{
				objDeviceSer = new TDeviceSer();
				objDBBinary = new TDataBaseBinary(this);
                formDBViewer = new FormDBViewer(this, this.objDBBinary);
                objDBSupervisor = new TDataSupervisor(this);
                objDBSupervisor.RegisterDataBase(objDBBinary);
                // Replies to RequestSoftwareVersionInfo come back through this subscription into
                // ReceiveSoftwareVersionInfo.
                objDBSupervisor._RcvSWVersionMsg += new TDataSupervisor.RcvSWVersionMsg(ReceiveSoftwareVersionInfo);
                formDataDocking = new FormDataDock(DeviceName);

				this.DebugProxy = new DataProxy<string>("TDevice._debugProxy");
				// Added after the no-op delegate set earlier, so debug text from
				// objSerialPortDebug_DataReceived reaches DebugProxy.
				this._NewDebugEvent += this.DebugProxy.NewDataHandler;

				formDebugMonitor = new FormDebugMonitor(DeviceName);
			}
		}
		
		/// <summary>
		/// Builds a device from a recorded file. No ports are opened here: portCtrl and portDebug
		/// stay null, and the mode comes from the replay type or the database header.
		/// </summary>
		public TDevice(FormLogView formLogViewIn, TSession objSessionIn, string FileName, EReplayType TReplay)
		{
			ErrorInMountingDevice = EnumMountStatus.E_NO_ERROR;
			Stream openFileStream;

            AlmanachOnLive = new AlmanachMng();

            // The binder limits what Deserialize may build to DBFileHeader and EDeviceMode.
            BinaryFormatter bFormatter = new BinaryFormatter();
            // only the header of the database file is read here
            bFormatter.Binder = new KnownTypesBinder(typeof(DBFileHeader), typeof(EDeviceMode));

            // A database replay reads only the file header to learn the protocol; the database
            // contents are loaded later by TDataBaseBinary.
            if( TReplay == EReplayType.E_DATABASE_REPLAY)
            {
                try
                {
                    openFileStream = System.IO.File.OpenRead(FileName);
                    DBFileHeader objDBFileHeader = (DBFileHeader)bFormatter.Deserialize(openFileStream);
                    // The header's protocol replaces the default mode, so the branches below build
                    // the decoder that matches the recording.
                    this.DeviceMode = objDBFileHeader.Protocol;
                }
                catch (Exception ex)
                {
                    AppSettings.News(AppEnv.AppModule.DATA_BASE, "db Header cannot be read " + ex.ToString());
                    ErrorInMountingDevice = EnumMountStatus.E_ERROR;
                    // Returning here leaves most fields unset; the E_ERROR status is how callers
                    // learn that the device cannot be used.
                    return;
                }

                // The header stream is closed before TDataBaseBinary opens the same file below.
                openFileStream.Close();

            }
            else
            {
                try
                {
                    // The name is taken from the file name without its extension:
                    // "C:\logs\run1.nmea" becomes "run1.nmea", then "run1". A name with no dot
                    // makes LastIndexOf return -1, Substring throws, the exception is reported,
                    // and DeviceName keeps the full file name.
                    this.DeviceName = System.IO.Path.GetFileName(FileName);
                    this.DeviceName = strDeviceName.Substring(0, strDeviceName.LastIndexOf('.'));
                }
                catch (Exception ex)
                {
                    AppSettings.News(AppEnv.AppModule.GPS_DATA, "TDevice : "+ex.ToString());
                }
                
            }
			
			// No DeviceInfoSt is passed to this constructor, so one is created here before its
			// fields are cleared.
			if(DeviceInfo == null)
			{
				DeviceInfo = new DeviceInfoSt();
			}

            DeviceInfo.BIN_IMG_INFO = "";
			DeviceInfo.LIB_INFO = "";
			DeviceInfo.HW_INFO = "";
			

			IsDeviceDeleted = false;
			IsCtrlPortClosing = false;
			IsDbgPortClosing = false;
			ReplayType = TReplay;
			ReplayFile = FileName;
			NbMsgErrors = 0;
			portCtrl = null;
			portDebug = null;
			
			objLogView = new TLogView();
			
			// NMEA recordings are decoded as text whatever mode the default would give.
			if(TReplay == EReplayType.E_NMEA_REPLAY)
			{
				DeviceMode = EDeviceMode.E_DEVICE_MODE_TEXT;
			}
			
			objLogView.setFormLogView(formLogViewIn);
			
			eViewModeNmea = DataArray.EnumViewMode.E_VIEW_TEXT;
			eViewModeDebug = DataArray.EnumViewMode.E_VIEW_TEXT;
			
			objRecorderNmea = new TRecorder(formLogViewIn);
			objRecorderDebug = new TRecorder(formLogViewIn);
			
			eventStartRecorderNmea = new DelStartRecorderEventHandler((byte[] param0, int param1) => { return true; });
			eventStartRecorderDebug = new DelStartRecorderEventHandler((byte[] param0, int param1) => { return true; });
			eventRefreshGuiSession = new DelRefreshGuiSession(() => { return; });
			
            eventRefreshDB = new DelRefreshDBEventHandler((String param0, String param1, List<string> param2, FormBinaryDecoding.EAckNack param3) => { return; });
            eventRefreshBinViewMonitor = new TMessageBinEventHandler((TBinaryMessage param0) => { return; });

			eventDeviceDisconnected = new DeviceDisconnected(() => { return; });
			eventDelBinMsgError = new DelBinMsgError((int param0) => { return; });
			
			_NewDebugEvent = new NewDebugEvent((String param0) => { return; });
			
			lockStartRecNmea = new Object();
			lockStartRecDebug = new Object();
			objSession = objSessionIn;
			
			lstFileLogNmea = new List<FileStream>();
			lstFileLogDebug = new List<FileStream>();
			lstFileLogFix = new List<FileStream>();
			lockLstFileLogNmea = new Object();
			lockLstFileLogDebug = new Object();
			lockLstFileLogFix = new Object();
			nMsWaitFix = 0;
			FixFailureMargin = int.MaxValue ;
			
			if(DeviceMode == EDeviceMode.E_DEVICE_MODE_BINARY)
			{
				String pathToBINPayload = SelectSTBINPayload();
				
				//Set payload
				objDecodePayloadBin = new TDecodePayload();
				objDecodePayloadBin.setDecodeEvent(this);
				
				if(objDecodePayloadBin.setPathConfigXmlFile(pathToBINPayload))
				{
					objDecodeBinary = new THandlerBinary();
					objDecodeBinary.setHandlerRcvData(this);
					objDynBinFilter = new Filter(DeviceName);
					formBinaryMonitor = new FormBinaryMonitor(this);
				}
				else
				{
                    ErrorInMountingDevice = EnumMountStatus.E_ERROR;
					showDialogWarningLoadConfigFile(pathToBINPayload);
				}
			}
			else // Text Mode
			{
				objNMEAConfig = new NMEASettings(this);
				if(objNMEAConfig.NMEASettingsStatus == true)
				{
					objDecodeNmea = new TDecodeNmea(formLogViewIn,objSessionIn);
					objDecodeNmea.Device = this;
                    this.NmeaProxy = new DataProxy<TMessage>("TDevice._nmeaProxy");
                    objDecodeNmea.EventRefreshNmeaDataBase += this.NmeaProxy.NewDataHandler;
				}
				else
				{
					ErrorInMountingDevice = EnumMountStatus.E_ERROR;
					log.Error("TDevice: Error when loading payload file");
				}
					
				objDecodeBinary = null;
				objDecodePayloadBin = null;
				objDynBinFilter = null;
				formBinaryMonitor = null;
			}
			
			if(ErrorInMountingDevice == EnumMountStatus.E_NO_ERROR)
			{
				objDeviceSer = new TDeviceSer();
				// For any replay type the database is opened on the replay file; only E_LIVE gets
				// an empty database.
				objDBBinary = (TReplay != EReplayType.E_LIVE ) ?  new TDataBaseBinary(this, FileName) : new TDataBaseBinary(this);
				formDBViewer = new FormDBViewer(this, this.objDBBinary);
				objDBSupervisor = new TDataSupervisor(this);
				// Registered with false here; EnableDBSeqEventForReplay registers the same
				// database again with true once the replay is to run.
				objDBSupervisor.RegisterDataBase(objDBBinary, false);
                objDBSupervisor._RcvSWVersionMsg += new TDataSupervisor.RcvSWVersionMsg(ReceiveSoftwareVersionInfo);
                formDataDocking = new FormDataDock(DeviceName);

                DebugProxy = new DataProxy<string>("TDevice._debugProxy");
                this._NewDebugEvent += this.DebugProxy.NewDataHandler;

				this.formDebugMonitor = new FormDebugMonitor(DeviceName);
			}
		}

		/// <summary>
		/// Creates the NMEA monitoring form once, and only when the control port is open in text
		/// mode; returns false otherwise, so callers know no form exists.
		/// </summary>
		public bool LoadFormDecodingNmea()
		{
			if(this.SerialPortNmea != null && this.SerialPortNmea.IsOpen && this.DeviceMode == EDeviceMode.E_DEVICE_MODE_TEXT)
			{
				if(this.formMonitoringNMEA == null)
				{
					this.formMonitoringNMEA = new FormMonitoringNMEA(DeviceName);
				}
				
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Called by THandlerBinary for each received frame. Checksum errors, payloads that fail to
		/// decode and messages missing from the XML all increment NbMsgErrors and report the new
		/// count through eventDelBinMsgError; good frames go to the database and the binary
		/// monitor.
		/// </summary>
		public void onRcvData(string strClassIdIn, string strMsgIdIn, bool FirstFrame, bool LastFrame, bool Ack, bool ChkSumError, byte[] PayloadData, byte [] RawData)
		{
            FormBinaryDecoding.EAckNack eAck;

			// A frame with a bad checksum is logged as hex and dropped before any decoding.
			if (ChkSumError)
			{
				String strMessageLog = "";
				String strArrayBytes= "";
				NbMsgErrors ++;
				for (int i = 0; i < RawData.Length; i++)
				{
					strArrayBytes += RawData[i].ToString("X2") + " ";
				}
				// For RawData {0xAA, 0x01} the log line is "ProtocolBinary - onRcvData: AA 01 ".
				strMessageLog = String.Format(vecMessages[(int)EnumMessage.E_ERROR_PROTOCOLBINARY_RCVDATA], strArrayBytes);
				log.Error(strMessageLog);
                eventDelBinMsgError.Invoke(NbMsgErrors);
                return;
			}

			// Acknowledged frames with a payload are decoded into field strings, which go to both
			// the database and the binary monitor.
			if (Ack)
			{
                eAck = FormBinaryDecoding.EAckNack.E_ACK;
                if (PayloadData.Length > 0)
                {
                    List<string> lstPayloadFieldsValues = new List<string>();
                    // decodePayload fills the list in place; on failure the raw bytes are logged
                    // with a ">> " prefix and counted as an error.
                    if (objDecodePayloadBin.decodePayload(strClassIdIn, strMsgIdIn, PayloadData, PayloadData.Length, ref lstPayloadFieldsValues))
                    {
                        this.eventRefreshDB(strClassIdIn, strMsgIdIn, lstPayloadFieldsValues, eAck);
                        this.eventRefreshBinViewMonitor(new TBinaryMessage(strClassIdIn,strMsgIdIn,RawData, lstPayloadFieldsValues,(TBinaryMessage.EAckNack)eAck));
                    }
                    else
                    {
                        string strMessageLog = ">> ";
                        NbMsgErrors++;
					    for (int i = 0; i < RawData.Length; i++)
					    {
						    strMessageLog += RawData[i].ToString("X2") + " ";
					    }
                        log.Error(strMessageLog);
                        eventDelBinMsgError.Invoke(NbMsgErrors);
                    }

                }
                else
                {
                    // An acknowledged frame without a payload has nothing to decode, so only the
                    // monitor gets it, with an empty field list.
                    eventRefreshBinViewMonitor(new TBinaryMessage(strClassIdIn,strMsgIdIn,RawData, new List<string>(),(TBinaryMessage.EAckNack)eAck));
                }

                return;
			}


			List<string> lstPayloadFieldsValue = new List<string>();
            // A frame that is not acknowledged but is defined in the XML is shown as a NACK; an
            // undefined one is logged as unhandled and counted.
            if (objDecodePayloadBin.IsMessageDefinedInXML(strClassIdIn, strMsgIdIn))
            {
                eAck = FormBinaryDecoding.EAckNack.E_NACK;
                eventRefreshBinViewMonitor(new TBinaryMessage(strClassIdIn, strMsgIdIn, RawData, new List<string>(), (TBinaryMessage.EAckNack)eAck));
                return;
            }
            else
            {
                string strMessageLog = ">> Unhandled message: ";
                NbMsgErrors++;
                for (int i = 0; i < RawData.Length; i++)
                {
                    strMessageLog += RawData[i].ToString("X2") + " ";
                }
                log.Error(strMessageLog);
                eventDelBinMsgError.Invoke(NbMsgErrors);
                return;
            }
		}
		
		/// <summary>
		/// Maps the decoder's result type to the log4net level; any other value is logged as Info.
		/// </summary>
		public void logDecodePayloadMessage(ERetType eTypeLogIn, String strMessageLogIn)
		{			
			switch (eTypeLogIn) 
			{
				case ERetType.E_RET_INFO:
					//log4net
					log.Info(strMessageLogIn);
					break;
				case ERetType.E_RET_WARNING:
					//log4net
					log.Warn(strMessageLogIn);
					break;
				case ERetType.E_RET_ERROR:
					//log4net
					log.Error(strMessageLogIn);
					break;
				default:
					log.Info(strMessageLogIn);
					break;
			}
		}
		
		// Used in session form logout
		public void StopReceiveSerialData()
		{
			// Unhooks the receive handlers of each port whose SerialPort is open, without closing
			// the ports.
			if(portCtrl != null && portCtrl.SerialPortInstance != null && portCtrl.SerialPortInstance.IsOpen)
			{
				StopReceiveSerialData(portCtrl);
			}
			if(portDebug != null && portDebug.SerialPortInstance != null && portDebug.SerialPortInstance.IsOpen)
			{
				StopReceiveSerialData(portDebug);		
			}	
		}
		
		// Used in session form logout
		public void closeDevice()
		{
			// Set first, so code that checks IsDeviceDeleted sees the device as gone while the
			// teardown below runs.
			IsDeviceDeleted = true;
			
			if(portCtrl != null && portCtrl.SerialPortInstance != null && portCtrl.SerialPortInstance.IsOpen)
			{
				closePort(portCtrl);
			}
			if(portDebug != null && portDebug.SerialPortInstance != null && portDebug.SerialPortInstance.IsOpen)
			{
				closePort(portDebug);
			}
			
			try
			{
				if(formMonitoringNMEA != null)
				{
					this.formMonitoringNMEA.Close();
					this.formMonitoringNMEA.Dispose();
				}
			
				if(formDebugMonitor != null)
				{
					this.formDebugMonitor.Close();
					this.formDebugMonitor.Dispose();
				}
				
                // The filter's monitor subscription is removed before the monitor form is
                // disposed, so the filter no longer calls a closed form.
                if (objDynBinFilter != null)
                {
                    this.objDynBinFilter.EventRefreshFormBinMonitor -= this.formBinaryMonitor.writeMessage;
                }

                if (formBinaryMonitor != null)
				{
					this.formBinaryMonitor.Close();
					this.formBinaryMonitor.Dispose();
				}
				
				if(this.formDBViewer != null)
                {
					this.formDBViewer.Close();
					this.formDBViewer.Dispose();
				}
				
				if(formDataDocking != null)
				{
					this.formDataDocking.Close();
					this.formDataDocking.Dispose();
				}
				
				// Each log list is flushed and closed under its own lock, so a receive handler
				// cannot write to a stream while it is being closed.
				lock(lockLstFileLogNmea)
				{
					if(lstFileLogNmea != null)
					{
						foreach(FileStream fileLogNmea in lstFileLogNmea)
						{
							if(fileLogNmea != null)
							{
								fileLogNmea.Flush();
								fileLogNmea.Close();
							}
						}
						lstFileLogNmea.Clear();
					}
				}
				
				lock(lockLstFileLogDebug)
				{
					if(lstFileLogDebug != null)
					{
						foreach(FileStream fileLogDebug in lstFileLogDebug)
						{
							if(fileLogDebug != null)
							{
								fileLogDebug.Flush();
								fileLogDebug.Close();
							}
						}
						lstFileLogDebug.Clear();
					}
				}
				
				lock(lockLstFileLogFix)
				{
					if(lstFileLogFix != null)
					{
						foreach(FileStream fileLogFix in lstFileLogFix)
						{
							if(fileLogFix != null)
							{
								fileLogFix.Flush();
								fileLogFix.Close();
							}
						}
						lstFileLogFix.Clear();
						// Closing the fix logs also resets the fix numbering and failure counters,
						// so a new session starts with no failure limit.
						InstanceTTFF= 0;
						this.FixFailureMargin = int.MaxValue;
						this.FixFailureNumber = 0;
							
					}
				}
				
				// Any exception in this teardown, including one from the database layer here, is
				// caught and reported, so later steps of the block may not run.
				objDBBinary._TDataBaseLowLayer.Leave();
			}
			catch (Exception ex)
			{
				AppSettings.News(AppEnv.AppModule.GPS_DATA, ex.ToString());
			}
		}
		
		/// <summary>
		/// Hooks the handlers that match the port type and device mode, then opens the port. On
		/// success the connection flag is set; on failure the error is logged and a message box
		/// names the COM port. An unknown port type gets no handlers but is still opened.
		/// </summary>
		public bool openPort(TPort PortIn)
		{
			bool bRetVal = false;
			String strMessageLog = "";
			String strPortType = "";
			
			strPortType = PortIn.StrPortType;
			
			switch (PortIn.PortType)
			{
				case TPort.EPortType.E_CONTROL_PORT:
					// A new lock object is created on each open; closePort and the receive
					// handlers lock on it, so openPort must run for a port type before closePort
					// does.
					SerialObjCtrlLock = new Object();
					IsCtrlPortClosing = false;
					// The read buffer holds half a second of data at 8 bits per byte: at 115200
					// baud, 115200 / 8 × (300 + 200) / 1000 = 7200 bytes.
					PortIn.ReadBufferSize = Convert.ToInt32((Convert.ToDouble(PortIn.StrBaudRate)/8)*((Convert.ToDouble(nSleepRead) + nSleepDeltaSecurity)/1000));
					
					// Text mode uses the NMEA handler, which also tracks the largest chunk read;
					// binary mode feeds the frame decoder.
					if(DeviceMode == EDeviceMode.E_DEVICE_MODE_TEXT)
					{
						MaxBytesCtrlReceived = 0;
						PortIn.SerialPortInstance.DataReceived += new SerialDataReceivedEventHandler(objSerialPortCtrlNMEA_DataReceived);
					}
					else
					{
						PortIn.SerialPortInstance.DataReceived += new SerialDataReceivedEventHandler(objSerialPortCtrlBinary_DataReceived);
					}
					
					PortIn.SerialPortInstance.ErrorReceived += new SerialErrorReceivedEventHandler(objSerialPortCtrl_ErrorReceived);			
				    break;
				case TPort.EPortType.E_DEBUG_PORT:
					SerialObjDbgLock = new Object();
					IsDbgPortClosing = false;
					MaxBytesDbgReceived = 0;
					PortIn.ReadBufferSize = Convert.ToInt32((Convert.ToDouble(PortIn.StrBaudRate)/8)*((Convert.ToDouble(nSleepRead) + nSleepDeltaSecurity)/1000));
					PortIn.SerialPortInstance.DataReceived += new SerialDataReceivedEventHandler(objSerialPortDebug_DataReceived);
					PortIn.SerialPortInstance.ErrorReceived += new SerialErrorReceivedEventHandler(objSerialPortDebug_ErrorReceived);
					break;
				default:
					bRetVal = false;
					break;
			}
			
			// The result of OpenPort replaces any value set in the switch, so it alone decides the
			// return value.
			bRetVal = PortIn.OpenPort();
			
			if(bRetVal)
			{
				strMessageLog = String.Format(DataArray.vecData[(int)DataArray.EnumMessage.E_INFO_OPEN_PORT],
				                              strPortType, strDeviceName);
				log.Info(strMessageLog);
				
				// Only the flag for the port type just opened is set.
				switch (PortIn.PortType)
				{
					case TPort.EPortType.E_CONTROL_PORT:
						ConnectedCtrl = true;
						break;
					case TPort.EPortType.E_DEBUG_PORT:
						ConnectedDbg = true;
						break;
				}
				// Mono's SerialPort never raises DataReceived: a thread polls the port instead
				if (Type.GetType("Mono.Runtime") != null)
					new Thread(() => pollDataReceived(PortIn)) { IsBackground = true }.Start();
			}
			else
			{
				// The dialog blocks the calling thread until the user closes it.
				strMessageLog = String.Format(DataArray.vecData[(int)DataArray.EnumMessage.E_WARNING_OPEN_PORT],
				                              strPortType, strDeviceName, "");
				log.Error(strMessageLog);
				System.Windows.Forms.MessageBox.Show("Cannot open "+ PortIn.StrNameCom, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			
			return bRetVal;
		}
		
		//Stop data reception (de-bind)
		//Delegates for events can be pluged at runtime
		/// <summary>
		/// Calls the port's DataReceived handler while bytes wait in it, until the port is closed.
		/// </summary>
		private void pollDataReceived(TPort PortIn)
		{
			// Picks the same handler openPort attached for this port type and mode; null event
			// args are passed, and the handlers shown here do not read them.
			SerialDataReceivedEventHandler objHandler = (PortIn.PortType == TPort.EPortType.E_DEBUG_PORT) ? objSerialPortDebug_DataReceived
				: (DeviceMode == EDeviceMode.E_DEVICE_MODE_TEXT) ? (SerialDataReceivedEventHandler)objSerialPortCtrlNMEA_DataReceived : objSerialPortCtrlBinary_DataReceived;
			try
			{
				// Runs until the port closes; any exception, such as one raised when the port
				// closes during a read, ends the thread without a report.
				while (PortIn.SerialPortInstance.IsOpen)
				{
					if (PortIn.SerialPortInstance.BytesToRead > 0)
						objHandler(PortIn.SerialPortInstance, null);
					else
						Thread.Sleep(10);
				}
			}
			catch (Exception)
			{
			}
		}
		
		/// <summary>
		/// Removing a new delegate works because delegates compare equal when they wrap the same
		/// method on the same instance, so these lines undo what openPort added.
		/// </summary>
		public void StopReceiveSerialData(TPort PortIn)
		{
			switch (PortIn.PortType)
			{
				case TPort.EPortType.E_CONTROL_PORT:
					if(DeviceMode == EDeviceMode.E_DEVICE_MODE_TEXT)
					{
						PortIn.SerialPortInstance.DataReceived -= new SerialDataReceivedEventHandler(objSerialPortCtrlNMEA_DataReceived);
					}
					else
					{
						PortIn.SerialPortInstance.DataReceived -= new SerialDataReceivedEventHandler(objSerialPortCtrlBinary_DataReceived);
					}
				
					PortIn.SerialPortInstance.ErrorReceived -= new SerialErrorReceivedEventHandler(objSerialPortCtrl_ErrorReceived);
				    break;
				case TPort.EPortType.E_DEBUG_PORT:
					
					PortIn.SerialPortInstance.DataReceived -= new SerialDataReceivedEventHandler(objSerialPortDebug_DataReceived);
					PortIn.SerialPortInstance.ErrorReceived -= new SerialErrorReceivedEventHandler(objSerialPortDebug_ErrorReceived);
				    break;
			}
		}
		
		/// <summary>
		/// Closes the port under the same lock the receive handlers take, so a close never happens
		/// in the middle of a read; the result is logged either way.
		/// </summary>
		public bool closePort(TPort PortIn)
		{
			bool bRetVal = false;
			String strMessageLog = null;
			
			String strPortType = null;
			strPortType = PortIn.StrPortType;
			
			switch (PortIn.PortType)
			{
			    case TPort.EPortType.E_CONTROL_PORT:
				{
					lock (SerialObjCtrlLock)
					{
						// Set inside the lock, so any handler that enters after the close returns
						// at its IsCtrlPortClosing check instead of reading a closed port.
						IsCtrlPortClosing = true;
						bRetVal = PortIn.closePort();
						ConnectedCtrl = false;
					}
				}
				break;
			    case TPort.EPortType.E_DEBUG_PORT:
				{
					lock (SerialObjDbgLock)
					{
						IsDbgPortClosing = true;
						bRetVal = PortIn.closePort();
						ConnectedDbg = false;
					}
				}
				break;
            }

			if(bRetVal)
			{
				strMessageLog = String.Format(DataArray.vecData[(int)DataArray.EnumMessage.E_INFO_CLOSE_PORT], strPortType, strDeviceName);
				log.Info(strMessageLog);
			}
			else
			{
				strMessageLog = String.Format(DataArray.vecData[(int)DataArray.EnumMessage.E_WARNING_CLOSE_PORT],
				                              strPortType, strDeviceName, "");
				log.Error(strMessageLog);
			}

            return bRetVal;
		}
		
		//Show the alert dialog
		private void showWarningMessageBox(string strMessage)
		{
		    // Shows a modal warning titled with the shared message table entry.
		    System.Windows.Forms.MessageBox.Show(strMessage, DataArray.vecData[(int)DataArray.EnumMessage.E_WARNING_MESSAGEBOX_TITLE],
		                                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}
		
		/// <summary>
		/// Only logs that NMEA reading started for this device.
		/// </summary>
		public void startThreadReadNmea()
		{
			string strMessageLog = String.Format(DataArray.vecData[(int)DataArray.EnumMessage.E_INFO_START_THREAD_READ_NMEA],
			                                     strDeviceName);
			
			log.Info(strMessageLog);
		}
		
		public void startThreadReadDebug()
		{
			string strMessageLog = String.Format(DataArray.vecData[(int)DataArray.EnumMessage.E_INFO_START_THREAD_READ_DEBUG],
			                                     strDeviceName);
			
			log.Info(strMessageLog);
		}
				
		/// <summary>
		/// Binary control-port handler: reads all pending bytes, hands them to the frame decoder,
		/// which calls onRcvData synchronously for complete frames, then passes the same bytes to
		/// the NMEA recorder delegate.
		/// </summary>
		private void objSerialPortCtrlBinary_DataReceived(object sender,SerialDataReceivedEventArgs e)
		{
			// The buffer is sized from BytesToRead taken before the lock, so Read never returns
			// more than this many bytes.
			int nBytesReaded=portCtrl.SerialPortInstance.BytesToRead;
			int nBytesActuallyReaded = 0;
			byte[] readBufferPort = new byte[nBytesReaded];
			
			//Check if port is being removed before writting.
			//IsCtrlPortClosing prevents flood of Debug informations whilst port is closing
			if (this.IsCtrlPortClosing)
			   return;
			
			// This section is critical (only once at a time)
			lock (SerialObjCtrlLock)
			{
				// Reading and decoding happen under the port lock, so two DataReceived calls
				// cannot feed the decoder out of order; a zero-byte read returns without
				// recording.
				nBytesActuallyReaded = portCtrl.SerialPortInstance.Read(readBufferPort, 0, nBytesReaded);
				if (nBytesActuallyReaded == 0)
				{
					return;
				}
				// Decoder processes the data - decode - call decodeInfo
				objDecodeBinary.sendData(readBufferPort);
			}//endOfLock

			// The recorder lock keeps readNmea_RunWorkerCompleted from closing the recording file
			// while this chunk is written.
			lock (lockStartRecNmea)
			{
				StartRecorderNmeaEvent(readBufferPort, nBytesActuallyReaded);
			}
		}
		
		/// <summary>
		/// Text control-port handler: reads pending bytes, feeds the NMEA decoder and the NMEA test
		/// logs, then the recorder.
		/// </summary>
		private void objSerialPortCtrlNMEA_DataReceived(object sender,SerialDataReceivedEventArgs e)
		{
		    int nBytesReaded = 0;
			int nBytesPending = 1;
            //Check if port is being removed before writting
            if (this.IsCtrlPortClosing)
                return;

            byte[] readBufferPort;
			
			// This section is critical (only once at a time)
            lock (SerialObjCtrlLock)
            {
                //unable to read because port removed (need a lock before end of else).
                if (!portCtrl.SerialPortInstance.IsOpen)
                    return;
                // The IsOpen check and the read share one lock with closePort, so the port cannot
                // close between the check and the read.
                nBytesPending = portCtrl.SerialPortInstance.BytesToRead;
                readBufferPort = new byte[nBytesPending];
                nBytesReaded = portCtrl.SerialPortInstance.Read(readBufferPort, 0 , nBytesPending);

			    // Tracks the largest chunk read since the port was opened; openPort resets it to
			    // zero.
			    if (MaxBytesCtrlReceived <= nBytesReaded)
			    {
				    MaxBytesCtrlReceived = nBytesReaded;
			    }

			    if (nBytesReaded == 0)
			    {
				    return;
			    }

			    // Decoder and test logs get the bytes in read order, because both calls are inside
			    // the port lock.
			    objDecodeNmea.addData(readBufferPort, nBytesReaded);
			    writeLogFileNmeaTest(readBufferPort, nBytesReaded);
            }

			// Passes the chunk to the NMEA recorder delegate, which is a no-op until a recording
			// attaches writeFile.
			lock (lockStartRecNmea)
			{
				StartRecorderNmeaEvent(readBufferPort, nBytesReaded);
			}
		}
		
		/// <summary>
		/// Only traces the error; reading continues.
		/// </summary>
		private void objSerialPortCtrl_ErrorReceived(Object Obj, EventArgs e)
		{
            AppSettings.Trace(AppEnv.AppModule.GPS_DATA,this.DeviceName," *** TCOMPORT CONTROL ERROR "+e.ToString());
		}
		
		/// <summary>
		/// Stops an NMEA recording if one is running: writeFile is detached from the recorder
		/// delegate before the file is closed, both under the recorder lock, so no chunk is written
		/// to a closed file. The session GUI is refreshed afterwards whether or not a recording was
		/// running.
		/// </summary>
		public Boolean readNmea_RunWorkerCompleted()
		{
			lock (lockStartRecNmea)
			{
				if(RecorderNmea.IsRecording)
				{
					StartRecorderNmeaEvent -= RecorderNmea.writeFile;
					RecorderNmea.closeFile();
					objLogView.logMessage(String.Format(DataArray.vecData[(int)DataArray.EnumMessage.E_INFO_END_RECORDING_FILE],
					                                    RecorderNmea.NameFileRecording),FormLogView.ELogLevel.INFO);
				}
			}//endOfLock

		    this.eventRefreshGuiSession();
		    return true;
		}
		
		/// <summary>
		/// Debug-port handler: reads pending bytes, writes them to the debug test logs, builds
		/// display text (whole lines in text view, hex otherwise) for _NewDebugEvent, and passes
		/// the bytes to the debug recorder.
		/// </summary>
		private void objSerialPortDebug_DataReceived(object sender,SerialDataReceivedEventArgs e)
		{
            //Check if port is being removed before writting
            if (this.IsDbgPortClosing)
            {
                log.Warn("objSerialPortDebug_DataReceived: debug port closing...");
                return;
            }

            int nBytesReaded = 0;
            int nBytesPending = 1;
            byte[] readBufferPort=null;
			
            // This section is critical (only once at a time)
            lock (SerialObjDbgLock)
            {
                //unable to read because port removed (need a lock before end of else).
                if (!portDebug.SerialPortInstance.IsOpen)
                {
                    log.Warn("objSerialPortDebug_DataReceived: debug port closed...");
                    return;
                }
				// The read is sized to the bytes pending at this moment, so one call handles one
				// burst.
				nBytesPending = portDebug.SerialPortInstance.BytesToRead;

			    readBufferPort = new byte[nBytesPending];
			    nBytesReaded=portDebug.SerialPortInstance.Read(readBufferPort, 0, nBytesPending);
			    if (MaxBytesDbgReceived <= nBytesReaded)
			    {
				    MaxBytesDbgReceived = nBytesReaded;
			    }
            }//endOfLock

			// A zero-byte read is logged as a warning and nothing is passed on.
			if (nBytesReaded == 0)
			{
                log.Warn("objSerialPortDebug_DataReceived: debug port no data...");
                return;
			}

			//Debug
			writeLogFileDebugTest(readBufferPort, nBytesReaded);

			// When LightEvent is set, no display text is built; the logs and the recorder still
			// get the bytes.
			if(!AppSettings.LightEvent)
			{
				String strDebugMessage = null;
				if (eViewModeDebug == DataArray.EnumViewMode.E_VIEW_TEXT)
				{
					// The text from the previous call is put in front of the new bytes. Trace:
					// carried "" plus "abc\nde" does not end with a newline, so "abc\n" is shown
					// and "\nde" is kept; the next chunk "f\n" gives "\ndef\n", which ends with a
					// newline, so it is shown whole and the carry is cleared.
					StringBuilder objBuild = new StringBuilder(nBytesReaded + debugLastIncompleteLineBuffer.Length);
					objBuild.Append(debugLastIncompleteLineBuffer);
					objBuild.Append(Encoding.ASCII.GetString(readBufferPort, 0 , nBytesReaded));
					strDebugMessage = objBuild.ToString();
					
	                if(!strDebugMessage.EndsWith("\n") )
	                {
	                	int lastIndexBackSlashn = strDebugMessage.LastIndexOf("\n");
	                	// The kept part starts at the newline itself, and a newline is appended to
	                	// the shown part, so each shown line ends with one newline.
	                	if(lastIndexBackSlashn > 0)
	                	{
	                		debugLastIncompleteLineBuffer = strDebugMessage.Substring(lastIndexBackSlashn);
	                		objBuild.Remove(lastIndexBackSlashn, objBuild.Length-lastIndexBackSlashn);
	                		objBuild.Append("\n");
	                		strDebugMessage = objBuild.ToString();
	                	}
	                	else
	                	{
	                		// With no newline after index 0 the whole text is held back and an
	                		// empty string is passed on, so a line is shown only once its end
	                		// arrives.
	                		debugLastIncompleteLineBuffer = strDebugMessage;
	                		strDebugMessage = "";
	                	}
	                }
	                else
	                {
	                	debugLastIncompleteLineBuffer = "";
	                }

				}
				else
				{
                    // Hex view: each byte becomes two upper-case hex digits and a space, so 3
                    // characters per byte.
                    StringBuilder objHexBuild = new StringBuilder(3 * nBytesReaded);
					for (int i = 0; i < nBytesReaded; i++)
					{
						objHexBuild.AppendFormat("{0:X2} ", readBufferPort[i]);
					}
					strDebugMessage = objHexBuild.ToString();
				}

                // The constructors subscribe a no-op and DebugProxy, so the null branch is reached
                // only if all handlers were removed.
                if(_NewDebugEvent!=null)
				{
					_NewDebugEvent(strDebugMessage);
				}
				else
				{
					log.Error("No connection to debug proxy");
				}
			}

			// Passes the bytes to the debug recorder under the recorder lock, as
			// readDebug_RunWorkerCompleted expects.
			lock (this.lockStartRecDebug)
			{
				this.StartRecorderDebugEvent(readBufferPort, nBytesReaded);
			}
        }
		
		/// <summary>
		/// Logs the serial error kind with a short description; kinds other than these five are
		/// logged with empty details.
		/// </summary>
		private void objSerialPortDebug_ErrorReceived(Object Obj, EventArgs e)
		{
            StringBuilder strErrorDetails = new StringBuilder();
		
            // The cast assumes the args come from a SerialPort ErrorReceived event.
            SerialError serrError = (e as SerialErrorReceivedEventArgs).EventType;
            switch (serrError)
            {
                case System.IO.Ports.SerialError.Frame:
                    {
                        strErrorDetails.Append("The hardware detected a framing error.");
                        break;
                    }
                case System.IO.Ports.SerialError.Overrun:
                    {
                        strErrorDetails.Append("A character-buffer overrun has occurred. The next character is lost.");
                        break;
                    }
                case System.IO.Ports.SerialError.RXOver:
                    {
                        strErrorDetails.Append("An input buffer overflow has occurred. There is either no room in the input buffer, or a character was received after the end-of-file (EOF) character.");
                        break;
                    }
                case System.IO.Ports.SerialError.RXParity:
                    {
                        strErrorDetails.Append("The hardware detected a parity error.");
                        break;
                    }
                case System.IO.Ports.SerialError.TXFull:
                    {
                        strErrorDetails.Append("The application tried to transmit a character, but the output buffer was full");
                        break;
                    }
              
            }

            log.ErrorFormat("Device '{0}': TCOMPORT DEBUG ERROR - {1}: {2}", this.DeviceName, e.ToString(), strErrorDetails.ToString());
        }
		
		/// <summary>
		/// Debug-port twin of readNmea_RunWorkerCompleted: detaches and closes the debug recording
		/// under the debug recorder lock, then refreshes the session GUI.
		/// </summary>
		public Boolean readDebug_RunWorkerCompleted()
		{
			lock (lockStartRecDebug)
			{
				if(RecorderDebug.IsRecording)
				{
					StartRecorderDebugEvent -= RecorderDebug.writeFile;
					RecorderDebug.closeFile();
					objLogView.logMessage(String.Format(DataArray.vecData[(int)DataArray.EnumMessage.E_INFO_END_RECORDING_FILE],
					                                    RecorderDebug.NameFileRecording),FormLogView.ELogLevel.INFO);
				}
			}//endOfLock

		    this.eventRefreshGuiSession();
		    return true;
		}
		
		/// <summary>
		/// Modal warning naming the payload XML path that failed to load.
		/// </summary>
		private DialogResult showDialogWarningLoadConfigFile(String strNameConfigFileIn)
		{
			String strMessagesOut = "";
			strMessagesOut = String.Format(vecMessages[(int)EnumMessage.E_WARNING_LOAD_CONFIG_FILE], strNameConfigFileIn);
			return MessageBox.Show(strMessagesOut, DataArray.vecData[(int)DataArray.EnumMessage.E_WARNING_DEVICE_TYPE_SETTINGS],
			                                         MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		/// <summary>
		/// Chooses the binary payload XML. With no BIN_IMG_INFO the user picks a file under
		/// STBIN_Payload in the working directory, and a cancelled dialog falls back to the
		/// user-settings directory; otherwise AppSettings.SelectPayloadPath picks the directory for
		/// this device.
		/// </summary>
		private String SelectSTBINPayload()
		{
			String pathToBINPayloadFile;

			if(DeviceInfo.BIN_IMG_INFO == "")
			{
				String strCurrentWOrkDirectory = Directory.GetCurrentDirectory();
			
				OpenFileDialog objOpenFileDialog = new OpenFileDialog();
				objOpenFileDialog.InitialDirectory = Path.Combine(strCurrentWOrkDirectory, "STBIN_Payload");
				// The filter lists only files named ConfigPayloadBinary.xml.
				objOpenFileDialog.Filter = "xml|ConfigPayloadBinary.xml" ;
				objOpenFileDialog.Title = "Select the ST Binary payload file (XML) ";
				
				if (objOpenFileDialog.ShowDialog() == DialogResult.OK)
				{
					pathToBINPayloadFile = objOpenFileDialog.FileName;
				}
	            else
	            {
					// A cancelled dialog still yields a path, so the constructor goes on to try
					// loading it.
					pathToBINPayloadFile =
						Path.Combine(strCurrentWOrkDirectory,AppSettings.Settings.User.STA8088_STBIN_PayloadDirR7, "ConfigPayloadBinary.xml");
	            }

			}
			else
			{
				String pathPayloadDirectory = AppSettings.SelectPayloadPath(this);
                pathToBINPayloadFile = Path.Combine(pathPayloadDirectory, "ConfigPayloadBinary.xml");
			}
			return pathToBINPayloadFile;
		}
		
		/// <summary>
		/// Handles supervisor events for every device and acts only when the event's device name
		/// matches this one; each label is stored in DeviceInfo through SetValue.
		/// </summary>
		public void ReceiveSoftwareVersionInfo(Object sender, DeviceEventArgs e)
        {
            if (e.dev_name == this.DeviceName)
            {
                for (int i = 0; i < e.label.Length; i++)
                {
                    Console.WriteLine("New SW Version Info for device {0}: {1}", e.dev_name, e.label[i]);
                    this.DeviceInfo.SetValue(e.label[i]);
                }
            }
        }

        /// <summary>
        /// Clears the stored version fields, then asks the device for its versions; replies arrive
        /// later through ReceiveSoftwareVersionInfo.
        /// </summary>
        public void RequestSoftwareVersionInfo()
        {
            DeviceInfo.Clear();

            if (this.DeviceMode == EDeviceMode.E_DEVICE_MODE_TEXT)
            {
                Utils.NMEACmdUtils.SendRequestSWVersion(this);
            }
            else
            {
                // Binary mode sends a read for the image version and then a read for all versions.
                Utils.STBinCmdUtils.SendBinaryReadSWVersion(this, (ushort)TBASE_SWVER_ID.eSOFT_VERSION_BIN_IMG);
                Utils.STBinCmdUtils.SendBinaryReadAllSWVersion(this);
            }
        }

		/// <summary>
		/// For replays, registers the database again with true, after the false registration in the
		/// replay constructor.
		/// </summary>
		public void EnableDBSeqEventForReplay()
        {
            if (this.ReplayType != EReplayType.E_LIVE)
            {
                this.objDBSupervisor.RegisterDataBase(this.objDBBinary, true);
            }
        }

        public EnumMountStatus GetMountingStatus
        {
            get { return this.ErrorInMountingDevice; }
        }


		#region DevicePrimitives
		//Element id to locate the device in the arraylist
		public String DeviceName
		{
			get
			{
				return strDeviceName;
			}
			set
			{
				strDeviceName = value;
			}
		}
		
		/// <summary>
		/// The control port's SerialPort, or null when no control port is set.
		/// </summary>
		public SerialPort SerialPortNmea
		{
			get
			{
				SerialPort serialPortObj = null;
				
				if(portCtrl != null)
				{
					serialPortObj = portCtrl.SerialPortInstance;
				}
				
				return serialPortObj;
			}
		}
		
		public SerialPort SerialPortDebug
		{
			get
			{
				SerialPort serialPortObj = null;
				
				if(portDebug != null)
				{
					serialPortObj = portDebug.SerialPortInstance;
				}
				
				return serialPortObj;
			}
		}
		
		public DataArray.EnumViewMode ViewModeNmea
		{
			get
			{
				return eViewModeNmea;
			}
			set
			{
				eViewModeNmea = value;
			}
		}
		public DataArray.EnumViewMode ViewModeDebug
		{
			get
			{
				return eViewModeDebug;
			}
			set
			{
				eViewModeDebug = value;
			}
		}
		/// <summary>
		/// Recording attaches the recorder's writeFile to this delegate, and
		/// readNmea_RunWorkerCompleted detaches it; the receive handlers invoke it for each chunk.
		/// </summary>
		public DelStartRecorderEventHandler StartRecorderNmeaEvent
		{
			get
			{
				return eventStartRecorderNmea;
			}
			set
			{
				eventStartRecorderNmea = value;
			}
		}
		public DelStartRecorderEventHandler StartRecorderDebugEvent
		{
			get
			{
				return eventStartRecorderDebug;
			}
			set
			{
				eventStartRecorderDebug = value;
			}
		}
		public DebugDataEventHandler DebugDataEvent
		{
			get
			{
				return eventDebugData;
			}
			set
			{
				eventDebugData = value;
			}
		}
		public TRecorder RecorderNmea
		{
			get
			{
				return objRecorderNmea;
			}
		}
		public TRecorder RecorderDebug
		{
			get
			{
				return objRecorderDebug;
			}
		}
		public TDecodeNmea DecodeNmea
		{
			//Since decode is called in stSerial all filters should be here
			get
			{
				return objDecodeNmea;
			}
		}
		public NMEASettings NMEAConfiguration
		{
			get
			{
				return objNMEAConfig;
			}
		}
        public int MsWaitFix
		{
			get
			{
				return nMsWaitFix;
			}
			set
			{
				nMsWaitFix = value;
			}
		}
		public TLogView ObjLogView
		{
			get
			{
				return objLogView;
			}
		}
		
		public TDecodePayload ObjDecodePayloadBin
		{
			get
			{
				return objDecodePayloadBin;
			}
		}
		public EReplayType ReplayType
		{ get; set; }

        public string ReplayFile
        { get; set; }

		/// <summary>
		/// Signature of the database refresh that onRcvData raises with decoded field strings and
		/// the ack state.
		/// </summary>
		public delegate void DelRefreshDBEventHandler(String strClassId, String strMessageId, List<string> lstFieldPaylDec, FormBinaryDecoding.EAckNack eAckNackIn);
		public delegate void DeviceDisconnected();

		public delegate void TMessageBinEventHandler(TBinaryMessage objBinMessage);

		public DelRefreshDBEventHandler EventRefreshDB 
		{
			get
			{
				return eventRefreshDB; 
			}
			set
			{
				eventRefreshDB=value; 
			}
		}
		public TMessageBinEventHandler EventRefreshBinViewMonitor 
		{
			get
			{
				return eventRefreshBinViewMonitor; 
			}
			set
			{
				eventRefreshBinViewMonitor=value; 
			}
		}
		#region eventDeviceDisconnected
		public DeviceDisconnected EventDeviceDisconnected 
		{
			get
			{
				return eventDeviceDisconnected; 
			}
			set
			{
				eventDeviceDisconnected = value; 
			}
		}
		
		#endregion
		#region eventDelBinMsgError
		public delegate void DelBinMsgError(int NbError);

		public DelBinMsgError EventDelBinMsgError
		{
			get
			{
				return eventDelBinMsgError; 
			}
			set
			{
				eventDelBinMsgError = value; 
			}
		}
		#endregion
		public EDeviceMode DeviceMode
		{
			get
			{
				return eDeviceMode;
			}
			set
			{
				eDeviceMode = value;
			}
		}
		public TSession GetObjSession
		{
			get
			{
				return objSession;
			}
		}
		/// <summary>
		/// Snapshots the device into objDeviceSer, which is serialized, unlike most fields here;
		/// call it before serializing the device.
		/// </summary>
		public void saveDataToBeSerialized()                                                                                                                                
		{
			objDeviceSer = new TDeviceSer(this);
		}
		
		/// <summary>
		/// Restores form layouts after deserialization. It uses formDebugMonitor, which is
		/// NonSerialized and is created by initializeAfterDeserialize, so that method must run
		/// first.
		/// </summary>
		public void onAfterDeserialize(FormSessionSetup formSessionSetupIn)
		{
			if((this.portDebug != null) && (this.objDeviceSer.formDebugMonitorLayout != null))
			{
				formDebugMonitor.MdiParent = formSessionSetupIn.MdiParent;
				formDebugMonitor.Deserialize(objDeviceSer.formDebugMonitorLayout);
			}
			
			if((this.portCtrl != null) && (this.objDeviceSer.formMonitoringNMEASer != null))
			{
				formMonitoringNMEA = new FormMonitoringNMEA(DeviceName);
				formMonitoringNMEA.MdiParent = formSessionSetupIn.MdiParent;
				formMonitoringNMEA.Deserialize(objDeviceSer.formMonitoringNMEASer);
			}
			
			ConnectedCtrl=false;
		}
		
		/// <summary>
		/// Rebuilds everything marked NonSerialized after deserialization: log view, recorders,
		/// no-op delegates, locks, log lists, the decoder chain for the saved mode, database,
		/// supervisor and forms.
		/// </summary>
		public void initializeAfterDeserialize(FormLogView formLogViewIn, TSession objSessionIn)
		{
			objLogView = new TLogView();
			objLogView.setFormLogView(formLogViewIn);
			
			objRecorderNmea = new TRecorder(formLogViewIn);
			objRecorderDebug = new TRecorder(formLogViewIn);
			
			eventStartRecorderNmea = new DelStartRecorderEventHandler((byte[] param0, int param1) => { return true; });
			eventStartRecorderDebug = new DelStartRecorderEventHandler((byte[] param0, int param1) => { return true; });
			eventRefreshGuiSession = new DelRefreshGuiSession(() => { return; });
			eventDeviceDisconnected = new DeviceDisconnected(() => { return; });
			eventRefreshDB = new DelRefreshDBEventHandler((String param0, String param1, List<string> param2, FormBinaryDecoding.EAckNack param3) => { return; });
			_NewDebugEvent = new NewDebugEvent((String param0) => { return; });
			
			lockStartRecNmea = new Object();
			lockStartRecDebug = new Object();
			objSession = objSessionIn;
			
			ErrorInMountingDevice = EnumMountStatus.E_NO_ERROR;
			
			lstFileLogNmea = new List<FileStream>();
			lstFileLogDebug = new List<FileStream>();
			lstFileLogFix = new List<FileStream>();
			lockLstFileLogNmea = new Object();
			lockLstFileLogDebug = new Object();
			lockLstFileLogFix = new Object();
			
			if(DeviceMode == EDeviceMode.E_DEVICE_MODE_BINARY)
			{
				String pathToBINPayload = SelectSTBINPayload();
				
				//Set payload
				objDecodePayloadBin = new TDecodePayload();
				objDecodePayloadBin.setDecodeEvent(this);
                
				if(objDecodePayloadBin.setPathConfigXmlFile(pathToBINPayload))
				{
					objDecodeBinary = new THandlerBinary();
					objDecodeBinary.setHandlerRcvData(this);
					objDynBinFilter = new Filter(DeviceName);
					formBinaryMonitor = new FormBinaryMonitor(this);
				}
				else
				{
                    ErrorInMountingDevice = EnumMountStatus.E_ERROR;
					showDialogWarningLoadConfigFile(pathToBINPayload);
				}
				
				objDecodeNmea = null;
				objNMEAConfig = null;
			}
			else // Text Mode
			{
				objNMEAConfig = new NMEASettings(this);
                // Unlike the constructors, the NMEA decoder and proxy are created even when the
                // settings fail; only the mount status records the error.
                if (!objNMEAConfig.NMEASettingsStatus)
                {
                    ErrorInMountingDevice = EnumMountStatus.E_ERROR;
                }
				objDecodeNmea = new TDecodeNmea(formLogViewIn,objSessionIn);
				objDecodeNmea.Device = this;
				objDecodeBinary = null;
				objDecodePayloadBin = null;
				objDynBinFilter = null;
				formBinaryMonitor = null;
		        this.NmeaProxy = new DataProxy<TMessage>("TDevice._nmeaProxy");
				objDecodeNmea.EventRefreshNmeaDataBase += this.NmeaProxy.NewDataHandler;
			}
			
			this.formDebugMonitor = new FormDebugMonitor(DeviceName);
            objDBBinary = new TDataBaseBinary(this);
		    formDBViewer = new FormDBViewer(this, objDBBinary);
			objDBSupervisor = new TDataSupervisor(this);
			formDataDocking = new FormDataDock(DeviceName);
			objDBSupervisor.RegisterDataBase(objDBBinary);
			objDBSupervisor._RcvSWVersionMsg += new TDataSupervisor.RcvSWVersionMsg(ReceiveSoftwareVersionInfo);
			
			this.DebugProxy = new DataProxy<string>("TDevice._debugProxy");
			_NewDebugEvent += this.DebugProxy.NewDataHandler;
		}
		#endregion
		
		/// <summary>
		/// Sends one command on the control port. "RTSON" and "RTSOFF" switch the RTS line; any
		/// other command is sent only when the port is open, as a text line in text mode or when it
		/// starts with "$", else as a binary frame. When the port is null or closed, nothing is
		/// sent and the result stays true. Any exception returns false.
		/// </summary>
		public bool SendPortCtrl(string Command)
		{
			bool r=true;
			try
			{
				// RTS is switched even when the port is closed; a null port throws here and the
				// method returns false.
				if(Command.CompareTo("RTSON")==0)
				{
					SerialPortNmea.RtsEnable=true;
				}
				else if(Command.CompareTo("RTSOFF")==0)
				{
					SerialPortNmea.RtsEnable=false;
				}
				else if(SerialPortNmea != null && SerialPortNmea.IsOpen)
				{
				   //Send command with Destination in the case Multiple F/W (UM7/UM8)
				   if(this.DeviceMode == EDeviceMode.E_DEVICE_MODE_TEXT || Command.StartsWith("$"))
					{
						// Variables in the command are replaced before sending; "\r\n" is appended
						// and WriteLine then adds the port's NewLine string.
						AppSettings.VarCol.ReplaceVariable(ref Command);
						SendNMEAPortCtrl(Command + "\r\n");
					}
					else
					{
						r=SendBinaryPortCtrl(Command);
					}
					// A 20 ms pause follows each sent command, so consecutive commands from
					// CtrlSendFile or a test plan are spaced out.
					System.Threading.Thread.Sleep(20);
				}
			}
			catch (Exception)
			{
				return false;
			}

			return r;
		}
		
		/// <summary>
		/// Writes the text line and traces it under the device name.
		/// </summary>
		private void SendNMEAPortCtrl(String Command)
		{	
			SerialPortNmea.WriteLine(Command);

            AppSettings.Trace(AppEnv.AppModule.GPS_DATA,DeviceName,Command);
		}
		
		/// <summary>
		/// Parses "NAME,p1,p2,…": the first token names an input command from the payload XML and
		/// the rest are its parameters by position. The parameters are encoded, framed and written
		/// as raw bytes. Any step that fails, or any exception, returns false.
		/// </summary>
		private Boolean SendBinaryPortCtrl(string Command)
		{
			try
			{
			string[] ParsedCommand = Command.Split(',');
            DecodePayloadBinary.TPayloadXmlStruct currentCommand = null;

            // The name may also be written as "0x" followed by class and message hex; see
            // GetBinaryCommandStruct.
            currentCommand = GetInputBinaryCommandStruct(ParsedCommand[0]);

				if (currentCommand != null)
				{
					//Parameters are idx based
					List<String> lstPayloadParameters = new List<string>((IEnumerable<String>)ParsedCommand);
					// Dropping the command name leaves the parameters at indexes 0, 1, … as
					// encodePayload expects.
					lstPayloadParameters.RemoveAt(0);
			
					byte[] vecPayloadBin ;
					if (ObjDecodePayloadBin.encodePayload(currentCommand.ClassId, currentCommand.MsgId, lstPayloadParameters, out vecPayloadBin))
					{
						byte[] vecCommandToSend;
						if (buildCommandBinaryToSend(currentCommand.ClassId, currentCommand.MsgId, vecPayloadBin, out vecCommandToSend))
						{
							SerialPortNmea.Write(vecCommandToSend, 0, vecCommandToSend.Length);
						}
						else
						{
							return false;
						}
					}
					else
					{
						return false;
					}
				}
				else
				{
					return false;
				}
			}
            catch (Exception ex)
            {
                AppSettings.News(AppEnv.AppModule.GPS_DATA, "SendBinaryPortCtrl " +ex.ToString());
                return false;
            }

            return true;
		}
		
		/// <summary>
		/// Builds a frame: two 0xAA sync bytes, class id, message id, two length bytes, the payload
		/// and a two-byte checksum over everything before it. Class and message ids are hex text,
		/// so "1F" becomes 0x1F; text that is not hex throws and the method returns false.
		/// </summary>
		public Boolean buildCommandBinaryToSend(string strClassId, string strMsgId, byte[] vecPayloadEncoded, out byte[] vecCommandToSend)
		{
			ushort nSizePayload = (ushort)vecPayloadEncoded.Length;
			
			
			vecCommandToSend = null;
			byte[] vecChecksum = null;
			
			byte[] VecToCalculateChecksum;
			bool bRetVal = false;
			
			try
			{
				if(nSizePayload > 0)
				{
					// 6 header bytes + payload + 2 checksum bytes.
					vecCommandToSend = new byte[6 + nSizePayload + 2];
					
					vecCommandToSend[0] = 0xAA;
					vecCommandToSend[1] = 0xAA;
					vecCommandToSend[2] = Convert.ToByte(strClassId, 16);
					vecCommandToSend[3] = Convert.ToByte(strMsgId, 16);
					// Only the low 10 bits of the length are carried, with the top three bits of
					// byte 5 set: for 300 bytes (0x12C), byte 4 is 0x2C and byte 5 is 0x01 | 0xE0
					// = 0xE1.
					vecCommandToSend[4] = Convert.ToByte(nSizePayload & 0x00ff);
					vecCommandToSend[5] = Convert.ToByte((nSizePayload & 0x0300) >> 8);
					vecCommandToSend[5] = (byte) (vecCommandToSend[5] | 0xE0);
					
					for (int i = 0; i < vecPayloadEncoded.Length; i++ )
					{
						vecCommandToSend[i + 6] = vecPayloadEncoded[i];
					}
					
					// The checksum covers sync bytes, header and payload, and is placed right
					// after the payload.
					VecToCalculateChecksum = new byte[6 + vecPayloadEncoded.Length];
					
					Array.Copy(vecCommandToSend, VecToCalculateChecksum, VecToCalculateChecksum.Length);
					if(calculateChecksumCommand(VecToCalculateChecksum, out vecChecksum))
					{
						vecChecksum.CopyTo(vecCommandToSend, (6 + vecPayloadEncoded.Length));
						bRetVal = true;
					}
				}
				else
				{
					// With an empty payload the frame is 8 bytes, and byte 5 holds only 0xE0.
					// Class "01" and message "02" give AA AA 01 02 00 E0 37 38.
					vecCommandToSend = new byte[8];

					vecCommandToSend[0] = 0xAA;
					vecCommandToSend[1] = 0xAA;
					vecCommandToSend[2] = Convert.ToByte(strClassId, 16);
					vecCommandToSend[3] = Convert.ToByte(strMsgId, 16);
					vecCommandToSend[4] = Convert.ToByte(nSizePayload & 0x00ff);
					vecCommandToSend[5] = Convert.ToByte(nSizePayload & 0x0300);
					vecCommandToSend[5] = (byte) (vecCommandToSend[5] | 0xE0);
					
					VecToCalculateChecksum = new byte[6 + vecPayloadEncoded.Length];

					Array.Copy(vecCommandToSend, VecToCalculateChecksum, VecToCalculateChecksum.Length);

					if(calculateChecksumCommand(VecToCalculateChecksum, out vecChecksum))
					{
						vecChecksum.CopyTo(vecCommandToSend, (6 + vecPayloadEncoded.Length));
						bRetVal = true;
					}					
				}
			}
			catch (Exception ex)
			{
                AppSettings.Trace(AppEnv.AppModule.GPS_DATA, DeviceName, "buildCommandBinaryToSend :"+ex.ToString());
                bRetVal = false;
			}
			
			return bRetVal;
		}
		
		
		//Check sum sur le flux in - flux out
		private Boolean calculateChecksumCommand(Byte[] vecToCalculateChecksum, out byte[] vecChecksum)
		{
			bool bRetVal = true;

            int i;
			// Two running byte sums that wrap at 256: the first adds each byte, the second adds
			// the first after each step.
			byte[] vecChecksumTemp = new Byte[2];
			vecChecksum = vecChecksumTemp;
			
			try
			{
				// Trace for AA AA 01 02 00 E0: the sums go (AA,AA), (54,FE), (55,53), (57,AA),
				// (57,01), (37,38), giving checksum 37 38.
				for(i = 0; i < vecToCalculateChecksum.Length; i++)
				{
					vecChecksum[0] +=  vecToCalculateChecksum[i];
					vecChecksum[1] += vecChecksum[0];
				}
			}
			catch (Exception ex)
			{
                AppSettings.Trace(AppEnv.AppModule.GPS_DATA, DeviceName, "calculateChecksumCommand :" + ex.ToString());
                bRetVal = false;
			}
			
			return bRetVal;
		}
		
		public TPayloadXmlStruct GetInputBinaryCommandStruct(string Name)
		{
			return GetBinaryCommandStruct(Name, true);
		}
		public TPayloadXmlStruct GetOutputBinaryCommandStruct(string Name)
		{
			return GetBinaryCommandStruct(Name, false);
		}
		/// <summary>
		/// Looks up a command in the payload XML's input or output list, either by "0xCCMM" hex ids
		/// or by exact command name; if several match, the last one in the list is returned.
		/// Returns null when nothing matches or when the lookup throws.
		/// </summary>
		public TPayloadXmlStruct GetBinaryCommandStruct(string Name, bool Input)
		{
			try
			{
				List<TPayloadXmlStruct> lstPayloadXmlStructSelectBin = new List<TPayloadXmlStruct>();
				TPayloadXmlStruct objCommandOut = null;
				
				if(Input) ObjDecodePayloadBin.getLstPayloadStructInXmlInput(ref lstPayloadXmlStructSelectBin);
				else ObjDecodePayloadBin.getLstPayloadStructInXmlOutput(ref lstPayloadXmlStructSelectBin);			
				
				// "0x0102" matches ClassId "01" and MsgId "02"; the text must equal the stored
				// ids, and a name shorter than six characters makes Substring throw, which returns
				// null.
				if(Name.Trim().StartsWith("0x"))
				{
					foreach (TPayloadXmlStruct currentCommand in lstPayloadXmlStructSelectBin)
					{
						if(Name.Trim().Substring(2,2).CompareTo(currentCommand.ClassId)==0)
						{
							if(Name.Trim().Substring(4,2).CompareTo(currentCommand.MsgId)==0)
							{
								objCommandOut = currentCommand;
							}
						}
					}
				}
				else
				{
					// Names are compared after trimming the input only.
					foreach (TPayloadXmlStruct currentCommand in lstPayloadXmlStructSelectBin)
					{
						if(currentCommand.NameCommand.CompareTo(Name.Trim())==0)
						{
							objCommandOut = currentCommand;
						}
					}
				}
				
				return objCommandOut;
			}
			catch (Exception ex)
			{
                AppSettings.Trace(AppEnv.AppModule.GPS_DATA, DeviceName, "GetBinaryCommandStruct :" + ex.ToString());
				return null; 
			}
		}
		#region Log
		/// <summary>
		/// Writes a chunk to every registered NMEA log stream under the list lock. If a write
		/// throws, that stream is closed and removed, and the streams after it miss this chunk.
		/// removeFileLogNmea takes the same lock again, which works because C# locks are re-entrant
		/// on one thread.
		/// </summary>
		private void writeLogFileNmeaTest(Byte[] arrayToWriteIn, Int32 nBytesToWriteIn)
		{
			Int32 i = 0;
			String strMessageLog;
			
			lock(lockLstFileLogNmea)
			{
				try
				{
					for(i=0;i<lstFileLogNmea.Count;i++)
					{
						if(lstFileLogNmea[i]!=null)
						{
							lstFileLogNmea[i].Write(arrayToWriteIn, 0 , nBytesToWriteIn);
						}
					}
				}
				catch(Exception ex)
				{
					strMessageLog = String.Format(DataArray.vecData[(int)DataArray.EnumMessage.E_ERROR_WRITE_FILE], lstFileLogNmea[i].Name, ex.Message);
					objLogView.logMessage(strMessageLog, FormLogView.ELogLevel.ERROR);
					if(lstFileLogNmea[i]!=null)
					{
						lstFileLogNmea[i].Close();
						removeFileLogNmea(lstFileLogNmea[i]);
					}
				}
			}//endOfLock
		}
	/// <summary>
	/// Appends one ASCII line (the text plus Environment.NewLine) to each fix log stream; the
	/// stream that throws is closed and removed, as for the NMEA logs.
	/// </summary>
	public void writeLogFileFixTest(string TTFF)
	{
			Int32 i = 0;
			String strMessageLog;
			byte[] TTFFBuffer;
			if(this.lstFileLogFix == null) return;
			lock(lockLstFileLogFix)
			{
				try
				{
					for(i=0;i<lstFileLogFix.Count;i++)
					{
						if(lstFileLogFix[i]!=null)
						{
							TTFFBuffer =Encoding.ASCII.GetBytes(TTFF+Environment.NewLine);
							lstFileLogFix[i].Write(TTFFBuffer, 0 ,TTFFBuffer.Length);
						}
					}
				}
				catch(Exception ex)
				{
					strMessageLog = String.Format(DataArray.vecData[(int)DataArray.EnumMessage.E_ERROR_WRITE_FILE], lstFileLogFix[i].Name, ex.Message);
					objLogView.logMessage(strMessageLog, FormLogView.ELogLevel.ERROR);
					if(lstFileLogFix[i]!=null)
					{
						lstFileLogFix[i].Close();
						removeFileLogFix(lstFileLogFix[i]);
					}
				}
			}//endOfLock
		
		}
		/// <summary>
		/// Debug-port twin of writeLogFileNmeaTest, with the same close-and-remove handling of a
		/// failing stream.
		/// </summary>
		private void writeLogFileDebugTest(Byte[] arrayToWriteIn, Int32 nBytesToWriteIn)
		{
			Int32 i = 0;
			String strMessageLog;
			
			lock(lockLstFileLogDebug)
			{
				try
				{
					for(i=0;i<lstFileLogDebug.Count;i++)
					{
						if(lstFileLogDebug[i]!=null)
						{
							lstFileLogDebug[i].Write(arrayToWriteIn, 0 , nBytesToWriteIn);
						}
					}
					
				}
				catch(Exception ex)
				{
					strMessageLog = String.Format(DataArray.vecData[(int)DataArray.EnumMessage.E_ERROR_WRITE_FILE], lstFileLogDebug[i].Name, ex.Message);
					objLogView.logMessage(strMessageLog, FormLogView.ELogLevel.ERROR);
					if(lstFileLogDebug[i]!=null)
					{
						lstFileLogDebug[i].Close();
						removeFileLogDebug(lstFileLogDebug[i]);
					}
				}
			}//endOfLock
		}

        /// <summary>
        /// Set by failed waits, failed pre-commands and unknown commands; cleared only by
        /// stopAndSignalTimerWaiRTC and by the almanac flush results.
        /// </summary>
        public bool TestPlanFailure
        { get; set; }
		#endregion
		
		/// <summary>
		/// Starts a fix measurement by stamping the start time and clearing earlier results;
		/// returns false, keeping the first start time, if a measurement is already running.
		/// </summary>
		public bool StartTTFF()
		{
            if (!TTFF_Started)
            {

                this.TTFF_StartTime = System.DateTime.Now;
                this.TTFF_Started = true;
                TTFF_StopPending = false;
                TTFF_Available = false;
                TTFF_Command = "";
                AppSettings.Trace(AppEnv.AppModule.GPS_DATA, DeviceName, "Teseo-Suite: StartTTFF");

            }
            else
                return false;

			return true; 
		}
		
		/// <summary>
		/// Called for each fix report while a measurement runs. Without a PSTMTTFF value, the first
		/// report stores the elapsed time and marks a stop pending, and the next report completes
		/// it, so a fix must be seen twice in a row. Once StopTTFF(double) has stored a value, the
		/// first report completes at once. Completion signals waitFixDevice through
		/// stopAndSignalTimerWaitFixDevice.
		/// </summary>
		public bool StopTTFF(ulong SequenceIndex, ushort CompoundID)
		{
            if (TTFF_Started)
            {
				if((!TTFF_StopPending) && (this.TTFF_PSTM==0))//Attente de la deuxieme GGA
				{
					AppSettings.Trace(AppEnv.AppModule.GPS_DATA, DeviceName, "Fix available ");
					this.TTFF_StopTime = System.DateTime.Now;
					TTFF_Value = this.TTFF_StopTime-this.TTFF_StartTime;
					
					//under an ms 
					if(TTFF_Value.TotalMilliseconds == 0)
					{
						// An elapsed time of 0 ms is not accepted: the command is stored, false is
						// returned, and the next report measures again from the same start time.
						TTFF_Command = RebuildGGACommand(SequenceIndex, CompoundID);
						AppSettings.Trace(AppEnv.AppModule.GPS_DATA, DeviceName, "Fix measure == 0, wait for next");
						return false;	
					}
					
					// The pending flag sends the next report to the completion branch;
					// TTFFNoFixInfo clears it if a no-fix report comes in between.
					TTFF_StopPending = true;
					this.TTFF_StopTime = System.DateTime.Now;
					TTFF_Value = this.TTFF_StopTime-this.TTFF_StartTime;
					TTFF_Available = true;
					TTFF_Command = RebuildGGACommand(SequenceIndex, CompoundID);
				}
				else
				{
					// The command text is rebuilt only when no stop was pending, that is, when a
					// PSTMTTFF value completes on the first report.
					AppSettings.Trace(AppEnv.AppModule.GPS_DATA, DeviceName, "FIX validated");
					if(!TTFF_StopPending) TTFF_Command = RebuildGGACommand(SequenceIndex, CompoundID);
					this.TTFF_Started = false;
					TTFF_StopPending = false;
					stopAndSignalTimerWaitFixDevice(TTFF_Command);
				}
        	}
            else
                return false;

			return true; 
		}
		
		/// <summary>
		/// Turns a stored record into command text: "0x" plus class and message ids in binary mode,
		/// or the command label in text mode, followed by ",value" for each value under
		/// AppSettings.NoKey. With ids 01 and 02 and values "a", "b" the result is "0x0102,a,b".
		/// </summary>
		public string RebuildGGACommand(ulong SequenceIndex, ushort CompoundID)
		{
			//Get the values
			string FixCommand = "";
			TDbinRecord CurrentGGARecord = objDBBinary.RecordIndex(SequenceIndex, CompoundID);
			Dictionary<String, List<String>> valueList= CurrentGGARecord.Values;
			
			if(this.DeviceMode == TDevice.EDeviceMode.E_DEVICE_MODE_BINARY)
			{
				FixCommand = "0x"+TDataBase.UnCompoundClassId(CompoundID)+TDataBase.UnCompoundMsgId(CompoundID);
			}
			else
			{
				FixCommand = this.NMEAConfiguration.GetCommandLabel(CompoundID);
			}
			
			foreach(string value in valueList[AppSettings.NoKey])
			{
				FixCommand = FixCommand+","+value;
			}
			
			return FixCommand;
		}
		/// <summary>
		/// Stores the device-reported fix time while a measurement runs, so the next fix report
		/// completes at once and this value, not the measured one, is logged; returns false and
		/// ignores it when no measurement runs.
		/// </summary>
		public bool StopTTFF(double ttff_ms)
		{
			if(this.TTFF_Started)
			{
				this.TTFF_PSTM = ttff_ms;
				AppSettings.Trace(AppEnv.AppModule.GPS_DATA, DeviceName,"PSTMTTFF received : "+ttff_ms.ToString());
				
			}
			else
			{
				AppSettings.Trace(AppEnv.AppModule.GPS_DATA, DeviceName, "PSTMTTFF received but ignored");
				return false;
			}
			return true;
		}
		/// <summary>
		/// Records a no-fix report as text in the same format as RebuildGGACommand, for the timeout
		/// log line, and cancels a pending stop, so the next fix report starts the two-step check
		/// again.
		/// </summary>
		public void TTFFNoFixInfo(ulong SequenceIndex, ushort CompoundID)
		{
			TDbinRecord CurrentGGARecord = objDBBinary.RecordIndex(SequenceIndex, CompoundID);
			Dictionary<String, List<String>> valueList= CurrentGGARecord.Values;
			if(TTFF_StopPending) 
			{
				TTFF_StopPending = false;
				TTFF_Available = false;
			}
			
			if(this.DeviceMode == TDevice.EDeviceMode.E_DEVICE_MODE_BINARY)
			{
				TTFF_LastNoFix = "0x"+TDataBase.UnCompoundClassId(CompoundID)+TDataBase.UnCompoundMsgId(CompoundID);
			}
			else
			{
				TTFF_LastNoFix = this.NMEAConfiguration.GetCommandLabel(CompoundID);
			}
			
			foreach(string value in valueList[AppSettings.NoKey])
			{
				TTFF_LastNoFix = TTFF_LastNoFix+","+value;
			}

		}
		public void TTFFNoFixInfo()
		{
			
		}
		/// <summary>
		/// Copies the measured time and fix command only when a measurement has stored them; the
		/// return value says whether it did.
		/// </summary>
		public bool GetTTFF(ref TimeSpan TTFF, ref string FixCommand)
		{
			if(TTFF_Available)
			{
				TTFF = this.TTFF_Value;
				FixCommand = this.TTFF_Command;
			}
			return TTFF_Available;
		}
		
		/// <summary>
		/// Blocks the calling thread until either stopAndSignalTimerWaitFixDevice or the timeout
		/// handler sets the event. The stored PSTMTTFF value and the last no-fix text are cleared
		/// first, so values from an earlier wait are not reused.
		/// </summary>
		public TWaitFixRet waitFixDevice()
		{
			AppSettings.Trace(AppEnv.AppModule.GPS_DATA, DeviceName, "Teseo-Suite: waitFixDevice");
			objEventFixDevice = new ManualResetEventSlim(false);
			objRet = new TWaitFixRet();
			this.TTFF_PSTM = 0;
			TTFF_LastNoFix = "";
			
			// The timer fires elapsedTimerWaitFix after nMsWaitFix ms; the event has no timeout of
			// its own, so the timer is what ends a wait with no fix.
			objTimerWaitFix = new TimerCancelator();
			objTimerWaitFix.PlugAndPlayWait(nMsWaitFix, new System.Timers.ElapsedEventHandler(elapsedTimerWaitFix));
			objEventFixDevice.Wait();
			return objRet;
		}
		/// <summary>
		/// Completes a fix wait only while its timer is set, so a late call after a timeout, or a
		/// second call, does nothing. The fix time comes from PSTMTTFF when one was stored, else
		/// from the measured TTFF. One line is logged and the failure counter is reset.
		/// </summary>
		public void stopAndSignalTimerWaitFixDevice(string TriggerCommand)
		{
			if( objTimerWaitFix!=null)
			{
				objTimerWaitFix.Cancel();
				objTimerWaitFix = null;
				
				objRet.strDeviceName = DeviceName;
				objRet.strGPGGASentence = TriggerCommand;
				InstanceTTFF ++;
				int fixSec;
				int fixMs;
				if(this.TTFF_PSTM == 0)
				{
					objRet.nMsWaitFix = (int)TTFF_Value.TotalMilliseconds;
					// 12345 ms gives fixSec 12 and fixMs 345, logged as "12.345"; D3 pads 5 ms to
					// "005".
					fixSec = (int)(objRet.nMsWaitFix / 1000);
					fixMs = objRet.nMsWaitFix - (fixSec * 1000);
					AppSettings.Trace(AppEnv.AppModule.GPS_DATA, DeviceName, "Teseo-Suite: GGA use to compute fix");
				}
				else 
				{
					// The cast happens before the division: 8007.6 becomes 8007, so fixSec is 8
					// and fixMs is 7, logged as "8.007".
					fixSec = (int)TTFF_PSTM / 1000;
					fixMs = (int)TTFF_PSTM - (fixSec * 1000);
					objRet.nMsWaitFix = (int)(TTFF_PSTM);
					AppSettings.Trace(AppEnv.AppModule.GPS_DATA, DeviceName, "Teseo-Suite: PSTMTTFF use to compute fix");
				}
				
				// InstanceTTFF numbers the entries in the fix log; adding or removing a fix log
				// file resets it to 0.
				writeLogFileFixTest(fixSec +"."+ fixMs.ToString("D3") +"   % "+InstanceTTFF+"  "+TriggerCommand);
				if(this.FixFailureNumber != 0)
				{
					AppSettings.Trace(AppEnv.AppModule.GPS_DATA, DeviceName, "Teseo-Suite: Max failure number has been reseted");
					FixFailureNumber = 0;
				}
				objEventFixDevice.Set();
			}
		}
	
		/// <summary>
		/// Timeout path of waitFixDevice: ends the measurement, reports the full wait time with an
		/// empty fix sentence, counts a failure and marks the plan failed once the count exceeds
		/// FixFailureMargin. With a margin of 2, the third timeout in a row fails.
		/// </summary>
		private void elapsedTimerWaitFix(object sender, System.Timers.ElapsedEventArgs e)
		{
			TTFF_Started = false;
			this.TTFF_PSTM = 0;
			TTFF_StopPending = false;
			objRet.nMsWaitFix = this.nMsWaitFix;
			objRet.strDeviceName = this.DeviceName;
			objRet.strGPGGASentence = "";
			FixFailureNumber++;
			AppSettings.Trace(AppEnv.AppModule.GPS_DATA, DeviceName, "TTFF Time out, failure n° "+FixFailureNumber+" Max allowed : "+FixFailureMargin);
			objRet.TimeOutNumber = FixFailureNumber;
			if(FixFailureNumber > FixFailureMargin ) 
			{
				AppSettings.Trace(AppEnv.AppModule.GPS_DATA, DeviceName, "TTFF Time out exit");
				objRet.Failure = true ; 
				this.TestPlanFailure = true;
			}

			InstanceTTFF ++ ;
			// The logged time is the whole wait: 60000 ms is written as "60.000", followed by the
			// last no-fix text.
			int fixSec = (int)(objRet.nMsWaitFix/1000);
			int fixMs = (int)(objRet.nMsWaitFix)-(fixSec*1000);
			AppSettings.Trace(AppEnv.AppModule.GPS_DATA, DeviceName, "elapsedTimerWaitFix -> "+ this.TTFF_LastNoFix );
			writeLogFileFixTest(fixSec +"."+ fixMs.ToString("D3") +"   % "+InstanceTTFF+" "+TTFF_LastNoFix);
			((System.Timers.Timer)sender).Stop();
			((System.Timers.Timer)sender).Enabled = false;
			objEventFixDevice.Set();
		}
		
		/// <summary>
		/// Sets how many fix timeouts in a row are tolerated and restarts the count;
		/// stopAndSignalTimerWaitFixDevice also resets the count on each fix.
		/// </summary>
		public void SetTTFFMargin(int counter)
		{
			AppSettings.Trace(AppEnv.AppModule.GPS_DATA, DeviceName, "TTFF Margin setup at" +counter);
			FixFailureMargin = counter;
			FixFailureNumber = 0;
		}
		
		public void ResetTTFFErrorCounter()
		{
			FixFailureNumber = 0;
		}
		
		public void SetAckErrorReportOption(bool option)
		{
			GenerateNACKReport = option;
		}

		/// <summary>
		/// Prepares an almanac wait. The stored almanac for the constellation is loaded from
		/// FlushDBFile, or the cache is cleared if loading fails, then the device is asked to dump
		/// its almanac. waitForAlmanac must follow.
		/// </summary>
		public void SetupWaitForAlmanach(int Timeout, TDataSupervisor.SatType Constellation, string FlushDBFile)
		{
			AppSettings.News(AppEnv.AppModule.ALMANACH, "SetupWaitForAlmanach");
			this.MsWaitAlmanac = Timeout;
			this.Constellation = Constellation;
			this.FlushDBFile = FlushDBFile;
			
			if(!AlmanachOnLive.LoadAlmanacDB(Constellation, FlushDBFile))
				AlmanachOnLive.ClearAlmanacCache(Constellation);
				
			SendPortCtrl("$PSTMDUMPALMANAC");
		}
		
		/// <summary>
		/// Blocks until stopAndSignalTimerWaitAlmanac or the timeout sets the event; the timer
		/// fires once because AutoReset is false.
		/// </summary>
		public TWaitForAlmanac waitForAlmanac()
		{
			AppSettings.Trace(AppEnv.AppModule.GPS_DATA, DeviceName, "Teseo-Suite: waitForAlmanac");
			objEventAlmanac = new ManualResetEventSlim(false);
			objTimerAlmanac = new System.Timers.Timer(MsWaitAlmanac);
			objRetWaitForAlmanac = new TWaitForAlmanac();
			objTimerAlmanac.AutoReset = false;
			objTimerAlmanac.Elapsed += new System.Timers.ElapsedEventHandler(elapsedTimerWaitForAlmanac);
			objTimerAlmanac.Start();
			objEventAlmanac.Wait();
			return objRetWaitForAlmanac;
		}
		
		/// <summary>
		/// Completes the almanac wait; the plan fails if the almanac cannot be flushed to
		/// FlushDBFile.
		/// </summary>
		public void stopAndSignalTimerWaitAlmanac()
		{
			AppSettings.News(AppEnv.AppModule.ALMANACH, "stopAndSignalTimerWaitAlmanac");
			objTimerAlmanac.Stop();
			writeLogFileFixTest("Almanac dumped");
			
			this.TestPlanFailure = !AlmanachOnLive.FlushAlmanacDB(Constellation, FlushDBFile);

			objEventAlmanac.Set();
		}
		
		/// <summary>
		/// On timeout the almanac gathered so far is flushed if any exists for the constellation;
		/// with none the plan fails.
		/// </summary>
		private void elapsedTimerWaitForAlmanac(object sender, System.Timers.ElapsedEventArgs e)
		{
			AppSettings.News(AppEnv.AppModule.ALMANACH, "elapsedTimerWaitForAlmanac");
			writeLogFileFixTest("Almanac Time out");
			if(this.AlmanachOnLive.IsConstellationAvailable(Constellation) > 0)
			{
				this.TestPlanFailure = !AlmanachOnLive.FlushAlmanacDB(Constellation, FlushDBFile);
			}
			else
			{
				this.TestPlanFailure = true;
			}
			objEventAlmanac.Set();
		}
		
		/// <summary>
		/// Stores the timeout and asks the device for its RTC time; waitForRTC must follow.
		/// </summary>
		public void SetupWaitForRTC(int Timeout)
		{
			this.MsWaitRTC = Timeout;
			SendPortCtrl("$PSTMGETRTCTIME");
		}
		
		/// <summary>
		/// Blocks until the RTC reply handler calls stopAndSignalTimerWaiRTC or the timer fires;
		/// WaitForRTCsem stays true while the wait is open.
		/// </summary>
		public TWaitForRTC waitForRTC()
		{
			AppSettings.Trace(AppEnv.AppModule.GPS_DATA, DeviceName, "Teseo-Suite: waitForRTC");
			objEventRTC = new ManualResetEventSlim(false);
			objTimerRTC = new System.Timers.Timer(MsWaitRTC);
			objRetWaitForRTC = new TWaitForRTC();
			objTimerRTC.AutoReset = false;
			objTimerRTC.Elapsed += new System.Timers.ElapsedEventHandler(this.elapsedTimerWaitForRTC);
			objTimerRTC.Enabled = true;
			objTimerRTC.Start();
			WaitForRTCsem = true;
			objEventRTC.Wait();
			return objRetWaitForRTC;
		}
		
		/// <summary>
		/// Completes the RTC wait with success and clears WaitForRTCsem.
		/// </summary>
		public void stopAndSignalTimerWaiRTC()
		{
			objTimerRTC.Stop();
			writeLogFileFixTest("RTC dumped");
			this.TestPlanFailure = false;
			this.WaitForRTCsem = false;
			objEventRTC.Set();
		}
		
        /// <summary>
        /// Timeout path of the RTC wait: marks the plan failed and releases the waiting thread.
        /// </summary>
        private void elapsedTimerWaitForRTC(object sender, System.Timers.ElapsedEventArgs e)
		{
			writeLogFileFixTest("RTC request Time out");
			this.TestPlanFailure = true;
			this.WaitForRTCsem = false;
			objEventRTC.Set();
		}
		
		/// <summary>
		/// Stores what waitForControl will watch for: a command name in text mode, or in binary
		/// mode the output command's compound class and message id. An unknown binary command
		/// stores 0xFFFF and marks the plan failed.
		/// </summary>
		public void SetupWaitForControl(string ControlID, int Timeout)
		{
			this.nMsWaitForControl = Timeout;
			if(this.DeviceMode == EDeviceMode.E_DEVICE_MODE_BINARY)
			{
				TPayloadXmlStruct ControlCommand = GetOutputBinaryCommandStruct(ControlID);
				if(ControlCommand!=null)
				{
					this.ControlIDBin = TDataBase.Compound(ControlCommand.ClassId, ControlCommand.MsgId);
				}
				else
				{
					this.ControlIDBin = 0xFFFF;
					this.TestPlanFailure = true;
					AppSettings.News(AppEnv.AppModule.GPS_DATA , "Binary command not found [+ "+ControlID+ "]");
				}
				
			}
			else
			{
				this.ControlID = ControlID;
			}
		}
		
		/// <summary>
		/// Called when the armed trigger matches: records the time since waitForControl started,
		/// cancels the timeout and sets the completion event.
		/// </summary>
		public void ConditionWaitForControlReached()
		{
			objWatchWaitForControl.Stop();
			objRetWaitForControl.nMsWaitForControl = (int)(objWatchWaitForControl.ElapsedMilliseconds);
			objRetWaitForControl.strDeviceName = DeviceName;
			objTimerWaitForControl.Cancel();
			objEventWaitForControl.Set();
		}
		
		/// <summary>
		/// Arms the trigger and starts the timeout, then returns the result object at once; the
		/// object is filled in later by ConditionWaitForControlReached or by the timeout.
		/// </summary>
		public TWaitForControl waitForControl()
		{
			objTimerWaitForControl = new TimerCancelator();
			objWatchWaitForControl = new Stopwatch();
			objEventWaitForControl = new ManualResetEventSlim(false);
			objRetWaitForControl = new TWaitForControl();
			objWatchWaitForControl.Start();
			if(DeviceMode == EDeviceMode.E_DEVICE_MODE_TEXT)
			{
				// The trigger is armed before the pre-command is sent, so a reply caused by that
				// command can already match.
				objDBBinary.TestPlanTriggerInterface.ArmTriggerCommand(ControlID);
			}
			else
			{
				objDBBinary.TestPlanTriggerInterface.ArmTriggerCommand(ControlIDBin);
			}
			
			// If the pre-command fails, no timeout is started and the plan is already marked
			// failed by PreCommandManager.
			if(!this.PreCommandManager())
			{
				return objRetWaitForControl;
			}
			
			objTimerWaitForControl.PlugAndPlayWait(nMsWaitForControl, new System.Timers.ElapsedEventHandler(elapsedTimerWaitForControl));
			
			return objRetWaitForControl;
		}
		/// <summary>
		/// Timeout path of waitForControl: stops the trigger, reports the full timeout as the wait
		/// time and marks the plan failed.
		/// </summary>
		private void elapsedTimerWaitForControl(object sender, System.Timers.ElapsedEventArgs e)
		{
			objWatchWaitForControl.Stop();
			objTimerWaitForControl.Cancel();
			objTimerWaitForControl = null;
			objDBBinary.TestPlanTriggerInterface.GiveUp();
			objRetWaitForControl.nMsWaitForControl = nMsWaitForControl;
			objRetWaitForControl.strDeviceName = DeviceName;
			this.TestPlanFailure = true;
			objEventWaitForControl.Set();
		}
		
		/// <summary>
		/// Stores the command and the parameter indexes and expected values for waitForParameter;
		/// the id is resolved as in SetupWaitForControl, with 0xFFFF and a plan failure for an
		/// unknown binary command.
		/// </summary>
		public void SetupWaitForParameter(string ControlID, List<int> ParameterIndex, List<string> ParameterValue, int Timeout)
		{
			this.nMsWaitForParameter = Timeout;
			this.ParaIndex =  ParameterIndex;
			this.ParaValue =  ParameterValue;
			if(this.DeviceMode == EDeviceMode.E_DEVICE_MODE_TEXT)
			{
				this.ParaCommandID = ControlID;
			}
			else
			{
				TPayloadXmlStruct ControlCommand = GetOutputBinaryCommandStruct(ControlID);
				if(ControlCommand!=null)
				{
					this.ParaCommandIDBin = TDataBase.Compound(ControlCommand.ClassId, ControlCommand.MsgId);
				}
				else
				{
					this.ParaCommandIDBin = 0xFFFF;
					this.TestPlanFailure = true;
					AppSettings.News(AppEnv.AppModule.GPS_DATA , "Binary command not found [+ "+ControlID+ "]");
				}
			}
		}
		
		/// <summary>
		/// Called when the parameter trigger matches: records the elapsed time, cancels the timeout
		/// and sets the completion event.
		/// </summary>
		public void ConditionWaitForParameterReached()
		{
			objWatchWaitForParameter.Stop();
			objRetWaitForParameter.nMsWaitForParameter = (int)(objWatchWaitForParameter.ElapsedMilliseconds);
			objRetWaitForParameter.strDeviceName = DeviceName;
			objTimerWaitForParameter.Cancel();
			objEventWaitForParameter.Set();
		}

		/// <summary>
		/// Sends the stored pre-command once, if PreCommand is set, and clears the stored command
		/// object. An unknown command kind counts as a failure. The flag is cleared in every case,
		/// and a failed send marks the plan failed.
		/// </summary>
		public bool PreCommandManager()
		{
			bool r=true;
			if(this.PreCommand)
			{
				switch(this.PreCommandID)
				{
					case TTest.EVecCommandTest.E_COM_SEND:
					r=SendPortCtrl(TCS.strContentSend);
					TCS=null;
					break;
					
					case TTest.EVecCommandTest.E_COM_SENDCHRS:
					r=CtrlSendCharacters(this.TCSC.strContentSend, this.TCSC.nDelayMsChrs);
					TCSC=null;
					break;
					
					case TTest.EVecCommandTest.E_COM_SEND_FILE:
					r=CtrlSendFile(this.TCSF.strContentSendFile);
					TCSF=null;
					break;
					
					default:
					r = false;
				    break;
				}
			}
			
			PreCommand = false;
			
			if(r == false)
			{
				this.TestPlanFailure = true;
			}
			
			return r;
		}
		
		/// <summary>
		/// Same order as waitForControl: arm the parameter trigger, send any pre-command, start the
		/// timeout, and return the result object before the outcome is known.
		/// </summary>
		public TWaitForParameter waitForParameter()	
		{
			objTimerWaitForParameter = new TimerCancelator();
			objWatchWaitForParameter = new Stopwatch();
			objEventWaitForParameter = new ManualResetEventSlim(false);
			objRetWaitForParameter = new TWaitForParameter();
			objWatchWaitForParameter.Start();
			if(DeviceMode == EDeviceMode.E_DEVICE_MODE_TEXT)
			{
				objDBBinary.TestPlanTriggerInterface.ArmTriggerParameter(ParaCommandID, ParaIndex, ParaValue);
			}
			else
			{
				objDBBinary.TestPlanTriggerInterface.ArmTriggerParameter(ParaCommandIDBin, ParaIndex, ParaValue);
			}
			
			if(!this.PreCommandManager())
			{
				return objRetWaitForParameter;
			}
			
			objTimerWaitForParameter.PlugAndPlayWait(nMsWaitForParameter, new System.Timers.ElapsedEventHandler(elapsedTimerWaitForParameter));
			
			return objRetWaitForParameter;
		}
		/// <summary>
		/// Timeout path of waitForParameter: stops the trigger, reports the full timeout and marks
		/// the plan failed.
		/// </summary>
		private void elapsedTimerWaitForParameter(object sender, System.Timers.ElapsedEventArgs e)
		{
			objWatchWaitForParameter.Stop();
			objTimerWaitForParameter.Cancel();
			objDBBinary.TestPlanTriggerInterface.GiveUp();
			objRetWaitForParameter.nMsWaitForParameter = nMsWaitForParameter;
			objRetWaitForParameter.strDeviceName = DeviceName;
			this.TestPlanFailure = true;
			objEventWaitForParameter.Set();
		}
		
		/// <summary>
		/// Stores the satellite count, duration, timeout and untracked flag for the
		/// tracked-satellite wait.
		/// </summary>
		public void SetupWaitForSatTracked(int SatNumber, int SatDuration, int timeout ,bool Untracked)
		{
			this.nMsWaitForSatTracked = timeout;
			this.SatTrackedNumber = SatNumber;
			this.SatTrackedDuration = SatDuration;
			this.Untracked = Untracked;
		}
		/// <summary>
		/// Called when the tracked-satellite condition holds: records the elapsed time and
		/// satellite count and stops the supervisor's check.
		/// </summary>
		public void SatTrackedConditionReached(int NumberOfSatellites)
		{
			objTimerWaitForSatTracked.Cancel();
			objWatchWaitForSatTracked.Stop();
			objRetWaitForSatTracked.nMsWaitForSatTracked = (int)(objWatchWaitForSatTracked.ElapsedMilliseconds);
			objRetWaitForSatTracked.strDeviceName = DeviceName;
			objRetWaitForSatTracked.NumberOfSatellites = NumberOfSatellites;
			this.objDBSupervisor.GiveUpSatTracked();
			objEventWaitForSatTracked.Set();
		}
		/// <summary>
		/// Enables the supervisor's tracked-satellite check and starts the timeout; returns the
		/// result object at once.
		/// </summary>
		public TWaitForSatTracked waitForSatTracked()
		{
			objTimerWaitForSatTracked = new TimerCancelator();
			objWatchWaitForSatTracked = new Stopwatch();
			objEventWaitForSatTracked = new ManualResetEventSlim(false);
			objRetWaitForSatTracked = new TWaitForSatTracked();
			this.objDBSupervisor.EnableSatTracked();
			objWatchWaitForSatTracked.Start();
			objTimerWaitForSatTracked.PlugAndPlayWait(nMsWaitForSatTracked, new System.Timers.ElapsedEventHandler(elapsedTimerWaitForSatTracked));
			return objRetWaitForSatTracked;
		}
		/// <summary>
		/// Timeout path of waitForSatTracked: reports zero satellites and the full timeout, and
		/// marks the plan failed.
		/// </summary>
		private void elapsedTimerWaitForSatTracked(object sender, System.Timers.ElapsedEventArgs e)
		{
			objWatchWaitForSatTracked.Stop();
			objTimerWaitForSatTracked.Cancel();
			objTimerWaitForSatTracked = null;
			this.objDBSupervisor.GiveUpSatTracked();
			objRetWaitForSatTracked.nMsWaitForSatTracked = nMsWaitForSatTracked;
			objRetWaitForSatTracked.strDeviceName = DeviceName;
			objRetWaitForSatTracked.NumberOfSatellites = 0;
			this.TestPlanFailure = true;
			objEventWaitForSatTracked.Set();
		}
		
		/// <summary>
		/// Sends a file line by line through SendPortCtrl, with 10 ms between lines, and stops at
		/// the first line whose send returns false. A read error returns false.
		/// </summary>
		public bool CtrlSendFile(String FilePath)
		{
			bool retState = true;
			
			try
			{
				StreamReader commandsReader = new StreamReader(FilePath);
				while(!commandsReader.EndOfStream && retState)
				{
					string commandToSend = commandsReader.ReadLine();
					retState = SendPortCtrl (commandToSend);
					System.Threading.Thread.Sleep(10);
				}
				commandsReader.Close();
			}
			catch (Exception ex)
			{
				AppSettings.News(AppEnv.AppModule.TEST_PLAN, ex.ToString());
				return false;
			}
			return retState;
		}
		
		/// <summary>
		/// Writes a string to the control port one byte at a time, with an optional delay after
		/// each byte. A "tohex" prefix sends the following hex pairs as raw bytes, and
		/// "tohexchksum" also appends two checksum bytes; plain text is sent as ASCII followed by a
		/// line end.
		/// </summary>
		public bool CtrlSendCharacters(string caracters, int delay)
		{
			// Sized from the whole input, prefix included, which leaves room for the parsed bytes
			// plus two checksum bytes.
			byte[] bytes = new byte[caracters.Length];
			int realLength = caracters.Length;
			bool binaryMode = false;
			
			try
			{
				if (caracters.StartsWith( "tohex", StringComparison.OrdinalIgnoreCase))
				{
					realLength = 0;
					binaryMode = true;
					bool addChecksum = false;
					byte shortSum = 0;
					byte longSum = 0;
					if (caracters.StartsWith( "tohexchksum", StringComparison.OrdinalIgnoreCase))
					{
						addChecksum = true;
						caracters = caracters.Remove(0, "tohexchksum".Length);
					}
					else
					{
						caracters = caracters.Remove(0, "tohex".Length);
					}
					
					caracters = caracters.Replace(" ", "");
					// Spaces are removed first, and pairs are parsed until fewer than two
					// characters remain, so a trailing single digit is ignored. A pair that is not
					// hex returns false before anything is sent.
					while (caracters.Length >= 2)
					{
						string hexstr = caracters.Substring(0, 2);
						try
						{
							byte b = byte.Parse(hexstr, System.Globalization.NumberStyles.HexNumber, CultureInfo.InvariantCulture);
							bytes[realLength] = b;
							// The sums skip the first two bytes: "tohexchksum AA AA 01 02" gives
							// sums (01,01) then (03,04), so AA AA 01 02 03 04 is sent.
							if (addChecksum && realLength >= 2)
							{
								shortSum += b;
								longSum += shortSum;
							}
						}
						catch (Exception e)
						{
							AppSettings.Trace(AppEnv.AppModule.TEST_PLAN, e.ToString());
							return false;
						}
						caracters = caracters.Remove(0, 2);
						realLength++;
					}
					
					if (addChecksum)
					{
						bytes[realLength] = shortSum;
						realLength++;
						bytes[realLength] = longSum;
						realLength++;
					}
				}
				
				// immediately convert when using ascii text
				if (binaryMode == false)
				{
					// In text mode realLength is still the input length, which equals the ASCII
					// byte count.
					bytes = Encoding.ASCII.GetBytes(caracters);
				}
				
				for (int i = 0; i < realLength; ++i)
				{
					this.SerialPortNmea.Write(bytes, i, 1);
					if (delay > 0)
					{
						System.Threading.Thread.Sleep(delay);
					}
				}
				
				if (binaryMode == false)
				{
					// Writes "\r\n", and WriteLine then adds the port's NewLine string.
					this.SerialPortNmea.WriteLine("\r\n");
				}
			}
			catch (Exception ex)
			{
				AppSettings.News(AppEnv.AppModule.TEST_PLAN, ex.ToString());
				return false;
			}
			return true;
		}
		
		#region Log

		//Methodes lock

		public void addFileLogNmea(FileStream fileLogIn)
		{
            // Registration takes the same lock as writeLogFileNmeaTest, so the list never changes
            // during a write loop.
            lock (lockLstFileLogNmea)
			{
				lstFileLogNmea.Add(fileLogIn);
			}//endOfLock
		}
		public void addFileLogDebug(FileStream fileLogIn)
		{
			lock(lockLstFileLogDebug)
			{
				lstFileLogDebug.Add(fileLogIn);
			}//endOfLock
		}
		public void addFileLogFix(FileStream fileLogIn)
		{
			lock(lockLstFileLogFix)
			{
				// A new fix log file restarts the entry numbering used by the fix log lines.
				this.InstanceTTFF = 0 ;
				lstFileLogFix.Add(fileLogIn);
			}//endOfLock
		}
		public void removeFileLogNmea(FileStream fileLogIn)
		{
			lock(lockLstFileLogNmea)
			{
				lstFileLogNmea.Remove(fileLogIn);
			}//endOfLock
		}
		public void removeFileLogDebug(FileStream fileLogIn)
		{
			lock(lockLstFileLogDebug)
			{
				lstFileLogDebug.Remove(fileLogIn);
			}//endOfLock
		}
		/// <summary>
		/// Removing a fix log also restarts the entry numbering.
		/// </summary>
		public void removeFileLogFix(FileStream fileLogIn)
		{
			lock(lockLstFileLogFix)
			{
				lstFileLogFix.Remove(fileLogIn);
				InstanceTTFF = 0 ;
			}//endOfLock
		}
		
		#endregion
		
		#region Private Members
		/// <summary>
		/// Set by the constructors and initializeAfterDeserialize, and read through
		/// GetMountingStatus.
		/// </summary>
		private EnumMountStatus ErrorInMountingDevice;
		
		public Dictionary<string, TEventScanner> DEvtScan;
		
		/// <summary>
		/// Set by closeDevice.
		/// </summary>
		public bool IsDeviceDeleted ;
		/// <summary>
		/// Set true by closePort under the port lock; the receive handlers read it to stop reading
		/// while a port is closing, and openPort clears it.
		/// </summary>
		public bool IsCtrlPortClosing;
		public bool IsDbgPortClosing;
		/// <summary>
		/// Counts checksum, decode and unhandled-message errors in onRcvData; each increment is
		/// reported through eventDelBinMsgError.
		/// </summary>
		private int NbMsgErrors;

		private String strDeviceName;
		/// <summary>
		/// Assigned outside this class; the receive handlers read through these fields, so they
		/// must point at the ports given to openPort.
		/// </summary>
		public TPort portCtrl;
		public TPort portDebug;
		
        public DeviceInfoSt DeviceInfo;
		
		/// <summary>
		/// Largest single read since the port was opened, updated by the receive handlers.
		/// </summary>
		private int MaxBytesDbgReceived;
		private int MaxBytesCtrlReceived;
		/// <summary>
		/// Created by openPort, shared by closePort and the receive handlers.
		/// </summary>
		[NonSerialized]
		private Object SerialObjCtrlLock;
		[NonSerialized]
		private Object SerialObjDbgLock;
	
		[NonSerialized]
		private DataArray.EnumViewMode eViewModeNmea;
		[NonSerialized]
		private DataArray.EnumViewMode eViewModeDebug;
		
		[NonSerialized]
		public FormMonitoringNMEA formMonitoringNMEA;
		[NonSerialized]
		public FormDebugMonitor formDebugMonitor;
		[NonSerialized]
		public FormBinaryMonitor formBinaryMonitor;
		[NonSerialized]
		public Filter objDynBinFilter;
        [NonSerialized]
        public FormDBViewer formDBViewer;

		#region ObjectsToBeSerialized
		[NonSerialized]
		private TLogView objLogView;
		/// <summary>
		/// The receive handlers invoke these recorder delegates under lockStartRecNmea and
		/// lockStartRecDebug.
		/// </summary>
		[field: NonSerialized]
		private event DelStartRecorderEventHandler eventStartRecorderNmea;
		[field: NonSerialized]
		private event DelStartRecorderEventHandler eventStartRecorderDebug;
		[field: NonSerialized]
		private event DebugDataEventHandler eventDebugData;
		[field: NonSerialized]
		public event DelRefreshGuiSession eventRefreshGuiSession;
		[field: NonSerialized]
		private event DeviceDisconnected eventDeviceDisconnected;
		[field: NonSerialized]
		public event DelBinMsgError eventDelBinMsgError;
        [field: NonSerialized]
        private event DelRefreshDBEventHandler eventRefreshDB;
		//information pipe between lowdata layer and the db segment
        [field: NonSerialized]
        private event TMessageBinEventHandler eventRefreshBinViewMonitor;
      
		#endregion
		
		[NonSerialized]
		public object lockStartRecNmea;
		[NonSerialized]
		public object lockStartRecDebug;
		
		[NonSerialized]
		private TRecorder objRecorderNmea;
		[NonSerialized]
		private TRecorder objRecorderDebug;

		[NonSerialized]
		private TDecodeNmea objDecodeNmea;

		[NonSerialized]
		private TSession objSession;
		
		[NonSerialized]
		private TDecodePayload objDecodePayloadBin=null;

        [NonSerialized]
        public THandlerBinary objDecodeBinary = null;
		[NonSerialized]
        public TDataBaseBinary objDBBinary = null;
		[NonSerialized]
		public TDataSupervisor objDBSupervisor = null;
		
		[NonSerialized]
		public FormDataDock formDataDocking=null;
		/// <summary>
		/// Not marked NonSerialized, so this snapshot from saveDataToBeSerialized travels with the
		/// device and onAfterDeserialize reads the form layouts from it.
		/// </summary>
		public TDeviceSer objDeviceSer;
		
		
	    [NonSerialized]
        public AlmanachMng AlmanachOnLive;
        [NonSerialized]
        public DateTime RTCTime;
		
		    
	    [NonSerialized]
        public DataProxy<TMessage> NmeaProxy;
        
        [NonSerialized]
        public DataProxy<string> DebugProxy;
		
		#endregion
		#region RelatedToTestPlan

        [NonSerialized]
		private int MsWaitAlmanac = 0;
		[NonSerialized]
        private System.Timers.Timer objTimerAlmanac;
		[NonSerialized]
        private ManualResetEventSlim objEventAlmanac;
		[NonSerialized]
        private TWaitForAlmanac objRetWaitForAlmanac;
		[NonSerialized]
        private TDataSupervisor.SatType Constellation;
		[NonSerialized]
        private string FlushDBFile;
		
		[NonSerialized]
        private int MsWaitRTC = 0;
		[NonSerialized]
        public System.Timers.Timer objTimerRTC;
		[NonSerialized]
        private ManualResetEventSlim objEventRTC;
		[NonSerialized]
        private TWaitForRTC objRetWaitForRTC;
		[NonSerialized]
        public bool WaitForRTCsem;
		
		
		/// <summary>
		/// When set, the next waitForControl or waitForParameter sends the command held in TCS,
		/// TCSC or TCSF, chosen by PreCommandID, after arming its trigger.
		/// </summary>
		[NonSerialized]
        public bool PreCommand = false;
		[NonSerialized]
        public DataTestPlan.TTest.EVecCommandTest PreCommandID;
		[NonSerialized]
        public DataTestPlan.TComSend TCS = null;
		[NonSerialized]
        public DataTestPlan.TComSendFile TCSF = null;
		[NonSerialized]
        public DataTestPlan.TComSendChrs TCSC = null;
		
		/// <summary>
		/// Entry number written in each fix log line, reset when fix log files are added or
		/// removed.
		/// </summary>
		[NonSerialized]
        private int InstanceTTFF = 0 ; //instance index of the TTFF file
		/// <summary>
		/// Set by StartTTFF and cleared when a fix completes or the fix wait times out.
		/// </summary>
		[NonSerialized]
        public bool TTFF_Started = false;//flag used by DBSupervisor to monitor Fix on GGA binary or PSTMTTFF
        [NonSerialized]
        private bool TTFF_StopPending = false;
        [NonSerialized]
        private bool TTFF_Available = false;
        [NonSerialized]
        private DateTime TTFF_StartTime;
        [NonSerialized]
        private DateTime TTFF_StopTime;
        /// <summary>
        /// Zero means no device-reported fix time; any other value makes StopTTFF complete on the
        /// first fix report.
        /// </summary>
        [NonSerialized]
        private double TTFF_PSTM=0; /* TTFFvalue received from the stream PSTMFIX msg*/
        [NonSerialized]
        private string TTFF_LastNoFix;
        [NonSerialized]
        private TimeSpan TTFF_Value;
        [NonSerialized]
        private string TTFF_Command;//Command that is represented by the last fix tag
		
		[NonSerialized]
		private List<FileStream> lstFileLogNmea;
		[NonSerialized]
		private List<FileStream> lstFileLogDebug;
		[NonSerialized]
		private List<FileStream> lstFileLogFix;
		
		[NonSerialized]
		private object lockLstFileLogNmea;
		[NonSerialized]
		private object lockLstFileLogDebug;
		[NonSerialized]
		private object lockLstFileLogFix;
		
		[NonSerialized]
		private int nMsWaitFix;
		[NonSerialized]
		private TimerCancelator objTimerWaitFix ;
		[NonSerialized]
		private ManualResetEventSlim objEventFixDevice;
		[NonSerialized]
		private TWaitFixRet objRet;
		[NonSerialized]
		private int FixFailureNumber;
		/// <summary>
		/// Number of fix timeouts in a row tolerated before the plan fails; int.MaxValue until
		/// SetTTFFMargin is called.
		/// </summary>
		[NonSerialized]
		private int FixFailureMargin;
		
		[NonSerialized]
		private int nMsWaitForControl;
		[NonSerialized]
		public string ControlID = "";
		
		/// <summary>
		/// Compound class and message id from TDataBase.Compound, or 0xFFFF when the command was
		/// not found.
		/// </summary>
		[NonSerialized]
		public UInt16 ControlIDBin = 0;
		[NonSerialized]
		private TimerCancelator objTimerWaitForControl = null;
		[NonSerialized]
		private Stopwatch objWatchWaitForControl;
		[NonSerialized]
		private ManualResetEventSlim objEventWaitForControl;
		[NonSerialized]
		private TWaitForControl objRetWaitForControl;
		
		
		[NonSerialized]
		private int nMsWaitForParameter;
        [NonSerialized]
		public string ParaCommandID = "";
		[NonSerialized]
		public UInt16 ParaCommandIDBin = 0;
		[NonSerialized]
		public List<int> ParaIndex;
		[NonSerialized]
		public List<string> ParaValue;
        [NonSerialized]
		private TimerCancelator objTimerWaitForParameter = null;
		[NonSerialized]
		private Stopwatch objWatchWaitForParameter;
		[NonSerialized]
		private ManualResetEventSlim objEventWaitForParameter;
		[NonSerialized]
		private TWaitForParameter objRetWaitForParameter;
		
		
		[NonSerialized]
		private int nMsWaitForSatTracked;
		[NonSerialized]
		public int SatTrackedNumber;
		[NonSerialized]
		public int SatTrackedDuration;
		[NonSerialized]
		public bool Untracked;
		[NonSerialized]
		private TimerCancelator objTimerWaitForSatTracked = null;
		[NonSerialized]
		private Stopwatch objWatchWaitForSatTracked;
		[NonSerialized]
		private ManualResetEventSlim objEventWaitForSatTracked;
		[NonSerialized]
		private TWaitForSatTracked objRetWaitForSatTracked;

		#endregion
		#region CommandAnalisisHead
		[NonSerialized]
		private NMEASettings objNMEAConfig;
        #endregion
        #region Private methods
  		/// <summary>
  		/// Byte offsets in the frame built by buildCommandBinaryToSend: sync at 0 and 1, class at
  		/// 2, message at 3, length at 4 and 5, payload from 6.
  		/// </summary>
  		private const Int32 STRUCT_COM_POS_SYNC_1 = 0;
		private const Int32 STRUCT_COM_POS_SYNC_2 = 1;
		private const Int32 STRUCT_COM_POS_CLASS_ID = 2;
		private const Int32 STRUCT_COM_POS_MSG_ID = 3;
		private const Int32 STRUCT_COM_POS_LENGTH_1 = 4;
		private const Int32 STRUCT_COM_POS_LENGTH_2 = 5;
		private const Int32 STRUCT_COM_POS_INIT_PAYLOAD = 6;
        #endregion

        #region AckNackEvents
        [NonSerialized]
        private bool GenerateNACKReport = false;
        #endregion
		
        /// <summary>
        /// Values in the same order as the names in vecHWType.
        /// </summary>
        public enum E_HW_TYPE
        {
            E_STA8088 = 0,
            E_STA8089,
            E_STA8090
        }
	}
}
