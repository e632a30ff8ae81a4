/*
 * Shows satellite sky charts for one or more GNSS devices in a grid of up to two columns, and
 * rebuilds the grid whenever the set of devices changes. _DDeviceSelected holds the sky view for
 * each device, and _DTMLC holds the container placed in the grid for it. LocateGraph creates a
 * container for each device that lacks one and subscribes this form to that device's data events.
 * Each path that changes the set first unsubscribes and removes the existing containers. Incoming
 * GNSS data is read as satellite info and queued to the UI thread for drawing.
 */
namespace AlraLio {
    using GNSSStationCore;
    using static GNSSStationCore.GSM;
    using AlraLio.Serialization;
    using AlraLio.Utils;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using Tools;
    using static Tools.ApplicationSystem;
    using Tools.DictionnaryUtils;

    public class FormMultipleSkyView : FormTeseoSuiteDesign, ISerializable {
        private TSession _Session;
        /// <summary>
        /// Keyed by device name; the keys decide which devices are shown.
        /// </summary>
        private Dictionary<string, TGraphSkyView> _DDeviceSelected;
        /// <summary>
        /// Grid container for each device; a device missing here gets a new container and a new
        /// event subscription on the next LocateGraph.
        /// </summary>
        private Dictionary<string, TMLC> _DTMLC;
        private static ErrorIO log = new ErrorIO((int)Tools.ApplicationSystem.GroupID.GRAPHICS, (int)Tools.ApplicationSystem.ID.SKY_VIEW, new Action<Information>(Vortex.Collect));
        private TGraphDeviceContextMenu cms;
        private IContainer components;
        private Panel MAIN_PANEL;
        private TableLayoutPanel TLP_MULTIPLE_SKYVIEW;

        public FormMultipleSkyView(TSession Session) {
            // Construction runs under the shared AppSettings.GUI lock, as does the Load handler.
            lock (AppSettings.GUI)
            {
                this._Session = Session;
                this._DDeviceSelected = new Dictionary<string, TGraphSkyView>();
                this._DTMLC = new Dictionary<string, TMLC>();
                this.cms = new TGraphDeviceContextMenu();
                this.cms.SetAddRemoveFromView = new Action<string>(this.AddRemoveDeviceInView);
                this.InitializeComponent();
                // Only devices with a control port are shown at first; the grid itself is built
                // later, on Load.
                this.NewDeviceList(Session.getListDeviceWithControlPort());
                base.ContextMenuStrip = this.cms.GetContextMenu;
            }
        }

        public FormMultipleSkyView(TSession Session, string Device) {
            this._Session = Session;
            this._DDeviceSelected = new Dictionary<string, TGraphSkyView>();
            this._DTMLC = new Dictionary<string, TMLC>();
            this.cms = new TGraphDeviceContextMenu();
            this.cms.SetAddRemoveFromView = new Action<string>(this.AddRemoveDeviceInView);
            this.InitializeComponent();
            // Starts with only the given device and takes no GUI lock; the grid is still laid out
            // on Load.
            this._DDeviceSelected.Add(Device, new TGraphSkyView(Device));
            base.ContextMenuStrip = this.cms.GetContextMenu;
        }

        private void NewDeviceList(List<string> LDevice)
        {
            // Clears both maps, so the next LocateGraph creates every container anew; callers must
            // have taken the old containers out of the grid first.
            this._DDeviceSelected.Clear();
            this._DTMLC.Clear();
            if (LDevice.Count > 0)
                foreach (string str in LDevice)
                    this._DDeviceSelected.Add(str, new TGraphSkyView(str));
        }

        public void AddRemoveDeviceInView(string Device) {
            // Unsubscribes and removes every current container before the toggle. Since _DTMLC is
            // cleared below, LocateGraph re-adds and re-subscribes every device, and without this
            // loop each device would be subscribed twice.
            foreach (KeyValuePair<string, TGraphSkyView> pair in this._DDeviceSelected)
            {
                ((IGNSSStation)Manager.GetRoverInterface(pair.Key))?.UnRegisterServiceDataEvent(new GNSSStation.DataEvent(this.DataEvent));
                this.TLP_MULTIPLE_SKYVIEW.Controls.Remove(this._DTMLC[pair.Key]);
            }
            // Toggles the device: one already shown is removed, otherwise it is added with a new
            // sky view.
            if (this._DDeviceSelected.ContainsKey(Device))
                this._DDeviceSelected.Remove(Device);
            else
                this._DDeviceSelected.Add(Device, new TGraphSkyView(Device));
            this._DTMLC.Clear();
            this.LocateGraph();
        }

        private void DataEvent(object sender, GNSSStationDataEvent evt)
        {
            // Only GNSS events lead to a redraw; the satellite info is read by device name.
            if (evt.EventList.Contains(GNSSStationDataEvent.DataEventType.GNSS))
                this.NewRecordEventBinary(GSM.GetMD_GNSS(evt.DeviceName).GetAllInfoSat());
        }

        public void UpdateDeviceList(List<string> LDevice) {
            foreach (KeyValuePair<string, TGraphSkyView> pair in this._DDeviceSelected)
            {
                ((IGNSSStation)Manager.GetRoverInterface(pair.Key))?.UnRegisterServiceDataEvent(new GNSSStation.DataEvent(this.DataEvent));
                // _DTMLC is empty when the grid was never laid out, as before Load, and indexing
                // it then would throw.
                if (this._DTMLC.Count > 0)
                    this.TLP_MULTIPLE_SKYVIEW.Controls.Remove(this._DTMLC[pair.Key]);
            }
            this.NewDeviceList(LDevice);
            // An empty list hides the form instead of laying out an empty grid.
            if (LDevice.Count == 0)
                this.Visible = false;
            else
                this.LocateGraph();
        }

        private void FormMultipleSkyView_Load(object sender, EventArgs e) {
            lock (AppSettings.GUI)
            {
                this.LocateGraph();
            }
        }

        private void LocateGraph() {
            this.TLP_MULTIPLE_SKYVIEW.SuspendLayout();
            this.MAIN_PANEL.SuspendLayout();
            base.SuspendLayout();
            int num = 0;
            // Grid size follows the device count: 1 gives 1x1, 2 gives 2 columns by 1 row, and 3
            // or 4 give 2x2. Any other count leaves the current size.
            switch (this._DDeviceSelected.Count)
            {
            case 1:
                this.TLP_MULTIPLE_SKYVIEW.ColumnCount = 1;
                this.TLP_MULTIPLE_SKYVIEW.RowCount = 1;
                break;

            case 2:
                this.TLP_MULTIPLE_SKYVIEW.ColumnCount = 2;
                this.TLP_MULTIPLE_SKYVIEW.RowCount = 1;
                break;

            case 3:
            case 4:
                this.TLP_MULTIPLE_SKYVIEW.ColumnCount = 2;
                this.TLP_MULTIPLE_SKYVIEW.RowCount = 2;
                break;
            }
            foreach (KeyValuePair<string, TGraphSkyView> pair in this._DDeviceSelected)
            {
                if (!this._DTMLC.ContainsKey(pair.Key))
                    try
                    {
                        TMLC item = new TMLC(pair.Key);
                        item.SuspendLayout();
                        item.AddMain(pair.Value.chartSky);
                        item.FullFill();
                        item.ResumeLayout(false);
                        // num fills the two columns row by row: with three devices, num 0, 1 and 2
                        // go to (0,0), (1,0) and (0,1). num advances only on success, so a failed
                        // device leaves no gap.
                        this.TLP_MULTIPLE_SKYVIEW.Controls.Add(item, num % 2, num / 2);
                        this._DTMLC.Add(pair.Key, item);
                        ((IGNSSStation)Manager.GetRoverInterface(pair.Key)).RegisterServiceDataEvent(new GNSSStation.DataEvent(this.DataEvent));
                        num++;
                    }
                    catch (Exception exception)
                    {
                        // A failure for one device is logged, and the loop goes on with the
                        // others.
                        log.SetError("Multiple skyview: " + exception.ToString());
                    }
            }
            this.TLP_MULTIPLE_SKYVIEW.ResumeLayout(true);
            this.MAIN_PANEL.ResumeLayout(true);
            base.ResumeLayout(true);
        }

        private void onFormClosing(object sender, FormClosingEventArgs e) {
            CloseReason closeReason = e.CloseReason;
            // Only an application exit lets the form close, after it drops its subscriptions and
            // containers.
            if (closeReason == CloseReason.ApplicationExitCall)
            {
                foreach (KeyValuePair<string, TGraphSkyView> pair in this._DDeviceSelected)
                {
                    ((IGNSSStation)Manager.GetRoverInterface(pair.Key))?.UnRegisterServiceDataEvent(new GNSSStation.DataEvent(this.DataEvent));
                    this.TLP_MULTIPLE_SKYVIEW.Controls.Remove(this._DTMLC[pair.Key]);
                }
            }
            else
            {
                // Any other close is cancelled and the form is hidden, so its devices and grid are
                // kept for reuse.
                e.Cancel = true;
                this.Visible = false;
            }
        }

        public void NewRecordEventBinary(AllSatInfo allSatInfo) {
            try
            {
                // Off the UI thread, both the chart update for allSatInfo.device and
                // UpdateDeviceInfo are queued with BeginInvoke, so this returns without waiting. A
                // device not in _DDeviceSelected throws here, and that is only logged.
                if (base.InvokeRequired)
                {
                    PointSkyChartDelegateBinary method = new PointSkyChartDelegateBinary(this._DDeviceSelected[allSatInfo.device].InvokeaddPointSkyChart);
                    base.BeginInvoke(method, new object[] { allSatInfo.sats, allSatInfo.allSatInfo });
                    UpdateDeviceInfoDelegateBinary binary2 = new UpdateDeviceInfoDelegateBinary(this.UpdateDeviceInfo);
                    base.BeginInvoke(binary2, new object[] { allSatInfo });
                }
                else
                    this.UpdateDeviceInfo(allSatInfo);
            }
            catch (Exception exception)
            {
                log.SetError(exception.ToString());
            }
        }

        private void UpdateDeviceInfo(AllSatInfo allSatInfo) {
        }

        public object Serialize() {
            return new TLayoutFormSer(this);
        }

        public void Deserialize(object input) {
            if (input == null)
                throw new ArgumentNullException("input");
            // Only the TLayoutFormSer objects that Serialize produces are accepted.
            if (!(input is TLayoutFormSer))
                throw new ArgumentException(string.Format("Input is not of type AlraLio.Serialization.TLayoutFormSer but {0}", input.GetType().FullName), "input");
            WinFormComponentUtils.DeserializeLayout(this, (TLayoutFormSer)input);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null))
                this.components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.MAIN_PANEL = new Panel();
            this.TLP_MULTIPLE_SKYVIEW = new TableLayoutPanel();
            this.MAIN_PANEL.SuspendLayout();
            base.SuspendLayout();
            this.MAIN_PANEL.AutoScroll = true;
            this.MAIN_PANEL.Controls.Add(this.TLP_MULTIPLE_SKYVIEW);
            this.MAIN_PANEL.Dock = DockStyle.Fill;
            this.MAIN_PANEL.Location = new Point(0, 0);
            this.MAIN_PANEL.Name = "MAIN_PANEL";
            this.MAIN_PANEL.Size = new Size(0x21e, 0x1bd);
            this.MAIN_PANEL.TabIndex = 1;
            this.TLP_MULTIPLE_SKYVIEW.AutoScroll = true;
            this.TLP_MULTIPLE_SKYVIEW.BackColor = Color.Silver;
            this.TLP_MULTIPLE_SKYVIEW.ColumnCount = 2;
            this.TLP_MULTIPLE_SKYVIEW.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            this.TLP_MULTIPLE_SKYVIEW.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
            this.TLP_MULTIPLE_SKYVIEW.Dock = DockStyle.Fill;
            this.TLP_MULTIPLE_SKYVIEW.Location = new Point(0, 0);
            this.TLP_MULTIPLE_SKYVIEW.Name = "TLP_MULTIPLE_SKYVIEW";
            this.TLP_MULTIPLE_SKYVIEW.RowCount = 2;
            this.TLP_MULTIPLE_SKYVIEW.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
            this.TLP_MULTIPLE_SKYVIEW.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
            this.TLP_MULTIPLE_SKYVIEW.Size = new Size(0x21e, 0x1bd);
            this.TLP_MULTIPLE_SKYVIEW.TabIndex = 0;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Silver;
            base.ClientSize = new Size(0x21e, 0x1bd);
            base.Controls.Add(this.MAIN_PANEL);
            base.Location = new Point(700, 450);
            base.Name = "FormMultipleSkyView";
            base.ShowIcon = false;
            this.Text = "Sky View";
            base.FormClosing += new FormClosingEventHandler(this.onFormClosing);
            base.Load += new EventHandler(this.FormMultipleSkyView_Load);
            this.MAIN_PANEL.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Matches the sky view's InvokeaddPointSkyChart: a satellite count and the per-satellite
        /// info keyed by int.
        /// </summary>
        private delegate void PointSkyChartDelegateBinary(int NbSats, CloneableDictionary<int, SatInfo> SatInfo);

        private delegate void UpdateDeviceInfoDelegateBinary(AllSatInfo allSatInfo);
    }
}
