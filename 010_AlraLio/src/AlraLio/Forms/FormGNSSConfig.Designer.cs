namespace AlraLio.Forms
{
    partial class FormGNSSConfig
    {
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormGNSSConfig));
            this.tsGNSSConfig = new System.Windows.Forms.ToolStrip();
            this.tsDeviceSelection = new System.Windows.Forms.ToolStripDropDownButton();
            this.tsApply = new System.Windows.Forms.ToolStripButton();
            this.tsRefresh = new System.Windows.Forms.ToolStripButton();
            this.tabCtrlGNSSConfig = new System.Windows.Forms.TabControl();
            this.tabConstellations = new System.Windows.Forms.TabPage();
            this.gnssConstellationsPanel1 = new AlraLio.Controls.GNSSConstellationsPanel();
            this.tabDebug = new System.Windows.Forms.TabPage();
            this.nmeaDebugSettingsPanel1 = new AlraLio.Controls.NMEADebugSettingsPanel();
            this.tsGNSSConfig.SuspendLayout();
            this.tabCtrlGNSSConfig.SuspendLayout();
            this.tabConstellations.SuspendLayout();
            this.tabDebug.SuspendLayout();
            this.SuspendLayout();
            // 
            // tsGNSSConfig
            // 
            this.tsGNSSConfig.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tsGNSSConfig.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsDeviceSelection,
            this.tsApply,
            this.tsRefresh});
            this.tsGNSSConfig.Location = new System.Drawing.Point(0, 293);
            this.tsGNSSConfig.Name = "tsGNSSConfig";
            this.tsGNSSConfig.Size = new System.Drawing.Size(271, 25);
            this.tsGNSSConfig.TabIndex = 0;
            this.tsGNSSConfig.Text = "toolStrip1";
            // 
            // tsDeviceSelection
            // 
            this.tsDeviceSelection.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsDeviceSelection.Image = ((System.Drawing.Image)(resources.GetObject("tsDeviceSelection.Image")));
            this.tsDeviceSelection.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsDeviceSelection.Name = "tsDeviceSelection";
            this.tsDeviceSelection.Size = new System.Drawing.Size(13, 22);
            this.tsDeviceSelection.ToolTipText = "Select device";
            this.tsDeviceSelection.Click += new System.EventHandler(this.tsDeviceSelection_Click);
            // 
            // tsApply
            // 
            this.tsApply.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsApply.Image = global::AlraLio.Properties.Resources.SaveCheckedTest;
            this.tsApply.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsApply.Name = "tsApply";
            this.tsApply.Size = new System.Drawing.Size(23, 22);
            this.tsApply.Text = "Apply";
            this.tsApply.Click += new System.EventHandler(this.tsApply_Click);
            // 
            // tsRefresh
            // 
            this.tsRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsRefresh.Image = global::AlraLio.Properties.Resources.Refresh;
            this.tsRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsRefresh.Name = "tsRefresh";
            this.tsRefresh.Size = new System.Drawing.Size(23, 22);
            this.tsRefresh.ToolTipText = "Refresh";
            this.tsRefresh.Click += new System.EventHandler(this.tsRefresh_Click);
            // 
            // tabCtrlGNSSConfig
            // 
            this.tabCtrlGNSSConfig.Controls.Add(this.tabConstellations);
            this.tabCtrlGNSSConfig.Controls.Add(this.tabDebug);
            this.tabCtrlGNSSConfig.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabCtrlGNSSConfig.Location = new System.Drawing.Point(0, 0);
            this.tabCtrlGNSSConfig.Name = "tabCtrlGNSSConfig";
            this.tabCtrlGNSSConfig.SelectedIndex = 0;
            this.tabCtrlGNSSConfig.Size = new System.Drawing.Size(271, 293);
            this.tabCtrlGNSSConfig.TabIndex = 1;
            this.tabCtrlGNSSConfig.SelectedIndexChanged += new System.EventHandler(this.tabCtrlGNSSConfig_SelectedIndexChanged);
            // 
            // tabConstellations
            // 
            this.tabConstellations.Controls.Add(this.gnssConstellationsPanel1);
            this.tabConstellations.Location = new System.Drawing.Point(4, 22);
            this.tabConstellations.Name = "tabConstellations";
            this.tabConstellations.Padding = new System.Windows.Forms.Padding(3);
            this.tabConstellations.Size = new System.Drawing.Size(263, 267);
            this.tabConstellations.TabIndex = 0;
            this.tabConstellations.Text = "Constellations";
            this.tabConstellations.UseVisualStyleBackColor = true;
            // 
            // gnssConstellationsPanel1
            // 
            this.gnssConstellationsPanel1.BEIDOU_Enable = false;
            this.gnssConstellationsPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gnssConstellationsPanel1.GALILEO_Enable = false;
            this.gnssConstellationsPanel1.GLONASS_Enable = false;
            this.gnssConstellationsPanel1.GPS_Enable = false;
            this.gnssConstellationsPanel1.Location = new System.Drawing.Point(3, 3);
            this.gnssConstellationsPanel1.Name = "gnssConstellationsPanel1";
            this.gnssConstellationsPanel1.QZSS_Enable = false;
            this.gnssConstellationsPanel1.SBAS_Enable = false;
            this.gnssConstellationsPanel1.Size = new System.Drawing.Size(257, 261);
            this.gnssConstellationsPanel1.TabIndex = 0;
            // 
            // tabDebug
            // 
            this.tabDebug.Controls.Add(this.nmeaDebugSettingsPanel1);
            this.tabDebug.Location = new System.Drawing.Point(4, 22);
            this.tabDebug.Name = "tabDebug";
            this.tabDebug.Padding = new System.Windows.Forms.Padding(3);
            this.tabDebug.Size = new System.Drawing.Size(263, 267);
            this.tabDebug.TabIndex = 1;
            this.tabDebug.Text = "NMEA / Debug";
            this.tabDebug.UseVisualStyleBackColor = true;
            // 
            // nmeaDebugSettingsPanel1
            // 
            this.nmeaDebugSettingsPanel1.DBG_SD_REDIR = false;
            this.nmeaDebugSettingsPanel1.DBG_UART_REDIR = false;
            this.nmeaDebugSettingsPanel1.DBG_USB_REDIR = false;
            this.nmeaDebugSettingsPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.nmeaDebugSettingsPanel1.Location = new System.Drawing.Point(3, 3);
            this.nmeaDebugSettingsPanel1.MinimumSize = new System.Drawing.Size(247, 265);
            this.nmeaDebugSettingsPanel1.Name = "nmeaDebugSettingsPanel1";
            this.nmeaDebugSettingsPanel1.NMEA_SD_REDIR = false;
            this.nmeaDebugSettingsPanel1.NMEA_UART_REDIR = false;
            this.nmeaDebugSettingsPanel1.NMEA_USB_REDIR = false;
            this.nmeaDebugSettingsPanel1.Size = new System.Drawing.Size(257, 265);
            this.nmeaDebugSettingsPanel1.TabIndex = 0;
            // 
            // FormGNSSConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(271, 318);
            this.Controls.Add(this.tabCtrlGNSSConfig);
            this.Controls.Add(this.tsGNSSConfig);
            this.MinimumSize = new System.Drawing.Size(247, 250);
            this.Name = "FormGNSSConfig";
            this.ShowIcon = false;
            this.Text = "Quick SW Config";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormGNSSConfig_FormClosing);
            this.tsGNSSConfig.ResumeLayout(false);
            this.tsGNSSConfig.PerformLayout();
            this.tabCtrlGNSSConfig.ResumeLayout(false);
            this.tabConstellations.ResumeLayout(false);
            this.tabDebug.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolStrip tsGNSSConfig;
        private System.Windows.Forms.TabControl tabCtrlGNSSConfig;
        private System.Windows.Forms.TabPage tabConstellations;
        private System.Windows.Forms.ToolStripButton tsApply;
        private System.Windows.Forms.ToolStripDropDownButton tsDeviceSelection;
        private System.Windows.Forms.ToolStripButton tsRefresh;
        private System.Windows.Forms.TabPage tabDebug;
        private AlraLio.Controls.NMEADebugSettingsPanel nmeaDebugSettingsPanel1;
        private AlraLio.Controls.GNSSConstellationsPanel gnssConstellationsPanel1;
    }
}
