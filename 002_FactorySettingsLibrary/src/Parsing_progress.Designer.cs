namespace FactorySettingsLibrary
{
    partial class Parsing_progress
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
            this.LBL_PARSING = new System.Windows.Forms.Label();
            this.PB_PARSING = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // LBL_PARSING
            // 
            this.LBL_PARSING.AutoSize = true;
            this.LBL_PARSING.Location = new System.Drawing.Point(12, 9);
            this.LBL_PARSING.Name = "LBL_PARSING";
            this.LBL_PARSING.Size = new System.Drawing.Size(120, 13);
            this.LBL_PARSING.TabIndex = 0;
            this.LBL_PARSING.Text = "CSV parsing in progress";
            // 
            // PB_PARSING
            // 
            this.PB_PARSING.Location = new System.Drawing.Point(12, 32);
            this.PB_PARSING.MarqueeAnimationSpeed = 30;
            this.PB_PARSING.Name = "PB_PARSING";
            this.PB_PARSING.Size = new System.Drawing.Size(260, 23);
            this.PB_PARSING.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.PB_PARSING.TabIndex = 1;
            // 
            // Parsing_progress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 67);
            this.ControlBox = false;
            this.Controls.Add(this.PB_PARSING);
            this.Controls.Add(this.LBL_PARSING);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "Parsing_progress";
            this.Text = "FW config generation";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label LBL_PARSING;
        private System.Windows.Forms.ProgressBar PB_PARSING;
    }
}
