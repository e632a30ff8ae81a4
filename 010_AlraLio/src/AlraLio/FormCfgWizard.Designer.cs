namespace AlraLio
{
    partial class FormCfgWizard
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.PANEL_WIZARD = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // PANEL_WIZARD
            // 
            this.PANEL_WIZARD.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PANEL_WIZARD.Location = new System.Drawing.Point(0, 0);
            this.PANEL_WIZARD.Name = "PANEL_WIZARD";
            this.PANEL_WIZARD.Size = new System.Drawing.Size(775, 700);
            this.PANEL_WIZARD.TabIndex = 0;
            // 
            // FormCfgWizard
            // 
            this.ClientSize = new System.Drawing.Size(775, 700);
            this.Controls.Add(this.PANEL_WIZARD);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "FormCfgWizard";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);

        }

        #endregion

    }
}
