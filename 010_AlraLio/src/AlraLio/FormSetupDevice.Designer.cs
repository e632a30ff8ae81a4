namespace AlraLio
{
    partial class FormSetupDevice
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.tbNameDevice = new System.Windows.Forms.TextBox();
            this.labelNameDevice = new System.Windows.Forms.Label();
            this.cbAddNmeaPort = new System.Windows.Forms.CheckBox();
            this.cbAddDebugPort = new System.Windows.Forms.CheckBox();
            this.CONTROL = new System.Windows.Forms.TabControl();
            this.CONTROLE = new System.Windows.Forms.TabPage();
            this.TLP_CTRL = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.labelProtocolType = new System.Windows.Forms.Label();
            this.cb_nmea3x = new System.Windows.Forms.CheckBox();
            this.cb_debug = new System.Windows.Forms.CheckBox();
            this.cb_rtcm35 = new System.Windows.Forms.CheckBox();
            this.cb_nmea410 = new System.Windows.Forms.CheckBox();
            this.DEBUG = new System.Windows.Forms.TabPage();
            this.ASSISTANCE = new System.Windows.Forms.TabPage();
            this.TLP_ASSISTANCE = new System.Windows.Forms.TableLayoutPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.cb_assistancename = new System.Windows.Forms.ComboBox();
            this.label10 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.gbGeneral = new System.Windows.Forms.GroupBox();
            this.cbAddAssistance = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cbHWType = new System.Windows.Forms.ComboBox();
            this.BinImDigit3 = new System.Windows.Forms.NumericUpDown();
            this.BinImDigit2 = new System.Windows.Forms.NumericUpDown();
            this.BinImDigit1 = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.CONTROL.SuspendLayout();
            this.CONTROLE.SuspendLayout();
            this.TLP_CTRL.SuspendLayout();
            this.panel1.SuspendLayout();
            this.ASSISTANCE.SuspendLayout();
            this.TLP_ASSISTANCE.SuspendLayout();
            this.panel2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.gbGeneral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.BinImDigit3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.BinImDigit2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.BinImDigit1)).BeginInit();
            this.SuspendLayout();
            // 
            // tbNameDevice
            // 
            this.tbNameDevice.Location = new System.Drawing.Point(12, 103);
            this.tbNameDevice.Margin = new System.Windows.Forms.Padding(2);
            this.tbNameDevice.Name = "tbNameDevice";
            this.tbNameDevice.Size = new System.Drawing.Size(223, 20);
            this.tbNameDevice.TabIndex = 0;
            // 
            // labelNameDevice
            // 
            this.labelNameDevice.AutoSize = true;
            this.labelNameDevice.Location = new System.Drawing.Point(12, 87);
            this.labelNameDevice.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelNameDevice.Name = "labelNameDevice";
            this.labelNameDevice.Size = new System.Drawing.Size(105, 13);
            this.labelNameDevice.TabIndex = 1;
            this.labelNameDevice.Text = "GNSS Device Name";
            // 
            // cbAddNmeaPort
            // 
            this.cbAddNmeaPort.AutoSize = true;
            this.cbAddNmeaPort.BackColor = System.Drawing.SystemColors.Control;
            this.cbAddNmeaPort.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cbAddNmeaPort.Location = new System.Drawing.Point(12, 130);
            this.cbAddNmeaPort.Margin = new System.Windows.Forms.Padding(2);
            this.cbAddNmeaPort.Name = "cbAddNmeaPort";
            this.cbAddNmeaPort.Size = new System.Drawing.Size(109, 18);
            this.cbAddNmeaPort.TabIndex = 2;
            this.cbAddNmeaPort.Tag = "CONTROLE";
            this.cbAddNmeaPort.Text = "Add Control Port";
            this.cbAddNmeaPort.UseVisualStyleBackColor = false;
            this.cbAddNmeaPort.CheckedChanged += new System.EventHandler(this.cbAddNmeaPort_CheckedChanged);
            // 
            // cbAddDebugPort
            // 
            this.cbAddDebugPort.AutoSize = true;
            this.cbAddDebugPort.BackColor = System.Drawing.SystemColors.Control;
            this.cbAddDebugPort.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cbAddDebugPort.Location = new System.Drawing.Point(122, 130);
            this.cbAddDebugPort.Margin = new System.Windows.Forms.Padding(2);
            this.cbAddDebugPort.Name = "cbAddDebugPort";
            this.cbAddDebugPort.Size = new System.Drawing.Size(108, 18);
            this.cbAddDebugPort.TabIndex = 3;
            this.cbAddDebugPort.Tag = "DEBUG";
            this.cbAddDebugPort.Text = "Add Debug Port";
            this.cbAddDebugPort.UseVisualStyleBackColor = false;
            this.cbAddDebugPort.CheckedChanged += new System.EventHandler(this.cbAddNmeaPort_CheckedChanged);
            // 
            // CONTROL
            // 
            this.CONTROL.Controls.Add(this.CONTROLE);
            this.CONTROL.Controls.Add(this.DEBUG);
            this.CONTROL.Controls.Add(this.ASSISTANCE);
            this.CONTROL.Location = new System.Drawing.Point(12, 179);
            this.CONTROL.Margin = new System.Windows.Forms.Padding(2);
            this.CONTROL.Name = "CONTROL";
            this.CONTROL.SelectedIndex = 0;
            this.CONTROL.Size = new System.Drawing.Size(222, 411);
            this.CONTROL.TabIndex = 4;
            this.CONTROL.Tag = "CONTROL";
            this.CONTROL.Enter += new System.EventHandler(this.tabControlPort_Enter);
            // 
            // CONTROLE
            // 
            this.CONTROLE.BackColor = System.Drawing.SystemColors.Control;
            this.CONTROLE.Controls.Add(this.TLP_CTRL);
            this.CONTROLE.Location = new System.Drawing.Point(4, 22);
            this.CONTROLE.Margin = new System.Windows.Forms.Padding(2);
            this.CONTROLE.Name = "CONTROLE";
            this.CONTROLE.Padding = new System.Windows.Forms.Padding(2);
            this.CONTROLE.Size = new System.Drawing.Size(214, 385);
            this.CONTROLE.TabIndex = 0;
            this.CONTROLE.Text = "Control Port";
            // 
            // TLP_CTRL
            // 
            this.TLP_CTRL.ColumnCount = 1;
            this.TLP_CTRL.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TLP_CTRL.Controls.Add(this.panel1, 0, 0);
            this.TLP_CTRL.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TLP_CTRL.Location = new System.Drawing.Point(2, 2);
            this.TLP_CTRL.Name = "TLP_CTRL";
            this.TLP_CTRL.RowCount = 2;
            this.TLP_CTRL.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30.45977F));
            this.TLP_CTRL.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 69.54023F));
            this.TLP_CTRL.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.TLP_CTRL.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.TLP_CTRL.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.TLP_CTRL.Size = new System.Drawing.Size(210, 381);
            this.TLP_CTRL.TabIndex = 21;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.labelProtocolType);
            this.panel1.Controls.Add(this.cb_nmea3x);
            this.panel1.Controls.Add(this.cb_debug);
            this.panel1.Controls.Add(this.cb_rtcm35);
            this.panel1.Controls.Add(this.cb_nmea410);
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(200, 100);
            this.panel1.TabIndex = 22;
            // 
            // labelProtocolType
            // 
            this.labelProtocolType.AutoSize = true;
            this.labelProtocolType.Location = new System.Drawing.Point(13, 13);
            this.labelProtocolType.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.labelProtocolType.Name = "labelProtocolType";
            this.labelProtocolType.Size = new System.Drawing.Size(57, 13);
            this.labelProtocolType.TabIndex = 13;
            this.labelProtocolType.Text = "Protocol(s)";
            // 
            // cb_nmea3x
            // 
            this.cb_nmea3x.AutoSize = true;
            this.cb_nmea3x.Location = new System.Drawing.Point(103, 33);
            this.cb_nmea3x.Margin = new System.Windows.Forms.Padding(2);
            this.cb_nmea3x.Name = "cb_nmea3x";
            this.cb_nmea3x.Size = new System.Drawing.Size(74, 17);
            this.cb_nmea3x.TabIndex = 20;
            this.cb_nmea3x.Text = "NMEA 3.x";
            this.cb_nmea3x.UseVisualStyleBackColor = true;
            this.cb_nmea3x.CheckedChanged += new System.EventHandler(this.cb_nmea3x_CheckedChanged);
            // 
            // cb_debug
            // 
            this.cb_debug.AutoSize = true;
            this.cb_debug.Location = new System.Drawing.Point(103, 75);
            this.cb_debug.Margin = new System.Windows.Forms.Padding(2);
            this.cb_debug.Name = "cb_debug";
            this.cb_debug.Size = new System.Drawing.Size(58, 17);
            this.cb_debug.TabIndex = 18;
            this.cb_debug.Text = "Debug";
            this.cb_debug.UseVisualStyleBackColor = true;
            // 
            // cb_rtcm35
            // 
            this.cb_rtcm35.AutoSize = true;
            this.cb_rtcm35.Location = new System.Drawing.Point(103, 12);
            this.cb_rtcm35.Margin = new System.Windows.Forms.Padding(2);
            this.cb_rtcm35.Name = "cb_rtcm35";
            this.cb_rtcm35.Size = new System.Drawing.Size(75, 17);
            this.cb_rtcm35.TabIndex = 17;
            this.cb_rtcm35.Text = "RTCM 3.5";
            this.cb_rtcm35.UseVisualStyleBackColor = true;
            this.cb_rtcm35.CheckedChanged += new System.EventHandler(this.cb_rtcm35_CheckedChanged);
            // 
            // cb_nmea410
            // 
            this.cb_nmea410.AutoSize = true;
            this.cb_nmea410.Location = new System.Drawing.Point(103, 54);
            this.cb_nmea410.Margin = new System.Windows.Forms.Padding(2);
            this.cb_nmea410.Name = "cb_nmea410";
            this.cb_nmea410.Size = new System.Drawing.Size(81, 17);
            this.cb_nmea410.TabIndex = 19;
            this.cb_nmea410.Text = "NMEA 4.10";
            this.cb_nmea410.UseVisualStyleBackColor = true;
            this.cb_nmea410.CheckedChanged += new System.EventHandler(this.cb_nmea410_CheckedChanged);
            // 
            // DEBUG
            // 
            this.DEBUG.BackColor = System.Drawing.SystemColors.Control;
            this.DEBUG.Location = new System.Drawing.Point(4, 22);
            this.DEBUG.Margin = new System.Windows.Forms.Padding(2);
            this.DEBUG.Name = "DEBUG";
            this.DEBUG.Padding = new System.Windows.Forms.Padding(2);
            this.DEBUG.Size = new System.Drawing.Size(214, 352);
            this.DEBUG.TabIndex = 1;
            this.DEBUG.Tag = "DEBUG";
            this.DEBUG.Text = "Debug Port";
            // 
            // ASSISTANCE
            // 
            this.ASSISTANCE.Controls.Add(this.TLP_ASSISTANCE);
            this.ASSISTANCE.Location = new System.Drawing.Point(4, 22);
            this.ASSISTANCE.Margin = new System.Windows.Forms.Padding(2);
            this.ASSISTANCE.Name = "ASSISTANCE";
            this.ASSISTANCE.Padding = new System.Windows.Forms.Padding(2);
            this.ASSISTANCE.Size = new System.Drawing.Size(214, 352);
            this.ASSISTANCE.TabIndex = 2;
            this.ASSISTANCE.Text = "Assistance";
            this.ASSISTANCE.UseVisualStyleBackColor = true;
            // 
            // TLP_ASSISTANCE
            // 
            this.TLP_ASSISTANCE.ColumnCount = 1;
            this.TLP_ASSISTANCE.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.TLP_ASSISTANCE.Controls.Add(this.panel2, 0, 0);
            this.TLP_ASSISTANCE.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TLP_ASSISTANCE.Location = new System.Drawing.Point(2, 2);
            this.TLP_ASSISTANCE.Name = "TLP_ASSISTANCE";
            this.TLP_ASSISTANCE.RowCount = 2;
            this.TLP_ASSISTANCE.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 24.42529F));
            this.TLP_ASSISTANCE.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 75.57471F));
            this.TLP_ASSISTANCE.Size = new System.Drawing.Size(210, 348);
            this.TLP_ASSISTANCE.TabIndex = 34;
            this.TLP_ASSISTANCE.Tag = "ASSISTANCE";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.cb_assistancename);
            this.panel2.Controls.Add(this.label10);
            this.panel2.Controls.Add(this.label3);
            this.panel2.Location = new System.Drawing.Point(3, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(200, 78);
            this.panel2.TabIndex = 0;
            // 
            // cb_assistancename
            // 
            this.cb_assistancename.FormattingEnabled = true;
            this.cb_assistancename.Location = new System.Drawing.Point(14, 28);
            this.cb_assistancename.Margin = new System.Windows.Forms.Padding(2);
            this.cb_assistancename.Name = "cb_assistancename";
            this.cb_assistancename.Size = new System.Drawing.Size(166, 21);
            this.cb_assistancename.TabIndex = 32;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(65, 59);
            this.label10.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(52, 13);
            this.label10.TabIndex = 33;
            this.label10.Text = "Input port";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(13, 13);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(87, 13);
            this.label3.TabIndex = 30;
            this.label3.Text = "Assistance name";
            // 
            // btnOk
            // 
            this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOk.Location = new System.Drawing.Point(30, 17);
            this.btnOk.Margin = new System.Windows.Forms.Padding(2);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(60, 18);
            this.btnOk.TabIndex = 5;
            this.btnOk.Text = "Ok";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnCancel.Location = new System.Drawing.Point(133, 17);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(2);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(60, 18);
            this.btnCancel.TabIndex = 6;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnOk);
            this.groupBox1.Controls.Add(this.btnCancel);
            this.groupBox1.Location = new System.Drawing.Point(9, 594);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox1.Size = new System.Drawing.Size(221, 45);
            this.groupBox1.TabIndex = 7;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Action";
            // 
            // gbGeneral
            // 
            this.gbGeneral.Controls.Add(this.cbAddAssistance);
            this.gbGeneral.Controls.Add(this.label2);
            this.gbGeneral.Controls.Add(this.cbHWType);
            this.gbGeneral.Controls.Add(this.BinImDigit3);
            this.gbGeneral.Controls.Add(this.BinImDigit2);
            this.gbGeneral.Controls.Add(this.BinImDigit1);
            this.gbGeneral.Controls.Add(this.label1);
            this.gbGeneral.Controls.Add(this.tbNameDevice);
            this.gbGeneral.Controls.Add(this.groupBox1);
            this.gbGeneral.Controls.Add(this.labelNameDevice);
            this.gbGeneral.Controls.Add(this.CONTROL);
            this.gbGeneral.Controls.Add(this.cbAddNmeaPort);
            this.gbGeneral.Controls.Add(this.cbAddDebugPort);
            this.gbGeneral.Location = new System.Drawing.Point(6, 4);
            this.gbGeneral.Name = "gbGeneral";
            this.gbGeneral.Size = new System.Drawing.Size(246, 644);
            this.gbGeneral.TabIndex = 8;
            this.gbGeneral.TabStop = false;
            this.gbGeneral.Text = "Configuration";
            // 
            // cbAddAssistance
            // 
            this.cbAddAssistance.AutoSize = true;
            this.cbAddAssistance.BackColor = System.Drawing.SystemColors.Control;
            this.cbAddAssistance.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cbAddAssistance.Location = new System.Drawing.Point(12, 158);
            this.cbAddAssistance.Margin = new System.Windows.Forms.Padding(2);
            this.cbAddAssistance.Name = "cbAddAssistance";
            this.cbAddAssistance.Size = new System.Drawing.Size(105, 18);
            this.cbAddAssistance.TabIndex = 15;
            this.cbAddAssistance.Tag = "ASSISTANCE";
            this.cbAddAssistance.Text = "Add Assistance";
            this.cbAddAssistance.UseVisualStyleBackColor = false;
            this.cbAddAssistance.CheckedChanged += new System.EventHandler(this.cbAddNmeaPort_CheckedChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 63);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(79, 13);
            this.label2.TabIndex = 14;
            this.label2.Text = "Hardware type:";
            // 
            // cbHWType
            // 
            this.cbHWType.FormattingEnabled = true;
            this.cbHWType.Location = new System.Drawing.Point(114, 60);
            this.cbHWType.Name = "cbHWType";
            this.cbHWType.Size = new System.Drawing.Size(121, 21);
            this.cbHWType.TabIndex = 13;
            this.cbHWType.Text = "STA8090";
            this.cbHWType.SelectedIndexChanged += new System.EventHandler(this.cbHWType_SelectedIndexChanged);
            // 
            // BinImDigit3
            // 
            this.BinImDigit3.Location = new System.Drawing.Point(198, 25);
            this.BinImDigit3.Name = "BinImDigit3";
            this.BinImDigit3.Size = new System.Drawing.Size(37, 20);
            this.BinImDigit3.TabIndex = 12;
            this.BinImDigit3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.BinImDigit3.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.BinImDigit3.ValueChanged += new System.EventHandler(this.BinImDigit3_ValueChanged);
            // 
            // BinImDigit2
            // 
            this.BinImDigit2.Location = new System.Drawing.Point(158, 25);
            this.BinImDigit2.Name = "BinImDigit2";
            this.BinImDigit2.Size = new System.Drawing.Size(33, 20);
            this.BinImDigit2.TabIndex = 11;
            this.BinImDigit2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.BinImDigit2.Value = new decimal(new int[] { 5, 0, 0, 0 });
            this.BinImDigit2.ValueChanged += new System.EventHandler(this.BinImDigit2_ValueChanged);
            // 
            // BinImDigit1
            // 
            this.BinImDigit1.Location = new System.Drawing.Point(118, 25);
            this.BinImDigit1.Minimum = new decimal(new int[] { 3, 0, 0, 0 });
            this.BinImDigit1.Name = "BinImDigit1";
            this.BinImDigit1.Size = new System.Drawing.Size(33, 20);
            this.BinImDigit1.TabIndex = 10;
            this.BinImDigit1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.BinImDigit1.Value = new decimal(new int[] { 4, 0, 0, 0 });
            this.BinImDigit1.ValueChanged += new System.EventHandler(this.BinImDigit1_ValueChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 32);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(109, 13);
            this.label1.TabIndex = 9;
            this.label1.Text = "Binary Image Version:";
            // 
            // FormSetupDevice
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(258, 660);
            this.Controls.Add(this.gbGeneral);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormSetupDevice";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Rover configuration";
            this.CONTROL.ResumeLayout(false);
            this.CONTROLE.ResumeLayout(false);
            this.TLP_CTRL.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ASSISTANCE.ResumeLayout(false);
            this.TLP_ASSISTANCE.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.gbGeneral.ResumeLayout(false);
            this.gbGeneral.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.BinImDigit3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BinImDigit2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BinImDigit1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label labelNameDevice;
        private System.Windows.Forms.TextBox tbNameDevice;
        private System.Windows.Forms.CheckBox cbAddNmeaPort;
        private System.Windows.Forms.CheckBox cbAddDebugPort;
        private System.Windows.Forms.TabControl CONTROL;
        private System.Windows.Forms.TabPage CONTROLE;
        private System.Windows.Forms.TabPage DEBUG;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox gbGeneral;
        private System.Windows.Forms.Label labelProtocolType;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbHWType;
        private System.Windows.Forms.NumericUpDown BinImDigit3;
        private System.Windows.Forms.NumericUpDown BinImDigit2;
        private System.Windows.Forms.NumericUpDown BinImDigit1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TabPage ASSISTANCE;
        private System.Windows.Forms.CheckBox cbAddAssistance;
        private System.Windows.Forms.CheckBox cb_nmea3x;
        private System.Windows.Forms.CheckBox cb_nmea410;
        private System.Windows.Forms.CheckBox cb_debug;
        private System.Windows.Forms.CheckBox cb_rtcm35;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cb_assistancename;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TableLayoutPanel TLP_CTRL;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TableLayoutPanel TLP_ASSISTANCE;
        private System.Windows.Forms.Panel panel2;
    }
}
