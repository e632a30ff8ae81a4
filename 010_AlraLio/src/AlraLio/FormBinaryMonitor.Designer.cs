namespace AlraLio
{
    partial class FormBinaryMonitor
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

        private System.Windows.Forms.GroupBox gbBinMesageView;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel tsDeviceName;
        private System.Windows.Forms.TabControl tabBinFilter;
        private System.Windows.Forms.TabPage tabBinDynFilter;
        private System.Windows.Forms.TabPage tabMsgViewFilter;
        private System.Windows.Forms.ListBox lbBinMessageView;
        private System.Windows.Forms.ListView listViewFieldPayload;
        private System.Windows.Forms.ColumnHeader colLabelField;
        private System.Windows.Forms.ColumnHeader colValueField;
        private System.Windows.Forms.GroupBox gnAck;
        private System.Windows.Forms.PictureBox pbAckNack;
        private System.Windows.Forms.ComboBox cbClassMsgId;
        private System.Windows.Forms.Label lbMscClassId;
        private System.Windows.Forms.GroupBox gbBinDecodeSend;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage3;
        public System.Windows.Forms.ComboBox cbClassMsgIdSend;
        private System.Windows.Forms.DataGridView dgViewCommand;
        private System.Windows.Forms.Label labelClassMsgId;
        private System.Windows.Forms.Button btnSendBinaryCom;
        private System.Windows.Forms.DataGridViewTextBoxColumn clLabel;
        private System.Windows.Forms.DataGridViewTextBoxColumn clValue;
        private System.Windows.Forms.TextBox tbCommandSent;
        private System.Windows.Forms.CheckBox cbFollowLastFrame;
        private System.Windows.Forms.ToolStripStatusLabel tsSerialPortNumber;
        private System.Windows.Forms.ToolStrip tsViewCtrl;
        private System.Windows.Forms.ToolStripButton tsBt_Play;
        private System.Windows.Forms.ToolStripButton tsBt_Pause;
        private System.Windows.Forms.ToolStripButton tsBt_ClearView;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton tsBt_SaveBinLog;
        private System.Windows.Forms.ToolStripButton tsBt_Start;
        private System.Windows.Forms.ToolStripButton tsBt_Stop;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.GroupBox gbFrameReceived;
        private System.Windows.Forms.RichTextBox rtbFrameReceived;
        private System.Windows.Forms.ContextMenuStrip cmsBinFrameReceived;
        private System.Windows.Forms.ToolStripMenuItem tsMI_Clear;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ToolStrip toolStrip2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ToolStripButton toolStripButton2;
        private System.Windows.Forms.ToolStripButton toolStripButton3;
        private System.Windows.Forms.ToolStripButton toolStripButton4;
        private System.Windows.Forms.ToolStripButton toolStripButton5;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripStatusLabel tsMsgErrorStatus;
        private System.Windows.Forms.Panel panelCtrls;
    }
}
