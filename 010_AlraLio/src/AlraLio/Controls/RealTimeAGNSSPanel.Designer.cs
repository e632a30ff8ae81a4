namespace AlraLio.Controls
{
    partial class RealTimeAGNSSPanel
    {
        /// <summary> 
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Nettoyage des ressources utilisées.
        /// </summary>
        /// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur de composants

        /// <summary> 
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas 
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
          this.groupBox_EphemerisDate = new System.Windows.Forms.GroupBox();
          this.panel1 = new System.Windows.Forms.Panel();
          this.radioButton_rt_date_custom = new System.Windows.Forms.RadioButton();
          this.radioButton_rt_date_current = new System.Windows.Forms.RadioButton();
          this.dateTimePicker_RTDate = new System.Windows.Forms.DateTimePicker();
          this.groupBox_EphemerisTime = new System.Windows.Forms.GroupBox();
          this.panel2 = new System.Windows.Forms.Panel();
          this.dateTimePicker_RTTime = new System.Windows.Forms.DateTimePicker();
          this.radioButton_rt_time_custom = new System.Windows.Forms.RadioButton();
          this.radioButton_rt_time_current = new System.Windows.Forms.RadioButton();
          this.groupBox_EphemerisFile = new System.Windows.Forms.GroupBox();
          this.panel3 = new System.Windows.Forms.Panel();
          this.button_ConfigureProxy = new System.Windows.Forms.Button();
          this.button_BrowseDir = new System.Windows.Forms.Button();
          this.textBox_EphemerisFilesDir = new System.Windows.Forms.TextBox();
          this.label_EphemerisFileDirectory = new System.Windows.Forms.Label();
          this.radioButton_Download = new System.Windows.Forms.RadioButton();
          this.radioButton_ExistingFile = new System.Windows.Forms.RadioButton();
          this.groupBox_Output = new System.Windows.Forms.GroupBox();
          this.CB_COLD = new System.Windows.Forms.CheckBox();
          this.CB_WARM = new System.Windows.Forms.CheckBox();
          this.label_RetryDelay = new System.Windows.Forms.Label();
          this.numericUpDown_RetryDelay = new System.Windows.Forms.NumericUpDown();
          this.checkBox_Transfer = new System.Windows.Forms.CheckBox();
          this.groupBox_Constellation = new System.Windows.Forms.GroupBox();
          this.checkBox_Constellation_Beidou = new System.Windows.Forms.CheckBox();
          this.checkBox_Constellation_Galileo = new System.Windows.Forms.CheckBox();
          this.checkBox_Constellation_GLONASS = new System.Windows.Forms.CheckBox();
          this.checkBox_Constellation_GPS = new System.Windows.Forms.CheckBox();
          this.groupBox_EphemerisDate.SuspendLayout();
          this.groupBox_EphemerisTime.SuspendLayout();
          this.groupBox_EphemerisFile.SuspendLayout();
          this.groupBox_Output.SuspendLayout();
          ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_RetryDelay)).BeginInit();
          this.groupBox_Constellation.SuspendLayout();
          this.SuspendLayout();
          // 
          // groupBox_EphemerisDate
          // 
          this.groupBox_EphemerisDate.Controls.Add(this.panel1);
          this.groupBox_EphemerisDate.Controls.Add(this.radioButton_rt_date_custom);
          this.groupBox_EphemerisDate.Controls.Add(this.radioButton_rt_date_current);
          this.groupBox_EphemerisDate.Controls.Add(this.dateTimePicker_RTDate);
          this.groupBox_EphemerisDate.Location = new System.Drawing.Point(3, 3);
          this.groupBox_EphemerisDate.Name = "groupBox_EphemerisDate";
          this.groupBox_EphemerisDate.Size = new System.Drawing.Size(172, 100);
          this.groupBox_EphemerisDate.TabIndex = 16;
          this.groupBox_EphemerisDate.TabStop = false;
          this.groupBox_EphemerisDate.Text = "GNSS Ephemeris Date";
          // 
          // panel1
          // 
          this.panel1.Location = new System.Drawing.Point(5, 19);
          this.panel1.Name = "panel1";
          this.panel1.Size = new System.Drawing.Size(123, 46);
          this.panel1.TabIndex = 37;
          // 
          // radioButton_rt_date_custom
          // 
          this.radioButton_rt_date_custom.AutoSize = true;
          this.radioButton_rt_date_custom.Location = new System.Drawing.Point(8, 42);
          this.radioButton_rt_date_custom.Name = "radioButton_rt_date_custom";
          this.radioButton_rt_date_custom.Size = new System.Drawing.Size(84, 17);
          this.radioButton_rt_date_custom.TabIndex = 3;
          this.radioButton_rt_date_custom.Text = "Custom date";
          this.radioButton_rt_date_custom.UseVisualStyleBackColor = true;
          this.radioButton_rt_date_custom.CheckedChanged += new System.EventHandler(this.radioButton_seed_date_custom_CheckedChanged);
          // 
          // radioButton_rt_date_current
          // 
          this.radioButton_rt_date_current.AutoSize = true;
          this.radioButton_rt_date_current.Checked = true;
          this.radioButton_rt_date_current.Location = new System.Drawing.Point(9, 19);
          this.radioButton_rt_date_current.Name = "radioButton_rt_date_current";
          this.radioButton_rt_date_current.Size = new System.Drawing.Size(83, 17);
          this.radioButton_rt_date_current.TabIndex = 2;
          this.radioButton_rt_date_current.TabStop = true;
          this.radioButton_rt_date_current.Text = "Current date";
          this.radioButton_rt_date_current.UseVisualStyleBackColor = true;
          this.radioButton_rt_date_current.CheckedChanged += new System.EventHandler(this.radioButton_seed_date_current_CheckedChanged);
          // 
          // dateTimePicker_RTDate
          // 
          this.dateTimePicker_RTDate.Checked = false;
          this.dateTimePicker_RTDate.CustomFormat = "yyyy / MM / dd";
          this.dateTimePicker_RTDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
          this.dateTimePicker_RTDate.Location = new System.Drawing.Point(6, 71);
          this.dateTimePicker_RTDate.MaxDate = new System.DateTime(2030, 12, 31, 0, 0, 0, 0);
          this.dateTimePicker_RTDate.MinDate = new System.DateTime(1980, 1, 1, 0, 0, 0, 0);
          this.dateTimePicker_RTDate.Name = "dateTimePicker_RTDate";
          this.dateTimePicker_RTDate.Size = new System.Drawing.Size(155, 20);
          this.dateTimePicker_RTDate.TabIndex = 0;
          // 
          // groupBox_EphemerisTime
          // 
          this.groupBox_EphemerisTime.Controls.Add(this.panel2);
          this.groupBox_EphemerisTime.Controls.Add(this.dateTimePicker_RTTime);
          this.groupBox_EphemerisTime.Controls.Add(this.radioButton_rt_time_custom);
          this.groupBox_EphemerisTime.Controls.Add(this.radioButton_rt_time_current);
          this.groupBox_EphemerisTime.Location = new System.Drawing.Point(181, 3);
          this.groupBox_EphemerisTime.Name = "groupBox_EphemerisTime";
          this.groupBox_EphemerisTime.Size = new System.Drawing.Size(180, 100);
          this.groupBox_EphemerisTime.TabIndex = 17;
          this.groupBox_EphemerisTime.TabStop = false;
          this.groupBox_EphemerisTime.Text = "GNSS Ephemeris Time";
          // 
          // panel2
          // 
          this.panel2.Location = new System.Drawing.Point(16, 18);
          this.panel2.Name = "panel2";
          this.panel2.Size = new System.Drawing.Size(123, 46);
          this.panel2.TabIndex = 38;
          // 
          // dateTimePicker_RTTime
          // 
          this.dateTimePicker_RTTime.CustomFormat = "dd/MM/yyyy";
          this.dateTimePicker_RTTime.Enabled = false;
          this.dateTimePicker_RTTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
          this.dateTimePicker_RTTime.Location = new System.Drawing.Point(16, 71);
          this.dateTimePicker_RTTime.Name = "dateTimePicker_RTTime";
          this.dateTimePicker_RTTime.ShowUpDown = true;
          this.dateTimePicker_RTTime.Size = new System.Drawing.Size(148, 20);
          this.dateTimePicker_RTTime.TabIndex = 5;
          // 
          // radioButton_rt_time_custom
          // 
          this.radioButton_rt_time_custom.AutoSize = true;
          this.radioButton_rt_time_custom.Location = new System.Drawing.Point(16, 41);
          this.radioButton_rt_time_custom.Name = "radioButton_rt_time_custom";
          this.radioButton_rt_time_custom.Size = new System.Drawing.Size(82, 17);
          this.radioButton_rt_time_custom.TabIndex = 4;
          this.radioButton_rt_time_custom.Text = "Custom time";
          this.radioButton_rt_time_custom.UseVisualStyleBackColor = true;
          this.radioButton_rt_time_custom.CheckedChanged += new System.EventHandler(this.radioButton_seed_time_custom_CheckedChanged);
          // 
          // radioButton_rt_time_current
          // 
          this.radioButton_rt_time_current.AutoSize = true;
          this.radioButton_rt_time_current.Checked = true;
          this.radioButton_rt_time_current.Location = new System.Drawing.Point(16, 19);
          this.radioButton_rt_time_current.Name = "radioButton_rt_time_current";
          this.radioButton_rt_time_current.Size = new System.Drawing.Size(81, 17);
          this.radioButton_rt_time_current.TabIndex = 3;
          this.radioButton_rt_time_current.TabStop = true;
          this.radioButton_rt_time_current.Text = "Current time";
          this.radioButton_rt_time_current.UseVisualStyleBackColor = true;
          this.radioButton_rt_time_current.CheckedChanged += new System.EventHandler(this.radioButton_seed_time_current_CheckedChanged);
          // 
          // groupBox_EphemerisFile
          // 
          this.groupBox_EphemerisFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
          this.groupBox_EphemerisFile.Controls.Add(this.panel3);
          this.groupBox_EphemerisFile.Controls.Add(this.button_ConfigureProxy);
          this.groupBox_EphemerisFile.Controls.Add(this.button_BrowseDir);
          this.groupBox_EphemerisFile.Controls.Add(this.textBox_EphemerisFilesDir);
          this.groupBox_EphemerisFile.Controls.Add(this.label_EphemerisFileDirectory);
          this.groupBox_EphemerisFile.Controls.Add(this.radioButton_Download);
          this.groupBox_EphemerisFile.Controls.Add(this.radioButton_ExistingFile);
          this.groupBox_EphemerisFile.Location = new System.Drawing.Point(3, 109);
          this.groupBox_EphemerisFile.Name = "groupBox_EphemerisFile";
          this.groupBox_EphemerisFile.Size = new System.Drawing.Size(773, 95);
          this.groupBox_EphemerisFile.TabIndex = 18;
          this.groupBox_EphemerisFile.TabStop = false;
          this.groupBox_EphemerisFile.Text = "Real-Time Assistance Data Downloading";
          // 
          // panel3
          // 
          this.panel3.Location = new System.Drawing.Point(14, 16);
          this.panel3.Name = "panel3";
          this.panel3.Size = new System.Drawing.Size(206, 20);
          this.panel3.TabIndex = 38;
          // 
          // button_ConfigureProxy
          // 
          this.button_ConfigureProxy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
          this.button_ConfigureProxy.Location = new System.Drawing.Point(665, 16);
          this.button_ConfigureProxy.Name = "button_ConfigureProxy";
          this.button_ConfigureProxy.Size = new System.Drawing.Size(102, 23);
          this.button_ConfigureProxy.TabIndex = 18;
          this.button_ConfigureProxy.Text = "Configure proxy";
          this.button_ConfigureProxy.UseVisualStyleBackColor = true;
          this.button_ConfigureProxy.Click += new System.EventHandler(this.button_ConfigureProxy_Click);
          // 
          // button_BrowseDir
          // 
          this.button_BrowseDir.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
          this.button_BrowseDir.Location = new System.Drawing.Point(696, 58);
          this.button_BrowseDir.Name = "button_BrowseDir";
          this.button_BrowseDir.Size = new System.Drawing.Size(71, 23);
          this.button_BrowseDir.TabIndex = 16;
          this.button_BrowseDir.Text = "Browse ...";
          this.button_BrowseDir.UseVisualStyleBackColor = true;
          this.button_BrowseDir.Click += new System.EventHandler(this.button_BrowseDir_Click);
          // 
          // textBox_EphemerisFilesDir
          // 
          this.textBox_EphemerisFilesDir.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
          this.textBox_EphemerisFilesDir.Location = new System.Drawing.Point(6, 60);
          this.textBox_EphemerisFilesDir.Name = "textBox_EphemerisFilesDir";
          this.textBox_EphemerisFilesDir.Size = new System.Drawing.Size(684, 20);
          this.textBox_EphemerisFilesDir.TabIndex = 15;
          this.textBox_EphemerisFilesDir.TextChanged += new System.EventHandler(this.textBox_EphemerisFilesDir_TextChanged);
          // 
          // label_EphemerisFileDirectory
          // 
          this.label_EphemerisFileDirectory.AutoSize = true;
          this.label_EphemerisFileDirectory.Location = new System.Drawing.Point(6, 44);
          this.label_EphemerisFileDirectory.Name = "label_EphemerisFileDirectory";
          this.label_EphemerisFileDirectory.Size = new System.Drawing.Size(204, 13);
          this.label_EphemerisFileDirectory.TabIndex = 14;
          this.label_EphemerisFileDirectory.Text = "Real Time Assistance Data Files Directory";
          // 
          // radioButton_Download
          // 
          this.radioButton_Download.AutoSize = true;
          this.radioButton_Download.Checked = true;
          this.radioButton_Download.Location = new System.Drawing.Point(131, 19);
          this.radioButton_Download.Name = "radioButton_Download";
          this.radioButton_Download.Size = new System.Drawing.Size(89, 17);
          this.radioButton_Download.TabIndex = 10;
          this.radioButton_Download.TabStop = true;
          this.radioButton_Download.Text = "Download file";
          this.radioButton_Download.UseVisualStyleBackColor = true;
          // 
          // radioButton_ExistingFile
          // 
          this.radioButton_ExistingFile.AutoSize = true;
          this.radioButton_ExistingFile.Enabled = false;
          this.radioButton_ExistingFile.Location = new System.Drawing.Point(14, 19);
          this.radioButton_ExistingFile.Name = "radioButton_ExistingFile";
          this.radioButton_ExistingFile.Size = new System.Drawing.Size(98, 17);
          this.radioButton_ExistingFile.TabIndex = 11;
          this.radioButton_ExistingFile.Text = "Use existing file";
          this.radioButton_ExistingFile.UseVisualStyleBackColor = true;
          this.radioButton_ExistingFile.CheckedChanged += new System.EventHandler(this.radioButton_ExistingFile_CheckedChanged);
          // 
          // groupBox_Output
          // 
          this.groupBox_Output.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
          this.groupBox_Output.Controls.Add(this.CB_COLD);
          this.groupBox_Output.Controls.Add(this.CB_WARM);
          this.groupBox_Output.Controls.Add(this.label_RetryDelay);
          this.groupBox_Output.Controls.Add(this.numericUpDown_RetryDelay);
          this.groupBox_Output.Controls.Add(this.checkBox_Transfer);
          this.groupBox_Output.Location = new System.Drawing.Point(537, 3);
          this.groupBox_Output.Name = "groupBox_Output";
          this.groupBox_Output.Size = new System.Drawing.Size(239, 100);
          this.groupBox_Output.TabIndex = 19;
          this.groupBox_Output.TabStop = false;
          this.groupBox_Output.Text = "Output";
          // 
          // CB_COLD
          // 
          this.CB_COLD.AutoSize = true;
          this.CB_COLD.Checked = true;
          this.CB_COLD.CheckState = System.Windows.Forms.CheckState.Checked;
          this.CB_COLD.Location = new System.Drawing.Point(131, 42);
          this.CB_COLD.Name = "CB_COLD";
          this.CB_COLD.Size = new System.Drawing.Size(78, 17);
          this.CB_COLD.TabIndex = 26;
          this.CB_COLD.Text = "COLD start";
          this.CB_COLD.UseVisualStyleBackColor = true;
          this.CB_COLD.CheckedChanged += new System.EventHandler(this.CB_COLD_CheckedChanged);
          // 
          // CB_WARM
          // 
          this.CB_WARM.AutoSize = true;
          this.CB_WARM.Checked = true;
          this.CB_WARM.CheckState = System.Windows.Forms.CheckState.Checked;
          this.CB_WARM.Location = new System.Drawing.Point(131, 20);
          this.CB_WARM.Name = "CB_WARM";
          this.CB_WARM.Size = new System.Drawing.Size(84, 17);
          this.CB_WARM.TabIndex = 25;
          this.CB_WARM.Text = "WARM start";
          this.CB_WARM.UseVisualStyleBackColor = true;
          this.CB_WARM.CheckedChanged += new System.EventHandler(this.CB_WARM_CheckedChanged);
          // 
          // label_RetryDelay
          // 
          this.label_RetryDelay.AutoSize = true;
          this.label_RetryDelay.Location = new System.Drawing.Point(3, 78);
          this.label_RetryDelay.Name = "label_RetryDelay";
          this.label_RetryDelay.Size = new System.Drawing.Size(76, 13);
          this.label_RetryDelay.TabIndex = 24;
          this.label_RetryDelay.Text = "Retry Delay (s)";
          // 
          // numericUpDown_RetryDelay
          // 
          this.numericUpDown_RetryDelay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
          this.numericUpDown_RetryDelay.DecimalPlaces = 1;
          this.numericUpDown_RetryDelay.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
          this.numericUpDown_RetryDelay.Location = new System.Drawing.Point(85, 75);
          this.numericUpDown_RetryDelay.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            0});
          this.numericUpDown_RetryDelay.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            65536});
          this.numericUpDown_RetryDelay.Name = "numericUpDown_RetryDelay";
          this.numericUpDown_RetryDelay.Size = new System.Drawing.Size(56, 20);
          this.numericUpDown_RetryDelay.TabIndex = 24;
          this.numericUpDown_RetryDelay.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
          // 
          // checkBox_Transfer
          // 
          this.checkBox_Transfer.AutoSize = true;
          this.checkBox_Transfer.Checked = true;
          this.checkBox_Transfer.CheckState = System.Windows.Forms.CheckState.Checked;
          this.checkBox_Transfer.Location = new System.Drawing.Point(6, 19);
          this.checkBox_Transfer.Name = "checkBox_Transfer";
          this.checkBox_Transfer.Size = new System.Drawing.Size(112, 17);
          this.checkBox_Transfer.TabIndex = 1;
          this.checkBox_Transfer.Text = "Transfer to device";
          this.checkBox_Transfer.UseVisualStyleBackColor = true;
          this.checkBox_Transfer.CheckedChanged += new System.EventHandler(this.checkBox_Transfer_CheckedChanged);
          // 
          // groupBox_Constellation
          // 
          this.groupBox_Constellation.Controls.Add(this.checkBox_Constellation_Beidou);
          this.groupBox_Constellation.Controls.Add(this.checkBox_Constellation_Galileo);
          this.groupBox_Constellation.Controls.Add(this.checkBox_Constellation_GLONASS);
          this.groupBox_Constellation.Controls.Add(this.checkBox_Constellation_GPS);
          this.groupBox_Constellation.Location = new System.Drawing.Point(367, 3);
          this.groupBox_Constellation.Name = "groupBox_Constellation";
          this.groupBox_Constellation.Size = new System.Drawing.Size(164, 100);
          this.groupBox_Constellation.TabIndex = 36;
          this.groupBox_Constellation.TabStop = false;
          this.groupBox_Constellation.Text = "Constellation";
          // 
          // checkBox_Constellation_Beidou
          // 
          this.checkBox_Constellation_Beidou.AutoSize = true;
          this.checkBox_Constellation_Beidou.Enabled = false;
          this.checkBox_Constellation_Beidou.Location = new System.Drawing.Point(87, 24);
          this.checkBox_Constellation_Beidou.Name = "checkBox_Constellation_Beidou";
          this.checkBox_Constellation_Beidou.Size = new System.Drawing.Size(67, 17);
          this.checkBox_Constellation_Beidou.TabIndex = 3;
          this.checkBox_Constellation_Beidou.Text = "BEIDOU";
          this.checkBox_Constellation_Beidou.UseVisualStyleBackColor = true;
          // 
          // checkBox_Constellation_Galileo
          // 
          this.checkBox_Constellation_Galileo.AutoSize = true;
          this.checkBox_Constellation_Galileo.Enabled = false;
          this.checkBox_Constellation_Galileo.Location = new System.Drawing.Point(6, 74);
          this.checkBox_Constellation_Galileo.Name = "checkBox_Constellation_Galileo";
          this.checkBox_Constellation_Galileo.Size = new System.Drawing.Size(71, 17);
          this.checkBox_Constellation_Galileo.TabIndex = 2;
          this.checkBox_Constellation_Galileo.Text = "GALILEO";
          this.checkBox_Constellation_Galileo.UseVisualStyleBackColor = true;
          // 
          // checkBox_Constellation_GLONASS
          // 
          this.checkBox_Constellation_GLONASS.AutoSize = true;
          this.checkBox_Constellation_GLONASS.Enabled = false;
          this.checkBox_Constellation_GLONASS.Location = new System.Drawing.Point(7, 47);
          this.checkBox_Constellation_GLONASS.Name = "checkBox_Constellation_GLONASS";
          this.checkBox_Constellation_GLONASS.Size = new System.Drawing.Size(77, 17);
          this.checkBox_Constellation_GLONASS.TabIndex = 1;
          this.checkBox_Constellation_GLONASS.Text = "GLONASS";
          this.checkBox_Constellation_GLONASS.UseVisualStyleBackColor = true;
          // 
          // checkBox_Constellation_GPS
          // 
          this.checkBox_Constellation_GPS.AutoSize = true;
          this.checkBox_Constellation_GPS.Checked = true;
          this.checkBox_Constellation_GPS.CheckState = System.Windows.Forms.CheckState.Checked;
          this.checkBox_Constellation_GPS.Location = new System.Drawing.Point(7, 24);
          this.checkBox_Constellation_GPS.Name = "checkBox_Constellation_GPS";
          this.checkBox_Constellation_GPS.Size = new System.Drawing.Size(48, 17);
          this.checkBox_Constellation_GPS.TabIndex = 0;
          this.checkBox_Constellation_GPS.Text = "GPS";
          this.checkBox_Constellation_GPS.UseVisualStyleBackColor = true;
          // 
          // RealTimeAGNSSPanel
          // 
          this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
          this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
          this.Controls.Add(this.groupBox_Constellation);
          this.Controls.Add(this.groupBox_Output);
          this.Controls.Add(this.groupBox_EphemerisFile);
          this.Controls.Add(this.groupBox_EphemerisTime);
          this.Controls.Add(this.groupBox_EphemerisDate);
          this.Name = "RealTimeAGNSSPanel";
          this.Size = new System.Drawing.Size(779, 455);
          this.groupBox_EphemerisDate.ResumeLayout(false);
          this.groupBox_EphemerisDate.PerformLayout();
          this.groupBox_EphemerisTime.ResumeLayout(false);
          this.groupBox_EphemerisTime.PerformLayout();
          this.groupBox_EphemerisFile.ResumeLayout(false);
          this.groupBox_EphemerisFile.PerformLayout();
          this.groupBox_Output.ResumeLayout(false);
          this.groupBox_Output.PerformLayout();
          ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_RetryDelay)).EndInit();
          this.groupBox_Constellation.ResumeLayout(false);
          this.groupBox_Constellation.PerformLayout();
          this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox_EphemerisDate;
        private System.Windows.Forms.DateTimePicker dateTimePicker_RTDate;
        private System.Windows.Forms.GroupBox groupBox_EphemerisTime;
        private System.Windows.Forms.GroupBox groupBox_EphemerisFile;
        private System.Windows.Forms.Button button_ConfigureProxy;
        private System.Windows.Forms.Button button_BrowseDir;
        private System.Windows.Forms.TextBox textBox_EphemerisFilesDir;
        private System.Windows.Forms.Label label_EphemerisFileDirectory;
        private System.Windows.Forms.RadioButton radioButton_Download;
        private System.Windows.Forms.RadioButton radioButton_ExistingFile;
        private System.Windows.Forms.GroupBox groupBox_Output;
        private System.Windows.Forms.Label label_RetryDelay;
        private System.Windows.Forms.NumericUpDown numericUpDown_RetryDelay;
        private System.Windows.Forms.CheckBox checkBox_Transfer;
        private System.Windows.Forms.DateTimePicker dateTimePicker_RTTime;
        private System.Windows.Forms.RadioButton radioButton_rt_time_custom;
        private System.Windows.Forms.RadioButton radioButton_rt_time_current;
        private System.Windows.Forms.GroupBox groupBox_Constellation;
        private System.Windows.Forms.CheckBox checkBox_Constellation_Beidou;
        private System.Windows.Forms.CheckBox checkBox_Constellation_Galileo;
        private System.Windows.Forms.CheckBox checkBox_Constellation_GLONASS;
        private System.Windows.Forms.CheckBox checkBox_Constellation_GPS;
        private System.Windows.Forms.RadioButton radioButton_rt_date_custom;
        private System.Windows.Forms.RadioButton radioButton_rt_date_current;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
      private System.Windows.Forms.CheckBox CB_COLD;
      private System.Windows.Forms.CheckBox CB_WARM;
    }
}
