namespace AlraLio
{
    partial class FormMonitoringRTCM : FormTeseoSuiteFactor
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.DGV_RTCM_FRAMES = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.DGV_RTCM_FRAMES)).BeginInit();
            this.SuspendLayout();
            // 
            // DGV_RTCM_FRAMES
            // 
            this.DGV_RTCM_FRAMES.AllowUserToAddRows = false;
            this.DGV_RTCM_FRAMES.AllowUserToDeleteRows = false;
            this.DGV_RTCM_FRAMES.AllowUserToOrderColumns = true;
            this.DGV_RTCM_FRAMES.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.DGV_RTCM_FRAMES.Dock = System.Windows.Forms.DockStyle.Fill;
            this.DGV_RTCM_FRAMES.Location = new System.Drawing.Point(0, 0);
            this.DGV_RTCM_FRAMES.Name = "DGV_RTCM_FRAMES";
            this.DGV_RTCM_FRAMES.ReadOnly = true;
            this.DGV_RTCM_FRAMES.Size = new System.Drawing.Size(798, 509);
            this.DGV_RTCM_FRAMES.TabIndex = 0;
            // 
            // FormMonitoringRTCM
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(798, 509);
            this.Controls.Add(this.DGV_RTCM_FRAMES);
            this.Name = "FormMonitoringRTCM";
            this.Text = "FormRTCMMonitoring";
            ((System.ComponentModel.ISupportInitialize)(this.DGV_RTCM_FRAMES)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView DGV_RTCM_FRAMES;
    }
}
