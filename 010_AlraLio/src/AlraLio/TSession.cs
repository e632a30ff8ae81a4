/*
 * Keeps the state of one working session of GNSS receivers: the rover and assistance station names
 * added to it, one TStationLayout per station in TSL, and the MDI tool forms that show their data.
 * Adding or removing a station goes through the GSM manager first, then updates the name lists,
 * TSL and the docking panel, and finally RefreshForms pushes fresh device lists into every open
 * form. Queries by control port ask the manager's rover informations each time rather than reading
 * the local lists. Saving relies on BeforeSerialize copying station and form layouts into
 * serializable fields, and loading relies on AfterDeserialize rebuilding forms from them, since
 * the live forms are not serialized. Other components hear about changes through SessionEvt,
 * SuspendPort and ResumePort.
 */
using GNSSStationCore;
using static GNSSStationCore.GSM;
using static GNSSStationCore.GNSSStationRover;
using static GNSSStationCore.StreamRouter;
using AlraLio.Data;
using AlraLio.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using Tools;
using System.Windows.Forms;
using AlraLio.Utils;
using AlraLio.Serialization;
using System.Linq.Expressions;
using System.Diagnostics;

namespace AlraLio
{
    /// <summary>
    /// GPS : Change Class name GPSsession to TSession.
    /// Extend session capabilities to multi-rover. Use of lists of device name instead of forms.
    /// Manage forms and observers
    /// </summary>
    [Serializable()]
    public class TSession : ITSession, IDisposable
    {
        /// <summary>
        /// Not saved with the session. AfterDeserialize subscribes to its FormGUIEvent, and
        /// RemoveDevice and RemoveAllDevices call it directly, so it has to be assigned before any
        /// of those run.
        /// </summary>
        [NonSerialized()]
        public FormSessionSetup formSessionSetup = null;

        /// <summary>
        /// Live forms are NonSerialized and are null after a layout is loaded; the serializable
        /// layout field beside each one is what the saved file keeps. AfterDeserialize builds the
        /// DR, chart, sky view, signal level, CYRIVEL and map forms again from their layouts when
        /// those are present.
        /// </summary>
        [NonSerialized]
        public FormNMEACommands formNMEACom = null;
        public TFormNMEACommandsSer formNMEACommandLayout;

        [NonSerialized]
        public FormMultipleSkyView formMultipleSkyView = null;
        public TLayoutFormSer formMultipleSkyViewLayout;

        [NonSerialized]
        public FormMultipleSignalLevel formMultipleSignalLevel = null;
        public TLayoutFormSer formMultipleSignalLevelLayout;

        [NonSerialized]
        public FormMultipleSkyView formMultipleSkyViewAssistance = null;
        public TLayoutFormSer formMultipleSkyViewAssistanceLayout;

        [NonSerialized]
        public FormMultipleSignalLevel formMultipleSignalLevelAssistance = null;
        public TLayoutFormSer formMultipleSignalLevelAssistanceLayout;

        [NonSerialized]
        public FormPVT formPVT = null;
        public TLayoutFormSer formPVTLayout;

        [NonSerialized]
        public FormChartView formChartView = null;
        public TFormChartViewSer formChartViewLayout;
        
        [NonSerialized]
        public FormDRmain formDRmain = null;
        public TFormDRmainSer formDRmainLayout;

        /// <summary>
        /// Has no layout field. FormFWConfigClosed clears it whenever the form closes, so a null
        /// here can also mean the user closed the form.
        /// </summary>
        [NonSerialized]
        public FormFWConfig formFWconfig = null;

        [NonSerialized]
        public FormMap formMap = null;
        public FormMapSer formMapLayout;

        [NonSerialized]
        public FormSTAPGS formCYRIVEL = null;
        public FormCYRIVELSer formCYRIVELSer;

        /// <summary>
        /// Created by DisplayAvailableWizards and set back to null by WizardSelectionEventHandler
        /// once a choice is made.
        /// </summary>
        [NonSerialized]
        public AlraLio.Forms.FormWizardChoice formWizardChoice = null;

        [NonSerialized]
        public FormCfgWizard formCfgWizard = null;

        /// <summary>
        /// Parent given to DisplayAvailableWizards. It is kept because the wizard or preview form
        /// opened later by WizardSelectionEventHandler becomes an MDI child of it.
        /// </summary>
        [NonSerialized]
        private Form _WizardParentForm;

        /// <summary>
        /// Panel that AddDockingToPanel fills with each rover's data form. It must be assigned
        /// before a rover is added, while RemoveDockingFromPanel tolerates it being null.
        /// </summary>
        [NonSerialized]
        public FlowLayoutPanel _FLPMainDock;

        /// <summary>
        /// Preview form opened by WizardSelectionEventHandler for a patch wizard; CloseForms closes
        /// and disposes it.
        /// </summary>
        [NonSerialized]
        public FormDataModelPreview FDM;

        /// <summary>
        /// Rover informations for the session
        /// </summary>
        public List<RoverStationIdentity> lstSerializedRovers;

        /// <summary>
        /// Assistance informations for the session
        /// </summary>
        public List<AssistanceStationIdentity> lstSerializeAssistance;

        /// <summary>
        /// One TStationLayout per rover or assistance name, added by AddRover and AddAssitance and
        /// removed with its station. It is not saved directly: BeforeSerialize writes each entry's
        /// layout into TSLSerialized, with its key at the same index in TSLDeviceNameSerialized.
        /// </summary>
        [NonSerialized]
        public Dictionary<string, TStationLayout> TSL = new Dictionary<string, TStationLayout>();

        /// <summary>
        /// Delegates to use in order to enable access to software sources
        /// </summary>
        public delegate void ClosePortDevice(object sender, TSessionEventArgs e);
        /// <summary>
        /// Raised as ResumePort by OpenDevice, with the station name of the rover found on a
        /// control port.
        /// </summary>
        public delegate void OpenPortDevice(object sender, TSessionEventArgs e);

        /// <summary>
        /// Type of SessionEvt, which carries update, connect-all and other session requests to the
        /// listeners.
        /// </summary>
        public delegate void SessionEvent(object sender, TSessionEventArgs e);

        /// <summary>
        /// Event to manage resume or suspend NMEA Port. If softwares uses the control port, the NMEA port is disabled.
        /// </summary>
        [field: NonSerialized]
        public event ClosePortDevice SuspendPort = delegate { };

        /// <summary>
        /// Starts with an empty handler so OpenDevice can raise it in a new session that has no
        /// subscribers yet. A NonSerialized field is left null when a session is read back, because
        /// field initializers do not run then.
        /// </summary>
        [field: NonSerialized]
        public event OpenPortDevice ResumePort = delegate { };

        /// <summary>
        /// Raised by ForceUpdate, RequestConnectAllDevices, RequestSessionEvt and after device
        /// changes. Like the port events it is null in a session read back from a layout, which is
        /// why most raisers test it first.
        /// </summary>
        [field: NonSerialized]
        public event SessionEvent SessionEvt = delegate { };

        public bool DockPanelState;
        /// <summary>
        /// Created by ShowVersionInfo and built again there if the user closed and so disposed it.
        /// </summary>
        [NonSerialized]
        public VersionInfo formVersionInfo = null;      // teseo verion info form

        [NonSerialized]
        public AlraLio.Forms.LogToolBar formLogToolBar = null; // Show log tool bar

        /// <summary>
        /// Filled by BeforeSerialize with the TSL keys in the same order as the layouts in
        /// TSLSerialized, so index i of both lists describes one station.
        /// </summary>
        public List<string> TSLDeviceNameSerialized;
        public List<TStationLayoutSer> TSLSerialized;

        public TLayoutFormSer TLFS_MultipleSkyView;
        public TLayoutFormSer TLFS_MultipleSignalView;

        /// <summary>
        /// The types a layout file holds: the session and the FormSessionSetupSer saved after it,
        /// with the types of their members (a detected rover keeps its TPortDiscovery and TPort as
        /// serial settings). Loading a layout reads no other type.
        /// </summary>
        public static readonly Type[] LayoutTypes = {
            typeof(TSession), typeof(FormSessionSetupSer), typeof(FormCYRIVELSer), typeof(FormDebugMonitorSer), typeof(FormMapSer),
            typeof(TFormChartViewSer), typeof(TFormDRmainSer), typeof(TFormMonitoringNMEASer), typeof(TFormMonitoringRTCMSer),
            typeof(TFormNMEACommandsSer), typeof(TFormPositionChartSer), typeof(TLayoutFormSer), typeof(TStationLayoutSer),
            typeof(List<TStationLayoutSer>), typeof(FiltrableTextBoxSer), typeof(AlraLio.Controls.FiltrableTextBox.EFilteringOptions),
            typeof(AlraLio.Controls.FiltrableTextBox.EFilteringType), typeof(RoverStationIdentity), typeof(List<RoverStationIdentity>),
            typeof(AssistanceStationIdentity), typeof(List<AssistanceStationIdentity>), typeof(GNSSStationCore.Decoder.DECODER_TYPE),
            typeof(List<GNSSStationCore.Decoder.DECODER_TYPE>), typeof(EthernetSettings), typeof(EthernetSettings.PROTOCOL),
            typeof(GNSSStationCore.ST_Product.product), typeof(TeseoInfo), typeof(TSerialSettings), typeof(TPort), typeof(TPort.EPortType),
            typeof(TPort.EProtocol), typeof(TPortDiscovery), typeof(TPortDiscovery.EPortType), typeof(TPortDiscovery.EProtocol),
            typeof(List<TPortDiscovery.EProtocol>), typeof(VersionNumber), typeof(VersionNumber.VersionPlatform), typeof(List<VersionNumber>),
            typeof(VersionStatus), typeof(Tools.GNSS.NMEAStandard.VERSION), typeof(List<string>), typeof(List<int>), typeof(object),
            typeof(System.Drawing.Point), typeof(System.Drawing.Size), typeof(FormWindowState)
        };

        /// <summary>
        /// Constructor
        /// </summary>
        public TSession()
        {
            // Runs for a new session only; a session read back from a layout keeps the saved
            // values of these fields, since deserialization does not call this constructor.
            strSessionName = "";
            strTbinClassId = "";
            strTbinMsgId = "";
            lstRovers = new List<string>();
            lstAssistances = new List<string>();
        }

        /// <summary>
        /// Force Update all software
        /// </summary>
        public void ForceUpdate()
        {
            // The check guards a session read back from a layout, where this NonSerialized event
            // field is null instead of holding the empty handler.
            if (SessionEvt != null)
            {
                SessionEvt(this, TSessionEventArgs.UpdateDevice());
            }
        }

        /// <summary>
        /// Start a instance to all connected devices
        /// </summary>
        public void RequestConnectAllDevices()
        {
            // Same event as ForceUpdate, but the argument asks listeners to connect every device
            // instead of refreshing them.
            if (SessionEvt != null)
            {
                SessionEvt(this, TSessionEventArgs.ConnectAllDevice());
            }
        }

        /// <summary>
        /// Manage the add, remove or replace events generated with FormsessionSetup
        /// </summary>
        /// <param name="sender">Forms sending the event</param>
        /// <param name="e">FormGUI structure containing FormSessionSetup informations</param>
        public void FormSessionSetup_FormGUIEvent(object sender, FormSessionSetup.TSessionGUIEventArgs e)
        {

            // Dispatch on the setup form's action. Every branch, the ignored default included,
            // goes on to the UPDATE_DEVICES event raised after the switch.
            switch (e.Event)
            {
                case FormSessionSetup.TSessionGUIEventArgs.evt.NEW:

                    // Add a new device
                    AddRover(e.RSI);
                    break;
                // REMOVE identifies the station only by e.Device; e.RSI is not read on this path.
                case FormSessionSetup.TSessionGUIEventArgs.evt.REMOVE:

                    // Remove the specified FWconfiguration
                    RemoveDevice(e.Device);
                    break;
                // RemoveAllDevices raises an UpdateDevice event itself, so on this path listeners
                // are notified twice.
                case FormSessionSetup.TSessionGUIEventArgs.evt.REMOVEALL:
                    // Remove all devices
                    RemoveAllDevices();
                    break;
                // The old name is removed first so the new identity gets a free slot: AddRover
                // refuses a fifth rover, and TSL.Add would reject the same name while the old
                // entry is still there.
                case FormSessionSetup.TSessionGUIEventArgs.evt.REPLACE:

                    RemoveDevice(e.Device);
                    AddRover(e.RSI);
                    break;
                default:
                    log.SetWarning("Session GUI event is ignored : {0}", e.Event.ToString());
                    break;
            }
            if (SessionEvt != null)
            {
                SessionEvt(this, new TSessionEventArgs("", TSessionEventArgs.evt.UPDATE_DEVICES));
            }
        }

        /// <summary>
        /// Checks if rover device, wich is identified by port attached to control port, is available in the
        /// session with NMEA control port.
        /// </summary>
        /// <param name="PortComName">Port name : COM304 or /dev/ttyUSB1</param>
        /// <returns></returns>
        public bool IsPortComNMEA(string PortComName)
        {
            // True when some rover has Control set and its control port name equals PortComName,
            // whether or not that port is currently connected; IsPortComNMEAConnected adds the
            // connection test.
            return GetRoverByCtrlPort(PortComName) == null ? false : true;
        }

        /// <summary>
        /// Devices of a test plan run, keyed by their control (NMEA) port: FormTestPlan mounts one
        /// on each checked port for the run, while the rover on that port is suspended.
        /// </summary>
        public Dictionary<string, TDevice> DicTestPlanDevices
        {
            // not kept in a saved layout: made again after loading
            get
            {
                if (dicTestPlanDevices == null)
                    dicTestPlanDevices = new Dictionary<string, TDevice>();
                return dicTestPlanDevices;
            }
        }
        [NonSerialized]
        private Dictionary<string, TDevice> dicTestPlanDevices;

        /// <summary>
        /// Device of the test plan on the control port, null if none is mounted there
        /// </summary>
        public TDevice getDeviceWithNmeaCom(string strNmeaComIn)
        {
            // TryGetValue leaves objDevice null when nothing is mounted on that port, and that
            // null is the result callers get.
            TDevice objDevice = null;
            DicTestPlanDevices.TryGetValue(strNmeaComIn, out objDevice);
            return objDevice;
        }

        private GNSSStationCore.GNSSStationRover.Information GetRoverByCtrlPort(string PortComName)
        {
            // Queries the GSM manager's rover informations on each call; a rover qualifies only
            // with Control set and a matching Connected_control_PortName. When several match, the
            // first one the manager lists is returned.
            var Rovers = GNSSStationCore.GSM.Manager.GetRoverInformations().Where(Info => Info.Connected_control_PortName == PortComName && Info.Control);
            if (Rovers.Count() == 0)
                return null;
            return Rovers.ElementAt(0);
        }

        /// <summary>
        /// Checks if rover device, wich is identified by port attached to control port, is available in the
        /// session with NMEA control port and connected.
        /// </summary>
        /// <param name="PortComName">Port name : COM304 or /dev/ttyUSB1</param>
        /// <returns></returns>
        public bool IsPortComNMEAConnected(string PortComName)
        {
            // Both conditions are needed: a rover found by GetRoverByCtrlPort gives true only
            // while its control port is connected.
            var Rover = GetRoverByCtrlPort(PortComName);
            if( Rover != null && Rover.Connected_control )
                return true;
            else
                return false;
        }

        /// <summary>
        ///     Get the baudrate set with NMEA control port
        /// </summary>
        /// <param name="PortComName">Port Name</param>
        /// <returns></returns>
        public string BaudRate(string PortComName)
        {
            var Rover = GetRoverByCtrlPort(PortComName);
            if( Rover != null)
            {
                // The rover's stored identity is fetched by station name to read the baud rate
                // string of its main serial settings.
                var RSI = GNSSStationCore.GSM.Manager.GetRoverID(Rover.StationName);
                if( RSI != null)
                {
                    return RSI.MainSerial.StrBaudRate;
                }
            }
            // Fallback when no rover is on that port or the manager has no identity for its
            // station name.
            return "115200";
        }

        /// <summary>
        ///     Get the device name
        /// </summary>
        /// <param name="PortComName">Port Name</param>
        /// <returns>device name or empty string</returns>
        public string GetDeviceName(string PortComName)
        {
            // Empty string rather than null when no rover has Control set on that port.
            var Rover = GetRoverByCtrlPort(PortComName);
            if( Rover != null)
            {
                return Rover.StationName;
            }
            return "";
        }

        /// <summary>
        ///     Check if a device is T5.
        /// </summary>
        /// <param name="PortComName">Control port</param>
        /// <returns>true if device is T5</returns>
        public bool IsDeviceT5(string PortComName)
        {
            // Connected_control is tested before the product query and && short-circuits, so the
            // manager is asked for the product only of a rover whose control port is connected.
            var Rover = GetRoverByCtrlPort(PortComName);
            if( 
                Rover != null && 
                Rover.Connected_control && 
                GNSSStationCore.GSM.Manager.GetRoverInterface(Rover.StationName).GetProductInterface().GetProductID() == ST_Product.product.TESEO5
                )
                return true;
            return false;
        }

        /// <summary>
        ///     Check if a device is T3.
        /// </summary>
        /// <param name="PortComName">Control port</param>
        /// <returns>true if device is T3</returns>
        public bool IsDeviceT3(string PortComName)
        {
            // Two product IDs count as T3, TESEO3_STA8089 and TESEO3_STA8090; either one makes the
            // result true. The product interface is fetched again for each comparison.
            var Rover = GetRoverByCtrlPort(PortComName);
            if (
                Rover != null &&
                Rover.Connected_control &&
                (GNSSStationCore.GSM.Manager.GetRoverInterface(Rover.StationName).GetProductInterface().GetProductID() == ST_Product.product.TESEO3_STA8089 ||
                GNSSStationCore.GSM.Manager.GetRoverInterface(Rover.StationName).GetProductInterface().GetProductID() == ST_Product.product.TESEO3_STA8090)
                )
                return true;
            return false;
        }

        /// <summary>
        ///     Check if a device is T2.
        /// </summary>
        /// <param name="PortComName">Control port</param>
        /// <returns>true if device is T2</returns>
        public bool IsDeviceT2(string PortComName)
        {
            // Only TESEO2_STA8088 counts, and again only for a rover whose control port is
            // connected.
            var Rover = GetRoverByCtrlPort(PortComName);
            if (
                Rover != null &&
                Rover.Connected_control &&
                GNSSStationCore.GSM.Manager.GetRoverInterface(Rover.StationName).GetProductInterface().GetProductID() == ST_Product.product.TESEO2_STA8088
                )
                return true;
            return false;
        }

        /// <summary>
        ///     Close a devices
        /// </summary>
        /// <param name="PortComName">control port</param>
        /// <returns>true if ok</returns>
        public bool CloseDevice(string PortComName)
        {
            try
            {
                // The rover is not closed here: SuspendPort is raised with its station name and
                // the subscribers do the work, so true only means a rover was found and the
                // handlers returned without throwing.
                var Rover = GetRoverByCtrlPort(PortComName);
                if (Rover != null)
                {
                    TSessionEventArgs arg = new TSessionEventArgs(Rover.StationName);
                    SuspendPort(this, arg);
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
            // Reached when no rover with Control set uses that port name.
            return false;
        }

        /// <summary>
        ///     Open device
        /// </summary>
        /// <param name="PortComName">control port</param>
        /// <returns>true if ok</returns>
        public bool OpenDevice(string PortComName)
        {
            try
            {
                var Rover = GetRoverByCtrlPort(PortComName);
                if (Rover != null)
                {
                    // Mirror of CloseDevice through ResumePort; any exception thrown while raising
                    // it turns into false.
                    TSessionEventArgs arg = new TSessionEventArgs(Rover.StationName);
                    ResumePort(this, arg);
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }

        public void DisplayAvailableWizards(Form parentForm)
        {
            // Stored even when an existing chooser is reused, so the next wizard form gets the
            // latest parent.
            _WizardParentForm = parentForm;

            // A chooser that is still open is brought forward instead of building a second one; a
            // disposed one is replaced by the code below.
            if (formWizardChoice != null && (!formWizardChoice.IsDisposed))
            {
                formWizardChoice.Activate();
                formWizardChoice.Show();
                return;
            }

            // The chooser lists the manifests found in the configured wizard folder.
            // WizardSelectionEventHandler is registered before the form is shown so a choice made
            // in it reaches this session.
            formWizardChoice = new Forms.FormWizardChoice(this, Manifest.ManifestUtils.GetAvailableManifests(Tools.AppSettings.GetWizardFolder));
            formWizardChoice.RegisterObserver(WizardSelectionEventHandler);
            
            formWizardChoice.MdiParent = _WizardParentForm;
            
            formWizardChoice.Show();
            formWizardChoice.Activate();

        }

        private async void WizardSelectionEventHandler(Object sender,List<AlraLio.Forms.WizardInfoEventArgs> e)
        {
            // The chooser is shut down and its field cleared before anything is awaited, so while
            // the configuration block is requested a call to DisplayAvailableWizards builds a new
            // chooser.
            formWizardChoice.Cursor = Cursors.WaitCursor;
            formWizardChoice.UnregisterObserver(WizardSelectionEventHandler);
            formWizardChoice.Close();
            formWizardChoice = null;

            
            // Only the first entry of e is read to choose between the configuration wizard and the
            // patch preview; FormCfgWizard still receives the whole list.
            if (!e[0].IsPatch)
            {
                // The wizard of a device starts from the device's configuration block: it is asked
                // for, and the wizard opens once it came.
                if (e[0].Device != null && !await RequestConfigurationBlock(e[0].Device))
                {
                    Tools.MessageBoxes.ToolMessageBoxes.Error("SW configuration block not received in time");
                    return;
                }
                // Reached when the entry names no device, or when the requested block arrived in
                // time.
                formCfgWizard = new AlraLio.FormCfgWizard(this,e);
                formCfgWizard.MdiParent = _WizardParentForm;
                formCfgWizard.StartPosition = FormStartPosition.CenterScreen;
                formCfgWizard.Show();
                formCfgWizard.Activate();
            }
            else
            {
                // The patch preview is built from the entry's wizard directory, device, wizard
                // name and binary image file; no configuration block is requested for it.
                FDM =new AlraLio.Forms.FormDataModelPreview(e[0].WizardDirectory, e[0].Device, e[0].WizardName, e[0].BinImageFile);
                FDM.MdiParent = _WizardParentForm;
                FDM.StartPosition = FormStartPosition.CenterScreen;
                FDM.Show();
                FDM.Activate();
            }

        }


        /// <summary>
        /// Asks the device for its configuration block ($PSTMGETCONFIG,1) and waits up to 6 s for a
        /// new one (its $PSTMSWCONFIG sentences). True when it came.
        /// </summary>
        private System.Threading.Tasks.Task<bool> RequestConfigurationBlock(string device)
        {
            // Task.Run moves the polling off the calling thread, so the await in
            // WizardSelectionEventHandler leaves the UI responsive during the wait of up to 6 s.
            return System.Threading.Tasks.Task.Run(() =>
            {
                // The block held before the request is kept so the loop can tell a fresh answer
                // from the one already stored.
                object before = GSM.GetMD_Product(device).GetData(MD_Product.REQUEST_TYPE.SWCONFIGBLOCK);
                // If the request cannot be sent, false is returned at once without any waiting.
                if (!GSM.GetProduct(device).SendRequestConfigurationBlocks())
                {
                    return false;
                }
                Stopwatch watch = Stopwatch.StartNew();
                while (watch.ElapsedMilliseconds < 6000)
                {
                    object block = GSM.GetMD_Product(device).GetData(MD_Product.REQUEST_TYPE.SWCONFIGBLOCK);
                    // block and before are typed object, so != compares references: a newly stored
                    // block counts as new even if its content equals the old one, while the same
                    // instance keeps the loop waiting.
                    if (block != null && block != before)
                    {
                        return true;
                    }
                    // Polling every 50 ms for 6000 ms gives about 120 checks at most before the
                    // task returns false.
                    System.Threading.Thread.Sleep(50);
                }
                return false;
            });
        }

        public void LogToolBarLoad(Boolean Visible, Form form)
        {

            // With Visible true the call toggles: the first time it creates and shows the bar,
            // later it shows a hidden bar again or hides a visible one through HidePanel. With
            // Visible false it only hides an existing bar and never creates one.
            if (Visible == true)
            {
                if (formLogToolBar == null)
                {
                    formLogToolBar = new AlraLio.Forms.LogToolBar(this);
                    formLogToolBar.MdiParent = form;
                    formLogToolBar.WindowState = FormWindowState.Normal;
                    formLogToolBar.Show();
                    formLogToolBar.Activate();
                }
                else
                {
                    if (formLogToolBar.Visible == false)
                    {
                        formLogToolBar.MdiParent = form;
                        formLogToolBar.WindowState = FormWindowState.Normal;
                        formLogToolBar.ShowPanel();
                        formLogToolBar.Activate();
                    }
                    else
                    {
                        formLogToolBar.HidePanel();
                    }
                }
            }
            else
            {
                if (formLogToolBar != null) formLogToolBar.Visible = false;
            }
        }


        /// <summary>
        /// FormFWConfig management
        /// </summary>
        /// <param name="Visible"></param>
        /// <param name="form"></param>
        public void FormFWConfigLoad(bool Visible, Form form)
        {

            // With Visible true the form is created and shown, or an existing one is brought
            // forward; unlike the other panel loaders a second call never hides it.
            if (Visible == true)
            {
                if (formFWconfig == null)
                {
                    formFWconfig = new FormFWConfig(this);

                    // CancelAction is read right after construction; when it is set the new form
                    // is hidden, closed and dropped, and nothing is shown or subscribed.
                    if( formFWconfig.CancelAction == true )
                    {    // User has abort the procedure
                        formFWconfig.Hide();
                        formFWconfig.Close();
                        formFWconfig = null;
                        return;
                    }
                    

                    // Note for close forums :
                    // There is no simple way to define the parent owner for MDI forms.
                    // For strange reason the parent form must be closed at first 
                    // (windows seems to treat it as dialog form) 
                    // => Use formClosed Event

                    formFWconfig.FormClosed += new System.Windows.Forms.FormClosedEventHandler(FormFWConfigClosed);

                    formFWconfig.MdiParent = form;
                    formFWconfig.WindowState = FormWindowState.Normal;
                    formFWconfig.Show();
                    // A failure of Activate is swallowed, so the form stays shown even then.
                    try
                    {
                        formFWconfig.Activate();
                    }
                    catch (Exception)
                    {

                    }
                }
                else
                {
                    // Reusing the form moves it under the given parent again before showing it.
                    formFWconfig.MdiParent = form;
                    formFWconfig.WindowState = FormWindowState.Normal;
                    formFWconfig.Activate();
                    formFWconfig.Show();
                }
            }
            else
            {
                // With Visible false an existing form is only hidden.
                if (formFWconfig != null) formFWconfig.Visible = false;
                else
                {
                    // This hidden instance subscribes FormClosed too, so closing it once shown
                    // clears formFWconfig.
                    formFWconfig = new FormFWConfig(this);
                    if( formFWconfig.CancelAction == true )
                    {    // User has abort the procedure
                        formFWconfig.Hide();
                        formFWconfig.Close();
                        formFWconfig = null;
                        return;
                    }
                    formFWconfig.FormClosed += new System.Windows.Forms.FormClosedEventHandler(FormFWConfigClosed);
                    formFWconfig.MdiParent = form;
                    formFWconfig.WindowState = FormWindowState.Normal;
                }
            }
        }




        /// <summary>
        /// Clearing the field lets the loaders and CloseForms see that the form is gone; CloseForms
        /// relies on it by testing formFWconfig again right after Close.
        /// </summary>
        private void FormFWConfigClosed( Object sender, FormClosedEventArgs e )
        {
            formFWconfig = null;
        }

        /// <summary>
        /// Creates a new form instance for FormStarAGPS
        /// to add new features for Star AGPS and for T2 devices
        /// </summary>
        /// <param name="Visible"></param>
        /// <param name="form"></param>
        public void CYRIVELPanelLoad(bool Visible, Form form)
        {
            // Visible true toggles the panel through ShowPanel and HidePanel. Visible false hides
            // an existing panel, or when there is none builds one that is parented but not shown,
            // so a later call only has to show it.
            if (Visible == true)
            {
                if (formCYRIVEL == null)
                {
                    formCYRIVEL = new FormSTAPGS(this);
                    formCYRIVEL.MdiParent = form;
                    formCYRIVEL.WindowState = FormWindowState.Normal;
                    formCYRIVEL.ShowPanel();
                    formCYRIVEL.Activate();
                }
                else
                {
                    if (formCYRIVEL.Visible == false)
                    {
                        formCYRIVEL.MdiParent = form;
                        formCYRIVEL.WindowState = FormWindowState.Normal;
                        formCYRIVEL.ShowPanel();
                        formCYRIVEL.Activate();
                    }
                    else
                        formCYRIVEL.HidePanel();
                }
            }
            else
            {
                if (formCYRIVEL != null)
                    formCYRIVEL.Visible = false;
                else
                {
                    formCYRIVEL = new FormSTAPGS(this);
                    formCYRIVEL.MdiParent = form;
                    formCYRIVEL.WindowState = FormWindowState.Normal;
                }
            }
        }

        /// <summary>
        /// Builds the map form without showing it. ToggleMap, HideMap and ShowMap use formMap
        /// without a null check, so this or GMapViewLoad has to run before them.
        /// </summary>
        public void LoadMap(Form parent)
        {
            // Here ! must be show after the next command  window can be in malformated
            if (formMap == null)
            {
                formMap = new FormMap(this);
                formMap.MdiParent = parent;
                formMap.WindowState = FormWindowState.Normal;
            }
        }

        public void ToggleMap()
        {
            // The current Visible flag decides between HidePanel and ShowPanel.
            if (formMap.Visible)
                HideMap();
            else
                ShowMap();
        }

        public void HideMap()
        {

            formMap.HidePanel();
        }

        public void ShowMap()
        {

            formMap.ShowPanel();
            formMap.Activate();
        }


        /// <summary>
        /// Creates a new form instance for GMap.NET or hides existing instance
        /// </summary>
        /// <param name="Visible"></param>
        /// <param name="form"></param>
        public void GMapViewLoad(Boolean Visible, Form form, bool showSettings = false)
        {
            // showSettings is applied only when the map is created here; toggling an existing map
            // leaves its settings view as it was.
            if (Visible == true)
            {
                if (formMap == null)
                {
                    formMap = new FormMap(this);
                    formMap.MdiParent = form;
                    formMap.WindowState = FormWindowState.Normal;
                    formMap.ShowPanel();
                    formMap.Activate();
                    if (showSettings)
                        formMap.ShowSettings();
                    else
                        formMap.HideSettings();
                }
                else
                {
                    if (formMap.Visible == false)
                    {
                        formMap.ShowPanel();
                        formMap.Activate();
                    }
                    else
                        formMap.HidePanel();
                }
            }
            else
            {
                // Visible false never creates a map, unlike FormFWConfigLoad and CYRIVELPanelLoad.
                if (formMap != null)
                    formMap.Visible = false;
            }
        }

        /// <summary>
        /// Creates a new form instance for FormDRmain
        /// </summary>
        /// <param name="Visible"></param>
        /// <param name="form"></param>
        public void DRMainPanelLoad(bool Visible, Form form)
        {
            // FormDRmain takes no session, so the rover list is handed over when it is created and
            // later kept current by RefreshForms.
            if (Visible == true)
            {
                if (formDRmain == null)
                {
                    formDRmain = new FormDRmain();
                    formDRmain.UpdateDeviceList((List<string>)(getListDeviceWithControlPort()));
                    formDRmain.MdiParent = form;
                    formDRmain.WindowState = FormWindowState.Normal;
                    formDRmain.Show();
                    formDRmain.Activate();
                }
                else
                {
                    if (formDRmain.Visible == false)
                    {
                        formDRmain.MdiParent = form;
                        formDRmain.WindowState = FormWindowState.Normal;
                        formDRmain.ShowPanel();
                        formDRmain.Activate();
                    }
                    else
                        formDRmain.HidePanel();
                }
            }
            else
            {
                if (formDRmain != null)
                    formDRmain.Visible = false;
                else
                {
                    // The hidden instance made for Visible false gets no device list here; it
                    // receives one at the next RefreshForms.
                    formDRmain = new FormDRmain();
                    formDRmain.MdiParent = form;
                    formDRmain.WindowState = FormWindowState.Normal;
                }
            }
        }



        /// <summary>
        /// Creates a new form instance for FormChartView
        /// </summary>
        /// <param name="Visible"></param>
        /// <param name="form"></param>
        public void ChartViewLoad(bool Visible, Form form)
        {
            // Same toggle as the DR panel, except that Visible false never creates a chart form.
            if (Visible == true)
            {
                if (formChartView == null)
                {
                    formChartView = new FormChartView(this);
                    formChartView.MdiParent = form;
                    formChartView.WindowState = FormWindowState.Normal;
                    formChartView.Show();
                    formChartView.Activate();
                }
                else
                {
                    if (formChartView.Visible == false)
                    {
                        formChartView.MdiParent = form;
                        formChartView.WindowState = FormWindowState.Normal;
                        formChartView.ShowPanel();
                        formChartView.Activate();
                    }
                    else
                        formChartView.HidePanel();
                }
            }
            else
            {
                if (formChartView != null) formChartView.Visible = false;
            }
        }

        /// <summary>
        /// Creates a new form instance for FormMultipleSignalLevel
        /// </summary>
        /// <param name="Visible"></param>
        /// <param name="form"></param>
        public void MultipleSignal(bool Visible, Form form)
        {
            // Nothing happens when the session has no rover, even with Visible true. Otherwise the
            // first call creates the form with manual positioning and later calls flip its
            // visibility.
            if (Visible == true)
            {
                if (LstRovers.Count > 0) // Only one device sufficient to activate this function
                {
                    if (formMultipleSignalLevel == null)
                    {
                        formMultipleSignalLevel = new FormMultipleSignalLevel(this);
                        formMultipleSignalLevel.MdiParent = form;
                        formMultipleSignalLevel.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                        formMultipleSignalLevel.WindowState = FormWindowState.Normal;
                        formMultipleSignalLevel.Show();
                        formMultipleSignalLevel.Activate();
                    }
                    else
                    {
                        if (formMultipleSignalLevel.Visible == false)
                        {
                            formMultipleSignalLevel.Visible = true;
                            formMultipleSignalLevel.Activate();
                        }
                        else
                            formMultipleSignalLevel.Visible = false;
                    }
                }
            }
            else
            {
                if (formMultipleSignalLevel != null) formMultipleSignalLevel.Visible = false;
            }
        }

        /// <summary>
        /// Creates a new form instance for FormMultipleSignalLevel
        /// with just a selected device
        /// </summary>
        /// <param name="Visible"></param>
        /// <param name="form"></param>
        /// <param name="device"></param>
        public void MultipleSignalCustom(bool Visible, Form form, string device)
        {
            // This and MultipleSignal share formMultipleSignalLevel, so whichever runs first
            // decides whether the view starts with one device or all. An existing form gets the
            // device through AddRemoveDeviceInView and is made visible, never hidden as in
            // MultipleSignal.
            if (Visible == true)
            {
                if (LstRovers.Count > 0) // Only one device sufficient to activate this function
                {
                    if (formMultipleSignalLevel == null)
                    {
                        formMultipleSignalLevel = new FormMultipleSignalLevel(this, device);
                        formMultipleSignalLevel.MdiParent = form;
                        formMultipleSignalLevel.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
                        formMultipleSignalLevel.WindowState = FormWindowState.Normal;
                        formMultipleSignalLevel.Show();
                        formMultipleSignalLevel.Activate();
                    }
                    else
                    {
                        formMultipleSignalLevel.AddRemoveDeviceInView(device);
                        formMultipleSignalLevel.Visible = true;
                    }

                }
            }
            else
            {
                if (formMultipleSignalLevel != null) formMultipleSignalLevel.Visible = false;
            }
        }

        /// <summary>
        /// Creates a new form instance for FormMultipleSkyView
        /// </summary>
        /// <param name="Visible"></param>
        /// <param name="form"></param>
        public void MultipleSky(bool Visible, Form form)
        {
            // Rover and assistance sky views are handled independently, each only when its list
            // has at least one station; with one rover and no assistance, only the rover view
            // changes.
            if (Visible == true)
            {
                if (LstRovers.Count > 0)    // Only one device sufficient to activate this function
                {
                    if (formMultipleSkyView == null)
                    {
                        formMultipleSkyView = new FormMultipleSkyView(this);
                        formMultipleSkyView.MdiParent = form;
                        formMultipleSkyView.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                        formMultipleSkyView.WindowState = FormWindowState.Normal;

                        formMultipleSkyView.Show();
                        formMultipleSkyView.Activate();
                    }
                    else
                    {
                        if (formMultipleSkyView.Visible == false)
                        {
                            formMultipleSkyView.Visible = true;
                            formMultipleSkyView.Activate();
                        }
                        else
                            formMultipleSkyView.Visible = false;
                    }
                }
                if (LstAssistances.Count > 0)    // Only one device sufficient to activate this function
                {
                    if (formMultipleSkyViewAssistance == null)
                    {
                        formMultipleSkyViewAssistance = new FormMultipleSkyView(this);
                        formMultipleSkyViewAssistance.MdiParent = form;
                        formMultipleSkyViewAssistance.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                        formMultipleSkyViewAssistance.WindowState = FormWindowState.Normal;

                        formMultipleSkyViewAssistance.Show();
                        formMultipleSkyViewAssistance.Activate();
                    }
                    else
                    {
                        if (formMultipleSkyViewAssistance.Visible == false)
                        {
                            formMultipleSkyViewAssistance.Visible = true;
                            formMultipleSkyViewAssistance.Activate();
                        }
                        else
                            formMultipleSkyViewAssistance.Visible = false;
                    }
                }
            }
            else
            {
                // Visible false makes sure both forms exist: a missing one is created, shown so it
                // becomes an MDI child, and hidden at once.
                if(formMultipleSkyView == null)
                {
                    formMultipleSkyView = new FormMultipleSkyView(this);
                    formMultipleSkyView.MdiParent = form;
                    formMultipleSkyView.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                    formMultipleSkyView.WindowState = FormWindowState.Normal;

                    formMultipleSkyView.Show();
                    formMultipleSkyView.Visible = false;
                }
                else
                    formMultipleSkyView.Visible = false;

                if (formMultipleSkyViewAssistance == null)
                {
                    formMultipleSkyViewAssistance = new FormMultipleSkyView(this);
                    formMultipleSkyViewAssistance.MdiParent = form;
                    formMultipleSkyViewAssistance.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                    formMultipleSkyViewAssistance.WindowState = FormWindowState.Normal;

                    formMultipleSkyViewAssistance.Show();
                    formMultipleSkyViewAssistance.Visible = false;
                }
                else
                    formMultipleSkyViewAssistance.Visible = false;
            }
        }

        /// <summary>
        /// Creates a new form instance for FormMultipleSkyView
        /// with just a selected device
        /// </summary>
        /// <param name="Visible"></param>
        /// <param name="form"></param>
        public void MultipleSkyCustom(bool Visible, Form form, string device)
        {
            // Shares formMultipleSkyView with MultipleSky but never touches the assistance sky
            // view.
            if (Visible == true)
            {
                if (LstRovers.Count > 0)    // Only one device sufficient to activate this function
                {
                    if (formMultipleSkyView == null)
                    {
                        formMultipleSkyView = new FormMultipleSkyView(this, device);
                        formMultipleSkyView.MdiParent = form;
                        formMultipleSkyView.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
                        formMultipleSkyView.WindowState = FormWindowState.Normal;

                        formMultipleSkyView.Show();
                        formMultipleSkyView.Activate();
                    }
                    else
                    {
                        formMultipleSkyView.AddRemoveDeviceInView(device);
                        formMultipleSkyView.Visible = true;
                    }

                    
                }
            }
            else
            {
                if (formMultipleSkyView != null) formMultipleSkyView.Visible = false;
            }
        }

        /// <summary>
        /// Creates a new form instance for FormPVT
        /// </summary>
        /// <param name="Visible"></param>
        /// <param name="form"></param>
        public void MultiplePVT(bool Visible, Form form)
        {
            // FormPVT is built without the session, so RefreshForms is what passes it the current
            // rover names.
            if (Visible == true)
            {
                if (LstRovers.Count > 0)    // Only one device sufficient to activate this function
                {
                    if (formPVT == null)
                    {
                        formPVT = new FormPVT();
                        formPVT.MdiParent = form;
                        formPVT.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
                        formPVT.WindowState = FormWindowState.Normal;
                        formPVT.Show();
                        formPVT.Activate();
                    }
                    else
                    {
                        if (formPVT.Visible == false)
                        {
                            formPVT.Visible = true;
                            formPVT.Activate();
                        }
                        else
                            formPVT.Visible = false;
                    }
                }
            }
            else
            {
                if (formPVT != null)
                    formPVT.Visible = false;
            }
        }

        /// <summary>
        /// Creates a new form instance for FormPVT
        /// with just a selected device
        /// </summary>
        /// <param name="Visible"></param>
        /// <param name="form"></param>
        /// <param name="device"></param>
        public void MultiplePVTCustom(bool Visible, Form form, string device)
        {
            // Shares formPVT with MultiplePVT; an existing form gets the device through
            // AddRemoveDeviceInView and is shown.
            if (Visible == true)
            {
                if (LstRovers.Count > 0)    // Only one device sufficient to activate this function
                {
                    if (formPVT == null)
                    {
                        formPVT = new FormPVT(device);
                        formPVT.MdiParent = form;
                        formPVT.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
                        formPVT.WindowState = FormWindowState.Normal;
                        formPVT.Show();
                        formPVT.Activate();
                    }
                    else
                    {
                        formPVT.AddRemoveDeviceInView(device);
                        formPVT.Visible = true;
                    }

                }
            }
            else
            {
                if (formPVT != null) formPVT.Visible = false;
            }
        }

        /// <summary>
        /// Creates a new form instance for FormNMEACommands
        /// </summary>
        /// <param name="Visible"></param>
        /// <param name="form"></param>
        public void SendCommand(bool Visible, Form form)
        {
            if (Visible == true)
            {
                if (LstRovers.Count > 0)    // Only one device sufficient to activate this function
                {
                    if (formNMEACom == null)
                    {
                        // The form is created only if some rover known to the manager has an NMEA
                        // decoder; otherwise the call does nothing. An existing form is toggled
                        // without that check.
                        if (NMEADeviceInList(LstRovers))    // To show Form commands, at least one device must be in NMEA mode
                        {
                            formNMEACom = new FormNMEACommands(this);
                            formNMEACom.MdiParent = form;
                            formNMEACom.Show();
                            formNMEACom.Activate();
                        }
                    }
                    else
                    {
                        if (formNMEACom.Visible == false)
                        {
                            formNMEACom.Visible = true;
                            formNMEACom.Activate();
                        }

                        else
                            formNMEACom.Visible = false;
                    }
                }
            }
            else
            {
                if (formNMEACom != null) formNMEACom.Visible = false;
            }
        }

        /// <summary>
        /// Clear all Lists pf rovers and assistances
        /// </summary>
        public void releaseSession()
        {
            // Close all forms
            CloseForms();


            // Remove Devices
            RemoveAllDevices();

            // Assistances are stopped before the manager drops them, their TSL entries are closed
            // and removed, then the local name list is cleared.
            foreach (var Assistance in lstAssistances)
            {
                GNSSStationCore.GSM.Manager.GetAssistanceInterface(Assistance).Stop(TYPE.ALL);
                GNSSStationCore.GSM.Manager.RemoveAssistance(Assistance);
                TSL[Assistance].closeDevice();
                TSL.Remove(Assistance);
            }
            // The list is cleared after the loop, because removing from it while it is enumerated
            // would throw.
            lstAssistances.Clear();
        }

        /// <summary>
        /// Close all forms. Dispose resources
        /// </summary>
        private void CloseForms()
        {
            // Each live form is closed, disposed and its field set to null, so the loaders and
            // AfterDeserialize build new instances afterwards.
            if (formNMEACom != null)
            {
                formNMEACom.Close();
                formNMEACom.Dispose();
                formNMEACom = null;
            }

            if (formMultipleSkyView != null)
            {
                formMultipleSkyView.Close();
                formMultipleSkyView.Dispose();
                formMultipleSkyView = null;
            }

            if (formMultipleSignalLevel != null)
            {
                formMultipleSignalLevel.Close();
                formMultipleSignalLevel.Dispose();
                formMultipleSignalLevel = null;
            }

            if (formMultipleSkyViewAssistance != null)
            {
                formMultipleSkyViewAssistance.Close();
                formMultipleSkyViewAssistance.Dispose();
                formMultipleSkyViewAssistance = null;
            }

            if (formMultipleSignalLevelAssistance != null)
            {
                formMultipleSignalLevelAssistance.Close();
                formMultipleSignalLevelAssistance.Dispose();
                formMultipleSignalLevelAssistance = null;
            }

            if (formPVT != null)
            {
                formPVT.Close();
                formPVT.Dispose();
                formPVT = null;
            }

            if (formChartView != null)
            {
                formChartView.Close();
                formChartView.Dispose();
                formChartView = null;
            }

            if (formDRmain != null)
            {
                formDRmain.Close();
                formDRmain.Dispose();
                formDRmain = null;
            }

            if (formFWconfig != null)
            {
                formFWconfig.Close();
                // Close raises FormClosed, whose handler FormFWConfigClosed sets formFWconfig to
                // null; this second test keeps Dispose from being called through a null field.
                if (formFWconfig != null)
                {
                    formFWconfig.Dispose();
                    formFWconfig = null;
                }
            }

            if (formMap != null)
            {
                formMap.ResetPanel();
                formMap.Close();
                formMap.Dispose();
                formMap = null;
            }

            if (formCYRIVEL != null)
            {
                formCYRIVEL.Close();
                formCYRIVEL.Dispose();
                formCYRIVEL = null;
            }

            if (formLogToolBar != null)
            {
                formLogToolBar.Close();
                formLogToolBar.Dispose();
                formLogToolBar = null;
            }

            if (formVersionInfo!=null)
            {
                formVersionInfo.Close();
                formVersionInfo.Dispose();
                formVersionInfo = null;
            }

            if (formWizardChoice != null)
            {
                formWizardChoice.Close();
                formWizardChoice.Dispose();
                formWizardChoice = null;
            }

            if (formCfgWizard != null)
            {
                formCfgWizard.Close();
                formCfgWizard.Dispose();
                formCfgWizard = null;
            }

            if (FDM!=null)
            {
                FDM.Close();
                FDM.Dispose();
                FDM = null;
            }
        }

        /// <summary>
        /// Update all forms concerning the cobobox list of devices.
        /// </summary>
        private void RefreshForms()
        {
            // One try covers all updates: if a form throws, the error is logged and the forms
            // after it in this order keep their previous lists.
            try
            {
                if (formNMEACom != null)
                {
                    // The commands form rebuilds its control-port list itself instead of being
                    // handed one.
                    formNMEACom.InitializeCBListOfCtrlPorts();
                }

                if (formMultipleSkyView != null)
                {
                    // Each call builds a fresh list from the manager, so no two forms hold the
                    // same list instance.
                    formMultipleSkyView.UpdateDeviceList((List<string>)(getListDeviceWithControlPort()));
                }

                if (formMultipleSignalLevel != null)
                {
                    formMultipleSignalLevel.UpdateDeviceList((List<string>)(getListDeviceWithControlPort()));
                }

                if (formMultipleSkyViewAssistance != null)
                {
                    // Assistance views get every assistance name the manager reports, connected or
                    // not.
                    formMultipleSkyViewAssistance.UpdateDeviceList((List<string>)(getListAssistanceWithControlPort()));
                }

                if (formMultipleSignalLevelAssistance != null)
                {
                    formMultipleSignalLevelAssistance.UpdateDeviceList((List<string>)(getListAssistanceWithControlPort()));
                }

                if (formPVT != null)
                {
                    formPVT.UpdateDeviceList((List<string>)(getListDeviceWithControlPort()));
                }

                if (formChartView != null)
                {
                    formChartView.UpdateDeviceList((List<string>)(getListDeviceWithControlPort()));
                }
                if (formDRmain != null)
                {
                    formDRmain.UpdateDeviceList((List<string>)(getListDeviceWithControlPort()));
                }
                if (formFWconfig != null)
                {
                    // Firmware configuration and CYRIVEL get only non-replay rovers, because
                    // replayed devices have no real receiver behind them.
                    formFWconfig.UpdateDeviceList((List<string>)(getListDeviceWithControlPortNotVirtual()));
                }

                if (formMap != null)
                {
                    formMap.UpdateDeviceList((List<string>)(getListDeviceWithControlPort()));
                }

                if (formCYRIVEL != null)
                {
                    formCYRIVEL.UpdateDeviceList((List<string>)(getListDeviceWithControlPortNotVirtual()));
                }
            }
            catch (Exception ex)
            {
                log.SetError(ex);
            }
        }

        private void getListDeviceWithCtlPort(ref List<string> DevList)
        {
            // Appends to the caller's list rather than replacing it; rovers with Control set are
            // added whether their port is connected or not.
            foreach ( var Info in GNSSStationCore.GSM.Manager?.GetRoverInformations())
            {
                if (Info.Control)
                    DevList.Add(Info.StationName);
            }
        }

        private void getListDeviceWithCtlPortNotVirtual(ref List<string> DevList)
        {
            foreach (var Info in GNSSStationCore.GSM.Manager?.GetRoverInformations())
            {
                // Same filter as above, but rovers with Replay set are left out.
                if (Info.Control && !Info.Replay)
                    DevList.Add(Info.StationName);
            }
        }
        public List<string> getVirtualDevicesList()
        {
            // Names of the rovers with Replay set, in the manager's order.
            return GNSSStationCore.GSM.Manager.GetRoverInformations().Where(RoverInf => RoverInf.Replay).Select(RoverInf => RoverInf.StationName).ToList(); 
        }
        public List<string> getListDeviceWithControlPort()
        {
            List<string> DevList = new List<string>();
            getListDeviceWithCtlPort(ref DevList);
            return DevList;
        }

        public List<string> getListDeviceWithControlPortNotVirtual()
        {
            List<string> DevList = new List<string>();
            getListDeviceWithCtlPortNotVirtual(ref DevList);
            return DevList;
        }

        public List<string> getListAssistanceWithControlPort()
        {
            List<string> DevList = new List<string>();

            // Every assistance the manager reports is listed; no control or connection flag is
            // checked.
            foreach (var Info in GNSSStationCore.GSM.Manager?.GetAssistanceInformations())
            {
                DevList.Add(Info.StationName);
            }

            return DevList;
        }

        public void getListDeviceWithControlPortConnected(ref List<string> DevList)
        {
            foreach (var Info in GNSSStationCore.GSM.Manager?.GetRoverInformations())
            {
                // Appends the names of rovers whose control port is connected, in the manager's
                // order.
                if (Info.Connected_control)
                    DevList.Add(Info.StationName);
            }
        }

        public void getListNMEADeviceWithControlPortConnected(ref List<string> DevList)
        {
            foreach (var Info in GNSSStationCore.GSM.Manager?.GetRoverInformations())
            {
                if (Info.Connected_control)
                    DevList.Add(Info.StationName);
            }
        }

        public void getListAssistanceWithControlPortConnected(ref List<string> DevList)
        {
            foreach (var Info in GNSSStationCore.GSM.Manager?.GetAssistanceInformations())
            {
                // Assistances are filtered on Connected, as they have no separate control-port
                // flag here.
                if (Info.Connected)
                    DevList.Add(Info.StationName);
            }
        }

        /// <summary>
        /// Check if DecoderRTCM exist in Device list
        /// </summary>
        /// <param name="DevList"></param>
        /// <returns></returns>
        public bool BinaryDeviceInList(List<string> DevList)
        {
            // True as soon as one rover known to the manager has an RTCM decoder.
            return GNSSStationCore.GSM.Manager.GetRoverInformations().Where(Information => Information.DecoderRTCM).Count() > 0;
        }

        /// <summary>
        /// Check if DecoderNMEA exist in Device list
        /// </summary>
        /// <param name="DevList"></param>
        /// <returns></returns>
        public bool NMEADeviceInList(List<string> DevList)
        {
            // SendCommand uses this to decide whether the NMEA commands form may be created.
            return GNSSStationCore.GSM.Manager.GetRoverInformations().Where(Information => Information.DecoderNMEA).Count() > 0;
        }

        public bool VirtualDeviceInList(List<string> DevList)
        {
            return GNSSStationCore.GSM.Manager.GetRoverInformations().Where(Information => Information.Replay).Count() > 0;
        }

        public List<string> GetListOfNMEADevices()
        {
            // Needs both a connected control port and an NMEA decoder; a rover with an NMEA
            // decoder on a closed port is left out.
            return GNSSStationCore.GSM.Manager.GetRoverInformations().Where(Information => Information.Connected_control && Information.DecoderNMEA).Select(Information => Information.StationName).ToList();
        }

        /// <summary>
        /// Get List of rovers with debug port
        /// </summary>
        /// <param name="DevList"></param>
        public void getListDeviceWithDebugPortConnected(ref List<string> DevList)
        {
            // A rover counts when its debug port is connected, or when its control port is
            // connected and carries a debug decoder.
            var selection = GNSSStationCore.GSM.Manager.GetRoverInformations().Where(Information => 
                            Information.Connected_debug || (Information.Connected_control && Information.DecoderDEBUG)).Select(Information => Information.StationName);
            // DevList is replaced by a new list, so anything the caller put in it before is
            // dropped, unlike the helpers above that append.
            DevList = selection.ToList();
        }

        /// <summary>
        /// Check if all port used are connected
        /// </summary>
        /// <returns></returns>
        public bool CheckAllPortsAvailableAreConnected()
        {
            // A rover fails the check when a port it uses (Control or Debug set) is not connected.
            // With no rovers at all the result is true.
            return GNSSStationCore.GSM.Manager.GetRoverInformations().Where(Information => 
                    (Information.Control && !Information.Connected_control) || (Information.Debug && !Information.Connected_debug)).Count() == 0;
        }

        #region Public Access
        public void ShowVersionInfo(Form mdiParent = null)
        {
            // A version form the user closed is disposed, so it is rebuilt; a live one only
            // receives the current rover list.
            if( (formVersionInfo == null) || (formVersionInfo.IsDisposed == true) )
            {
                formVersionInfo = new AlraLio.Forms.VersionInfo(LstRovers);
            }else
            {
                formVersionInfo.UpdateDeviceList(LstRovers);
            }
            // With the default null parent the form is shown as a normal window, not an MDI child.
            formVersionInfo.MdiParent = mdiParent;
            formVersionInfo.Show();
        }
        #endregion

        //------------------------------------------------------------------------
        // Get / Set
        //------------------------------------------------------------------------

        public string SessionName
        {
            get { return strSessionName; }
            set { strSessionName = value; }
        }

        /// <summary>
        /// Return a list of Rovers attached to the session
        /// </summary>
        /// <see cref="GNSSStationCore.GNSSStationRover.Names"/>
        public List<string> LstRovers
        {
            // Returns the live list itself; AddRover and RemoveDevice keep it in step with TSL and
            // the manager, so changes go through them.
            get { return lstRovers; }
        }


        public List<string> LstAssistances
        {
            get { return lstAssistances; }
        }

        public string TbinClassId
        {
            get { return strTbinClassId; }
            set { strTbinClassId = value; }
        }

        public string TbinMsgId
        {
            get { return strTbinMsgId; }
            set { strTbinMsgId = value; }
        }

        /// <summary>
        /// New in session V4
        /// </summary>
        /// <returns></returns>
        private void saveDataToBeSerializedForFormBinaryDecoding()
        {
            // Copies the commands form's size, position, state, visibility and selected command
            // into formNMEACommandLayout, which has to exist already; nothing is copied while the
            // form is closed.
            if (formNMEACom != null)
            {
                formNMEACommandLayout.size = formNMEACom.Size;
                formNMEACommandLayout.location = formNMEACom.Location;
                formNMEACommandLayout.windowState = formNMEACom.WindowState;
                formNMEACommandLayout.visible = formNMEACom.Visible;
                formNMEACommandLayout.SelectedCommand = formNMEACom.CB_COMMANDS.Text;
            }
        }

        /// <summary>
        /// Called when the session is loaded. Load all forms with right values
        /// </summary>
        /// <param name="form"></param>
        public void AfterDeserialize(Form form)
        {
            // Commands form / NMEA
            if (formNMEACom != null)
            {
                // The commands form is restored only when it already exists; unlike the forms
                // below it is not created from its layout.
                formNMEACom.Size = formNMEACommandLayout.size;
                formNMEACom.Location = formNMEACommandLayout.location;
                formNMEACom.WindowState = formNMEACommandLayout.windowState;
                formNMEACom.Visible = formNMEACommandLayout.visible;
                formNMEACom.CB_COMMANDS.Text = formNMEACommandLayout.SelectedCommand;
            }

            // DrMain / Dead Reck
            if (formDRmainLayout != null)
            {
                // Each layout that is present gets its form created if needed and parented to form
                // before Deserialize applies the saved values.
                if (formDRmain == null)
                    formDRmain = new FormDRmain();
                this.formDRmain.MdiParent = form;
                formDRmain.Deserialize(formDRmainLayout);
            }

            if (formChartViewLayout != null)
            {
                if (formChartView == null)
                    formChartView = new FormChartView(this);
                this.formChartView.MdiParent = form;
                formChartView.Deserialize(formChartViewLayout);
            }

            if (formMultipleSkyViewLayout != null)
            {
                if (formMultipleSkyView == null)
                    formMultipleSkyView = new FormMultipleSkyView(this);
                this.formMultipleSkyView.MdiParent = form;
                formMultipleSkyView.Deserialize(formMultipleSkyViewLayout);
            }

            if (formMultipleSignalLevelLayout != null)
            {
                if (formMultipleSignalLevel == null)
                    formMultipleSignalLevel = new FormMultipleSignalLevel(this);
                this.formMultipleSignalLevel.MdiParent = form;
                formMultipleSignalLevel.Deserialize(formMultipleSignalLevelLayout);
            }

            if (formMultipleSkyViewAssistanceLayout != null)
            {
                if (formMultipleSkyViewAssistance == null)
                    formMultipleSkyViewAssistance = new FormMultipleSkyView(this);
                this.formMultipleSkyViewAssistance.MdiParent = form;
                formMultipleSkyViewAssistance.Deserialize(formMultipleSkyViewAssistanceLayout);
            }

            if (formMultipleSignalLevelAssistanceLayout != null)
            {
                if (formMultipleSignalLevelAssistance == null)
                    formMultipleSignalLevelAssistance = new FormMultipleSignalLevel(this);
                this.formMultipleSignalLevelAssistance.MdiParent = form;
                formMultipleSignalLevelAssistance.Deserialize(formMultipleSignalLevelAssistanceLayout);
            }

            if (formCYRIVELSer != null)
            {
                if (formCYRIVEL == null)
                    formCYRIVEL = new FormSTAPGS(this);
                this.formCYRIVEL.MdiParent = form;
                formCYRIVEL.Deserialize(formCYRIVELSer);
            }

            if (formMapLayout != null)
            {
                if (formMap == null)
                    formMap = new FormMap(this);
                this.formMap.MdiParent = form;
                formMap.Deserialize(formMapLayout);
            }

            // Event subscriptions are not saved, so the session re-attaches to FormGUIEvent here;
            // formSessionSetup must be assigned before this call.
            formSessionSetup.FormGUIEvent += new FormSessionSetup.FormGUISessionEvent(this.FormSessionSetup_FormGUIEvent);

        }


        /// <summary>
        /// Called before session saving. Update all serializable fields
        /// </summary>
        public void BeforeSerialize()
        {
            // New from Session v4. To manage multiple Stations replace lstSerializedDevices by TSLSerialized.
            TSLDeviceNameSerialized = new List<string>();
            // Both lists are rebuilt on every save, so stations removed since the previous save do
            // not linger in the file.
            TSLSerialized = new List<TStationLayoutSer>();

            foreach (var Device in TSL.Keys)
            {
                TSLDeviceNameSerialized.Add(Device);
                // saveDataToBeSerialized has to run before objDeviceSer is read, since it fills
                // that layout.
                TSL[Device].saveDataToBeSerialized();
                TSLSerialized.Add(TSL[Device].objDeviceSer);
            }

            // Station identities are taken from the manager at save time, not built from
            // LstRovers.
            lstSerializedRovers = GNSSStationCore.GSM.Manager.GetRoverIDs();
            lstSerializeAssistance = GNSSStationCore.GSM.Manager.GetAssistanceIDs();

            // A layout field is overwritten only when its form is open; for a closed form the
            // previous value stays and is saved again.
            if (this.formDRmain != null)
            {
                formDRmainLayout = (TFormDRmainSer)formDRmain.Serialize();
            }

            if (this.formChartView != null)
            {
                formChartViewLayout = (TFormChartViewSer)formChartView.Serialize();
            }

            if (this.formMultipleSignalLevel != null)
            {
                formMultipleSignalLevelLayout = (TLayoutFormSer)formMultipleSignalLevel.Serialize();
            }

            if (this.formMultipleSkyView != null)
            {
                formMultipleSkyViewLayout = (TLayoutFormSer)formMultipleSkyView.Serialize();
            }

            if (this.formCYRIVEL != null)
            {
                formCYRIVELSer = (FormCYRIVELSer)formCYRIVEL.Serialize();
            }

            if (this.formMap != null)
            {
                this.formMapLayout = (FormMapSer)formMap.Serialize();
            }
        }

        /// <summary>
        /// Remove a device in the session
        /// </summary>
        /// <param name="Devicename">Device Name to removed</param>
        public void RemoveDevice(String Devicename, bool skipRefresh = false)
        {
            // Unknown names are ignored. The docked data form is removed and the station layout
            // closed before the rover is stopped and removed from the manager, and the setup form
            // is updated afterwards.
            if (TSL.ContainsKey(Devicename))
            {
                RemoveDockingFromPanel(AppSession.GetApplicationSession().TSL[Devicename].formDataDocking);

                TSL[Devicename].closeDevice();
                LstRovers.Remove(Devicename);
                TSL.Remove(Devicename);

                GNSSStationCore.GSM.IRover(Devicename).Stop(TYPE.ALL);
                GNSSStationCore.GSM.Manager.RemoveRover(Devicename);
                formSessionSetup.UpdateGUISessionSetup();
                // RemoveAllDevices passes true so the forms are refreshed once after its whole
                // loop instead of once per rover.
                if (!skipRefresh)
                    RefreshForms();
            }
        }

        public void RemoveAssistance(String AssistanceName)
        {
            // AddAssitance never docks a data form, so unlike RemoveDevice there is no panel to
            // clean up.
            if (TSL.ContainsKey(AssistanceName))
            {
                TSL[AssistanceName].closeDevice();
                LstAssistances.Remove(AssistanceName);
                TSL.Remove(AssistanceName);

                GNSSStationCore.GSM.IAssistance(AssistanceName).Stop(TYPE.ALL);
                GNSSStationCore.GSM.Manager.RemoveAssistance(AssistanceName);
                RefreshForms();
            }
        }

        /// <summary>
        /// Remove all the devices in the session
        /// </summary>
        public void RemoveAllDevices()
        {
            // The setup form is hidden first, so it must be assigned.
            formSessionSetup.Hide();
            // A copy of the names is iterated because RemoveDevice removes each name from
            // LstRovers while the loop runs.
            foreach (string element in
                (from string str in LstRovers
                    // cast result to a list so this operation is only performed once
                select str into selectedStr
                select selectedStr).ToList())
            {
                // remove one element
                RemoveDevice(element, true);
            }
            // Listeners and forms are updated once for the whole removal.
            SessionEvt(this, TSessionEventArgs.UpdateDevice());
            RefreshForms();
        }

        /// <summary>
        /// Load a serialized device in the session
        /// </summary>
        /// <param name="LTTestPlanDevices">Devices list to load</param>
        /// <returns></returns>
        public bool LoadDevices(List<RoverStationIdentity> LTTestPlanDevices)
        {
            bool bStatus = true;
            foreach (RoverStationIdentity RSI in LTTestPlanDevices)
            {
                // The loop stops at the first rover that fails; rovers added before it stay in the
                // session and false is returned.
                if( !AppSession.GetApplicationSession().AddRover(RSI) )
                {
                    bStatus = false;
                    break;
                }
            }
            // The setup form may be absent here, hence the null-conditional call.
            formSessionSetup?.UpdateGUISessionSetup();
            return bStatus;
        }


        public bool AddRover(RoverStationIdentity roverStationIdentity)
        {
            // At most four rovers: adding a fifth returns false without asking the manager.
            if (LstRovers.Count == 4)
            {
                return false;
            }

            bool r = false;
            try
            {
                // A FileReplay makes the rover a replay of that file, so only the product and main
                // decoders are passed; otherwise all serial, decoder and assistance settings go to
                // the manager.
                if (roverStationIdentity.FileReplay != null)
                {
                    r = GNSSStationCore.GSM.Manager.AddReplay(roverStationIdentity.FileReplay, roverStationIdentity.Product, roverStationIdentity.MainDecoders);
                }
                else
                {
                    r = GNSSStationCore.GSM.Manager.AddRover(roverStationIdentity.RoverName, roverStationIdentity.Product,
                        roverStationIdentity.MainSerial,
                        roverStationIdentity.MainDecoders, roverStationIdentity.SecondserialSettings,
                        roverStationIdentity.SecondDecoders, roverStationIdentity.Assistance,
                        roverStationIdentity.AssistanceName, roverStationIdentity.AssistancePort);
                }
                // Local state changes only after the manager accepted the rover: the name is
                // listed, a TStationLayout keyed by it is made, and its data form is docked.
                if (r)
                {
                    LstRovers.Add(roverStationIdentity.RoverName);
                    // Create an ID for this rover within the application.
                    TSL.Add(roverStationIdentity.RoverName, new TStationLayout(roverStationIdentity.RoverName));
                    AddDockingToPanel(TSL[roverStationIdentity.RoverName].formDataDocking);
                    RefreshForms();
                }
            }
            catch (Exception ex)
            {
                // Exceptions, such as one from TSL.Add for a name already present, are logged and
                // the current value of r is returned.
                log.SetError(ex);
            }
            return r;
        }

        /// <summary>
        /// Add an assistance to the session
        /// </summary>
        /// <param name="AssistanceIdentity">Assistance to add</param>
        /// <returns>True if well added</returns>
        public bool AddAssitance(AssistanceStationIdentity AssistanceIdentity)
        {
            // One assistance per session; a second one returns false without asking the manager.
            if (LstAssistances.Count == 1)
            {
                return false;
            }
            // If the manager refuses the assistance, nothing is stored locally.
            bool r = GNSSStationCore.GSM.Manager.AddAssistance(AssistanceIdentity);
            if (r == false)
                return false;

            LstAssistances.Add(AssistanceIdentity.AssistanceName);

            // Create an ID for this rover within the application.
            TSL.Add(AssistanceIdentity.AssistanceName, new TStationLayout(AssistanceIdentity.AssistanceName));

            RefreshForms();

            return r;
        }
        public void AddDockingToPanel( FormDataDock _formInstance)
        {
            // WinForms refuses a top-level form as a child control, so TopLevel is cleared before
            // the form goes into the panel.
            _formInstance.TopLevel = false;
            _formInstance.Dock = DockStyle.Top;
            _FLPMainDock.Controls.Add(_formInstance);
            _formInstance.Show();
        }

        private void RemoveDockingFromPanel(FormDataDock _formInstance)
        {
            // Both the panel and the form may be null; the form is disposed after leaving the
            // panel.
            if( _FLPMainDock != null )
                _FLPMainDock.Controls.Remove(_formInstance);
            if ( _formInstance != null )
                _formInstance.Dispose();
        }

        /// <summary>
        /// Request a event to the session.
        /// </summary>
        /// <param name="e">Event info</param>
        public void RequestSessionEvt(TSessionEventArgs e)
        {
            // Lets other components raise SessionEvt on this session with an event of their
            // choosing.
            if (SessionEvt != null)
                SessionEvt(this, e);
        }

        [NonSerialized()]
        protected static Tools.ErrorIO log = new Tools.ErrorIO((int)Tools.ApplicationSystem.GroupID.MANAGER, (int)Tools.ApplicationSystem.ID.SESSION, Tools.Vortex.Collect);
        private string strSessionName;
        private string strTbinClassId;
        private string strTbinMsgId;
        private List<string> lstRovers;
        private List<string> lstAssistances;

        #region IDisposable Support
        protected virtual void Dispose(bool disposing)
        {
            // Managed disposal only closes the forms; stations stay with the manager, and
            // releaseSession is what removes them.
            if (disposing)
            {
                CloseForms();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

    }
}
