namespace AlraLio
{
    partial class FormDIAGNOSIS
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
            this.GB_NMEA2KML = new System.Windows.Forms.GroupBox();
            this.BT_CONVERT = new System.Windows.Forms.Button();
            this.BT_SELECT_FOLDER = new System.Windows.Forms.Button();
            this.BT_SELECT_KML = new System.Windows.Forms.Button();
            this.TB_FILENAME = new System.Windows.Forms.TextBox();
            this.TB_MAP_USER_KEY = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.CB_MAP_PROVIDERS = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.GB_MAPPROVIDER = new System.Windows.Forms.GroupBox();
            this.BT_MAP_SAVE = new System.Windows.Forms.Button();
            this.GB_NMEA2KML.SuspendLayout();
            this.GB_MAPPROVIDER.SuspendLayout();
            this.SuspendLayout();
            // 
            // GB_NMEA2KML
            // 
            this.GB_NMEA2KML.Controls.Add(this.BT_CONVERT);
            this.GB_NMEA2KML.Controls.Add(this.BT_SELECT_FOLDER);
            this.GB_NMEA2KML.Controls.Add(this.BT_SELECT_KML);
            this.GB_NMEA2KML.Controls.Add(this.TB_FILENAME);
            this.GB_NMEA2KML.Location = new System.Drawing.Point(4, 6);
            this.GB_NMEA2KML.Name = "GB_NMEA2KML";
            this.GB_NMEA2KML.Size = new System.Drawing.Size(438, 114);
            this.GB_NMEA2KML.TabIndex = 0;
            this.GB_NMEA2KML.TabStop = false;
            this.GB_NMEA2KML.Text = "NMEA log diagnosis ";
            // 
            // BT_CONVERT
            // 
            this.BT_CONVERT.Location = new System.Drawing.Point(6, 55);
            this.BT_CONVERT.Name = "BT_CONVERT";
            this.BT_CONVERT.Size = new System.Drawing.Size(375, 47);
            this.BT_CONVERT.TabIndex = 1;
            this.BT_CONVERT.Text = "DIAGNOSIS";
            this.BT_CONVERT.UseVisualStyleBackColor = true;
            this.BT_CONVERT.Click += new System.EventHandler(this.BT_CONVERT_Click);
            // 
            // BT_SELECT_FOLDER
            // 
            this.BT_SELECT_FOLDER.Image = global::AlraLio.Properties.Resources.NewSession;
            this.BT_SELECT_FOLDER.Location = new System.Drawing.Point(395, 68);
            this.BT_SELECT_FOLDER.Name = "BT_SELECT_FOLDER";
            this.BT_SELECT_FOLDER.Size = new System.Drawing.Size(37, 34);
            this.BT_SELECT_FOLDER.TabIndex = 8;
            this.BT_SELECT_FOLDER.UseVisualStyleBackColor = true;
            this.BT_SELECT_FOLDER.Click += new System.EventHandler(this.BT_SELECT_FOLDER_Click);
            // 
            // BT_SELECT_KML
            // 
            this.BT_SELECT_KML.Image = global::AlraLio.Properties.Resources.SendCom20;
            this.BT_SELECT_KML.Location = new System.Drawing.Point(395, 28);
            this.BT_SELECT_KML.Name = "BT_SELECT_KML";
            this.BT_SELECT_KML.Size = new System.Drawing.Size(37, 34);
            this.BT_SELECT_KML.TabIndex = 7;
            this.BT_SELECT_KML.UseVisualStyleBackColor = true;
            this.BT_SELECT_KML.Click += new System.EventHandler(this.BT_SELECT_KML_Click);
            // 
            // TB_FILENAME
            // 
            this.TB_FILENAME.Enabled = false;
            this.TB_FILENAME.Location = new System.Drawing.Point(6, 19);
            this.TB_FILENAME.Name = "TB_FILENAME";
            this.TB_FILENAME.Size = new System.Drawing.Size(375, 20);
            this.TB_FILENAME.TabIndex = 5;
            this.TB_FILENAME.Text = "C:\\";
            // 
            // TB_MAP_USER_KEY
            // 
            this.TB_MAP_USER_KEY.Location = new System.Drawing.Point(86, 57);
            this.TB_MAP_USER_KEY.Name = "TB_MAP_USER_KEY";
            this.TB_MAP_USER_KEY.Size = new System.Drawing.Size(295, 20);
            this.TB_MAP_USER_KEY.TabIndex = 12;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 57);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(49, 13);
            this.label2.TabIndex = 11;
            this.label2.Text = "User key";
            // 
            // CB_MAP_PROVIDERS
            // 
            this.CB_MAP_PROVIDERS.FormattingEnabled = true;
            this.CB_MAP_PROVIDERS.Items.AddRange(new object[] {
            "None",
            "Open Street Map",
            "Map Quest ( require user key )",
            "Google Map ( require user key )"});
            this.CB_MAP_PROVIDERS.Location = new System.Drawing.Point(86, 23);
            this.CB_MAP_PROVIDERS.Name = "CB_MAP_PROVIDERS";
            this.CB_MAP_PROVIDERS.Size = new System.Drawing.Size(295, 21);
            this.CB_MAP_PROVIDERS.TabIndex = 10;
            this.CB_MAP_PROVIDERS.SelectedIndexChanged += new System.EventHandler(this.CB_MAP_PROVIDERS_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 26);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(72, 13);
            this.label1.TabIndex = 9;
            this.label1.Text = "MAP Provider";
            // 
            // GB_MAPPROVIDER
            // 
            this.GB_MAPPROVIDER.Controls.Add(this.BT_MAP_SAVE);
            this.GB_MAPPROVIDER.Controls.Add(this.TB_MAP_USER_KEY);
            this.GB_MAPPROVIDER.Controls.Add(this.label2);
            this.GB_MAPPROVIDER.Controls.Add(this.label1);
            this.GB_MAPPROVIDER.Controls.Add(this.CB_MAP_PROVIDERS);
            this.GB_MAPPROVIDER.Location = new System.Drawing.Point(4, 126);
            this.GB_MAPPROVIDER.Name = "GB_MAPPROVIDER";
            this.GB_MAPPROVIDER.Size = new System.Drawing.Size(438, 92);
            this.GB_MAPPROVIDER.TabIndex = 1;
            this.GB_MAPPROVIDER.TabStop = false;
            this.GB_MAPPROVIDER.Text = "Map provider Setup";
            // 
            // BT_MAP_SAVE
            // 
            this.BT_MAP_SAVE.Image = global::AlraLio.Properties.Resources.SaveAll;
            this.BT_MAP_SAVE.Location = new System.Drawing.Point(395, 26);
            this.BT_MAP_SAVE.Name = "BT_MAP_SAVE";
            this.BT_MAP_SAVE.Size = new System.Drawing.Size(37, 35);
            this.BT_MAP_SAVE.TabIndex = 13;
            this.BT_MAP_SAVE.UseVisualStyleBackColor = true;
            this.BT_MAP_SAVE.Click += new System.EventHandler(this.BT_MAP_SAVE_Click);
            // 
            // FormDIAGNOSIS
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(454, 228);
            this.Controls.Add(this.GB_MAPPROVIDER);
            this.Controls.Add(this.GB_NMEA2KML);
            this.Name = "FormDIAGNOSIS";
            this.ShowIcon = false;
            this.Text = "DIAGNOSIS";
            this.Load += new System.EventHandler(this.FormDIAGNOSIS_Load);
            this.GB_NMEA2KML.ResumeLayout(false);
            this.GB_NMEA2KML.PerformLayout();
            this.GB_MAPPROVIDER.ResumeLayout(false);
            this.GB_MAPPROVIDER.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox GB_NMEA2KML;
        private System.Windows.Forms.TextBox TB_FILENAME;
        private System.Windows.Forms.Button BT_CONVERT;
        private System.Windows.Forms.Button BT_SELECT_KML;
        private System.Windows.Forms.Button BT_SELECT_FOLDER;
        private System.Windows.Forms.TextBox TB_MAP_USER_KEY;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox CB_MAP_PROVIDERS;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox GB_MAPPROVIDER;
        private System.Windows.Forms.Button BT_MAP_SAVE;
    }
}
