namespace AlraLio
{
    partial class FormSplashscreen
    {
        /// <summary>
        /// Variabile di progettazione necessaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label_loading_text;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label label_AppNameVersion;

        /// <summary> 
        /// Pulire le risorse in uso.
        /// </summary>
        /// <param name="disposing">ha valore true se le risorse gestite devono essere eliminate, false in caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione Windows Form

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare 
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSplashscreen));
            this.label_loading_text = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.label_AppNameVersion = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label_loading_text
            // 
            this.label_loading_text.BackColor = System.Drawing.SystemColors.Window;
            this.label_loading_text.Location = new System.Drawing.Point(12, 355);
            this.label_loading_text.Name = "label_loading_text";
            this.label_loading_text.Size = new System.Drawing.Size(688, 16);
            this.label_loading_text.TabIndex = 0;
            this.label_loading_text.Text = "Loading Teseo-Suite...";
            this.label_loading_text.UseWaitCursor = true;
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(12, 374);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(688, 12);
            this.progressBar1.TabIndex = 1;
            this.progressBar1.UseWaitCursor = true;
            // 
            // label_AppNameVersion
            // 
            this.label_AppNameVersion.BackColor = System.Drawing.Color.Transparent;
            this.label_AppNameVersion.Location = new System.Drawing.Point(12, 339);
            this.label_AppNameVersion.Name = "label_AppNameVersion";
            this.label_AppNameVersion.Size = new System.Drawing.Size(374, 16);
            this.label_AppNameVersion.TabIndex = 2;
            this.label_AppNameVersion.Text = "Teseo-Suite";
            this.label_AppNameVersion.UseWaitCursor = true;
            // 
            // FormSplashscreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::AlraLio.Properties.Resources.teseo_suite_logo;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.ClientSize = new System.Drawing.Size(712, 403);
            this.Controls.Add(this.label_AppNameVersion);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.label_loading_text);
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormSplashscreen";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Teseo-Suite loading...";
            this.TopMost = true;
            this.UseWaitCursor = true;
            this.ResumeLayout(false);

        }
        #endregion
    }
}
