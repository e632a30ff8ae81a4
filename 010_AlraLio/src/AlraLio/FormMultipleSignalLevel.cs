/*
 * Shows one signal-level graph per selected device, stacked in a one-column table whose rows share
 * the height in equal percentages. _DDeviceSelected maps each device name to its TGraphSignalView,
 * and _DTMLC maps the name to the TMLC frame already placed in the table. LocateGraph builds a
 * frame and subscribes to data events only for names that are not yet in _DTMLC. A data event
 * carrying GNSS data sends the device's satellite info to NewRecordEventBinary, which passes it to
 * that device's graph on the UI thread. A change to the device set first unsubscribes every device
 * and removes every frame, then rebuilds them all.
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
    using System.Windows.Forms;
    using Tools;
    using static Tools.ApplicationSystem;
    using Tools.DictionnaryUtils;

    /// <summary>
    /// Signal levels (C/N0 bars) of the devices of the session, one TGraphSignalView each, one
    /// under the other.
    /// </summary>
    public class FormMultipleSignalLevel : FormTeseoSuiteDesign, ISerializable {
        private TSession _Session;
        /// <summary>
        /// Keys are the devices shown, and their enumeration order gives each device its table row.
        /// </summary>
        private Dictionary<string, TGraphSignalView> _DDeviceSelected;
        /// <summary>
        /// Holds only frames that are actually placed; removing a name from it is what makes
        /// LocateGraph build and subscribe that device again.
        /// </summary>
        private Dictionary<string, TMLC> _DTMLC;
        private static ErrorIO log = new ErrorIO((int)Tools.ApplicationSystem.GroupID.GRAPHICS, (int)Tools.ApplicationSystem.ID.SIGNAL_VIEW, new Action<Information>(Vortex.Collect));
        private TGraphDeviceContextMenu cms;
        private IContainer components;
        private Panel MAIN_PANEL;
        private TableLayoutPanel TLP_MULTIPLE_SIGNAL;

        public FormMultipleSignalLevel(TSession Session) {
            // Construction runs under the AppSettings.GUI lock, the same lock that Load holds
            // around LocateGraph.
            lock (AppSettings.GUI)
            {
                this._Session = Session;
                this._DDeviceSelected = new Dictionary<string, TGraphSignalView>();
                this._DTMLC = new Dictionary<string, TMLC>();
                this.cms = new TGraphDeviceContextMenu();
                this.cms.SetAddRemoveFromView = new Action<string>(this.AddRemoveDeviceInView);
                this.InitializeComponent();
                // The bars are all redrawn while this window overlaps another one (AppSettings.MotherFrameIntersection).
                AppSettings.ChildFrame = this;
                // Graph objects are created now; frames and data subscriptions wait until Load
                // calls LocateGraph.
                this.NewDeviceList(Session.getListDeviceWithControlPort());
                // The menu's add/remove action is wired to AddRemoveDeviceInView, so picking a
                // device in the menu toggles it.
                base.ContextMenuStrip = this.cms.GetContextMenu;
            }
        }

        /// <summary>
        /// Starts with the one device given. Its subscription is made when Load calls LocateGraph.
        /// </summary>
        public FormMultipleSignalLevel(TSession Session, string Device) {
            this._Session = Session;
            this._DDeviceSelected = new Dictionary<string, TGraphSignalView>();
            this._DTMLC = new Dictionary<string, TMLC>();
            this.cms = new TGraphDeviceContextMenu();
            this.cms.SetAddRemoveFromView = new Action<string>(this.AddRemoveDeviceInView);
            this.InitializeComponent();
            AppSettings.ChildFrame = this;
            this._DDeviceSelected.Add(Device, new TGraphSignalView(Device));
            base.ContextMenuStrip = this.cms.GetContextMenu;
        }

        private void NewDeviceList(List<string> LDevice)
        {
            // Both maps are emptied, so callers must first remove the old frames and
            // subscriptions, as UpdateDeviceList does.
            this._DDeviceSelected.Clear();
            this._DTMLC.Clear();
            // A name that appears twice in the list makes Dictionary.Add throw ArgumentException.
            if (LDevice.Count > 0)
                foreach (string str in LDevice)
                    this._DDeviceSelected.Add(str, new TGraphSignalView(str));
        }

        /// <summary>
        /// Shows the device if it is not shown, removes it otherwise
        /// </summary>
        public void AddRemoveDeviceInView(string Device) {
            // Every device is unsubscribed and unframed, not just the toggled one, because _DTMLC
            // is cleared below and LocateGraph then lays out all remaining rows again from row 0.
            // A new delegate over the same method and target compares equal, so it removes the
            // earlier subscription, and a device without a rover interface is skipped.
            foreach (KeyValuePair<string, TGraphSignalView> pair in this._DDeviceSelected)
            {
                ((IGNSSStation)Manager.GetRoverInterface(pair.Key))?.UnRegisterServiceDataEvent(new GNSSStation.DataEvent(this.DataEvent));
                if (this._DTMLC.ContainsKey(pair.Key))
                    this.TLP_MULTIPLE_SIGNAL.Controls.Remove(this._DTMLC[pair.Key]);
            }
            // Example: with {A, B} shown, toggling B leaves {A} in one full-height row; toggling C
            // then gives {A, C} in two rows of 50 percent each.
            if (this._DDeviceSelected.ContainsKey(Device))
                this._DDeviceSelected.Remove(Device);
            else
                this._DDeviceSelected.Add(Device, new TGraphSignalView(Device));
            this._DTMLC.Clear();
            this.LocateGraph();
        }

        private void DataEvent(object sender, GNSSStationDataEvent evt)
        {
            // Only satellite-info events redraw the bars.
            if (evt.EventList.Contains(GNSSStationDataEvent.DataEventType.GNSS))
                this.NewRecordEventBinary(GSM.GetMD_GNSS(evt.DeviceName).GetAllInfoSat());
        }

        public void UpdateDeviceList(List<string> LDevice) {
            foreach (KeyValuePair<string, TGraphSignalView> pair in this._DDeviceSelected)
            {
                ((IGNSSStation)Manager.GetRoverInterface(pair.Key))?.UnRegisterServiceDataEvent(new GNSSStation.DataEvent(this.DataEvent));
                if (this._DTMLC.ContainsKey(pair.Key))
                    this.TLP_MULTIPLE_SIGNAL.Controls.Remove(this._DTMLC[pair.Key]);
            }
            this.NewDeviceList(LDevice);
            // An empty list hides the form instead of laying out one empty row.
            if (LDevice.Count == 0)
                this.Visible = false;
            else
                this.LocateGraph();
        }

        private void FormMultipleSignalLevel_Load(object sender, EventArgs e) {
            lock (AppSettings.GUI)
            {
                this.LocateGraph();
            }
        }

        /// <summary>
        /// One row per device shown, each bar graph in its device frame (TMLC)
        /// </summary>
        private void LocateGraph() {
            this.TLP_MULTIPLE_SIGNAL.SuspendLayout();
            this.MAIN_PANEL.SuspendLayout();
            base.SuspendLayout();
            this.TLP_MULTIPLE_SIGNAL.RowStyles.Clear();
            this.TLP_MULTIPLE_SIGNAL.ColumnCount = 1;
            // At least one row is kept even with no device; three devices give three rows of 33.33
            // percent each.
            this.TLP_MULTIPLE_SIGNAL.RowCount = Math.Max(1, this._DDeviceSelected.Count);
            for (int i = 0; i < this.TLP_MULTIPLE_SIGNAL.RowCount; i++)
                this.TLP_MULTIPLE_SIGNAL.RowStyles.Add(new RowStyle(SizeType.Percent, 100f / this.TLP_MULTIPLE_SIGNAL.RowCount));
            int num = 0;
            foreach (KeyValuePair<string, TGraphSignalView> pair in this._DDeviceSelected)
            {
                // Devices that already have a frame keep their place, but num still advances so
                // that later devices get the next row.
                if (!this._DTMLC.ContainsKey(pair.Key))
                    try
                    {
                        TMLC item = new TMLC(pair.Key);
                        item.SuspendLayout();
                        // The frame wraps the graph's own table, _TLPSignal.
                        item.AddMain(pair.Value._TLPSignal);
                        item.FullFill();
                        item.ResumeLayout(false);
                        pair.Value.BuildGraph();
                        this.TLP_MULTIPLE_SIGNAL.Controls.Add(item, 0, num);
                        // If any earlier step throws, the name is not recorded here, so the next
                        // LocateGraph tries that device again.
                        this._DTMLC.Add(pair.Key, item);
                        ((IGNSSStation)Manager.GetRoverInterface(pair.Key)).RegisterServiceDataEvent(new GNSSStation.DataEvent(this.DataEvent));
                    }
                    catch (Exception exception)
                    {
                        log.SetError("Multiple signal level: " + exception.ToString());
                    }
                num++;
            }
            this.TLP_MULTIPLE_SIGNAL.ResumeLayout(true);
            this.MAIN_PANEL.ResumeLayout(true);
            base.ResumeLayout(true);
        }

        private void onFormClosing(object sender, FormClosingEventArgs e) {
            // On Application.Exit the subscriptions are removed so that no more data events reach
            // the closing form.
            if (e.CloseReason == CloseReason.ApplicationExitCall)
            {
                foreach (KeyValuePair<string, TGraphSignalView> pair in this._DDeviceSelected)
                {
                    ((IGNSSStation)Manager.GetRoverInterface(pair.Key))?.UnRegisterServiceDataEvent(new GNSSStation.DataEvent(this.DataEvent));
                    if (this._DTMLC.ContainsKey(pair.Key))
                        this.TLP_MULTIPLE_SIGNAL.Controls.Remove(this._DTMLC[pair.Key]);
                }
            }
            else
            {
                // Any close except Application.Exit only hides the form.
                e.Cancel = true;
                this.Visible = false;
            }
        }

        public void NewRecordEventBinary(AllSatInfo allSatInfo) {
            try
            {
                // Data events arrive off the UI thread: the bars are updated on it.
                PointSignalChartDelegateBinary method = new PointSignalChartDelegateBinary(this._DDeviceSelected[allSatInfo.device].InvokeaddPointSignalChart);
                if (base.InvokeRequired)
                    base.BeginInvoke(method, new object[] { allSatInfo.sats, allSatInfo.allSatInfo });
                else
                    method(allSatInfo.sats, allSatInfo.allSatInfo);
            }
            catch (Exception exception)
            {
                log.SetError(exception.ToString());
            }
        }

        public object Serialize() {
            return new TLayoutFormSer(this);
        }

        public void Deserialize(object input) {
            if (input == null)
                throw new ArgumentNullException("input");
            // Checked first, so that a wrong input fails with a message naming the type it
            // received.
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
            this.TLP_MULTIPLE_SIGNAL = new TableLayoutPanel();
            this.MAIN_PANEL.SuspendLayout();
            base.SuspendLayout();
            this.MAIN_PANEL.AutoScroll = true;
            this.MAIN_PANEL.Controls.Add(this.TLP_MULTIPLE_SIGNAL);
            this.MAIN_PANEL.Dock = DockStyle.Fill;
            this.MAIN_PANEL.Location = new Point(0, 0);
            this.MAIN_PANEL.Name = "MAIN_PANEL";
            this.MAIN_PANEL.Size = new Size(0x2bc, 0x104);
            this.MAIN_PANEL.TabIndex = 1;
            this.TLP_MULTIPLE_SIGNAL.AutoScroll = true;
            this.TLP_MULTIPLE_SIGNAL.BackColor = Color.Silver;
            this.TLP_MULTIPLE_SIGNAL.ColumnCount = 1;
            this.TLP_MULTIPLE_SIGNAL.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            this.TLP_MULTIPLE_SIGNAL.Dock = DockStyle.Fill;
            this.TLP_MULTIPLE_SIGNAL.Location = new Point(0, 0);
            this.TLP_MULTIPLE_SIGNAL.Name = "TLP_MULTIPLE_SIGNAL";
            this.TLP_MULTIPLE_SIGNAL.RowCount = 1;
            this.TLP_MULTIPLE_SIGNAL.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.TLP_MULTIPLE_SIGNAL.Size = new Size(0x2bc, 0x104);
            this.TLP_MULTIPLE_SIGNAL.TabIndex = 0;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Silver;
            base.ClientSize = new Size(0x2bc, 0x104);
            base.Controls.Add(this.MAIN_PANEL);
            base.Location = new Point(0, 450);
            base.Name = "FormMultipleSignalLevel";
            base.ShowIcon = false;
            this.Text = "Signal Level";
            base.FormClosing += new FormClosingEventHandler(this.onFormClosing);
            base.Load += new EventHandler(this.FormMultipleSignalLevel_Load);
            this.MAIN_PANEL.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Takes the satellite count and the per-satellite info dictionary, the two values that
        /// NewRecordEventBinary passes from AllSatInfo.
        /// </summary>
        private delegate void PointSignalChartDelegateBinary(int NbSats, CloneableDictionary<int, SatInfo> SatInfo);
    }
}
