using System;
using System.ComponentModel;
using System.Drawing;
using System.IO.Ports;
using System.Timers;
using System.Windows.Forms;
using Tools.MessageBoxes;


namespace AlraLio.Forms
{
    partial class FormFirmwareUpgrade
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
		private System.Windows.Forms.StatusStrip statusStrip1;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
		private System.Windows.Forms.ToolStripProgressBar TSPB_UPGRADE;
		private System.Windows.Forms.GroupBox GB_FIRMWARE;
		private System.Windows.Forms.TextBox TB_BINARY;
		private System.Windows.Forms.Button BT_LOAD;
		private System.Windows.Forms.Button BT_START;
		private System.Windows.Forms.Button BT_STOP;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
		private System.Windows.Forms.GroupBox GB_PORT_SETTINGS;
		private System.Windows.Forms.ComboBox CB_SOFTWARE_BAUDRATE;
		private System.Windows.Forms.Label LBL_SBR;
		private System.Windows.Forms.ComboBox CB_PORT;
		private System.Windows.Forms.Label LB_PORT;
		private System.Windows.Forms.GroupBox GB_SETTINGS;
		private System.Windows.Forms.CheckBox CHKB_NVM_ERASE;
		private System.Windows.Forms.TextBox TB_NVM_SIZE;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox TB_STATUS;
		private System.Windows.Forms.CheckBox CHK_RECOVERY;
		private System.Windows.Forms.ComboBox CB_FLASHER_BAUDRATE;
		private System.Windows.Forms.Label LBL_LBR;
		private System.Windows.Forms.CheckBox CHK_RESTORE_FACTORY_SETTINGS;
		private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TableLayoutPanel TLP_GPIO_RESET;
        private System.Windows.Forms.CheckBox CB_DTR;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox TB_RESET_TIMING;
        private System.Windows.Forms.CheckBox CB_RTS;
        private System.Windows.Forms.Label label10;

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
        	this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
        	this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
        	this.BT_START = new System.Windows.Forms.Button();
        	this.BT_STOP = new System.Windows.Forms.Button();
        	this.TB_STATUS = new System.Windows.Forms.TextBox();
        	this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
        	this.GB_SETTINGS = new System.Windows.Forms.GroupBox();
        	this.TLP_GPIO_RESET = new System.Windows.Forms.TableLayoutPanel();
        	this.label10 = new System.Windows.Forms.Label();
        	this.CB_DTR = new System.Windows.Forms.CheckBox();
        	this.label9 = new System.Windows.Forms.Label();
        	this.CB_RTS = new System.Windows.Forms.CheckBox();
        	this.TB_RESET_TIMING = new System.Windows.Forms.TextBox();
        	this.label2 = new System.Windows.Forms.Label();
        	this.CHK_RESTORE_FACTORY_SETTINGS = new System.Windows.Forms.CheckBox();
        	this.CHK_RECOVERY = new System.Windows.Forms.CheckBox();
        	this.TB_NVM_SIZE = new System.Windows.Forms.TextBox();
        	this.label1 = new System.Windows.Forms.Label();
        	this.CHKB_NVM_ERASE = new System.Windows.Forms.CheckBox();
        	this.GB_PORT_SETTINGS = new System.Windows.Forms.GroupBox();
        	this.CB_FLASHER_BAUDRATE = new System.Windows.Forms.ComboBox();
        	this.LBL_LBR = new System.Windows.Forms.Label();
        	this.CB_SOFTWARE_BAUDRATE = new System.Windows.Forms.ComboBox();
        	this.LBL_SBR = new System.Windows.Forms.Label();
        	this.CB_PORT = new System.Windows.Forms.ComboBox();
        	this.LB_PORT = new System.Windows.Forms.Label();
        	this.GB_FIRMWARE = new System.Windows.Forms.GroupBox();
        	this.TB_BINARY = new System.Windows.Forms.TextBox();
        	this.BT_LOAD = new System.Windows.Forms.Button();
        	this.statusStrip1 = new System.Windows.Forms.StatusStrip();
        	this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
        	this.TSPB_UPGRADE = new System.Windows.Forms.ToolStripProgressBar();
        	this.tableLayoutPanel1.SuspendLayout();
        	this.tableLayoutPanel2.SuspendLayout();
        	this.tableLayoutPanel3.SuspendLayout();
        	this.GB_SETTINGS.SuspendLayout();
        	this.TLP_GPIO_RESET.SuspendLayout();
        	this.GB_PORT_SETTINGS.SuspendLayout();
        	this.GB_FIRMWARE.SuspendLayout();
        	this.statusStrip1.SuspendLayout();
        	this.SuspendLayout();
        	// 
        	// tableLayoutPanel1
        	// 
        	this.tableLayoutPanel1.ColumnCount = 1;
        	this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        	this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 2);
        	this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 0, 0);
        	this.tableLayoutPanel1.Controls.Add(this.GB_FIRMWARE, 0, 1);
        	this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
        	this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
        	this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
        	this.tableLayoutPanel1.Name = "tableLayoutPanel1";
        	this.tableLayoutPanel1.RowCount = 4;
        	this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 233F));
        	this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 75F));
        	this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
        	this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 88F));
        	this.tableLayoutPanel1.Size = new System.Drawing.Size(723, 392);
        	this.tableLayoutPanel1.TabIndex = 0;
        	// 
        	// tableLayoutPanel2
        	// 
        	this.tableLayoutPanel2.ColumnCount = 3;
        	this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 83.9817F));
        	this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.01831F));
        	this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 127F));
        	this.tableLayoutPanel2.Controls.Add(this.BT_START, 1, 0);
        	this.tableLayoutPanel2.Controls.Add(this.BT_STOP, 2, 0);
        	this.tableLayoutPanel2.Controls.Add(this.TB_STATUS, 0, 0);
        	this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
        	this.tableLayoutPanel2.Location = new System.Drawing.Point(4, 313);
        	this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
        	this.tableLayoutPanel2.Name = "tableLayoutPanel2";
        	this.tableLayoutPanel2.RowCount = 1;
        	this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        	this.tableLayoutPanel2.Size = new System.Drawing.Size(715, 40);
        	this.tableLayoutPanel2.TabIndex = 0;
        	// 
        	// BT_START
        	// 
        	this.BT_START.Dock = System.Windows.Forms.DockStyle.Fill;
        	this.BT_START.Location = new System.Drawing.Point(497, 5);
        	this.BT_START.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
        	this.BT_START.Name = "BT_START";
        	this.BT_START.Size = new System.Drawing.Size(86, 30);
        	this.BT_START.TabIndex = 1;
        	this.BT_START.Text = "START";
        	this.BT_START.UseVisualStyleBackColor = true;
        	this.BT_START.Click += new System.EventHandler(this.BT_START_Click);
        	// 
        	// BT_STOP
        	// 
        	this.BT_STOP.Dock = System.Windows.Forms.DockStyle.Fill;
        	this.BT_STOP.Location = new System.Drawing.Point(591, 5);
        	this.BT_STOP.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
        	this.BT_STOP.Name = "BT_STOP";
        	this.BT_STOP.Size = new System.Drawing.Size(120, 30);
        	this.BT_STOP.TabIndex = 0;
        	this.BT_STOP.Text = "STOP";
        	this.BT_STOP.UseVisualStyleBackColor = true;
        	this.BT_STOP.Click += new System.EventHandler(this.BT_STOP_Click);
        	// 
        	// TB_STATUS
        	// 
        	this.TB_STATUS.Location = new System.Drawing.Point(4, 5);
        	this.TB_STATUS.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
        	this.TB_STATUS.Name = "TB_STATUS";
        	this.TB_STATUS.ReadOnly = true;
        	this.TB_STATUS.Size = new System.Drawing.Size(485, 26);
        	this.TB_STATUS.TabIndex = 2;
        	// 
        	// tableLayoutPanel3
        	// 
        	this.tableLayoutPanel3.ColumnCount = 2;
        	this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        	this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 362F));
        	this.tableLayoutPanel3.Controls.Add(this.GB_SETTINGS, 1, 0);
        	this.tableLayoutPanel3.Controls.Add(this.GB_PORT_SETTINGS, 0, 0);
        	this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
        	this.tableLayoutPanel3.Location = new System.Drawing.Point(4, 5);
        	this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
        	this.tableLayoutPanel3.Name = "tableLayoutPanel3";
        	this.tableLayoutPanel3.RowCount = 1;
        	this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        	this.tableLayoutPanel3.Size = new System.Drawing.Size(715, 223);
        	this.tableLayoutPanel3.TabIndex = 3;
        	// 
        	// GB_SETTINGS
        	// 
        	this.GB_SETTINGS.Controls.Add(this.TLP_GPIO_RESET);
        	this.GB_SETTINGS.Controls.Add(this.label2);
        	this.GB_SETTINGS.Controls.Add(this.CHK_RESTORE_FACTORY_SETTINGS);
        	this.GB_SETTINGS.Controls.Add(this.CHK_RECOVERY);
        	this.GB_SETTINGS.Controls.Add(this.TB_NVM_SIZE);
        	this.GB_SETTINGS.Controls.Add(this.label1);
        	this.GB_SETTINGS.Controls.Add(this.CHKB_NVM_ERASE);
        	this.GB_SETTINGS.Location = new System.Drawing.Point(357, 5);
        	this.GB_SETTINGS.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
        	this.GB_SETTINGS.Name = "GB_SETTINGS";
        	this.GB_SETTINGS.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
        	this.GB_SETTINGS.Size = new System.Drawing.Size(344, 213);
        	this.GB_SETTINGS.TabIndex = 3;
        	this.GB_SETTINGS.TabStop = false;
        	this.GB_SETTINGS.Text = "Settings";
        	// 
        	// TLP_GPIO_RESET
        	// 
        	this.TLP_GPIO_RESET.ColumnCount = 3;
        	this.TLP_GPIO_RESET.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        	this.TLP_GPIO_RESET.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        	this.TLP_GPIO_RESET.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        	this.TLP_GPIO_RESET.Controls.Add(this.label10, 0, 1);
        	this.TLP_GPIO_RESET.Controls.Add(this.CB_DTR, 2, 0);
        	this.TLP_GPIO_RESET.Controls.Add(this.label9, 0, 0);
        	this.TLP_GPIO_RESET.Controls.Add(this.CB_RTS, 1, 0);
        	this.TLP_GPIO_RESET.Controls.Add(this.TB_RESET_TIMING, 1, 1);
        	this.TLP_GPIO_RESET.Location = new System.Drawing.Point(27, 143);
        	this.TLP_GPIO_RESET.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
        	this.TLP_GPIO_RESET.Name = "TLP_GPIO_RESET";
        	this.TLP_GPIO_RESET.RowCount = 2;
        	this.TLP_GPIO_RESET.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
        	this.TLP_GPIO_RESET.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
        	this.TLP_GPIO_RESET.Size = new System.Drawing.Size(308, 67);
        	this.TLP_GPIO_RESET.TabIndex = 10;
        	// 
        	// label10
        	// 
        	this.label10.AutoSize = true;
        	this.label10.Dock = System.Windows.Forms.DockStyle.Fill;
        	this.label10.Location = new System.Drawing.Point(4, 33);
        	this.label10.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        	this.label10.Name = "label10";
        	this.label10.Size = new System.Drawing.Size(97, 34);
        	this.label10.TabIndex = 11;
        	this.label10.Text = "Timing (ms)";
        	this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        	// 
        	// CB_DTR
        	// 
        	this.CB_DTR.AutoSize = true;
        	this.CB_DTR.Checked = global::AlraLio.Properties.Settings.Default.LastUpdateDTR;
        	this.CB_DTR.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::AlraLio.Properties.Settings.Default, "LastUpdateDTR", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
        	this.CB_DTR.Location = new System.Drawing.Point(226, 5);
        	this.CB_DTR.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
        	this.CB_DTR.Name = "CB_DTR";
        	this.CB_DTR.Size = new System.Drawing.Size(68, 23);
        	this.CB_DTR.TabIndex = 9;
        	this.CB_DTR.Text = "DTR";
        	this.CB_DTR.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        	this.CB_DTR.UseVisualStyleBackColor = true;
        	// 
        	// label9
        	// 
        	this.label9.AutoSize = true;
        	this.label9.Location = new System.Drawing.Point(4, 9);
        	this.label9.Margin = new System.Windows.Forms.Padding(4, 9, 4, 0);
        	this.label9.Name = "label9";
        	this.label9.Size = new System.Drawing.Size(97, 20);
        	this.label9.TabIndex = 7;
        	this.label9.Text = "GPIO reset :";
        	this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        	// 
        	// CB_RTS
        	// 
        	this.CB_RTS.AutoSize = true;
        	this.CB_RTS.Checked = global::AlraLio.Properties.Settings.Default.LastUpdateRTS;
        	this.CB_RTS.DataBindings.Add(new System.Windows.Forms.Binding("Checked", global::AlraLio.Properties.Settings.Default, "LastUpdateRTS", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
        	this.CB_RTS.Location = new System.Drawing.Point(109, 5);
        	this.CB_RTS.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
        	this.CB_RTS.Name = "CB_RTS";
        	this.CB_RTS.Size = new System.Drawing.Size(67, 23);
        	this.CB_RTS.TabIndex = 8;
        	this.CB_RTS.Text = "RTS";
        	this.CB_RTS.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        	this.CB_RTS.UseVisualStyleBackColor = true;
        	// 
        	// TB_RESET_TIMING
        	// 
        	this.TB_RESET_TIMING.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::AlraLio.Properties.Settings.Default, "LastUpdateTimingReset", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
        	this.TB_RESET_TIMING.Location = new System.Drawing.Point(109, 38);
        	this.TB_RESET_TIMING.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
        	this.TB_RESET_TIMING.Name = "TB_RESET_TIMING";
        	this.TB_RESET_TIMING.Size = new System.Drawing.Size(109, 26);
        	this.TB_RESET_TIMING.TabIndex = 6;
        	this.TB_RESET_TIMING.Text = global::AlraLio.Properties.Settings.Default.LastUpdateTimingReset;
        	// 
        	// label2
        	// 
        	this.label2.AutoSize = true;
        	this.label2.Location = new System.Drawing.Point(303, 38);
        	this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        	this.label2.Name = "label2";
        	this.label2.Size = new System.Drawing.Size(30, 20);
        	this.label2.TabIndex = 6;
        	this.label2.Text = "KB";
        	// 
        	// CHK_RESTORE_FACTORY_SETTINGS
        	// 
        	this.CHK_RESTORE_FACTORY_SETTINGS.AutoSize = true;
        	this.CHK_RESTORE_FACTORY_SETTINGS.Location = new System.Drawing.Point(20, 72);
        	this.CHK_RESTORE_FACTORY_SETTINGS.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
        	this.CHK_RESTORE_FACTORY_SETTINGS.Name = "CHK_RESTORE_FACTORY_SETTINGS";
        	this.CHK_RESTORE_FACTORY_SETTINGS.Size = new System.Drawing.Size(204, 24);
        	this.CHK_RESTORE_FACTORY_SETTINGS.TabIndex = 5;
        	this.CHK_RESTORE_FACTORY_SETTINGS.Text = "Restore factory settings";
        	this.CHK_RESTORE_FACTORY_SETTINGS.UseVisualStyleBackColor = true;
        	// 
        	// CHK_RECOVERY
        	// 
        	this.CHK_RECOVERY.AutoSize = true;
        	this.CHK_RECOVERY.Location = new System.Drawing.Point(20, 108);
        	this.CHK_RECOVERY.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
        	this.CHK_RECOVERY.Name = "CHK_RECOVERY";
        	this.CHK_RECOVERY.Size = new System.Drawing.Size(101, 24);
        	this.CHK_RECOVERY.TabIndex = 4;
        	this.CHK_RECOVERY.Text = "Recovery";
        	this.CHK_RECOVERY.UseVisualStyleBackColor = true;
        	this.CHK_RECOVERY.CheckedChanged += new System.EventHandler(this.CHK_RECOVERY_CheckedChanged);
        	// 
        	// TB_NVM_SIZE
        	// 
        	this.TB_NVM_SIZE.Location = new System.Drawing.Point(198, 32);
        	this.TB_NVM_SIZE.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
        	this.TB_NVM_SIZE.Name = "TB_NVM_SIZE";
        	this.TB_NVM_SIZE.Size = new System.Drawing.Size(96, 26);
        	this.TB_NVM_SIZE.TabIndex = 3;
        	this.TB_NVM_SIZE.TextChanged += new System.EventHandler(this.TB_NVM_SIZE_TextChanged);
        	// 
        	// label1
        	// 
        	this.label1.AutoSize = true;
        	this.label1.Location = new System.Drawing.Point(148, 38);
        	this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        	this.label1.Name = "label1";
        	this.label1.Size = new System.Drawing.Size(40, 20);
        	this.label1.TabIndex = 2;
        	this.label1.Text = "Size";
        	// 
        	// CHKB_NVM_ERASE
        	// 
        	this.CHKB_NVM_ERASE.AutoSize = true;
        	this.CHKB_NVM_ERASE.Location = new System.Drawing.Point(20, 35);
        	this.CHKB_NVM_ERASE.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
        	this.CHKB_NVM_ERASE.Name = "CHKB_NVM_ERASE";
        	this.CHKB_NVM_ERASE.Size = new System.Drawing.Size(116, 24);
        	this.CHKB_NVM_ERASE.TabIndex = 0;
        	this.CHKB_NVM_ERASE.Text = "Erase NVM";
        	this.CHKB_NVM_ERASE.UseVisualStyleBackColor = true;
        	this.CHKB_NVM_ERASE.CheckedChanged += new System.EventHandler(this.CHKB_NVM_ERASE_CheckedChanged);
        	// 
        	// GB_PORT_SETTINGS
        	// 
        	this.GB_PORT_SETTINGS.Controls.Add(this.CB_FLASHER_BAUDRATE);
        	this.GB_PORT_SETTINGS.Controls.Add(this.LBL_LBR);
        	this.GB_PORT_SETTINGS.Controls.Add(this.CB_SOFTWARE_BAUDRATE);
        	this.GB_PORT_SETTINGS.Controls.Add(this.LBL_SBR);
        	this.GB_PORT_SETTINGS.Controls.Add(this.CB_PORT);
        	this.GB_PORT_SETTINGS.Controls.Add(this.LB_PORT);
        	this.GB_PORT_SETTINGS.Location = new System.Drawing.Point(4, 5);
        	this.GB_PORT_SETTINGS.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
        	this.GB_PORT_SETTINGS.Name = "GB_PORT_SETTINGS";
        	this.GB_PORT_SETTINGS.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
        	this.GB_PORT_SETTINGS.Size = new System.Drawing.Size(344, 172);
        	this.GB_PORT_SETTINGS.TabIndex = 2;
        	this.GB_PORT_SETTINGS.TabStop = false;
        	this.GB_PORT_SETTINGS.Text = "Port Settings";
        	// 
        	// CB_FLASHER_BAUDRATE
        	// 
        	this.CB_FLASHER_BAUDRATE.FormattingEnabled = true;
        	this.CB_FLASHER_BAUDRATE.Location = new System.Drawing.Point(154, 72);
        	this.CB_FLASHER_BAUDRATE.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
        	this.CB_FLASHER_BAUDRATE.Name = "CB_FLASHER_BAUDRATE";
        	this.CB_FLASHER_BAUDRATE.Size = new System.Drawing.Size(180, 28);
        	this.CB_FLASHER_BAUDRATE.TabIndex = 5;
        	// 
        	// LBL_LBR
        	// 
        	this.LBL_LBR.AutoSize = true;
        	this.LBL_LBR.Location = new System.Drawing.Point(20, 78);
        	this.LBL_LBR.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        	this.LBL_LBR.Name = "LBL_LBR";
        	this.LBL_LBR.Size = new System.Drawing.Size(131, 20);
        	this.LBL_LBR.TabIndex = 4;
        	this.LBL_LBR.Text = "Loader baud rate";
        	// 
        	// CB_SOFTWARE_BAUDRATE
        	// 
        	this.CB_SOFTWARE_BAUDRATE.FormattingEnabled = true;
        	this.CB_SOFTWARE_BAUDRATE.Location = new System.Drawing.Point(154, 112);
        	this.CB_SOFTWARE_BAUDRATE.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
        	this.CB_SOFTWARE_BAUDRATE.Name = "CB_SOFTWARE_BAUDRATE";
        	this.CB_SOFTWARE_BAUDRATE.Size = new System.Drawing.Size(180, 28);
        	this.CB_SOFTWARE_BAUDRATE.TabIndex = 3;
        	// 
        	// LBL_SBR
        	// 
        	this.LBL_SBR.AutoSize = true;
        	this.LBL_SBR.Location = new System.Drawing.Point(6, 117);
        	this.LBL_SBR.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        	this.LBL_SBR.Name = "LBL_SBR";
        	this.LBL_SBR.Size = new System.Drawing.Size(145, 20);
        	this.LBL_SBR.TabIndex = 2;
        	this.LBL_SBR.Text = "Software baud rate";
        	// 
        	// CB_PORT
        	// 
        	this.CB_PORT.FormattingEnabled = true;
        	this.CB_PORT.Location = new System.Drawing.Point(154, 31);
        	this.CB_PORT.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
        	this.CB_PORT.Name = "CB_PORT";
        	this.CB_PORT.Size = new System.Drawing.Size(180, 28);
        	this.CB_PORT.TabIndex = 1;
        	this.CB_PORT.SelectedIndexChanged += new System.EventHandler(this.CB_PORT_SelectedIndexChanged);
        	// 
        	// LB_PORT
        	// 
        	this.LB_PORT.AutoSize = true;
        	this.LB_PORT.Location = new System.Drawing.Point(106, 37);
        	this.LB_PORT.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        	this.LB_PORT.Name = "LB_PORT";
        	this.LB_PORT.Size = new System.Drawing.Size(38, 20);
        	this.LB_PORT.TabIndex = 0;
        	this.LB_PORT.Text = "Port";
        	// 
        	// GB_FIRMWARE
        	// 
        	this.GB_FIRMWARE.Controls.Add(this.TB_BINARY);
        	this.GB_FIRMWARE.Controls.Add(this.BT_LOAD);
        	this.GB_FIRMWARE.Location = new System.Drawing.Point(4, 238);
        	this.GB_FIRMWARE.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
        	this.GB_FIRMWARE.Name = "GB_FIRMWARE";
        	this.GB_FIRMWARE.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
        	this.GB_FIRMWARE.Size = new System.Drawing.Size(714, 65);
        	this.GB_FIRMWARE.TabIndex = 2;
        	this.GB_FIRMWARE.TabStop = false;
        	this.GB_FIRMWARE.Text = "Firmware";
        	// 
        	// TB_BINARY
        	// 
        	this.TB_BINARY.DataBindings.Add(new System.Windows.Forms.Binding("Text", global::AlraLio.Properties.Settings.Default, "LastBinaryNameUpgrade", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
        	this.TB_BINARY.Location = new System.Drawing.Point(136, 34);
        	this.TB_BINARY.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
        	this.TB_BINARY.Name = "TB_BINARY";
        	this.TB_BINARY.Size = new System.Drawing.Size(576, 26);
        	this.TB_BINARY.TabIndex = 1;
        	this.TB_BINARY.Text = global::AlraLio.Properties.Settings.Default.LastBinaryNameUpgrade;
        	// 
        	// BT_LOAD
        	// 
        	this.BT_LOAD.Location = new System.Drawing.Point(15, 31);
        	this.BT_LOAD.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
        	this.BT_LOAD.Name = "BT_LOAD";
        	this.BT_LOAD.Size = new System.Drawing.Size(112, 35);
        	this.BT_LOAD.TabIndex = 0;
        	this.BT_LOAD.Text = "Binary";
        	this.BT_LOAD.UseVisualStyleBackColor = true;
        	this.BT_LOAD.Click += new System.EventHandler(this.BT_LOAD_Click);
        	// 
        	// statusStrip1
        	// 
        	this.statusStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
        	this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripStatusLabel1,
			this.TSPB_UPGRADE});
        	this.statusStrip1.Location = new System.Drawing.Point(0, 361);
        	this.statusStrip1.Name = "statusStrip1";
        	this.statusStrip1.Padding = new System.Windows.Forms.Padding(2, 0, 21, 0);
        	this.statusStrip1.Size = new System.Drawing.Size(723, 31);
        	this.statusStrip1.TabIndex = 1;
        	this.statusStrip1.Text = "statusStrip1";
        	// 
        	// toolStripStatusLabel1
        	// 
        	this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
        	this.toolStripStatusLabel1.Size = new System.Drawing.Size(60, 26);
        	this.toolStripStatusLabel1.Text = "Status";
        	// 
        	// TSPB_UPGRADE
        	// 
        	this.TSPB_UPGRADE.Name = "TSPB_UPGRADE";
        	this.TSPB_UPGRADE.Size = new System.Drawing.Size(600, 25);
        	this.TSPB_UPGRADE.Click += new System.EventHandler(this.TSPB_UPGRADE_Click);
        	// 
        	// FormFirmwareUpgrade
        	// 
        	this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
        	this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        	this.ClientSize = new System.Drawing.Size(723, 392);
        	this.Controls.Add(this.statusStrip1);
        	this.Controls.Add(this.tableLayoutPanel1);
        	this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        	this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
        	this.Name = "FormFirmwareUpgrade";
        	this.Text = "STA808x/9x Firmware Upgrade";
        	this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormFirmwareUpgrade_FormClosing);
        	this.Load += new System.EventHandler(this.FormFirmwareUpgrade_Load);
        	this.tableLayoutPanel1.ResumeLayout(false);
        	this.tableLayoutPanel2.ResumeLayout(false);
        	this.tableLayoutPanel2.PerformLayout();
        	this.tableLayoutPanel3.ResumeLayout(false);
        	this.GB_SETTINGS.ResumeLayout(false);
        	this.GB_SETTINGS.PerformLayout();
        	this.TLP_GPIO_RESET.ResumeLayout(false);
        	this.TLP_GPIO_RESET.PerformLayout();
        	this.GB_PORT_SETTINGS.ResumeLayout(false);
        	this.GB_PORT_SETTINGS.PerformLayout();
        	this.GB_FIRMWARE.ResumeLayout(false);
        	this.GB_FIRMWARE.PerformLayout();
        	this.statusStrip1.ResumeLayout(false);
        	this.statusStrip1.PerformLayout();
        	this.ResumeLayout(false);
        	this.PerformLayout();
        }
        #endregion
    }
}
