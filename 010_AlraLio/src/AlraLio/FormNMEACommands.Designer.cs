namespace AlraLio
{
    partial class FormNMEACommands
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
            this.LB_HISTORY = new System.Windows.Forms.Label();
            this.PANEL_PARAMETERS = new System.Windows.Forms.Panel();
            this.LB_COMMAND_LIST = new System.Windows.Forms.Label();
            this.CB_COMMANDS = new System.Windows.Forms.ComboBox();
            this.GB_ACTION = new System.Windows.Forms.GroupBox();
            this.BT_REFRESH = new System.Windows.Forms.Button();
            this.BT_SEND = new System.Windows.Forms.Button();
            this.GB_NMEA_PORT = new System.Windows.Forms.GroupBox();
            this.CB_CTRL_PORTS = new System.Windows.Forms.ComboBox();
            this.tabSendNMEACmd = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabCustNMEA = new System.Windows.Forms.TabPage();
            this.BT_CLEAR_EDITOR = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.Delay = new System.Windows.Forms.NumericUpDown();
            this.btnLoad = new System.Windows.Forms.Button();
            this.btnSaveAs = new System.Windows.Forms.Button();
            this.btnSendSel = new System.Windows.Forms.Button();
            this.btnSend = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnReplace = new System.Windows.Forms.Button();
            this.btnInsert = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.CB_HISTORY = new AlraLio.Controls.ComboBoxHistory();
            this.cbCMD = new AlraLio.Controls.ComboBoxHistory();
            this.RTB_CMD = new AlraLio.Controls.RichTextBoxHistory();
            this.GB_ACTION.SuspendLayout();
            this.GB_NMEA_PORT.SuspendLayout();
            this.tabSendNMEACmd.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabCustNMEA.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Delay)).BeginInit();
            this.SuspendLayout();
            // 
            // LB_HISTORY
            // 
            this.LB_HISTORY.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.LB_HISTORY.AutoSize = true;
            this.LB_HISTORY.Location = new System.Drawing.Point(9, 324);
            this.LB_HISTORY.Name = "LB_HISTORY";
            this.LB_HISTORY.Size = new System.Drawing.Size(89, 13);
            this.LB_HISTORY.TabIndex = 3;
            this.LB_HISTORY.Text = "Command History";
            // 
            // PANEL_PARAMETERS
            // 
            this.PANEL_PARAMETERS.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.PANEL_PARAMETERS.Location = new System.Drawing.Point(9, 62);
            this.PANEL_PARAMETERS.Name = "PANEL_PARAMETERS";
            this.PANEL_PARAMETERS.Size = new System.Drawing.Size(461, 257);
            this.PANEL_PARAMETERS.TabIndex = 2;
            // 
            // LB_COMMAND_LIST
            // 
            this.LB_COMMAND_LIST.AutoSize = true;
            this.LB_COMMAND_LIST.Location = new System.Drawing.Point(9, 15);
            this.LB_COMMAND_LIST.Name = "LB_COMMAND_LIST";
            this.LB_COMMAND_LIST.Size = new System.Drawing.Size(130, 13);
            this.LB_COMMAND_LIST.TabIndex = 1;
            this.LB_COMMAND_LIST.Text = "NMEA command selected";
            // 
            // CB_COMMANDS
            // 
            this.CB_COMMANDS.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.CB_COMMANDS.FormattingEnabled = true;
            this.CB_COMMANDS.Location = new System.Drawing.Point(9, 34);
            this.CB_COMMANDS.Name = "CB_COMMANDS";
            this.CB_COMMANDS.Size = new System.Drawing.Size(311, 21);
            this.CB_COMMANDS.TabIndex = 0;
            this.CB_COMMANDS.SelectedIndexChanged += new System.EventHandler(this.CB_COMMANDS_SelectedIndexChanged);
            // 
            // GB_ACTION
            // 
            this.GB_ACTION.Controls.Add(this.BT_REFRESH);
            this.GB_ACTION.Location = new System.Drawing.Point(260, 12);
            this.GB_ACTION.Name = "GB_ACTION";
            this.GB_ACTION.Size = new System.Drawing.Size(132, 61);
            this.GB_ACTION.TabIndex = 1;
            this.GB_ACTION.TabStop = false;
            this.GB_ACTION.Text = "  Action  ";
            // 
            // BT_REFRESH
            // 
            this.BT_REFRESH.Image = AlraLio.Properties.Resources.Refresh16;
            this.BT_REFRESH.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.BT_REFRESH.Location = new System.Drawing.Point(18, 20);
            this.BT_REFRESH.Name = "BT_REFRESH";
            this.BT_REFRESH.Size = new System.Drawing.Size(102, 23);
            this.BT_REFRESH.TabIndex = 0;
            this.BT_REFRESH.Text = "Refresh";
            this.BT_REFRESH.UseVisualStyleBackColor = true;
            this.BT_REFRESH.Click += new System.EventHandler(this.BT_REFRESH_Click);
            // 
            // BT_SEND
            // 
            this.BT_SEND.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.BT_SEND.Enabled = false;
            this.BT_SEND.Image = AlraLio.Properties.Resources.SendCom20;
            this.BT_SEND.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.BT_SEND.Location = new System.Drawing.Point(326, 32);
            this.BT_SEND.Name = "BT_SEND";
            this.BT_SEND.Size = new System.Drawing.Size(144, 24);
            this.BT_SEND.TabIndex = 1;
            this.BT_SEND.Text = "Send";
            this.BT_SEND.UseVisualStyleBackColor = true;
            this.BT_SEND.Click += new System.EventHandler(this.BT_SEND_Click);
            // 
            // GB_NMEA_PORT
            // 
            this.GB_NMEA_PORT.Controls.Add(this.CB_CTRL_PORTS);
            this.GB_NMEA_PORT.Location = new System.Drawing.Point(12, 12);
            this.GB_NMEA_PORT.Name = "GB_NMEA_PORT";
            this.GB_NMEA_PORT.Size = new System.Drawing.Size(242, 61);
            this.GB_NMEA_PORT.TabIndex = 0;
            this.GB_NMEA_PORT.TabStop = false;
            this.GB_NMEA_PORT.Text = "  NMEA Devices";
            // 
            // CB_CTRL_PORTS
            // 
            this.CB_CTRL_PORTS.FormattingEnabled = true;
            this.CB_CTRL_PORTS.Location = new System.Drawing.Point(6, 21);
            this.CB_CTRL_PORTS.Name = "CB_CTRL_PORTS";
            this.CB_CTRL_PORTS.Size = new System.Drawing.Size(230, 21);
            this.CB_CTRL_PORTS.TabIndex = 1;
            this.CB_CTRL_PORTS.SelectionChangeCommitted += new System.EventHandler(this.CB_CTRL_PORTS_SelectionChangeCommitted);
            // 
            // tabSendNMEACmd
            // 
            this.tabSendNMEACmd.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tabSendNMEACmd.Controls.Add(this.tabPage1);
            this.tabSendNMEACmd.Controls.Add(this.tabCustNMEA);
            this.tabSendNMEACmd.Location = new System.Drawing.Point(12, 79);
            this.tabSendNMEACmd.Name = "tabSendNMEACmd";
            this.tabSendNMEACmd.SelectedIndex = 0;
            this.tabSendNMEACmd.Size = new System.Drawing.Size(486, 403);
            this.tabSendNMEACmd.TabIndex = 2;
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = System.Drawing.Color.AliceBlue;
            this.tabPage1.Controls.Add(this.CB_HISTORY);
            this.tabPage1.Controls.Add(this.BT_SEND);
            this.tabPage1.Controls.Add(this.LB_COMMAND_LIST);
            this.tabPage1.Controls.Add(this.LB_HISTORY);
            this.tabPage1.Controls.Add(this.CB_COMMANDS);
            this.tabPage1.Controls.Add(this.PANEL_PARAMETERS);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(478, 377);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "NMEA command editor";
            // 
            // tabCustNMEA
            // 
            this.tabCustNMEA.BackColor = System.Drawing.Color.AliceBlue;
            this.tabCustNMEA.Controls.Add(this.BT_CLEAR_EDITOR);
            this.tabCustNMEA.Controls.Add(this.cbCMD);
            this.tabCustNMEA.Controls.Add(this.label1);
            this.tabCustNMEA.Controls.Add(this.Delay);
            this.tabCustNMEA.Controls.Add(this.btnLoad);
            this.tabCustNMEA.Controls.Add(this.btnSaveAs);
            this.tabCustNMEA.Controls.Add(this.btnSendSel);
            this.tabCustNMEA.Controls.Add(this.btnSend);
            this.tabCustNMEA.Controls.Add(this.btnRemove);
            this.tabCustNMEA.Controls.Add(this.btnReplace);
            this.tabCustNMEA.Controls.Add(this.btnInsert);
            this.tabCustNMEA.Controls.Add(this.btnAdd);
            this.tabCustNMEA.Controls.Add(this.RTB_CMD);
            this.tabCustNMEA.Location = new System.Drawing.Point(4, 22);
            this.tabCustNMEA.Name = "tabCustNMEA";
            this.tabCustNMEA.Padding = new System.Windows.Forms.Padding(3);
            this.tabCustNMEA.Size = new System.Drawing.Size(478, 377);
            this.tabCustNMEA.TabIndex = 1;
            this.tabCustNMEA.Text = "Custom NMEA command";
            // 
            // BT_CLEAR_EDITOR
            // 
            this.BT_CLEAR_EDITOR.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.BT_CLEAR_EDITOR.Location = new System.Drawing.Point(346, 139);
            this.BT_CLEAR_EDITOR.Name = "BT_CLEAR_EDITOR";
            this.BT_CLEAR_EDITOR.Size = new System.Drawing.Size(102, 23);
            this.BT_CLEAR_EDITOR.TabIndex = 14;
            this.BT_CLEAR_EDITOR.Text = "Clear Editor";
            this.BT_CLEAR_EDITOR.UseVisualStyleBackColor = true;
            this.BT_CLEAR_EDITOR.Click += new System.EventHandler(this.btn_CLEAR_EDITOR_Click);
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(343, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(34, 13);
            this.label1.TabIndex = 12;
            this.label1.Text = "Delay";
            // 
            // Delay
            // 
            this.Delay.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.Delay.DecimalPlaces = 1;
            this.Delay.Enabled = false;
            this.Delay.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.Delay.Location = new System.Drawing.Point(346, 36);
            this.Delay.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.Delay.Name = "Delay";
            this.Delay.Size = new System.Drawing.Size(100, 20);
            this.Delay.TabIndex = 11;
            this.Delay.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.Delay.ValueChanged += new System.EventHandler(this.Delay_ValueChanged);
            // 
            // btnLoad
            // 
            this.btnLoad.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnLoad.Location = new System.Drawing.Point(346, 197);
            this.btnLoad.Name = "btnLoad";
            this.btnLoad.Size = new System.Drawing.Size(102, 23);
            this.btnLoad.TabIndex = 9;
            this.btnLoad.Text = "Load";
            this.btnLoad.UseVisualStyleBackColor = true;
            this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
            // 
            // btnSaveAs
            // 
            this.btnSaveAs.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnSaveAs.Location = new System.Drawing.Point(346, 168);
            this.btnSaveAs.Name = "btnSaveAs";
            this.btnSaveAs.Size = new System.Drawing.Size(102, 23);
            this.btnSaveAs.TabIndex = 8;
            this.btnSaveAs.Text = "Save as";
            this.btnSaveAs.UseVisualStyleBackColor = true;
            this.btnSaveAs.Click += new System.EventHandler(this.btnSaveAs_Click);
            // 
            // btnSendSel
            // 
            this.btnSendSel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnSendSel.Image = AlraLio.Properties.Resources.SendCom20;
            this.btnSendSel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSendSel.Location = new System.Drawing.Point(346, 98);
            this.btnSendSel.Name = "btnSendSel";
            this.btnSendSel.Size = new System.Drawing.Size(102, 23);
            this.btnSendSel.TabIndex = 7;
            this.btnSendSel.Text = "Send Selected";
            this.btnSendSel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnSendSel.UseVisualStyleBackColor = true;
            this.btnSendSel.Click += new System.EventHandler(this.btnSendSel_Click);
            // 
            // btnSend
            // 
            this.btnSend.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnSend.Image = AlraLio.Properties.Resources.SendCom20;
            this.btnSend.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnSend.Location = new System.Drawing.Point(346, 62);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(102, 23);
            this.btnSend.TabIndex = 6;
            this.btnSend.Text = "Send";
            this.btnSend.UseVisualStyleBackColor = true;
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // btnRemove
            // 
            this.btnRemove.Location = new System.Drawing.Point(248, 33);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(75, 23);
            this.btnRemove.TabIndex = 5;
            this.btnRemove.Text = "Remove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnReplace
            // 
            this.btnReplace.Location = new System.Drawing.Point(168, 33);
            this.btnReplace.Name = "btnReplace";
            this.btnReplace.Size = new System.Drawing.Size(75, 23);
            this.btnReplace.TabIndex = 4;
            this.btnReplace.Text = "Replace";
            this.btnReplace.UseVisualStyleBackColor = true;
            this.btnReplace.Click += new System.EventHandler(this.btnReplace_Click);
            // 
            // btnInsert
            // 
            this.btnInsert.Location = new System.Drawing.Point(87, 33);
            this.btnInsert.Name = "btnInsert";
            this.btnInsert.Size = new System.Drawing.Size(75, 23);
            this.btnInsert.TabIndex = 3;
            this.btnInsert.Text = "Insert";
            this.btnInsert.UseVisualStyleBackColor = true;
            this.btnInsert.Click += new System.EventHandler(this.btnInsert_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(6, 33);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(75, 23);
            this.btnAdd.TabIndex = 2;
            this.btnAdd.Text = "Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // CB_HISTORY
            // 
            this.CB_HISTORY.FormattingEnabled = true;
            this.CB_HISTORY.Location = new System.Drawing.Point(9, 341);
            this.CB_HISTORY.Name = "CB_HISTORY";
            this.CB_HISTORY.Size = new System.Drawing.Size(461, 21);
            this.CB_HISTORY.TabIndex = 4;
            // 
            // cbCMD
            // 
            this.cbCMD.FormattingEnabled = true;
            this.cbCMD.Location = new System.Drawing.Point(7, 7);
            this.cbCMD.Name = "cbCMD";
            this.cbCMD.Size = new System.Drawing.Size(324, 21);
            this.cbCMD.TabIndex = 13;
            // 
            // RTB_CMD
            // 
            this.RTB_CMD.Location = new System.Drawing.Point(7, 66);
            this.RTB_CMD.Name = "RTB_CMD";
            this.RTB_CMD.Size = new System.Drawing.Size(324, 305);
            this.RTB_CMD.TabIndex = 15;
            this.RTB_CMD.Text = "";
            this.RTB_CMD.TextChanged += new System.EventHandler(this.tbListCMd_TextChanged);
            // 
            // FormNMEACommands
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.ClientSize = new System.Drawing.Size(506, 486);
            this.Controls.Add(this.GB_ACTION);
            this.Controls.Add(this.tabSendNMEACmd);
            this.Controls.Add(this.GB_NMEA_PORT);
            this.Name = "FormNMEACommands";
            this.ShowIcon = false;
            this.Text = "NMEA Commands";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormNMEACommands_FormClosing);
            this.Load += new System.EventHandler(this.FormNMEACommands_Load);
            this.GB_ACTION.ResumeLayout(false);
            this.GB_NMEA_PORT.ResumeLayout(false);
            this.tabSendNMEACmd.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabCustNMEA.ResumeLayout(false);
            this.tabCustNMEA.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Delay)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox GB_ACTION;
        private System.Windows.Forms.Button BT_REFRESH;
        private System.Windows.Forms.GroupBox GB_NMEA_PORT;
        private System.Windows.Forms.Button BT_SEND;
        private System.Windows.Forms.Label LB_COMMAND_LIST;
        public System.Windows.Forms.ComboBox CB_COMMANDS;
        private System.Windows.Forms.Panel PANEL_PARAMETERS;
        private System.Windows.Forms.Label LB_HISTORY;
        private System.Windows.Forms.TabControl tabSendNMEACmd;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabCustNMEA;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Button btnReplace;
        private System.Windows.Forms.Button btnInsert;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnSendSel;
        private System.Windows.Forms.Button btnSend;
        private System.Windows.Forms.Button btnLoad;
        private System.Windows.Forms.Button btnSaveAs;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown Delay;
        private System.Windows.Forms.ComboBox CB_CTRL_PORTS;
        private AlraLio.Controls.ComboBoxHistory cbCMD;
        private System.Windows.Forms.Button BT_CLEAR_EDITOR;
        private AlraLio.Controls.ComboBoxHistory CB_HISTORY;
        private AlraLio.Controls.RichTextBoxHistory RTB_CMD;
    }
}
