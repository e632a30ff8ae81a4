namespace AlraLio
{
    partial class FormMap
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione Windows Form

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlraLio.FormMap));
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.tsDDbtn = new System.Windows.Forms.ToolStripDropDownButton();
            this.gmap = new GMap.NET.WindowsForms.GMapControl();
            this.TSetMarker = new System.Windows.Forms.Timer(this.components);
            this.splcMap = new System.Windows.Forms.SplitContainer();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.GB_Settings = new System.Windows.Forms.GroupBox();
            this.cbMarkerCenter = new System.Windows.Forms.CheckBox();
            this.cbSatellite = new System.Windows.Forms.CheckBox();
            this.cbHistory = new System.Windows.Forms.CheckBox();
            this.GRB_DR = new System.Windows.Forms.GroupBox();
            this.CHK_CALIBRATED = new System.Windows.Forms.CheckBox();
            this.CHK_ALWAYS_DR = new System.Windows.Forms.CheckBox();
            this.CHK_DR_ON_LOST = new System.Windows.Forms.CheckBox();
            this.cmsMapSettings = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.viewSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearHistoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.TLP_LEGEND = new System.Windows.Forms.TableLayoutPanel();
            this.statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splcMap)).BeginInit();
            this.splcMap.Panel2.SuspendLayout();
            this.splcMap.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.GB_Settings.SuspendLayout();
            this.GRB_DR.SuspendLayout();
            this.cmsMapSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStrip1
            // 
            this.statusStrip1.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsDDbtn});
            this.statusStrip1.Location = new System.Drawing.Point(0, 490);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(658, 22);
            this.statusStrip1.TabIndex = 0;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // tsDDbtn
            // 
            this.tsDDbtn.BackColor = System.Drawing.SystemColors.Control;
            this.tsDDbtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsDDbtn.Image = ((System.Drawing.Image)(resources.GetObject("tsDDbtn.Image")));
            this.tsDDbtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsDDbtn.Name = "tsDDbtn";
            this.tsDDbtn.Size = new System.Drawing.Size(88, 20);
            this.tsDDbtn.Text = "Device name";
            // 
            // gmap
            // 
            this.gmap.Bearing = 0F;
            this.gmap.CanDragMap = true;
            this.gmap.EmptyTileColor = System.Drawing.Color.Navy;
            this.gmap.GrayScaleMode = false;
            this.gmap.HelperLineOption = GMap.NET.WindowsForms.HelperLineOptions.DontShowHelperLines;
            this.gmap.LevelsKeepInMemmory = 5;
            this.gmap.Location = new System.Drawing.Point(0, 0);
            this.gmap.MarkersEnabled = true;
            this.gmap.MaxZoom = 2;
            this.gmap.MinZoom = 2;
            this.gmap.MouseWheelZoomEnabled = true;
            this.gmap.MouseWheelZoomType = GMap.NET.MouseWheelZoomType.MousePositionAndCenter;
            this.gmap.Name = "gmap";
            this.gmap.NegativeMode = false;
            this.gmap.PolygonsEnabled = true;
            this.gmap.RetryLoadTile = 0;
            this.gmap.RoutesEnabled = true;
            this.gmap.ScaleMode = GMap.NET.WindowsForms.ScaleModes.Integer;
            this.gmap.SelectedAreaFillColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(65)))), ((int)(((byte)(105)))), ((int)(((byte)(225)))));
            this.gmap.ShowTileGridLines = false;
            this.gmap.Size = new System.Drawing.Size(150, 150);
            this.gmap.TabIndex = 0;
            this.gmap.Zoom = 0D;
            // 
            // TSetMarker
            // 
            this.TSetMarker.Interval = 1000;
            this.TSetMarker.Tick += new System.EventHandler(this.TSetMarker_Tick);
            // 
            // splcMap
            // 
            this.splcMap.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splcMap.Location = new System.Drawing.Point(0, 0);
            this.splcMap.Name = "splcMap";
            // 
            // splcMap.Panel2
            // 
            this.splcMap.Panel2.BackColor = System.Drawing.Color.Gainsboro;
            this.splcMap.Panel2.Controls.Add(this.groupBox1);
            this.splcMap.Size = new System.Drawing.Size(658, 490);
            this.splcMap.SplitterDistance = 449;
            this.splcMap.TabIndex = 2;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.TLP_LEGEND);
            this.groupBox1.Controls.Add(this.GB_Settings);
            this.groupBox1.Controls.Add(this.GRB_DR);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(205, 490);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Map Settings";
            // 
            // GB_Settings
            // 
            this.GB_Settings.Controls.Add(this.cbMarkerCenter);
            this.GB_Settings.Controls.Add(this.cbSatellite);
            this.GB_Settings.Controls.Add(this.cbHistory);
            this.GB_Settings.Location = new System.Drawing.Point(10, 27);
            this.GB_Settings.Name = "GB_Settings";
            this.GB_Settings.Size = new System.Drawing.Size(189, 100);
            this.GB_Settings.TabIndex = 6;
            this.GB_Settings.TabStop = false;
            this.GB_Settings.Text = "General";
            // 
            // cbMarkerCenter
            // 
            this.cbMarkerCenter.AutoSize = true;
            this.cbMarkerCenter.Checked = true;
            this.cbMarkerCenter.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbMarkerCenter.Location = new System.Drawing.Point(15, 19);
            this.cbMarkerCenter.Name = "cbMarkerCenter";
            this.cbMarkerCenter.Size = new System.Drawing.Size(86, 17);
            this.cbMarkerCenter.TabIndex = 0;
            this.cbMarkerCenter.Text = "Auto Follows";
            this.cbMarkerCenter.UseVisualStyleBackColor = true;
            this.cbMarkerCenter.CheckedChanged += new System.EventHandler(this.cbMarkerCenter_CheckedChanged);
            // 
            // cbSatellite
            // 
            this.cbSatellite.AutoSize = true;
            this.cbSatellite.Location = new System.Drawing.Point(15, 42);
            this.cbSatellite.Name = "cbSatellite";
            this.cbSatellite.Size = new System.Drawing.Size(63, 17);
            this.cbSatellite.TabIndex = 1;
            this.cbSatellite.Text = "Satellite";
            this.cbSatellite.UseVisualStyleBackColor = true;
            this.cbSatellite.CheckedChanged += new System.EventHandler(this.cbSatellite_CheckedChanged);
            // 
            // cbHistory
            // 
            this.cbHistory.AutoSize = true;
            this.cbHistory.Location = new System.Drawing.Point(15, 65);
            this.cbHistory.Name = "cbHistory";
            this.cbHistory.Size = new System.Drawing.Size(58, 17);
            this.cbHistory.TabIndex = 2;
            this.cbHistory.Text = "History";
            this.cbHistory.UseVisualStyleBackColor = true;
            this.cbHistory.CheckedChanged += new System.EventHandler(this.cbHistory_CheckedChanged);
            // 
            // GRB_DR
            // 
            this.GRB_DR.Controls.Add(this.CHK_CALIBRATED);
            this.GRB_DR.Controls.Add(this.CHK_ALWAYS_DR);
            this.GRB_DR.Controls.Add(this.CHK_DR_ON_LOST);
            this.GRB_DR.Location = new System.Drawing.Point(10, 133);
            this.GRB_DR.Name = "GRB_DR";
            this.GRB_DR.Size = new System.Drawing.Size(189, 91);
            this.GRB_DR.TabIndex = 5;
            this.GRB_DR.TabStop = false;
            this.GRB_DR.Text = "Dead recogning ";
            // 
            // CHK_CALIBRATED
            // 
            this.CHK_CALIBRATED.AutoSize = true;
            this.CHK_CALIBRATED.Enabled = false;
            this.CHK_CALIBRATED.Location = new System.Drawing.Point(15, 65);
            this.CHK_CALIBRATED.Name = "CHK_CALIBRATED";
            this.CHK_CALIBRATED.Size = new System.Drawing.Size(115, 17);
            this.CHK_CALIBRATED.TabIndex = 5;
            this.CHK_CALIBRATED.Text = "Plot only calibrated";
            this.CHK_CALIBRATED.UseVisualStyleBackColor = true;
            this.CHK_CALIBRATED.CheckedChanged += new System.EventHandler(this.CHK_CALIBRATED_CheckedChanged);
            // 
            // CHK_ALWAYS_DR
            // 
            this.CHK_ALWAYS_DR.AutoSize = true;
            this.CHK_ALWAYS_DR.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.CHK_ALWAYS_DR.Location = new System.Drawing.Point(15, 19);
            this.CHK_ALWAYS_DR.Name = "CHK_ALWAYS_DR";
            this.CHK_ALWAYS_DR.Size = new System.Drawing.Size(63, 17);
            this.CHK_ALWAYS_DR.TabIndex = 3;
            this.CHK_ALWAYS_DR.Text = "Plot DR";
            this.CHK_ALWAYS_DR.UseVisualStyleBackColor = true;
            this.CHK_ALWAYS_DR.CheckedChanged += new System.EventHandler(this.CHK_ALWAYS_DR_CheckedChanged);
            // 
            // CHK_DR_ON_LOST
            // 
            this.CHK_DR_ON_LOST.AutoSize = true;
            this.CHK_DR_ON_LOST.Enabled = false;
            this.CHK_DR_ON_LOST.Location = new System.Drawing.Point(15, 42);
            this.CHK_DR_ON_LOST.Name = "CHK_DR_ON_LOST";
            this.CHK_DR_ON_LOST.Size = new System.Drawing.Size(113, 17);
            this.CHK_DR_ON_LOST.TabIndex = 4;
            this.CHK_DR_ON_LOST.Text = "Plot if no GNSS fix";
            this.CHK_DR_ON_LOST.UseVisualStyleBackColor = true;
            this.CHK_DR_ON_LOST.CheckedChanged += new System.EventHandler(this.CHK_DR_ON_LOST_CheckedChanged);
            // 
            // cmsMapSettings
            // 
            this.cmsMapSettings.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.viewSettingsToolStripMenuItem,
            this.clearHistoryToolStripMenuItem});
            this.cmsMapSettings.Name = "cmsMapSettings";
            this.cmsMapSettings.Size = new System.Drawing.Size(144, 48);
            // 
            // viewSettingsToolStripMenuItem
            // 
            this.viewSettingsToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.viewSettingsToolStripMenuItem.Name = "viewSettingsToolStripMenuItem";
            this.viewSettingsToolStripMenuItem.Size = new System.Drawing.Size(143, 22);
            this.viewSettingsToolStripMenuItem.Text = "View settings";
            this.viewSettingsToolStripMenuItem.Click += new System.EventHandler(this.viewSettingsToolStripMenuItem_Click);
            // 
            // clearHistoryToolStripMenuItem
            // 
            this.clearHistoryToolStripMenuItem.Name = "clearHistoryToolStripMenuItem";
            this.clearHistoryToolStripMenuItem.Size = new System.Drawing.Size(143, 22);
            this.clearHistoryToolStripMenuItem.Text = "Clear History";
            this.clearHistoryToolStripMenuItem.Click += new System.EventHandler(this.clearHistoryToolStripMenuItem_Click);
            // 
            // TLP_LEGEND
            // 
            this.TLP_LEGEND.ColumnCount = 1;
            this.TLP_LEGEND.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TLP_LEGEND.Location = new System.Drawing.Point(10, 231);
            this.TLP_LEGEND.Name = "TLP_LEGEND";
            this.TLP_LEGEND.RowCount = 8;
            this.TLP_LEGEND.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.TLP_LEGEND.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.TLP_LEGEND.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.TLP_LEGEND.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.TLP_LEGEND.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.TLP_LEGEND.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.TLP_LEGEND.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.TLP_LEGEND.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.TLP_LEGEND.Size = new System.Drawing.Size(189, 163);
            this.TLP_LEGEND.TabIndex = 7;
            // 
            // FormMap
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(658, 512);
            this.Controls.Add(this.splcMap);
            this.Controls.Add(this.statusStrip1);
            this.Name = "FormMap";
            this.ShowIcon = false;
            this.Text = "Map View";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMap_FormClosing);
            this.Load += new System.EventHandler(this.FormMap_Load);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.splcMap.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splcMap)).EndInit();
            this.splcMap.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.GB_Settings.ResumeLayout(false);
            this.GB_Settings.PerformLayout();
            this.GRB_DR.ResumeLayout(false);
            this.GRB_DR.PerformLayout();
            this.cmsMapSettings.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripDropDownButton tsDDbtn;
        private GMap.NET.WindowsForms.GMapControl gmap;
        private System.Windows.Forms.Timer TSetMarker;
        private System.Windows.Forms.SplitContainer splcMap;
        private System.Windows.Forms.ContextMenuStrip cmsMapSettings;
        private System.Windows.Forms.ToolStripMenuItem viewSettingsToolStripMenuItem;
        private System.Windows.Forms.CheckBox cbMarkerCenter;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox cbSatellite;
        private System.Windows.Forms.CheckBox cbHistory;
        private System.Windows.Forms.ToolStripMenuItem clearHistoryToolStripMenuItem;
        private System.Windows.Forms.CheckBox CHK_DR_ON_LOST;
        private System.Windows.Forms.CheckBox CHK_ALWAYS_DR;
        private System.Windows.Forms.GroupBox GB_Settings;
        private System.Windows.Forms.GroupBox GRB_DR;
        private System.Windows.Forms.CheckBox CHK_CALIBRATED;
        private System.Windows.Forms.TableLayoutPanel TLP_LEGEND;

    }
}
