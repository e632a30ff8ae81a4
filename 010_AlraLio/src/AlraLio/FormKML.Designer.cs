namespace AlraLio
{
	partial class FormKML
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

		private void InitializeComponent()
		{
			this.GB_NMEA2KML = new System.Windows.Forms.GroupBox();
			this.BT_SELECT_FOLDER = new System.Windows.Forms.Button();
			this.BT_SELECT_KML = new System.Windows.Forms.Button();
			this.CHK_OPEN_AFTER = new System.Windows.Forms.CheckBox();
			this.TB_FILENAME = new System.Windows.Forms.TextBox();
			this.LB_PREFIX = new System.Windows.Forms.Label();
			this.TB_PREFIX = new System.Windows.Forms.TextBox();
			this.CHK_KML_SPLIT_KML = new System.Windows.Forms.CheckBox();
			this.CHK_KML_USE_FILENAME = new System.Windows.Forms.CheckBox();
			this.BT_CONVERT = new System.Windows.Forms.Button();
			this.CB_KMZ = new System.Windows.Forms.CheckBox();
			this.CB_NOSATINFO = new System.Windows.Forms.CheckBox();
			this.GB_NMEA2KML.SuspendLayout();
			this.SuspendLayout();
			// 
			// GB_NMEA2KML
			// 
			this.GB_NMEA2KML.Controls.Add(this.CB_NOSATINFO);
			this.GB_NMEA2KML.Controls.Add(this.CB_KMZ);
			this.GB_NMEA2KML.Controls.Add(this.BT_SELECT_FOLDER);
			this.GB_NMEA2KML.Controls.Add(this.BT_SELECT_KML);
			this.GB_NMEA2KML.Controls.Add(this.CHK_OPEN_AFTER);
			this.GB_NMEA2KML.Controls.Add(this.TB_FILENAME);
			this.GB_NMEA2KML.Controls.Add(this.LB_PREFIX);
			this.GB_NMEA2KML.Controls.Add(this.TB_PREFIX);
			this.GB_NMEA2KML.Controls.Add(this.CHK_KML_SPLIT_KML);
			this.GB_NMEA2KML.Controls.Add(this.CHK_KML_USE_FILENAME);
			this.GB_NMEA2KML.Location = new System.Drawing.Point(4, 6);
			this.GB_NMEA2KML.Name = "GB_NMEA2KML";
			this.GB_NMEA2KML.Size = new System.Drawing.Size(330, 185);
			this.GB_NMEA2KML.TabIndex = 0;
			this.GB_NMEA2KML.TabStop = false;
			this.GB_NMEA2KML.Text = "NMEA to KML ";
			// 
			// BT_SELECT_FOLDER
			// 
			this.BT_SELECT_FOLDER.Image = global::AlraLio.Properties.Resources.NewSession;
			this.BT_SELECT_FOLDER.Location = new System.Drawing.Point(284, 58);
			this.BT_SELECT_FOLDER.Name = "BT_SELECT_FOLDER";
			this.BT_SELECT_FOLDER.Size = new System.Drawing.Size(37, 34);
			this.BT_SELECT_FOLDER.TabIndex = 8;
			this.BT_SELECT_FOLDER.UseVisualStyleBackColor = true;
			this.BT_SELECT_FOLDER.Click += new System.EventHandler(this.BT_SELECT_FOLDER_Click);
			// 
			// BT_SELECT_KML
			// 
			this.BT_SELECT_KML.Image = global::AlraLio.Properties.Resources.SendCom20;
			this.BT_SELECT_KML.Location = new System.Drawing.Point(284, 19);
			this.BT_SELECT_KML.Name = "BT_SELECT_KML";
			this.BT_SELECT_KML.Size = new System.Drawing.Size(37, 34);
			this.BT_SELECT_KML.TabIndex = 7;
			this.BT_SELECT_KML.UseVisualStyleBackColor = true;
			this.BT_SELECT_KML.Click += new System.EventHandler(this.BT_SELECT_KML_Click);
			// 
			// CHK_OPEN_AFTER
			// 
			this.CHK_OPEN_AFTER.AutoSize = true;
			this.CHK_OPEN_AFTER.Location = new System.Drawing.Point(6, 88);
			this.CHK_OPEN_AFTER.Name = "CHK_OPEN_AFTER";
			this.CHK_OPEN_AFTER.Size = new System.Drawing.Size(198, 17);
			this.CHK_OPEN_AFTER.TabIndex = 6;
			this.CHK_OPEN_AFTER.Text = "Open KML/KMZ file after generation";
			this.CHK_OPEN_AFTER.UseVisualStyleBackColor = true;
			// 
			// TB_FILENAME
			// 
			this.TB_FILENAME.Enabled = false;
			this.TB_FILENAME.Location = new System.Drawing.Point(6, 19);
			this.TB_FILENAME.Name = "TB_FILENAME";
			this.TB_FILENAME.Size = new System.Drawing.Size(272, 20);
			this.TB_FILENAME.TabIndex = 5;
			this.TB_FILENAME.Text = "C:\\";
			// 
			// LB_PREFIX
			// 
			this.LB_PREFIX.AutoSize = true;
			this.LB_PREFIX.Location = new System.Drawing.Point(3, 158);
			this.LB_PREFIX.Name = "LB_PREFIX";
			this.LB_PREFIX.Size = new System.Drawing.Size(57, 13);
			this.LB_PREFIX.TabIndex = 4;
			this.LB_PREFIX.Text = "KML prefix";
			// 
			// TB_PREFIX
			// 
			this.TB_PREFIX.Location = new System.Drawing.Point(66, 155);
			this.TB_PREFIX.Name = "TB_PREFIX";
			this.TB_PREFIX.Size = new System.Drawing.Size(209, 20);
			this.TB_PREFIX.TabIndex = 3;
			this.TB_PREFIX.Text = "TESEO_SUITE_PRO";
			// 
			// CHK_KML_SPLIT_KML
			// 
			this.CHK_KML_SPLIT_KML.AutoSize = true;
			this.CHK_KML_SPLIT_KML.Location = new System.Drawing.Point(6, 68);
			this.CHK_KML_SPLIT_KML.Name = "CHK_KML_SPLIT_KML";
			this.CHK_KML_SPLIT_KML.Size = new System.Drawing.Size(225, 17);
			this.CHK_KML_SPLIT_KML.TabIndex = 1;
			this.CHK_KML_SPLIT_KML.Text = "All NMEA files convert into one KML/KMZ";
			this.CHK_KML_SPLIT_KML.UseVisualStyleBackColor = true;
			this.CHK_KML_SPLIT_KML.CheckedChanged += new System.EventHandler(this.CHK_KML_SPLIT_KML_CheckedChanged);
			// 
			// CHK_KML_USE_FILENAME
			// 
			this.CHK_KML_USE_FILENAME.AutoSize = true;
			this.CHK_KML_USE_FILENAME.Location = new System.Drawing.Point(6, 45);
			this.CHK_KML_USE_FILENAME.Name = "CHK_KML_USE_FILENAME";
			this.CHK_KML_USE_FILENAME.Size = new System.Drawing.Size(272, 17);
			this.CHK_KML_USE_FILENAME.TabIndex = 0;
			this.CHK_KML_USE_FILENAME.Text = "Use filename into report ( default name is first log fix )";
			this.CHK_KML_USE_FILENAME.UseVisualStyleBackColor = true;
			// 
			// BT_CONVERT
			// 
			this.BT_CONVERT.Location = new System.Drawing.Point(4, 197);
			this.BT_CONVERT.Name = "BT_CONVERT";
			this.BT_CONVERT.Size = new System.Drawing.Size(330, 23);
			this.BT_CONVERT.TabIndex = 1;
			this.BT_CONVERT.Text = "CONVERT TO KML";
			this.BT_CONVERT.UseVisualStyleBackColor = true;
			this.BT_CONVERT.Click += new System.EventHandler(this.BT_CONVERT_Click);
			// 
			// CB_KMZ
			// 
			this.CB_KMZ.AutoSize = true;
			this.CB_KMZ.Location = new System.Drawing.Point(6, 109);
			this.CB_KMZ.Name = "CB_KMZ";
			this.CB_KMZ.Size = new System.Drawing.Size(109, 17);
			this.CB_KMZ.TabIndex = 9;
			this.CB_KMZ.Text = "Compress in KMZ";
			this.CB_KMZ.UseVisualStyleBackColor = true;
			// 
			// CB_NOSATINFO
			// 
			this.CB_NOSATINFO.AutoSize = true;
			this.CB_NOSATINFO.Location = new System.Drawing.Point(6, 132);
			this.CB_NOSATINFO.Name = "CB_NOSATINFO";
			this.CB_NOSATINFO.Size = new System.Drawing.Size(178, 17);
			this.CB_NOSATINFO.TabIndex = 10;
			this.CB_NOSATINFO.Text = "Remove satellites details in KML";
			this.CB_NOSATINFO.UseVisualStyleBackColor = true;
			// 
			// FormKML
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(344, 232);
			this.Controls.Add(this.BT_CONVERT);
			this.Controls.Add(this.GB_NMEA2KML);
			this.Name = "FormKML";
			this.ShowIcon = false;
			this.Text = "KML";
			this.Load += new System.EventHandler(this.FormKML_Load);
			this.GB_NMEA2KML.ResumeLayout(false);
			this.GB_NMEA2KML.PerformLayout();
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.GroupBox GB_NMEA2KML;
		private System.Windows.Forms.TextBox TB_PREFIX;
		private System.Windows.Forms.CheckBox CHK_KML_SPLIT_KML;
		private System.Windows.Forms.CheckBox CHK_KML_USE_FILENAME;
		private System.Windows.Forms.TextBox TB_FILENAME;
		private System.Windows.Forms.Label LB_PREFIX;
		private System.Windows.Forms.CheckBox CHK_OPEN_AFTER;
		private System.Windows.Forms.Button BT_CONVERT;
		private System.Windows.Forms.Button BT_SELECT_KML;
		private System.Windows.Forms.Button BT_SELECT_FOLDER;
		private System.Windows.Forms.CheckBox CB_NOSATINFO;
		private System.Windows.Forms.CheckBox CB_KMZ;
	}
}
