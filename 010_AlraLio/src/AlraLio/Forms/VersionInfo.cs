/*
 * Builds a three-column table of device, item and version from the rover objects that GSM returns
 * for the device names passed in. A one-second timer rebuilds it, so versions that become known
 * later appear without user action. The list view is cleared and refilled only when the collected
 * rows differ from the displayed ones, which keeps the selection and scroll position steady
 * between ticks. The Request button sends a software-version request only to devices whose control
 * link is connected; the table itself changes only through the timer's rebuild. GetVersion reads
 * back from the displayed rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using GNSSStationCore;
using Tools;

namespace AlraLio.Forms
{
    /// <summary>
    /// Lists, for each device of the session, the product and the software versions it gave in
    /// its $PSTMVER answers. "Request" asks every connected device for its versions again.
    /// </summary>
    public class VersionInfo : Form
    {
        private static ErrorIO log = new ErrorIO(11, 58, Vortex.Collect);

        private System.ComponentModel.IContainer components = null;
        private ListView LV_VERSIONS;
        private ColumnHeader CH_DEVICE;
        private ColumnHeader CH_ITEM;
        private ColumnHeader CH_VERSION;
        private Button BT_REQUEST;
        private Button BT_CLOSE;
        private Panel PNL_BUTTONS;
        private Timer TimerRefresh;

        /// <summary>
        /// Holds a copy made by ToList, so later changes to the caller's list do not change which
        /// devices are read.
        /// </summary>
        private List<string> _devices = new List<string>();

        public VersionInfo(List<string> LstDevices)
        {
            InitializeComponent();
            UpdateDeviceList(LstDevices);
            TimerRefresh.Start();
        }

        /// <summary>
        /// Takes the devices of the session again and lists their versions.
        /// </summary>
        public void UpdateDeviceList(List<string> LstDevices)
        {
            // A null list gives an empty device set, and the table then empties on this refresh.
            _devices = (LstDevices == null) ? new List<string>() : LstDevices.ToList();
            RefreshVersions();
        }

        /// <summary>
        /// One row per known version of each device; a device that gave none shows its product only.
        /// </summary>
        public void RefreshVersions()
        {
            List<string[]> rows = new List<string[]>();
            foreach (string device in _devices)
            {
                try
                {
                    IGNSSStationRover rover = GSM.IRover(device);
                    // A device without a rover produces no rows at all, not even a Product row.
                    if (rover == null)
                        continue;
                    TeseoInfo info = rover.GetProductInterface().GetInfo();
                    // The Product row is added before info is checked, so a device with null info
                    // or no versions still shows its product.
                    rows.Add(new string[] { device, "Product", rover.GetProductInterface().GetProductID().ToString() });
                    if (info != null && info.Versions != null)
                    {
                        // ToList copies the entries first, so the loop walks a fixed snapshot of
                        // the versions.
                        foreach (KeyValuePair<string, VersionNumber> version in info.Versions.ToList())
                            rows.Add(new string[] { device, version.Key, version.Value.ToString() });
                    }
                }
                catch (Exception e)
                {
                    // An exception skips only the rest of this device; rows already added for it,
                    // such as Product, stay in the table.
                    log.SetError(e);
                }
            }

            // Compares the count first, then each row's device, item and version in order. For
            // example, five rows shown and five collected with identical texts return here without
            // touching the list view.
            bool same = (rows.Count == LV_VERSIONS.Items.Count);
            for (int i = 0; same && i < rows.Count; i++)
                same = LV_VERSIONS.Items[i].SubItems[1].Text == rows[i][1] && LV_VERSIONS.Items[i].SubItems[2].Text == rows[i][2] && LV_VERSIONS.Items[i].Text == rows[i][0];
            if (same)
                return;

            LV_VERSIONS.BeginUpdate();
            LV_VERSIONS.Items.Clear();
            foreach (string[] row in rows)
                LV_VERSIONS.Items.Add(new ListViewItem(row));
            LV_VERSIONS.EndUpdate();
        }

        /// <summary>
        /// Version of an item of a device as listed ("" when not listed).
        /// </summary>
        public string GetVersion(string device, string item)
        {
            // The first matching row wins, and the lookup uses the displayed rows, so the result
            // reflects the last refresh that changed the table.
            foreach (ListViewItem lvi in LV_VERSIONS.Items)
                if (lvi.Text == device && lvi.SubItems[1].Text == item)
                    return lvi.SubItems[2].Text;
            return "";
        }

        private void BT_REQUEST_Click(object sender, EventArgs e)
        {
            foreach (string device in _devices)
            {
                try
                {
                    GNSSStationRover.Information info = GSM.Manager.GetRoverInformation(device);
                    // Devices with no information or no connected control link are skipped, and
                    // the loop goes on to the next device.
                    if (info != null && info.Connected_control)
                        GSM.IRover(device).GetProductInterface().SendRequestSWVersion();
                }
                catch (Exception exc)
                {
                    log.SetError(exc);
                }
            }
        }

        private void BT_CLOSE_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Fires every 1000 ms, the interval set in InitializeComponent, starting from the
        /// constructor.
        /// </summary>
        private void TimerRefresh_Tick(object sender, EventArgs e)
        {
            RefreshVersions();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.LV_VERSIONS = new System.Windows.Forms.ListView();
            this.CH_DEVICE = new System.Windows.Forms.ColumnHeader();
            this.CH_ITEM = new System.Windows.Forms.ColumnHeader();
            this.CH_VERSION = new System.Windows.Forms.ColumnHeader();
            this.PNL_BUTTONS = new System.Windows.Forms.Panel();
            this.BT_REQUEST = new System.Windows.Forms.Button();
            this.BT_CLOSE = new System.Windows.Forms.Button();
            this.TimerRefresh = new System.Windows.Forms.Timer(this.components);
            this.PNL_BUTTONS.SuspendLayout();
            this.SuspendLayout();
            // 
            // CH_DEVICE
            // 
            this.CH_DEVICE.Text = "Device";
            this.CH_DEVICE.Width = 120;
            // 
            // CH_ITEM
            // 
            this.CH_ITEM.Text = "Item";
            this.CH_ITEM.Width = 100;
            // 
            // CH_VERSION
            // 
            this.CH_VERSION.Text = "Version";
            this.CH_VERSION.Width = 220;
            // 
            // LV_VERSIONS
            // 
            this.LV_VERSIONS.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.CH_DEVICE, this.CH_ITEM, this.CH_VERSION });
            this.LV_VERSIONS.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LV_VERSIONS.FullRowSelect = true;
            this.LV_VERSIONS.Name = "LV_VERSIONS";
            this.LV_VERSIONS.View = System.Windows.Forms.View.Details;
            // 
            // PNL_BUTTONS
            // 
            this.PNL_BUTTONS.Controls.Add(this.BT_REQUEST);
            this.PNL_BUTTONS.Controls.Add(this.BT_CLOSE);
            this.PNL_BUTTONS.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.PNL_BUTTONS.Name = "PNL_BUTTONS";
            this.PNL_BUTTONS.Size = new System.Drawing.Size(460, 36);
            // 
            // BT_REQUEST
            // 
            this.BT_REQUEST.Location = new System.Drawing.Point(8, 6);
            this.BT_REQUEST.Name = "BT_REQUEST";
            this.BT_REQUEST.Size = new System.Drawing.Size(90, 24);
            this.BT_REQUEST.Text = "Request";
            this.BT_REQUEST.Click += new System.EventHandler(this.BT_REQUEST_Click);
            // 
            // BT_CLOSE
            // 
            this.BT_CLOSE.Location = new System.Drawing.Point(104, 6);
            this.BT_CLOSE.Name = "BT_CLOSE";
            this.BT_CLOSE.Size = new System.Drawing.Size(90, 24);
            this.BT_CLOSE.Text = "Close";
            this.BT_CLOSE.Click += new System.EventHandler(this.BT_CLOSE_Click);
            // 
            // TimerRefresh
            // 
            this.TimerRefresh.Interval = 1000;
            this.TimerRefresh.Tick += new System.EventHandler(this.TimerRefresh_Tick);
            // 
            // VersionInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(460, 300);
            this.Controls.Add(this.LV_VERSIONS);
            this.Controls.Add(this.PNL_BUTTONS);
            this.Name = "VersionInfo";
            this.Text = "Version Info";
            this.PNL_BUTTONS.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
