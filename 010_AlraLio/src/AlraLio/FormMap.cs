/*
 * Plots the GNSS and DR positions of connected devices on a map and keeps a per-device colour
 * legend. Station data events arrive in NewPosInfoEventHandler and NewDRInfoEventHandler, which
 * are marshalled to the UI thread and put points into per-device queues through SetNewPosition.
 * The TSetMarker timer then empties those queues onto onLineMap once per tick. Connection events
 * add or remove a device's queues and register or unregister both handlers, and the settings
 * checkboxes set flags that the handlers and the tick read. Closing the form only hides it;
 * ShowPanel later rebuilds the device list and restarts the timer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Tools;

using GMap.NET;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;
using GMap.NET.MapProviders;
using GMap.NET;

using GNSSStationCore;
using AlraLio.Serialization;


namespace AlraLio
{
    public partial class FormMap : FormTeseoSuiteDesign, ISerializable
    {
        #region Local Variables
        /// <summary>
        /// Shared by all instances; every handler that catches an exception writes it here instead
        /// of rethrowing.
        /// </summary>
        private static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.FORM, (int)ApplicationSystem.ID.MAP, Vortex.Collect);
        private Tools.OnLineMap onLineMap;
        /// <summary>
        /// Keyed by device name. An entry exists only between that device's connect and disconnect
        /// events, and SetNewPosition drops points for any name without an entry.
        /// </summary>
        private Dictionary<String, DevicePosition> DCollectionDeviceData = new Dictionary<string, DevicePosition>();
        private bool update = true;
        /// <summary>
        /// These three flags mirror the DR checkboxes. They are set only in the checkbox handlers
        /// and read by the DR event handler and the timer tick.
        /// </summary>
        private bool PlotDRonlyOnGNSSLost;
        private bool UnPlotUncalibratedDR;
        private bool PlotDR;
        /// <summary>
        /// Set by HidePanel and FormClosing. ShowPanel rebuilds the device list and restarts the
        /// timer only when this is true.
        /// </summary>
        private bool _HideReq;
        private TSession _objSession;
        private bool InitialPosition;
        private ConnectedDevicesHandlers CDH;
        /// <summary>
        /// Used both as a dropdown entry and as the value ToolStripMenuItem_Click compares against,
        /// so a device with this exact name would be taken as a request to select all devices.
        /// </summary>
        private const string LabelAllDevices = "All devices";

        /// <summary>
        /// Holds the points received between two timer ticks, GNSS fixes and DR points in separate
        /// FIFO queues, so they are drawn in arrival order.
        /// </summary>
        private class DevicePosition
        {
            public Queue<OnLineMap.Point> _buffer_GNSS;
            public Queue<OnLineMap.Point> _buffer_DR;

            public DevicePosition()
            {
                this._buffer_GNSS = new Queue<OnLineMap.Point>();
                this._buffer_DR = new Queue<OnLineMap.Point>();
            }
        }


        public delegate void SettingsVisibilityChange(bool visible);
        /// <summary>
        /// Raised by ShowSettings and HideSettings with the new visibility. The constructor
        /// attaches an empty handler, so raising it never finds a null delegate once the
        /// constructor has run.
        /// </summary>
        public event SettingsVisibilityChange OnSettingsVisibilityChange;
        #endregion

        #region Properties of Settings Panel Elements
        /// <summary>
        /// Is history/tracking active?
        /// </summary>
        public bool KeepHistory {
            get { return cbHistory.Checked; }
            set { cbHistory.Checked = value; }
        }

        /// <summary>
        /// Is satellite view active?
        /// </summary>
        public bool IsSatelliteView {
            get { return cbSatellite.Checked; }
            set { cbSatellite.Checked = value; }
        }

        /// <summary>
        /// Is auto-follow active?
        /// </summary>
        public bool IsAutoFollow {
            get { return cbMarkerCenter.Checked; }
            set { cbMarkerCenter.Checked= value; }
        }

        /// <summary>
        /// Is DR markers drawing active?
        /// </summary>
        public bool ShowDRMarkers {
            // Setting Checked fires CHK_ALWAYS_DR_CheckedChanged, which unchecks both dependent
            // options and clears the map, so assign this before the two properties below.
            get { return CHK_ALWAYS_DR.Checked; }
            set { CHK_ALWAYS_DR.Checked = value; }
        }

        /// <summary>
        /// Is drawing of DR markers limited to periods with lost GNSS signal?
        /// </summary>
        public bool ShowDROnlyIfGNSSSignalLost {
            get { return CHK_DR_ON_LOST.Checked; }
            set { CHK_DR_ON_LOST.Checked = value; }
        }

        /// <summary>
        /// Is drawing of DR markers limited to periods whith the algorithm is calibrated?
        /// </summary>
        public bool ShowDROnlyIfCalibrated {
            get { return CHK_CALIBRATED.Checked; }
            set { CHK_CALIBRATED.Checked = value; }
        }

        /// <summary>
        /// Does this map panel have the settings panel visible?
        /// </summary>
        public bool SettingsVisible {
            get { return !splcMap.Panel2Collapsed; }
            // Goes through ShowSettings and HideSettings so that the menu text, the panel state
            // and the event stay in step.
            set { if(value) ShowSettings(); else HideSettings(); }
        }

        /// <summary>
        /// Shows the settings panel.
        /// </summary>
        public void ShowSettings() {
            viewSettingsToolStripMenuItem.Text = "Hide settings";
            splcMap.Panel2Collapsed = false;
            // Relies on the no-op handler added at the end of the constructor.
            OnSettingsVisibilityChange(true);
        }

        /// <summary>
        /// Hides the settings panel.
        /// </summary>
        public void HideSettings() {
            viewSettingsToolStripMenuItem.Text = "View settings";
            splcMap.Panel2Collapsed = true;
            OnSettingsVisibilityChange(false);
        }

        /// <summary>
        /// Toggles visibility of settings panel.
        /// </summary>
        public void ToggleSettings() {
            // Panel2Collapsed is the single source of truth for visibility; the menu text only
            // follows it.
            if(splcMap.Panel2Collapsed) ShowSettings(); else HideSettings();
        }

        #endregion

        #region Form-management methods
        /// <summary>
        /// Default class constructor.
        /// </summary>
        /// <param name="objSessionInOut">current working session</param>
        public FormMap(TSession objSessionInOut)
        {
            // InitializeComponent wires the checkbox and timer handlers, and those handlers use
            // onLineMap. The map is created below, so no handler may fire before then.
            InitializeComponent();
            _objSession = objSessionInOut;

            // Start OnlineMap
            onLineMap = new OnLineMap();
            // Replaces the designer's gmap field with the control owned by onLineMap. Later uses
            // of gmap, such as the provider switch, tile-cache cancel and context menu, act on
            // that control.
            gmap = onLineMap.gmap;

            //Add the map to the panel of the splitter
            splcMap.Panel1.Controls.Add(gmap);

            //Start the DeviceList
            InitDeviceList();

            //Hide Settings Panel
            splcMap.Panel2Collapsed = true;

            // Right-clicking the map opens the menu that toggles settings and clears history.
            gmap.ContextMenuStrip = this.cmsMapSettings;

            //Initially, any function that takes a bool as parameter is employed
            OnSettingsVisibilityChange += (visible) => { return; };
        }
        
        /// <summary>
        /// Only queues the point; drawing happens on the next TSetMarker tick. Both event handlers
        /// call this on the UI thread, the same thread the Forms timer ticks on, so the queues are
        /// not touched concurrently.
        /// </summary>
        public void SetNewPosition(string DeviceName, double lat, double lon, bool IsGNSS)
        {
            if (IsGNSS)
            {
                if (DCollectionDeviceData.ContainsKey(DeviceName))
                    DCollectionDeviceData[DeviceName]._buffer_GNSS.Enqueue(new OnLineMap.Point(lat, lon));
            }
            else
            {
                if (DCollectionDeviceData.ContainsKey(DeviceName))
                    DCollectionDeviceData[DeviceName]._buffer_DR.Enqueue(new OnLineMap.Point(lat, lon));
            }
        }

        /// <summary>
        /// Applies the checkboxes' starting state to the map view before the first tick draws
        /// anything.
        /// </summary>
        private void FormMap_Load(object sender, EventArgs e)
        {
            onLineMap.View(cbMarkerCenter.Checked, cbHistory.Checked);

            TSetMarker.Start();

        }

        private void objDBBinary__PlayerMoveBackwardEvt(object sender, EventArgs e)
        {
            onLineMap.ClearAll();
        }
        #endregion


        #region Management of DeviceList
        /// <summary>
        /// Initializes the device list.
        /// </summary>
        private void InitDeviceList()
        {
            // A new instance is created on every call, including each ShowPanel after a hide.
            CDH = new ConnectedDevicesHandlers();

            CDH._ConnectionEvents += CDH__ConnectionEvents;
            CDH._DeviceUpdateEvents += CDH__DeviceUpdateEvents;



            // The handlers are subscribed above before this call, so any connection or update
            // events raised during it reach this form.
            CDH.UpdateDevices(_objSession.getListDeviceWithControlPort());

            // With zero devices nothing is selected, with one its name is selected, and with two
            // or more all of them are selected.
            switch (CDH.GetDevicesNameForSelection().Count())
            {
                case 0:
                    break;
                case 1:
                    CDH.SelectOneDevice(CDH.GetDevicesNameForSelection()[0]);
                    break;
                default:
                    CDH.SelectAllDevices();
                    break;
            }


        }

        private void CDH__DeviceUpdateEvents(object sender, ConnectedDevicesHandlers.InfoDeviceUpdate e)
        {
            // A selection change only updates the button text, while any other update rebuilds the
            // whole dropdown.
            if (e.Selection)
            {
                UpdateChoiceListSelection(e.DeviceNameSelection);
            }
            else
            {
                UpdateDeviceChoiceList();
            }
        }

        private void CDH__ConnectionEvents(object sender, ConnectedDevicesHandlers.InfoConnectionDevice e)
        {
            if (e.connected)
            {                
                // Dictionary.Add throws on a name that is already present, so each connect must be
                // matched by a disconnect. Both handlers are registered on the same device, and
                // each one filters for its own event type.
                DCollectionDeviceData.Add(e.DeviceName, new DevicePosition());
                ((IGNSSStation)GSM.Manager.GetRoverInterface(e.DeviceName)).RegisterServiceDataEvent(new GNSSStation.DataEvent(this.NewPosInfoEventHandler));
                ((IGNSSStation)GSM.Manager.GetRoverInterface(e.DeviceName)).RegisterServiceDataEvent(new GNSSStation.DataEvent(this.NewDRInfoEventHandler));
            }
            else
            {
                // The entry is removed first so that later SetNewPosition calls for this name are
                // dropped. The device's drawings are then cleared, and unregistering is skipped
                // through ?. when no rover interface is returned.
                DCollectionDeviceData.Remove(e.DeviceName);
                onLineMap.ClearAll(e.DeviceName);
                ((IGNSSStation)GSM.Manager.GetRoverInterface(e.DeviceName))?.UnRegisterServiceDataEvent(new GNSSStation.DataEvent(this.NewPosInfoEventHandler));
                ((IGNSSStation)GSM.Manager.GetRoverInterface(e.DeviceName))?.UnRegisterServiceDataEvent(new GNSSStation.DataEvent(this.NewDRInfoEventHandler));
            }
        }

        /// <summary>
        /// Rebuilds the dropdown from scratch, so click handlers are attached only to the new items
        /// and never pile up.
        /// </summary>
        private void UpdateDeviceChoiceList()
        {
            this.tsDDbtn.DropDownItems.Clear();
            foreach (string dev in CDH.GetDevicesNameForSelection())
            {
                this.tsDDbtn.DropDownItems.Add(dev);
            }

            // An "All devices" entry is added only when there is more than one device. For
            // example, two devices give three items and the text "All devices", while one device
            // gives a single item and its name as the text.
            if (tsDDbtn.DropDownItems.Count > 1)
            {
                this.tsDDbtn.DropDownItems.Add(LabelAllDevices);
                this.tsDDbtn.Text = LabelAllDevices;
            }
            else if (this.tsDDbtn.DropDownItems.Count>0)
            {
                this.tsDDbtn.Text = CDH.GetDevicesNameForSelection()[0];
            }

            // Every item gets the same handler, including the "All devices" entry; the handler
            // tells the entries apart by their text.
            foreach (ToolStripMenuItem tmi in tsDDbtn.DropDownItems)
            {
                tmi.Click += ToolStripMenuItem_Click;
            }


        }

        private void UpdateChoiceListSelection(string Selection)
        {
            this.tsDDbtn.Text = Selection;
        }
        #endregion

        #region Update management methods
        /// <summary>
        /// Drops every device entry as well as the drawings. Queues come back only through new
        /// connect events.
        /// </summary>
        public void ResetPanel()
        {
            this.gmap.Manager.CancelTileCaching();
            this.onLineMap.ClearAll();
            this.DCollectionDeviceData.Clear();
        }

        public void ShowPanel()
        {
            this.Visible = true;
            // A plain Show after no hide keeps the existing device list and timer state.
            if (_HideReq)
            {
                InitDeviceList();
                _HideReq = false;
                TSetMarker.Start();
            }
        }

        public void HidePanel()
        {
            // The timer is stopped before anything is cleared so that no tick runs against
            // half-reset data.
            TSetMarker.Stop();
            this.CDH.UpdateDevices(new List<string>());
            ResetPanel();
            _HideReq = true;
            viewSettingsToolStripMenuItem.Text = "View settings";
            splcMap.Panel2Collapsed = true;
            this.Visible = false;
        }
        #endregion

        #region eventi
        private void TSetMarker_Tick(object sender, EventArgs e)
        {
            // The legend is rebuilt when onLineMap's client list differs from the dictionary keys,
            // or when the label count is not two per client. For example, 3 clients with 6 labels
            // skips the rebuild, while 3 clients with 4 labels triggers it.
            if (!ToolList.TL_CompareList(onLineMap.GetClient(), DCollectionDeviceData.Keys.ToList()) || (onLineMap.GetClient().Count() * 2) != TLP_LEGEND.Controls.Count)
            {
                TLP_LEGEND.Controls.Clear();
                int i = 0;
                foreach (var devname in DCollectionDeviceData.Keys)
                {
                    Color GColor = new Color();
                    Color DColor = new Color();
                    // When GetLegend returns false no labels are added for that device. The count
                    // check then fails again on the next tick and the legend is rebuilt once more.
                    if (onLineMap.GetLegend(devname, ref GColor, ref DColor))
                    {
                        Label lab = new Label();
                        lab.Text = String.Format("GNSS: {0}", devname);
                        lab.ForeColor = GColor;
                        lab.Dock = DockStyle.Fill;
                        TLP_LEGEND.Controls.Add(lab, 0, i);

                        lab = new Label();
                        lab.Text = String.Format("DR: {0}", devname);
                        lab.ForeColor = DColor;
                        lab.Dock = DockStyle.Fill;
                        TLP_LEGEND.Controls.Add(lab, 0, i);
                    }
                }
            }


            // Within each device, queued GNSS points are drawn before the DR points of the same
            // tick.
            foreach (var devname in DCollectionDeviceData.Keys)
            {
                bool wasLost = false;
                while (DCollectionDeviceData[devname]._buffer_GNSS.Count > 0)
                {
                    wasLost = true;
                    OnLineMap.Point NewPoint = DCollectionDeviceData[devname]._buffer_GNSS.Dequeue();
                    // cbHistory.Checked is passed with each point, so onLineMap decides whether
                    // earlier points stay on the map.
                    onLineMap.AddGnssPoint(devname, NewPoint, cbHistory.Checked);
                }

                // With the "only on GNSS lost" option set, a tick that drew fixes clears this
                // device's DR track and discards its DR queue, so those DR points are never
                // drawn.
                if (wasLost && PlotDRonlyOnGNSSLost) { DCollectionDeviceData[devname]._buffer_DR.Clear(); onLineMap.ClearDR(devname); continue; }
                
                // This is reached only when no fixes were drawn this tick or the "only on GNSS
                // lost" option is off.
                while (DCollectionDeviceData[devname]._buffer_DR.Count > 0)
                {
                    OnLineMap.Point NewPoint = DCollectionDeviceData[devname]._buffer_DR.Dequeue();
                    onLineMap.AddDRPoint(devname, NewPoint, cbHistory.Checked);
                }

            }
        }
        #endregion

        #region ContextMenu
        /// <summary>
        /// Handles visibility of the settings panel.
        /// </summary>
        private void viewSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Acts on the settings panel whichever state it is in, because ToggleSettings reads
            // Panel2Collapsed.
            ToggleSettings();
        }
        #endregion

        #region Menu Setting item actions
        
        /// <summary>
        /// Runs the same steps as HidePanel, and also cancels the close and resets InitialPosition.
        /// </summary>
        private void FormMap_FormClosing(object sender, FormClosingEventArgs e)
        {
            TSetMarker.Stop();
            this.CDH.UpdateDevices(new List<string>());
            ResetPanel();
            // Cancelling keeps the form instance alive, so ShowPanel can show it again with its
            // settings intact.
            e.Cancel = true;
            _HideReq = true;
            viewSettingsToolStripMenuItem.Text = "View settings";
            splcMap.Panel2Collapsed = true;
            InitialPosition = false;
            this.Visible = false;
        }

        /// <summary>
        /// Reacts only to PVT events and records a GNSS point only when the fix text contains "2D"
        /// or "3D". It uses the DR data's GNSS coordinates when IsCoordinateRealSat is set, and the
        /// PVT decimal latitude and longitude otherwise.
        /// </summary>
        public void NewPosInfoEventHandler(object sender, GNSSStationDataEvent evt)
        {
            try
            {
                if (evt.EventList.Contains(GNSSStationDataEvent.DataEventType.PVT))
                {
                    if (this.InvokeRequired)
                    {
                        // BeginInvoke returns without waiting, and the PVT and DR data are read
                        // when the delegate runs on the UI thread, not when the event was raised.
                        this.BeginInvoke(new MethodInvoker(() =>
                           {
                               TPVT v = GSM.GetMD_GNSS(evt.DeviceName).GetPVT();
                               GNSSStationCore.TDRData d = GSM.GetMD_DR(evt.DeviceName).GetDR();
                               if (v.ValueFixIs.Contains("2D") || v.ValueFixIs.Contains("3D"))
                               {
                                   if (d != null && d.IsCoordinateRealSat)
                                       this.SetNewPosition(evt.DeviceName, d.ValueLatGNSS, d.ValueLonGNSS, true);
                                   else
                                       this.SetNewPosition(evt.DeviceName, v.ValueDecLatitudeIs, v.ValueDecLongitudeIs, true);
                               }
                               return;
                           }));
                    }
                    else
                    {
                        TPVT v = GSM.GetMD_GNSS(evt.DeviceName).GetPVT();
                        GNSSStationCore.TDRData d = GSM.GetMD_DR(evt.DeviceName).GetDR();
                        if (v.ValueFixIs.Contains("2D") || v.ValueFixIs.Contains("3D"))
                        {
                            if (d != null && d.IsCoordinateRealSat)
                                this.SetNewPosition(evt.DeviceName, d.ValueLatGNSS, d.ValueLonGNSS, true);
                            else
                                this.SetNewPosition(evt.DeviceName, v.ValueDecLatitudeIs, v.ValueDecLongitudeIs, true);
                        }
                    }
                }
            }
            catch(Exception e)
            {
                // Only catches failures on the calling thread. An exception inside the BeginInvoke
                // delegate is raised later on the UI thread, outside this try.
                FormMap.log.SetError(e);
            }
        }

        /// <summary>
        /// Records a DR point only when PlotDR is on and both coordinates are nonzero. It also
        /// skips the point when the calibrated-only filter is set and the data is not calibrated.
        /// For example, a latitude of 0 with a nonzero longitude is dropped.
        /// </summary>
        public void NewDRInfoEventHandler(object sender, GNSSStationDataEvent evt)
        {
            try
            {
                if (evt.EventList.Contains(GNSSStationDataEvent.DataEventType.DR))
                {
                    if (this.InvokeRequired)
                    {
                        this.BeginInvoke(new MethodInvoker(() =>
                           {
                               GNSSStationCore.TDRData d = GSM.GetMD_DR(evt.DeviceName).GetDR();
                               if (d != null && d.ValueDLatIs != 0 && d.ValueDLongIs != 0 && PlotDR)
                               {
                                   if (UnPlotUncalibratedDR && !d.Dr_is_calib)
                                       return;
                                   this.SetNewPosition(evt.DeviceName, d.ValueDLatIs, d.ValueDLongIs, false);
                               }
                               return;
                           }));
                    }
                    else
                    {
                        GNSSStationCore.TDRData d = GSM.GetMD_DR(evt.DeviceName).GetDR();
                        if (d.ValueDLatIs != 0 && d.ValueDLongIs != 0 && PlotDR)
                        {
                            if (UnPlotUncalibratedDR && !d.Dr_is_calib)
                                return;
                            this.SetNewPosition(evt.DeviceName, d.ValueDLatIs, d.ValueDLongIs, false);
                        }
                    }
                }
            }
            catch(Exception e)
            {
                FormMap.log.SetError(e.ToString());
            }
        }
        #endregion

        /// <summary>
        /// A non-empty list selects all devices when there are several, or the single one
        /// otherwise, and restarts the timer if it was stopped. An empty list stops the timer and
        /// clears the dropdown and the map.
        /// </summary>
        public void UpdateDeviceList(List<String> NewDeviceList)
        {
            this.CDH.UpdateDevices(NewDeviceList);
            if (NewDeviceList.Count > 0)
            {
                try
                {
                    if (this.CDH.GetDevicesNameForSelection().Count() > 1)
                    {
                        CDH.SelectAllDevices();
                    }
                    else
                    {
                        CDH.SelectOneDevice(this.CDH.GetDevicesNameForSelection()[0]);
                    }

                    // The timer is stopped only by an earlier empty list here or by
                    // HidePanel/FormClosing, so this restarts it after an empty list.
                    if (!TSetMarker.Enabled)
                    {
                        TSetMarker.Enabled = true;
                        TSetMarker.Start();
                    }
                }
                catch (Exception e)
                {
                    FormMap.log.SetError(e);
                }
            }
            else
            {
                TSetMarker.Stop();
                TSetMarker.Enabled = false;
                this.tsDDbtn.DropDownItems.Clear();
                this.tsDDbtn.Text = "";
                this.onLineMap.ClearAll();
            }
        }

        private void ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The item text is the device name, except for the "All devices" entry added in
            // UpdateDeviceChoiceList.
            string ChosenDeviceName = ((ToolStripMenuItem)sender).Text;
            if (ChosenDeviceName == LabelAllDevices)
            {
                this.CDH.SelectAllDevices();
            }
            else
            {
                this.CDH.SelectOneDevice(ChosenDeviceName);
            }
        }


        #region CheckEvents
        private void cbSatellite_CheckedChanged(object sender, EventArgs e)
        {
            // Switches between the Bing satellite and Bing road providers on the control taken
            // from onLineMap.
            if (((CheckBox)sender).Checked) gmap.MapProvider = BingSatelliteMapProvider.Instance;
            else gmap.MapProvider = BingMapProvider.Instance;
        }

        /// <summary>
        /// Context Menu item for clearing history.
        /// </summary>
        private void clearHistoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            onLineMap.ClearAll();
        }

        private void cbHistory_CheckedChanged(object sender, EventArgs e)
        {
            // Turning history off first removes the drawn tracks, then the view is reapplied with
            // the new setting.
            if(!((CheckBox)sender).Checked) onLineMap.ClearAll();
            onLineMap.View(cbMarkerCenter.Checked, cbHistory.Checked);
        }

        private void CHK_ALWAYS_DR_CheckedChanged(object sender, EventArgs e)
        {
            // Turning DR on enables both sub-options, and turning it off disables them and removes
            // all DR drawings. Either way both sub-boxes are unchecked, which fires their
            // handlers, and the two flags are reset directly as well.
            if (((CheckBox)sender).Checked)
            {
                CHK_DR_ON_LOST.Enabled = true;
                CHK_DR_ON_LOST.Checked = false;
                CHK_CALIBRATED.Enabled = true;
                CHK_CALIBRATED.Checked = false;
                UnPlotUncalibratedDR = false;
                PlotDRonlyOnGNSSLost = false;
            }
            else
            {
                CHK_DR_ON_LOST.Enabled = false;
                CHK_DR_ON_LOST.Checked = false;
                CHK_CALIBRATED.Enabled = false;
                CHK_CALIBRATED.Checked = false;
                UnPlotUncalibratedDR = false;
                PlotDRonlyOnGNSSLost = false;

                onLineMap.ClearAllDR();
            }

            // NewDRInfoEventHandler reads this flag, so while it is false no new DR points are
            // queued.
            PlotDR = ((CheckBox)sender).Checked;
            onLineMap.ClearAll();
        }

        private void CHK_CALIBRATED_CheckedChanged(object sender, EventArgs e)
        {
            // NewDRInfoEventHandler reads this flag; changing it clears the map so old and new
            // filtering are not mixed.
            UnPlotUncalibratedDR = ((CheckBox)sender).Checked;
            
            onLineMap.ClearAll();
        }

        private void CHK_DR_ON_LOST_CheckedChanged(object sender, EventArgs e)
        {
            // The timer tick reads this flag to discard DR points in any tick that drew GNSS
            // fixes.
            PlotDRonlyOnGNSSLost = ((CheckBox)sender).Checked;
            onLineMap.ClearAll();
        }
        #endregion

        #region Serialization
        /// <summary>
        /// Serializes this instance of FormMap into a FormMapSer.
        /// </summary>
        /// <returns>A serialized AlraLio.Serialization.FormMapSer</returns>
        public object Serialize() {
            // FormMapSer reads this form's state in its constructor.
            return new FormMapSer(this);
        }

        /// <summary>
        /// Completely overwrites this instance of FormMap with provided serialized data.
        /// </summary>
        /// <param name="input">Input: a AlraLio.Serialization.FormMapSer</param>
        public void Deserialize(object input) {
            // Input must be a non-null FormMapSer; anything else throws before any state changes.
            if(input == null) throw new ArgumentNullException("input");
            if(!(input is FormMapSer)) throw new ArgumentException(String.Format("Input is not of type AlraLio.Serialization.FormMapSer but {0}", input.GetType().FullName), "input");

            FormMapSer formMapSer = (FormMapSer) input;

            // Layout
            Utils.WinFormComponentUtils.DeserializeLayout(this, formMapSer.Layout);

            // Config values
            SettingsVisible = !formMapSer.SettingsPanelCollapsed;
            // Each setter fires the checkbox's CheckedChanged handler, so restoring values can
            // clear the map or switch the map provider as side effects.
            KeepHistory = formMapSer.HistoryEnabled;
            IsSatelliteView = formMapSer.SatViewEnabled;
            IsAutoFollow = formMapSer.AutoFollowEnabled;
            // Set before the two sub-options because its handler unchecks them. They are restored
            // only when DR is on, since they stay disabled otherwise.
            ShowDRMarkers = formMapSer.DRMarkersEnabled;
            if (ShowDRMarkers) {
                ShowDROnlyIfGNSSSignalLost = formMapSer.DRMarkersOnSignalLost;
                ShowDROnlyIfCalibrated = formMapSer.DRMarkersIfCalibrated;
            }
        }
        #endregion

        private void cbMarkerCenter_CheckedChanged(object sender, EventArgs e)
        {
            // Reapplies both auto-follow and history to the view, because View takes both values
            // together.
            onLineMap.View(cbMarkerCenter.Checked, cbHistory.Checked);
        }

    }
}
