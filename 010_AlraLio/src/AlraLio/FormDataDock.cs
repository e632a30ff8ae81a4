/*
 * Shows the live state of one named device as a header label and a two-column list of reduced PVT
 * fields. The constructor builds one row per label and registers for the device's station and data
 * events. StatusEventHandler rewrites the header, and DataEventHandler fills the value column by
 * row index from the device's latest PVT. Both handlers hand their UI work to the form's thread
 * with BeginInvoke when needed, and Dispose unregisters the same two events.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Tools;
using GNSSStationCore;

namespace AlraLio
{
    /// <summary>
    /// Status panel of one device docked in the main window's status panel: connection state and
    /// the reduced PVT (position, altitude, fix mode, satellites used, DOPs, accuracy).
    /// </summary>
    public partial class FormDataDock : FormTeseoSuiteFactor
    {
        /// <summary>
        /// Fixed at construction; it names the device whose events are accepted and whose PVT is
        /// read.
        /// </summary>
        private string _Device = null;
        /// <summary>
        /// Collects the exceptions caught in the two event handlers.
        /// </summary>
        private ErrorIO log = new ErrorIO(11, 56, Vortex.Collect);

        public FormDataDock(string devicename)
        {
            _Device = devicename;
            InitializeComponent();

            this.Text = DeviceName;
            lbDevice.Text = String.Format("{0} : disconnected", DeviceName);

            // Rows are created once, in label order, each with an empty value; DataEventHandler
            // later matches values to these rows only by position.
            foreach (string label in new TPVT().LabelPVTRedIs)
                lvPVT.Items.Add(new ListViewItem(new string[] { label, "" }));

            RegisterStationEvent(devicename);
            RegisterDataEvent(devicename);
        }

        public string DeviceName
        {
            get { return _Device; }
        }

        public override void StatusEventHandler(Object sender, GNSSStationStatusEvent evt)
        {
            Action dlg = delegate ()
            {
                // Every state other than OFF is shown as connected.
                lbDevice.Text = String.Format("{0} : {1}", DeviceName,
                    (evt.connection == GNSSStationStatusEvent.CONNECTED.OFF) ? "disconnected" : "connected");
            };
            try
            {
                if (IsHandleCreated && InvokeRequired)
                    this.BeginInvoke(dlg);
                else
                    dlg();
            }
            catch (Exception e)
            {
                log.SetError(e);
            }
            // The base handler runs after the label update is queued or run, and also when that
            // step threw.
            base.StatusEventHandler(sender, evt);
        }

        public override void DataEventHandler(Object sender, GNSSStationDataEvent evt)
        {
            // Events of another device, events with no event list and events without a PVT entry
            // change nothing.
            if ((evt.DeviceName != DeviceName) || (evt.EventList == null) || !evt.EventList.Contains(GNSSStationDataEvent.DataEventType.PVT))
                return;
            try
            {
                TPVT pvt = GSM.GetMD_GNSS(DeviceName).GetPVT();
                if (pvt == null)
                    return;
                // The values are copied into a new list here, on the event thread, so the queued
                // delegate works on that snapshot.
                List<string> values = new List<string>(pvt.ValuePVTReducedIs);
                Action dlg = delegate ()
                {
                    // The loop is bounded by both counts: with 8 rows and 10 values only the first
                    // 8 values are shown, and with fewer values than rows the remaining rows keep
                    // their old text.
                    for (int i = 0; i < values.Count && i < lvPVT.Items.Count; i++)
                        lvPVT.Items[i].SubItems[1].Text = values[i];
                };
                if (IsHandleCreated && InvokeRequired)
                    this.BeginInvoke(dlg);
                else
                    dlg();
            }
            catch (Exception e)
            {
                log.SetError(e);
            }
        }

        /// <summary>
        /// Value shown for a label of the reduced PVT ("" when the label is unknown).
        /// </summary>
        public string GetValue(string label)
        {
            foreach (ListViewItem item in lvPVT.Items)
                if (item.Text == label)
                    return item.SubItems[1].Text;
            return "";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnRegisterDataEvent(DeviceName);
                UnRegisterStationEvent(DeviceName);
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components = null;
        private Label lbDevice;
        private ListView lvPVT;
        private ColumnHeader chLabel;
        private ColumnHeader chValue;

        private void InitializeComponent()
        {
            this.lbDevice = new System.Windows.Forms.Label();
            this.lvPVT = new System.Windows.Forms.ListView();
            this.chLabel = new System.Windows.Forms.ColumnHeader();
            this.chValue = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // lbDevice
            // 
            this.lbDevice.BackColor = System.Drawing.Color.SteelBlue;
            this.lbDevice.Dock = System.Windows.Forms.DockStyle.Top;
            this.lbDevice.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.lbDevice.ForeColor = System.Drawing.Color.White;
            this.lbDevice.Name = "lbDevice";
            this.lbDevice.Size = new System.Drawing.Size(220, 18);
            this.lbDevice.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // chLabel
            // 
            this.chLabel.Text = "";
            this.chLabel.Width = 80;
            // 
            // chValue
            // 
            this.chValue.Text = "";
            this.chValue.Width = 130;
            // 
            // lvPVT
            // 
            this.lvPVT.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.chLabel, this.chValue });
            this.lvPVT.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lvPVT.FullRowSelect = true;
            this.lvPVT.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lvPVT.Name = "lvPVT";
            this.lvPVT.View = System.Windows.Forms.View.Details;
            // 
            // FormDataDock
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(220, 200);
            this.Controls.Add(this.lvPVT);
            this.Controls.Add(this.lbDevice);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FormDataDock";
            this.Text = "FormDataDock";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
