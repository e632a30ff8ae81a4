namespace AlraLio.Forms
{
    partial class FormLoader
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripProgressBar TSPB_UPGRADE;
        private System.Windows.Forms.GroupBox GB_FIRMWARE;
        private System.Windows.Forms.TextBox TB_BINARY;
        private System.Windows.Forms.Button BT_LOAD;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.GroupBox GB_PORT_SETTINGS;
        private System.Windows.Forms.ComboBox CB_BAUDRATE;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox CB_PORT;
        private System.Windows.Forms.Label LB_PORT;
        private System.Windows.Forms.GroupBox GB_MEMORY;
        private System.Windows.Forms.RadioButton RB_NOR;
        private System.Windows.Forms.RadioButton RB_SQI;
        private System.Windows.Forms.RadioButton RB_RAM;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Button BT_START;
        private System.Windows.Forms.Button BT_STOP;
        private System.Windows.Forms.TextBox TB_STATUS;
        private System.Windows.Forms.TabControl TC_FLASHER;
        private System.Windows.Forms.TabPage TB_Flasher;
        private System.Windows.Forms.TabPage TB_EXPERT;
        private System.Windows.Forms.TabPage TB_DEBUG;
        private System.Windows.Forms.TabPage TB_RSA;
        private System.Windows.Forms.GroupBox GB_OPTION;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel8;
        private System.Windows.Forms.CheckBox CB_RESTORE_FACTORY_SETTINGS;
        private System.Windows.Forms.GroupBox GB_SETTINGS;
        private System.Windows.Forms.TableLayoutPanel SettingsLayout;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private System.Windows.Forms.TextBox TB_NVM_SIZE;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;
        private System.Windows.Forms.TextBox TB_DESTINATION;
        private System.Windows.Forms.Label Destination;
        private System.Windows.Forms.CheckBox CB_PROG_ONLY;
        private System.Windows.Forms.CheckBox CB_ERASE_ONLY;
        private System.Windows.Forms.CheckBox CHKB_NVM_ERASE;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel10;
        private System.Windows.Forms.TextBox TB_ENTRY_POINT_OFFSET;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox debug_groupBox;
        private System.Windows.Forms.Panel debug_panel;
        private System.Windows.Forms.Label debugAddress_label;
        private System.Windows.Forms.Label debugSize_label;
        private System.Windows.Forms.Label debugData_label;
        private System.Windows.Forms.GroupBox GB_SET;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox GB_DUMP;
        private System.Windows.Forms.Button BT_SET;
        private System.Windows.Forms.Button BT_DUMP;
        private System.Windows.Forms.CheckBox CB_USE_4K_SECTOR;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel9;
        private System.Windows.Forms.Label LB_SQI_OPTION;
        private System.Windows.Forms.CheckBox CB_STA8090FG_ONLY;
        private System.Windows.Forms.GroupBox GB_RSA;
        private System.Windows.Forms.Button BT_RSA_PUBLIC;
        private System.Windows.Forms.Button BT_RSA_PRIVATE;
        private System.Windows.Forms.TextBox TB_RSA_PUBLIC_KEY_FILE;
        private System.Windows.Forms.TextBox TB_RSA_PRIVATE_KEY_FILE;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.CheckBox CB_RSA_Enable;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel11;
        private System.Windows.Forms.CheckBox CB_DTR;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox TB_RESET_TIMING;
        private System.Windows.Forms.CheckBox CB_RTS;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TextBox TB_SET_PATTERN;
        private System.Windows.Forms.TextBox TB_SET_ADDRESS;
        private System.Windows.Forms.TextBox TB_DUMP_SIZE;
        private System.Windows.Forms.TextBox TB_DUMP_ADDRESS;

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
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.GB_MEMORY = new System.Windows.Forms.GroupBox();
            this.RB_NOR = new System.Windows.Forms.RadioButton();
            this.RB_SQI = new System.Windows.Forms.RadioButton();
            this.RB_RAM = new System.Windows.Forms.RadioButton();
            this.GB_PORT_SETTINGS = new System.Windows.Forms.GroupBox();
            this.CB_BAUDRATE = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.CB_PORT = new System.Windows.Forms.ComboBox();
            this.LB_PORT = new System.Windows.Forms.Label();
            this.GB_OPTION = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel8 = new System.Windows.Forms.TableLayoutPanel();
            this.CHKB_NVM_ERASE = new System.Windows.Forms.CheckBox();
            this.CB_RESTORE_FACTORY_SETTINGS = new System.Windows.Forms.CheckBox();
            this.GB_FIRMWARE = new System.Windows.Forms.GroupBox();
            this.TB_BINARY = new System.Windows.Forms.TextBox();
            this.BT_LOAD = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.TSPB_UPGRADE = new System.Windows.Forms.ToolStripProgressBar();
            this.TC_FLASHER = new System.Windows.Forms.TabControl();
            this.TB_Flasher = new System.Windows.Forms.TabPage();
            this.TB_EXPERT = new System.Windows.Forms.TabPage();
            this.GB_SETTINGS = new System.Windows.Forms.GroupBox();
            this.SettingsLayout = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel11 = new System.Windows.Forms.TableLayoutPanel();
            this.CB_DTR = new System.Windows.Forms.CheckBox();
            this.label9 = new System.Windows.Forms.Label();
            this.TB_RESET_TIMING = new System.Windows.Forms.TextBox();
            this.CB_RTS = new System.Windows.Forms.CheckBox();
            this.label10 = new System.Windows.Forms.Label();
            this.tableLayoutPanel9 = new System.Windows.Forms.TableLayoutPanel();
            this.LB_SQI_OPTION = new System.Windows.Forms.Label();
            this.CB_USE_4K_SECTOR = new System.Windows.Forms.CheckBox();
            this.CB_STA8090FG_ONLY = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel10 = new System.Windows.Forms.TableLayoutPanel();
            this.TB_ENTRY_POINT_OFFSET = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.TB_NVM_SIZE = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.TB_DESTINATION = new System.Windows.Forms.TextBox();
            this.Destination = new System.Windows.Forms.Label();
            this.CB_PROG_ONLY = new System.Windows.Forms.CheckBox();
            this.CB_ERASE_ONLY = new System.Windows.Forms.CheckBox();
            this.TB_DEBUG = new System.Windows.Forms.TabPage();
            this.debug_groupBox = new System.Windows.Forms.GroupBox();
            this.debug_panel = new System.Windows.Forms.Panel();
            this.BT_SET = new System.Windows.Forms.Button();
            this.BT_DUMP = new System.Windows.Forms.Button();
            this.GB_SET = new System.Windows.Forms.GroupBox();
            this.TB_SET_PATTERN = new System.Windows.Forms.TextBox();
            this.TB_SET_ADDRESS = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.debugData_label = new System.Windows.Forms.Label();
            this.GB_DUMP = new System.Windows.Forms.GroupBox();
            this.TB_DUMP_SIZE = new System.Windows.Forms.TextBox();
            this.TB_DUMP_ADDRESS = new System.Windows.Forms.TextBox();
            this.debugAddress_label = new System.Windows.Forms.Label();
            this.debugSize_label = new System.Windows.Forms.Label();
            this.TB_RSA = new System.Windows.Forms.TabPage();
            this.GB_RSA = new System.Windows.Forms.GroupBox();
            this.BT_RSA_PUBLIC = new System.Windows.Forms.Button();
            this.BT_RSA_PRIVATE = new System.Windows.Forms.Button();
            this.TB_RSA_PUBLIC_KEY_FILE = new System.Windows.Forms.TextBox();
            this.TB_RSA_PRIVATE_KEY_FILE = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.CB_RSA_Enable = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.GB_MEMORY.SuspendLayout();
            this.GB_PORT_SETTINGS.SuspendLayout();
            this.GB_OPTION.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this.tableLayoutPanel8.SuspendLayout();
            this.GB_FIRMWARE.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.TC_FLASHER.SuspendLayout();
            this.TB_Flasher.SuspendLayout();
            this.TB_EXPERT.SuspendLayout();
            this.GB_SETTINGS.SuspendLayout();
            this.SettingsLayout.SuspendLayout();
            this.tableLayoutPanel11.SuspendLayout();
            this.tableLayoutPanel9.SuspendLayout();
            this.tableLayoutPanel10.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.tableLayoutPanel7.SuspendLayout();
            this.TB_DEBUG.SuspendLayout();
            this.debug_groupBox.SuspendLayout();
            this.debug_panel.SuspendLayout();
            this.GB_SET.SuspendLayout();
            this.GB_DUMP.SuspendLayout();
            this.TB_RSA.SuspendLayout();
            this.GB_RSA.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.GB_FIRMWARE, 0, 1);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(6, 6);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 155F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 61F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(520, 252);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 3;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 83.9817F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 16.01831F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 90F));
            this.tableLayoutPanel2.Controls.Add(this.BT_START, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.BT_STOP, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.TB_STATUS, 0, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 219);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(514, 30);
            this.tableLayoutPanel2.TabIndex = 6;
            // 
            // BT_START
            // 
            this.BT_START.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BT_START.Location = new System.Drawing.Point(359, 3);
            this.BT_START.Name = "BT_START";
            this.BT_START.Size = new System.Drawing.Size(61, 24);
            this.BT_START.TabIndex = 1;
            this.BT_START.Text = "START";
            this.BT_START.UseVisualStyleBackColor = true;
            this.BT_START.Click += new System.EventHandler(this.BT_START_Click);
            // 
            // BT_STOP
            // 
            this.BT_STOP.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BT_STOP.Location = new System.Drawing.Point(426, 3);
            this.BT_STOP.Name = "BT_STOP";
            this.BT_STOP.Size = new System.Drawing.Size(85, 24);
            this.BT_STOP.TabIndex = 0;
            this.BT_STOP.Text = "STOP";
            this.BT_STOP.UseVisualStyleBackColor = true;
            this.BT_STOP.Click += new System.EventHandler(this.BT_STOP_Click);
            // 
            // TB_STATUS
            // 
            this.TB_STATUS.Location = new System.Drawing.Point(3, 3);
            this.TB_STATUS.Name = "TB_STATUS";
            this.TB_STATUS.ReadOnly = true;
            this.TB_STATUS.Size = new System.Drawing.Size(350, 20);
            this.TB_STATUS.TabIndex = 2;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel3.Controls.Add(this.tableLayoutPanel4, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.GB_OPTION, 1, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(514, 149);
            this.tableLayoutPanel3.TabIndex = 3;
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.ColumnCount = 1;
            this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel4.Controls.Add(this.GB_MEMORY, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this.GB_PORT_SETTINGS, 0, 0);
            this.tableLayoutPanel4.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 2;
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 81F));
            this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 81F));
            this.tableLayoutPanel4.Size = new System.Drawing.Size(245, 140);
            this.tableLayoutPanel4.TabIndex = 7;
            // 
            // GB_MEMORY
            // 
            this.GB_MEMORY.Controls.Add(this.RB_NOR);
            this.GB_MEMORY.Controls.Add(this.RB_SQI);
            this.GB_MEMORY.Controls.Add(this.RB_RAM);
            this.GB_MEMORY.Location = new System.Drawing.Point(3, 84);
            this.GB_MEMORY.Name = "GB_MEMORY";
            this.GB_MEMORY.Size = new System.Drawing.Size(231, 49);
            this.GB_MEMORY.TabIndex = 6;
            this.GB_MEMORY.TabStop = false;
            this.GB_MEMORY.Text = "Memory";
            // 
            // RB_NOR
            // 
            this.RB_NOR.AutoSize = true;
            this.RB_NOR.Location = new System.Drawing.Point(134, 20);
            this.RB_NOR.Name = "RB_NOR";
            this.RB_NOR.Size = new System.Drawing.Size(49, 17);
            this.RB_NOR.TabIndex = 2;
            this.RB_NOR.TabStop = true;
            this.RB_NOR.Text = "NOR";
            this.RB_NOR.UseVisualStyleBackColor = true;
            this.RB_NOR.CheckedChanged += new System.EventHandler(this.RB_NOR_CheckedChanged);
            // 
            // RB_SQI
            // 
            this.RB_SQI.AutoSize = true;
            this.RB_SQI.Location = new System.Drawing.Point(85, 20);
            this.RB_SQI.Name = "RB_SQI";
            this.RB_SQI.Size = new System.Drawing.Size(43, 17);
            this.RB_SQI.TabIndex = 1;
            this.RB_SQI.TabStop = true;
            this.RB_SQI.Text = "SQI";
            this.RB_SQI.UseVisualStyleBackColor = true;
            this.RB_SQI.CheckedChanged += new System.EventHandler(this.RB_SQI_CheckedChanged);
            // 
            // RB_RAM
            // 
            this.RB_RAM.AutoSize = true;
            this.RB_RAM.Location = new System.Drawing.Point(25, 20);
            this.RB_RAM.Name = "RB_RAM";
            this.RB_RAM.Size = new System.Drawing.Size(49, 17);
            this.RB_RAM.TabIndex = 0;
            this.RB_RAM.TabStop = true;
            this.RB_RAM.Text = "RAM";
            this.RB_RAM.UseVisualStyleBackColor = true;
            this.RB_RAM.CheckedChanged += new System.EventHandler(this.RB_RAM_CheckedChanged);
            // 
            // GB_PORT_SETTINGS
            // 
            this.GB_PORT_SETTINGS.Controls.Add(this.CB_BAUDRATE);
            this.GB_PORT_SETTINGS.Controls.Add(this.label2);
            this.GB_PORT_SETTINGS.Controls.Add(this.CB_PORT);
            this.GB_PORT_SETTINGS.Controls.Add(this.LB_PORT);
            this.GB_PORT_SETTINGS.Location = new System.Drawing.Point(3, 3);
            this.GB_PORT_SETTINGS.Name = "GB_PORT_SETTINGS";
            this.GB_PORT_SETTINGS.Size = new System.Drawing.Size(231, 72);
            this.GB_PORT_SETTINGS.TabIndex = 2;
            this.GB_PORT_SETTINGS.TabStop = false;
            this.GB_PORT_SETTINGS.Text = "Port Settings";
            // 
            // CB_BAUDRATE
            // 
            this.CB_BAUDRATE.FormattingEnabled = true;
            this.CB_BAUDRATE.Location = new System.Drawing.Point(103, 45);
            this.CB_BAUDRATE.Name = "CB_BAUDRATE";
            this.CB_BAUDRATE.Size = new System.Drawing.Size(121, 21);
            this.CB_BAUDRATE.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(19, 48);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Baud rate";
            // 
            // CB_PORT
            // 
            this.CB_PORT.FormattingEnabled = true;
            this.CB_PORT.Location = new System.Drawing.Point(103, 20);
            this.CB_PORT.Name = "CB_PORT";
            this.CB_PORT.Size = new System.Drawing.Size(121, 21);
            this.CB_PORT.TabIndex = 1;
            this.CB_PORT.SelectedIndexChanged += new System.EventHandler(this.CB_PORT_SelectedIndexChanged);
            // 
            // LB_PORT
            // 
            this.LB_PORT.AutoSize = true;
            this.LB_PORT.Location = new System.Drawing.Point(19, 23);
            this.LB_PORT.Name = "LB_PORT";
            this.LB_PORT.Size = new System.Drawing.Size(26, 13);
            this.LB_PORT.TabIndex = 0;
            this.LB_PORT.Text = "Port";
            // 
            // GB_OPTION
            // 
            this.GB_OPTION.Controls.Add(this.tableLayoutPanel5);
            this.GB_OPTION.Location = new System.Drawing.Point(254, 3);
            this.GB_OPTION.Name = "GB_OPTION";
            this.GB_OPTION.Size = new System.Drawing.Size(251, 81);
            this.GB_OPTION.TabIndex = 8;
            this.GB_OPTION.TabStop = false;
            this.GB_OPTION.Text = "Option";
            // 
            // tableLayoutPanel5
            // 
            this.tableLayoutPanel5.ColumnCount = 1;
            this.tableLayoutPanel5.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel5.Controls.Add(this.tableLayoutPanel8, 0, 0);
            this.tableLayoutPanel5.Controls.Add(this.CB_RESTORE_FACTORY_SETTINGS, 0, 1);
            this.tableLayoutPanel5.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            this.tableLayoutPanel5.RowCount = 2;
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel5.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel5.Size = new System.Drawing.Size(245, 59);
            this.tableLayoutPanel5.TabIndex = 6;
            // 
            // tableLayoutPanel8
            // 
            this.tableLayoutPanel8.ColumnCount = 1;
            this.tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 239F));
            this.tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel8.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel8.Controls.Add(this.CHKB_NVM_ERASE, 0, 0);
            this.tableLayoutPanel8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel8.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel8.Name = "tableLayoutPanel8";
            this.tableLayoutPanel8.RowCount = 1;
            this.tableLayoutPanel8.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel8.Size = new System.Drawing.Size(239, 23);
            this.tableLayoutPanel8.TabIndex = 0;
            // 
            // CHKB_NVM_ERASE
            // 
            this.CHKB_NVM_ERASE.AutoSize = true;
            this.CHKB_NVM_ERASE.Location = new System.Drawing.Point(3, 3);
            this.CHKB_NVM_ERASE.Name = "CHKB_NVM_ERASE";
            this.CHKB_NVM_ERASE.Size = new System.Drawing.Size(162, 17);
            this.CHKB_NVM_ERASE.TabIndex = 1;
            this.CHKB_NVM_ERASE.Text = "Erase NVM (navigation data)";
            this.CHKB_NVM_ERASE.UseVisualStyleBackColor = true;
            // 
            // CB_RESTORE_FACTORY_SETTINGS
            // 
            this.CB_RESTORE_FACTORY_SETTINGS.AutoSize = true;
            this.CB_RESTORE_FACTORY_SETTINGS.Location = new System.Drawing.Point(6, 35);
            this.CB_RESTORE_FACTORY_SETTINGS.Margin = new System.Windows.Forms.Padding(6, 6, 3, 3);
            this.CB_RESTORE_FACTORY_SETTINGS.Name = "CB_RESTORE_FACTORY_SETTINGS";
            this.CB_RESTORE_FACTORY_SETTINGS.Size = new System.Drawing.Size(201, 17);
            this.CB_RESTORE_FACTORY_SETTINGS.TabIndex = 6;
            this.CB_RESTORE_FACTORY_SETTINGS.Text = "Restore default product configuration";
            this.CB_RESTORE_FACTORY_SETTINGS.UseVisualStyleBackColor = true;
            // 
            // GB_FIRMWARE
            // 
            this.GB_FIRMWARE.Controls.Add(this.TB_BINARY);
            this.GB_FIRMWARE.Controls.Add(this.BT_LOAD);
            this.GB_FIRMWARE.Location = new System.Drawing.Point(3, 158);
            this.GB_FIRMWARE.Name = "GB_FIRMWARE";
            this.GB_FIRMWARE.Size = new System.Drawing.Size(505, 52);
            this.GB_FIRMWARE.TabIndex = 3;
            this.GB_FIRMWARE.TabStop = false;
            this.GB_FIRMWARE.Text = "Firmware";
            // 
            // TB_BINARY
            // 
            this.TB_BINARY.Location = new System.Drawing.Point(91, 22);
            this.TB_BINARY.Name = "TB_BINARY";
            this.TB_BINARY.Size = new System.Drawing.Size(411, 20);
            this.TB_BINARY.TabIndex = 1;
            this.TB_BINARY.Text = AlraLio.Properties.Settings.Default.LastTeseoBinaryT3;
            // 
            // BT_LOAD
            // 
            this.BT_LOAD.Location = new System.Drawing.Point(10, 20);
            this.BT_LOAD.Name = "BT_LOAD";
            this.BT_LOAD.Size = new System.Drawing.Size(75, 23);
            this.BT_LOAD.TabIndex = 0;
            this.BT_LOAD.Text = "Binary";
            this.BT_LOAD.UseVisualStyleBackColor = true;
            this.BT_LOAD.Click += new System.EventHandler(this.BT_LOAD_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1,
            this.TSPB_UPGRADE});
            this.statusStrip1.Location = new System.Drawing.Point(0, 288);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(540, 22);
            this.statusStrip1.TabIndex = 1;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(39, 17);
            this.toolStripStatusLabel1.Text = "Status";
            // 
            // TSPB_UPGRADE
            // 
            this.TSPB_UPGRADE.Name = "TSPB_UPGRADE";
            this.TSPB_UPGRADE.Size = new System.Drawing.Size(400, 16);
            // 
            // TC_FLASHER
            // 
            this.TC_FLASHER.Controls.Add(this.TB_Flasher);
            this.TC_FLASHER.Controls.Add(this.TB_EXPERT);
            this.TC_FLASHER.Controls.Add(this.TB_DEBUG);
            this.TC_FLASHER.Controls.Add(this.TB_RSA);
            this.TC_FLASHER.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TC_FLASHER.Location = new System.Drawing.Point(0, 0);
            this.TC_FLASHER.Name = "TC_FLASHER";
            this.TC_FLASHER.SelectedIndex = 0;
            this.TC_FLASHER.Size = new System.Drawing.Size(540, 288);
            this.TC_FLASHER.TabIndex = 2;
            // 
            // TB_Flasher
            // 
            this.TB_Flasher.Controls.Add(this.tableLayoutPanel1);
            this.TB_Flasher.Location = new System.Drawing.Point(4, 22);
            this.TB_Flasher.Name = "TB_Flasher";
            this.TB_Flasher.Padding = new System.Windows.Forms.Padding(3);
            this.TB_Flasher.Size = new System.Drawing.Size(532, 262);
            this.TB_Flasher.TabIndex = 0;
            this.TB_Flasher.Text = "Loader";
            this.TB_Flasher.UseVisualStyleBackColor = true;
            // 
            // TB_EXPERT
            // 
            this.TB_EXPERT.Controls.Add(this.GB_SETTINGS);
            this.TB_EXPERT.Location = new System.Drawing.Point(4, 22);
            this.TB_EXPERT.Name = "TB_EXPERT";
            this.TB_EXPERT.Padding = new System.Windows.Forms.Padding(3);
            this.TB_EXPERT.Size = new System.Drawing.Size(532, 262);
            this.TB_EXPERT.TabIndex = 1;
            this.TB_EXPERT.Text = "Expert";
            this.TB_EXPERT.UseVisualStyleBackColor = true;
            // 
            // GB_SETTINGS
            // 
            this.GB_SETTINGS.Controls.Add(this.SettingsLayout);
            this.GB_SETTINGS.Location = new System.Drawing.Point(8, 6);
            this.GB_SETTINGS.Name = "GB_SETTINGS";
            this.GB_SETTINGS.Size = new System.Drawing.Size(443, 230);
            this.GB_SETTINGS.TabIndex = 4;
            this.GB_SETTINGS.TabStop = false;
            this.GB_SETTINGS.Text = "Settings";
            // 
            // SettingsLayout
            // 
            this.SettingsLayout.ColumnCount = 1;
            this.SettingsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.SettingsLayout.Controls.Add(this.tableLayoutPanel11, 0, 6);
            this.SettingsLayout.Controls.Add(this.tableLayoutPanel9, 0, 1);
            this.SettingsLayout.Controls.Add(this.tableLayoutPanel10, 0, 5);
            this.SettingsLayout.Controls.Add(this.tableLayoutPanel6, 0, 0);
            this.SettingsLayout.Controls.Add(this.tableLayoutPanel7, 0, 4);
            this.SettingsLayout.Controls.Add(this.CB_PROG_ONLY, 0, 3);
            this.SettingsLayout.Controls.Add(this.CB_ERASE_ONLY, 0, 2);
            this.SettingsLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SettingsLayout.Location = new System.Drawing.Point(3, 16);
            this.SettingsLayout.Name = "SettingsLayout";
            this.SettingsLayout.RowCount = 7;
            this.SettingsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.SettingsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.SettingsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.SettingsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.SettingsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.SettingsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.SettingsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.SettingsLayout.Size = new System.Drawing.Size(437, 211);
            this.SettingsLayout.TabIndex = 6;
            // 
            // tableLayoutPanel11
            // 
            this.tableLayoutPanel11.ColumnCount = 5;
            this.tableLayoutPanel11.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel11.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel11.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel11.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel11.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel11.Controls.Add(this.CB_DTR, 2, 0);
            this.tableLayoutPanel11.Controls.Add(this.label9, 0, 0);
            this.tableLayoutPanel11.Controls.Add(this.TB_RESET_TIMING, 4, 0);
            this.tableLayoutPanel11.Controls.Add(this.CB_RTS, 1, 0);
            this.tableLayoutPanel11.Controls.Add(this.label10, 3, 0);
            this.tableLayoutPanel11.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel11.Location = new System.Drawing.Point(3, 183);
            this.tableLayoutPanel11.Name = "tableLayoutPanel11";
            this.tableLayoutPanel11.RowCount = 1;
            this.tableLayoutPanel11.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel11.Size = new System.Drawing.Size(431, 25);
            this.tableLayoutPanel11.TabIndex = 9;
            // 
            // CB_DTR
            // 
            this.CB_DTR.AutoSize = true;
            this.CB_DTR.Location = new System.Drawing.Point(128, 3);
            this.CB_DTR.Name = "CB_DTR";
            this.CB_DTR.Size = new System.Drawing.Size(49, 17);
            this.CB_DTR.TabIndex = 9;
            this.CB_DTR.Text = "DTR";
            this.CB_DTR.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.CB_DTR.UseVisualStyleBackColor = true;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(3, 6);
            this.label9.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(65, 13);
            this.label9.TabIndex = 7;
            this.label9.Text = "GPIO reset :";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // TB_RESET_TIMING
            // 
            this.TB_RESET_TIMING.Location = new System.Drawing.Point(249, 3);
            this.TB_RESET_TIMING.Name = "TB_RESET_TIMING";
            this.TB_RESET_TIMING.Size = new System.Drawing.Size(167, 20);
            this.TB_RESET_TIMING.TabIndex = 6;
            // 
            // CB_RTS
            // 
            this.CB_RTS.AutoSize = true;
            this.CB_RTS.Location = new System.Drawing.Point(74, 3);
            this.CB_RTS.Name = "CB_RTS";
            this.CB_RTS.Size = new System.Drawing.Size(48, 17);
            this.CB_RTS.TabIndex = 8;
            this.CB_RTS.Text = "RTS";
            this.CB_RTS.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.CB_RTS.UseVisualStyleBackColor = true;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label10.Location = new System.Drawing.Point(183, 0);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(60, 25);
            this.label10.TabIndex = 10;
            this.label10.Text = "Timing (ms)";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tableLayoutPanel9
            // 
            this.tableLayoutPanel9.ColumnCount = 3;
            this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel9.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel9.Controls.Add(this.LB_SQI_OPTION, 0, 0);
            this.tableLayoutPanel9.Controls.Add(this.CB_USE_4K_SECTOR, 1, 0);
            this.tableLayoutPanel9.Controls.Add(this.CB_STA8090FG_ONLY, 2, 0);
            this.tableLayoutPanel9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel9.Location = new System.Drawing.Point(3, 36);
            this.tableLayoutPanel9.Name = "tableLayoutPanel9";
            this.tableLayoutPanel9.RowCount = 1;
            this.tableLayoutPanel9.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel9.Size = new System.Drawing.Size(431, 25);
            this.tableLayoutPanel9.TabIndex = 8;
            // 
            // LB_SQI_OPTION
            // 
            this.LB_SQI_OPTION.AutoSize = true;
            this.LB_SQI_OPTION.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LB_SQI_OPTION.Location = new System.Drawing.Point(3, 0);
            this.LB_SQI_OPTION.Name = "LB_SQI_OPTION";
            this.LB_SQI_OPTION.Size = new System.Drawing.Size(137, 25);
            this.LB_SQI_OPTION.TabIndex = 2;
            this.LB_SQI_OPTION.Text = "SQI options :";
            this.LB_SQI_OPTION.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // CB_USE_4K_SECTOR
            // 
            this.CB_USE_4K_SECTOR.AutoSize = true;
            this.CB_USE_4K_SECTOR.Location = new System.Drawing.Point(146, 3);
            this.CB_USE_4K_SECTOR.Name = "CB_USE_4K_SECTOR";
            this.CB_USE_4K_SECTOR.Size = new System.Drawing.Size(76, 17);
            this.CB_USE_4K_SECTOR.TabIndex = 5;
            this.CB_USE_4K_SECTOR.Text = "4K sectors";
            this.CB_USE_4K_SECTOR.UseVisualStyleBackColor = true;
            this.CB_USE_4K_SECTOR.CheckedChanged += new System.EventHandler(this.CB_USE_4K_SECTOR_CheckedChanged);
            // 
            // CB_STA8090FG_ONLY
            // 
            this.CB_STA8090FG_ONLY.AutoSize = true;
            this.CB_STA8090FG_ONLY.Location = new System.Drawing.Point(289, 3);
            this.CB_STA8090FG_ONLY.Name = "CB_STA8090FG_ONLY";
            this.CB_STA8090FG_ONLY.Size = new System.Drawing.Size(107, 17);
            this.CB_STA8090FG_ONLY.TabIndex = 6;
            this.CB_STA8090FG_ONLY.Text = "STA8090FG only";
            this.CB_STA8090FG_ONLY.UseVisualStyleBackColor = true;
            this.CB_STA8090FG_ONLY.CheckedChanged += new System.EventHandler(this.CB_STA8090FG_ONLY_CheckedChanged);
            // 
            // tableLayoutPanel10
            // 
            this.tableLayoutPanel10.ColumnCount = 2;
            this.tableLayoutPanel10.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 28.03347F));
            this.tableLayoutPanel10.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 71.96653F));
            this.tableLayoutPanel10.Controls.Add(this.TB_ENTRY_POINT_OFFSET, 1, 0);
            this.tableLayoutPanel10.Controls.Add(this.label4, 0, 0);
            this.tableLayoutPanel10.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel10.Location = new System.Drawing.Point(3, 155);
            this.tableLayoutPanel10.Name = "tableLayoutPanel10";
            this.tableLayoutPanel10.RowCount = 1;
            this.tableLayoutPanel10.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel10.Size = new System.Drawing.Size(431, 22);
            this.tableLayoutPanel10.TabIndex = 7;
            // 
            // TB_ENTRY_POINT_OFFSET
            // 
            this.TB_ENTRY_POINT_OFFSET.Location = new System.Drawing.Point(123, 3);
            this.TB_ENTRY_POINT_OFFSET.Name = "TB_ENTRY_POINT_OFFSET";
            this.TB_ENTRY_POINT_OFFSET.Size = new System.Drawing.Size(167, 20);
            this.TB_ENTRY_POINT_OFFSET.TabIndex = 6;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 6);
            this.label4.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(86, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Entry point offset";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tableLayoutPanel6
            // 
            this.tableLayoutPanel6.ColumnCount = 3;
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel6.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel6.Controls.Add(this.TB_NVM_SIZE, 1, 0);
            this.tableLayoutPanel6.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel6.Controls.Add(this.label3, 2, 0);
            this.tableLayoutPanel6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel6.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            this.tableLayoutPanel6.RowCount = 1;
            this.tableLayoutPanel6.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel6.Size = new System.Drawing.Size(431, 27);
            this.tableLayoutPanel6.TabIndex = 0;
            // 
            // TB_NVM_SIZE
            // 
            this.TB_NVM_SIZE.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TB_NVM_SIZE.Location = new System.Drawing.Point(146, 3);
            this.TB_NVM_SIZE.Name = "TB_NVM_SIZE";
            this.TB_NVM_SIZE.Size = new System.Drawing.Size(137, 20);
            this.TB_NVM_SIZE.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(137, 27);
            this.label1.TabIndex = 2;
            this.label1.Text = "NVM Size :";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Dock = System.Windows.Forms.DockStyle.Left;
            this.label3.Location = new System.Drawing.Point(289, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(42, 27);
            this.label3.TabIndex = 4;
            this.label3.Text = "K bytes";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // tableLayoutPanel7
            // 
            this.tableLayoutPanel7.ColumnCount = 2;
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 28.03347F));
            this.tableLayoutPanel7.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 71.96653F));
            this.tableLayoutPanel7.Controls.Add(this.TB_DESTINATION, 1, 0);
            this.tableLayoutPanel7.Controls.Add(this.Destination, 0, 0);
            this.tableLayoutPanel7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel7.Location = new System.Drawing.Point(3, 119);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            this.tableLayoutPanel7.RowCount = 1;
            this.tableLayoutPanel7.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel7.Size = new System.Drawing.Size(431, 30);
            this.tableLayoutPanel7.TabIndex = 1;
            // 
            // TB_DESTINATION
            // 
            this.TB_DESTINATION.Location = new System.Drawing.Point(123, 3);
            this.TB_DESTINATION.Name = "TB_DESTINATION";
            this.TB_DESTINATION.Size = new System.Drawing.Size(167, 20);
            this.TB_DESTINATION.TabIndex = 6;
            // 
            // Destination
            // 
            this.Destination.AutoSize = true;
            this.Destination.Location = new System.Drawing.Point(3, 6);
            this.Destination.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
            this.Destination.Name = "Destination";
            this.Destination.Size = new System.Drawing.Size(100, 13);
            this.Destination.TabIndex = 7;
            this.Destination.Text = "Destination address";
            this.Destination.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // CB_PROG_ONLY
            // 
            this.CB_PROG_ONLY.AutoSize = true;
            this.CB_PROG_ONLY.Location = new System.Drawing.Point(6, 96);
            this.CB_PROG_ONLY.Margin = new System.Windows.Forms.Padding(6, 6, 3, 3);
            this.CB_PROG_ONLY.Name = "CB_PROG_ONLY";
            this.CB_PROG_ONLY.Size = new System.Drawing.Size(215, 17);
            this.CB_PROG_ONLY.TabIndex = 5;
            this.CB_PROG_ONLY.Text = "Program only (no erasing before loading)";
            this.CB_PROG_ONLY.UseVisualStyleBackColor = true;
            this.CB_PROG_ONLY.CheckedChanged += new System.EventHandler(this.CB_PROG_ONLY_CheckedChanged);
            // 
            // CB_ERASE_ONLY
            // 
            this.CB_ERASE_ONLY.AutoSize = true;
            this.CB_ERASE_ONLY.Location = new System.Drawing.Point(6, 70);
            this.CB_ERASE_ONLY.Margin = new System.Windows.Forms.Padding(6, 6, 3, 3);
            this.CB_ERASE_ONLY.Name = "CB_ERASE_ONLY";
            this.CB_ERASE_ONLY.Size = new System.Drawing.Size(150, 17);
            this.CB_ERASE_ONLY.TabIndex = 4;
            this.CB_ERASE_ONLY.Text = "Erase only (Firmware area)";
            this.CB_ERASE_ONLY.UseVisualStyleBackColor = true;
            this.CB_ERASE_ONLY.CheckedChanged += new System.EventHandler(this.CB_ERASE_ONLY_CheckedChanged);
            // 
            // TB_DEBUG
            // 
            this.TB_DEBUG.Controls.Add(this.debug_groupBox);
            this.TB_DEBUG.Location = new System.Drawing.Point(4, 22);
            this.TB_DEBUG.Name = "TB_DEBUG";
            this.TB_DEBUG.Size = new System.Drawing.Size(532, 262);
            this.TB_DEBUG.TabIndex = 2;
            this.TB_DEBUG.Text = "Debug";
            this.TB_DEBUG.UseVisualStyleBackColor = true;
            // 
            // debug_groupBox
            // 
            this.debug_groupBox.Controls.Add(this.debug_panel);
            this.debug_groupBox.Location = new System.Drawing.Point(8, 14);
            this.debug_groupBox.Name = "debug_groupBox";
            this.debug_groupBox.Size = new System.Drawing.Size(439, 163);
            this.debug_groupBox.TabIndex = 32;
            this.debug_groupBox.TabStop = false;
            this.debug_groupBox.Text = "Debug options";
            // 
            // debug_panel
            // 
            this.debug_panel.Controls.Add(this.BT_SET);
            this.debug_panel.Controls.Add(this.BT_DUMP);
            this.debug_panel.Controls.Add(this.GB_SET);
            this.debug_panel.Controls.Add(this.GB_DUMP);
            this.debug_panel.Location = new System.Drawing.Point(6, 19);
            this.debug_panel.Name = "debug_panel";
            this.debug_panel.Size = new System.Drawing.Size(427, 134);
            this.debug_panel.TabIndex = 10;
            // 
            // BT_SET
            // 
            this.BT_SET.Location = new System.Drawing.Point(201, 98);
            this.BT_SET.Name = "BT_SET";
            this.BT_SET.Size = new System.Drawing.Size(190, 23);
            this.BT_SET.TabIndex = 13;
            this.BT_SET.Text = "Set";
            this.BT_SET.UseVisualStyleBackColor = true;
            // 
            // BT_DUMP
            // 
            this.BT_DUMP.Location = new System.Drawing.Point(4, 98);
            this.BT_DUMP.Name = "BT_DUMP";
            this.BT_DUMP.Size = new System.Drawing.Size(176, 23);
            this.BT_DUMP.TabIndex = 12;
            this.BT_DUMP.Text = "Dump";
            this.BT_DUMP.UseVisualStyleBackColor = true;
            this.BT_DUMP.Click += new System.EventHandler(this.BT_DUMP_Click);
            // 
            // GB_SET
            // 
            this.GB_SET.Controls.Add(this.TB_SET_PATTERN);
            this.GB_SET.Controls.Add(this.TB_SET_ADDRESS);
            this.GB_SET.Controls.Add(this.label5);
            this.GB_SET.Controls.Add(this.debugData_label);
            this.GB_SET.Location = new System.Drawing.Point(201, 10);
            this.GB_SET.Name = "GB_SET";
            this.GB_SET.Size = new System.Drawing.Size(190, 82);
            this.GB_SET.TabIndex = 11;
            this.GB_SET.TabStop = false;
            this.GB_SET.Text = "Set memory";
            // 
            // TB_SET_PATTERN
            // 
            this.TB_SET_PATTERN.Location = new System.Drawing.Point(72, 44);
            this.TB_SET_PATTERN.Name = "TB_SET_PATTERN";
            this.TB_SET_PATTERN.Size = new System.Drawing.Size(112, 20);
            this.TB_SET_PATTERN.TabIndex = 10;
            // 
            // TB_SET_ADDRESS
            // 
            this.TB_SET_ADDRESS.Location = new System.Drawing.Point(72, 19);
            this.TB_SET_ADDRESS.Name = "TB_SET_ADDRESS";
            this.TB_SET_ADDRESS.Size = new System.Drawing.Size(112, 20);
            this.TB_SET_ADDRESS.TabIndex = 9;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 22);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(45, 13);
            this.label5.TabIndex = 2;
            this.label5.Text = "Address";
            // 
            // debugData_label
            // 
            this.debugData_label.AutoSize = true;
            this.debugData_label.Enabled = false;
            this.debugData_label.Location = new System.Drawing.Point(6, 47);
            this.debugData_label.Name = "debugData_label";
            this.debugData_label.Size = new System.Drawing.Size(57, 13);
            this.debugData_label.TabIndex = 8;
            this.debugData_label.Text = "Data (u32)";
            // 
            // GB_DUMP
            // 
            this.GB_DUMP.Controls.Add(this.TB_DUMP_SIZE);
            this.GB_DUMP.Controls.Add(this.TB_DUMP_ADDRESS);
            this.GB_DUMP.Controls.Add(this.debugAddress_label);
            this.GB_DUMP.Controls.Add(this.debugSize_label);
            this.GB_DUMP.Location = new System.Drawing.Point(3, 10);
            this.GB_DUMP.Name = "GB_DUMP";
            this.GB_DUMP.Size = new System.Drawing.Size(177, 82);
            this.GB_DUMP.TabIndex = 10;
            this.GB_DUMP.TabStop = false;
            this.GB_DUMP.Text = "Dump memory";
            // 
            // TB_DUMP_SIZE
            // 
            this.TB_DUMP_SIZE.Location = new System.Drawing.Point(58, 44);
            this.TB_DUMP_SIZE.Name = "TB_DUMP_SIZE";
            this.TB_DUMP_SIZE.Size = new System.Drawing.Size(112, 20);
            this.TB_DUMP_SIZE.TabIndex = 5;
            // 
            // TB_DUMP_ADDRESS
            // 
            this.TB_DUMP_ADDRESS.Location = new System.Drawing.Point(59, 19);
            this.TB_DUMP_ADDRESS.Name = "TB_DUMP_ADDRESS";
            this.TB_DUMP_ADDRESS.Size = new System.Drawing.Size(112, 20);
            this.TB_DUMP_ADDRESS.TabIndex = 4;
            // 
            // debugAddress_label
            // 
            this.debugAddress_label.AutoSize = true;
            this.debugAddress_label.Location = new System.Drawing.Point(7, 22);
            this.debugAddress_label.Name = "debugAddress_label";
            this.debugAddress_label.Size = new System.Drawing.Size(45, 13);
            this.debugAddress_label.TabIndex = 2;
            this.debugAddress_label.Text = "Address";
            // 
            // debugSize_label
            // 
            this.debugSize_label.AutoSize = true;
            this.debugSize_label.Location = new System.Drawing.Point(25, 49);
            this.debugSize_label.Name = "debugSize_label";
            this.debugSize_label.Size = new System.Drawing.Size(27, 13);
            this.debugSize_label.TabIndex = 3;
            this.debugSize_label.Text = "Size";
            // 
            // TB_RSA
            // 
            this.TB_RSA.Controls.Add(this.GB_RSA);
            this.TB_RSA.Location = new System.Drawing.Point(4, 22);
            this.TB_RSA.Name = "TB_RSA";
            this.TB_RSA.Size = new System.Drawing.Size(532, 262);
            this.TB_RSA.TabIndex = 3;
            this.TB_RSA.Text = "RSA";
            this.TB_RSA.UseVisualStyleBackColor = true;
            // 
            // GB_RSA
            // 
            this.GB_RSA.Controls.Add(this.BT_RSA_PUBLIC);
            this.GB_RSA.Controls.Add(this.BT_RSA_PRIVATE);
            this.GB_RSA.Controls.Add(this.TB_RSA_PUBLIC_KEY_FILE);
            this.GB_RSA.Controls.Add(this.TB_RSA_PRIVATE_KEY_FILE);
            this.GB_RSA.Controls.Add(this.label8);
            this.GB_RSA.Controls.Add(this.label7);
            this.GB_RSA.Controls.Add(this.CB_RSA_Enable);
            this.GB_RSA.Location = new System.Drawing.Point(17, 13);
            this.GB_RSA.Name = "GB_RSA";
            this.GB_RSA.Size = new System.Drawing.Size(507, 123);
            this.GB_RSA.TabIndex = 0;
            this.GB_RSA.TabStop = false;
            this.GB_RSA.Text = "RSA Authentication";
            // 
            // BT_RSA_PUBLIC
            // 
            this.BT_RSA_PUBLIC.Location = new System.Drawing.Point(415, 78);
            this.BT_RSA_PUBLIC.Name = "BT_RSA_PUBLIC";
            this.BT_RSA_PUBLIC.Size = new System.Drawing.Size(75, 23);
            this.BT_RSA_PUBLIC.TabIndex = 6;
            this.BT_RSA_PUBLIC.Text = "Select";
            this.BT_RSA_PUBLIC.UseVisualStyleBackColor = true;
            this.BT_RSA_PUBLIC.Click += new System.EventHandler(this.BT_RSA_PUBLIC_Click);
            // 
            // BT_RSA_PRIVATE
            // 
            this.BT_RSA_PRIVATE.Location = new System.Drawing.Point(415, 45);
            this.BT_RSA_PRIVATE.Name = "BT_RSA_PRIVATE";
            this.BT_RSA_PRIVATE.Size = new System.Drawing.Size(75, 23);
            this.BT_RSA_PRIVATE.TabIndex = 5;
            this.BT_RSA_PRIVATE.Text = "Select";
            this.BT_RSA_PRIVATE.UseVisualStyleBackColor = true;
            this.BT_RSA_PRIVATE.Click += new System.EventHandler(this.BT_RSA_PRIVATE_Click);
            // 
            // TB_RSA_PUBLIC_KEY_FILE
            // 
            this.TB_RSA_PUBLIC_KEY_FILE.Location = new System.Drawing.Point(96, 80);
            this.TB_RSA_PUBLIC_KEY_FILE.Name = "TB_RSA_PUBLIC_KEY_FILE";
            this.TB_RSA_PUBLIC_KEY_FILE.Size = new System.Drawing.Size(304, 20);
            this.TB_RSA_PUBLIC_KEY_FILE.TabIndex = 4;
            // 
            // TB_RSA_PRIVATE_KEY_FILE
            // 
            this.TB_RSA_PRIVATE_KEY_FILE.Location = new System.Drawing.Point(96, 47);
            this.TB_RSA_PRIVATE_KEY_FILE.Name = "TB_RSA_PRIVATE_KEY_FILE";
            this.TB_RSA_PRIVATE_KEY_FILE.Size = new System.Drawing.Size(304, 20);
            this.TB_RSA_PRIVATE_KEY_FILE.TabIndex = 3;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(14, 83);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(72, 13);
            this.label8.TabIndex = 2;
            this.label8.Text = "Public key file";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(14, 50);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(76, 13);
            this.label7.TabIndex = 1;
            this.label7.Text = "Private key file";
            // 
            // CB_RSA_Enable
            // 
            this.CB_RSA_Enable.AutoSize = true;
            this.CB_RSA_Enable.Location = new System.Drawing.Point(17, 20);
            this.CB_RSA_Enable.Name = "CB_RSA_Enable";
            this.CB_RSA_Enable.Size = new System.Drawing.Size(154, 17);
            this.CB_RSA_Enable.TabIndex = 0;
            this.CB_RSA_Enable.Text = "RSA Authentication enable";
            this.CB_RSA_Enable.UseVisualStyleBackColor = true;
            // 
            // FormLoader
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(540, 310);
            this.Controls.Add(this.TC_FLASHER);
            this.Controls.Add(this.statusStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "FormLoader";
            this.Text = "Loader";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormLoader_FormClosing);
            this.Load += new System.EventHandler(this.FormLoader_Load);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.GB_MEMORY.ResumeLayout(false);
            this.GB_MEMORY.PerformLayout();
            this.GB_PORT_SETTINGS.ResumeLayout(false);
            this.GB_PORT_SETTINGS.PerformLayout();
            this.GB_OPTION.ResumeLayout(false);
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            this.tableLayoutPanel8.ResumeLayout(false);
            this.tableLayoutPanel8.PerformLayout();
            this.GB_FIRMWARE.ResumeLayout(false);
            this.GB_FIRMWARE.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.TC_FLASHER.ResumeLayout(false);
            this.TB_Flasher.ResumeLayout(false);
            this.TB_EXPERT.ResumeLayout(false);
            this.GB_SETTINGS.ResumeLayout(false);
            this.SettingsLayout.ResumeLayout(false);
            this.SettingsLayout.PerformLayout();
            this.tableLayoutPanel11.ResumeLayout(false);
            this.tableLayoutPanel11.PerformLayout();
            this.tableLayoutPanel9.ResumeLayout(false);
            this.tableLayoutPanel9.PerformLayout();
            this.tableLayoutPanel10.ResumeLayout(false);
            this.tableLayoutPanel10.PerformLayout();
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel6.PerformLayout();
            this.tableLayoutPanel7.ResumeLayout(false);
            this.tableLayoutPanel7.PerformLayout();
            this.TB_DEBUG.ResumeLayout(false);
            this.debug_groupBox.ResumeLayout(false);
            this.debug_panel.ResumeLayout(false);
            this.GB_SET.ResumeLayout(false);
            this.GB_SET.PerformLayout();
            this.GB_DUMP.ResumeLayout(false);
            this.GB_DUMP.PerformLayout();
            this.TB_RSA.ResumeLayout(false);
            this.GB_RSA.ResumeLayout(false);
            this.GB_RSA.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
