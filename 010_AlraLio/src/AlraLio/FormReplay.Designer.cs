namespace AlraLio
{
    partial class FormReplay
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.label_eta = new System.Windows.Forms.Label();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.TSSL_FileName = new System.Windows.Forms.ToolStripStatusLabel();
            this.BT_CANCEL = new System.Windows.Forms.Button();
            this.PB_LOADING = new System.Windows.Forms.ProgressBar();
            this.BCKW_Load = new System.ComponentModel.BackgroundWorker();
            this.panel1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label_eta);
            this.panel1.Controls.Add(this.statusStrip1);
            this.panel1.Controls.Add(this.BT_CANCEL);
            this.panel1.Controls.Add(this.PB_LOADING);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(612, 114);
            this.panel1.TabIndex = 0;
            // 
            // label_eta
            // 
            this.label_eta.Location = new System.Drawing.Point(13, 43);
            this.label_eta.Name = "label_eta";
            this.label_eta.Size = new System.Drawing.Size(470, 23);
            this.label_eta.TabIndex = 3;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.TSSL_FileName});
            this.statusStrip1.Location = new System.Drawing.Point(0, 92);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(612, 22);
            this.statusStrip1.TabIndex = 2;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // TSSL_FileName
            // 
            this.TSSL_FileName.Name = "TSSL_FileName";
            this.TSSL_FileName.Size = new System.Drawing.Size(57, 17);
            this.TSSL_FileName.Text = "FileName";
            // 
            // BT_CANCEL
            // 
            this.BT_CANCEL.Location = new System.Drawing.Point(489, 51);
            this.BT_CANCEL.Name = "BT_CANCEL";
            this.BT_CANCEL.Size = new System.Drawing.Size(91, 27);
            this.BT_CANCEL.TabIndex = 1;
            this.BT_CANCEL.Text = "CANCEL";
            this.BT_CANCEL.UseVisualStyleBackColor = true;
            this.BT_CANCEL.Click += new System.EventHandler(this.BT_CANCEL_Click);
            // 
            // PB_LOADING
            // 
            this.PB_LOADING.Location = new System.Drawing.Point(13, 13);
            this.PB_LOADING.Name = "PB_LOADING";
            this.PB_LOADING.Size = new System.Drawing.Size(568, 23);
            this.PB_LOADING.TabIndex = 0;
            // 
            // BCKW_Load
            // 
            this.BCKW_Load.WorkerReportsProgress = true;
            this.BCKW_Load.WorkerSupportsCancellation = true;
            this.BCKW_Load.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            // 
            // FormReplay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(612, 114);
            this.Controls.Add(this.panel1);
            this.Name = "FormReplay";
            this.ShowIcon = false;
            this.Text = "Log file parsing";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button BT_CANCEL;
        private System.Windows.Forms.ProgressBar PB_LOADING;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel TSSL_FileName;
        private System.ComponentModel.BackgroundWorker BCKW_Load;
        private System.Windows.Forms.Label label_eta;
    }
}
