using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GNSSStationCore;

namespace AlraLio.Forms
{
    /// <summary>
    /// Versions of the devices of the session.
    /// </summary>
    public class VersionInfo : Form
    {
        private System.ComponentModel.IContainer components = null;

        private ListView lvVersions;

        public VersionInfo(List<string> Devices)
        {
            InitializeComponent();
            lvVersions = new ListView();
            lvVersions.Dock = DockStyle.Fill;
            lvVersions.View = View.Details;
            lvVersions.Columns.Add("Device", 150);
            lvVersions.Columns.Add("Version", 300);
            this.Controls.Add(lvVersions);
            UpdateDeviceList(Devices);
        }

        /// <summary>
        /// One line per device
        /// </summary>
        public void UpdateDeviceList(List<string> Devices)
        {
            lvVersions.Items.Clear();
            foreach (string device in Devices)
            {
                lvVersions.Items.Add(new ListViewItem(new string[] { device, "" }));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // VersionInfo
            // 
            this.ClientSize = new System.Drawing.Size(460, 200);
            this.Name = "VersionInfo";
            this.Text = "Version info";
            this.ResumeLayout(false);
        }
    }
}
