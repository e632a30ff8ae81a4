namespace AlraLio.Controls
{
    partial class LogAnalyseSettings
    {
        /// <summary> 
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Nettoyage des ressources utilisées.
        /// </summary>
        /// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur de composants

        /// <summary> 
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas 
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            this.GB_LOG_SETTINGS = new System.Windows.Forms.GroupBox();
            this.BT_HELP = new System.Windows.Forms.Button();
            this.BT_SAVE = new System.Windows.Forms.Button();
            this.CB_ENABLE = new System.Windows.Forms.CheckBox();
            this.CBH_Commands = new ComboBoxHistory();
            this.GB_LOG_SETTINGS.SuspendLayout();
            this.SuspendLayout();
            // 
            // GB_LOG_SETTINGS
            // 
            this.GB_LOG_SETTINGS.Controls.Add(this.BT_HELP);
            this.GB_LOG_SETTINGS.Controls.Add(this.BT_SAVE);
            this.GB_LOG_SETTINGS.Controls.Add(this.CB_ENABLE);
            this.GB_LOG_SETTINGS.Controls.Add(this.CBH_Commands);
            this.GB_LOG_SETTINGS.Location = new System.Drawing.Point(-9,3);
            this.GB_LOG_SETTINGS.Name = "GB_LOG_SETTINGS";
            this.GB_LOG_SETTINGS.Size = new System.Drawing.Size(663, 56);
            this.GB_LOG_SETTINGS.TabIndex = 0;
            this.GB_LOG_SETTINGS.TabStop = false;
            this.GB_LOG_SETTINGS.Text = "GB_LOG_SETTINGS";
            // 
            // BT_SAVE
            // 
            this.BT_SAVE.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.BT_SAVE.Image = global::AlraLio.Properties.Resources.SaveAll;
            this.BT_SAVE.Location = new System.Drawing.Point(604, 14);
            this.BT_SAVE.Name = "BT_SAVE";
            this.BT_SAVE.Size = new System.Drawing.Size(32, 31);
            this.BT_SAVE.TabIndex = 2;
            this.BT_SAVE.UseVisualStyleBackColor = true;
            this.BT_SAVE.Click += new System.EventHandler(this.BT_SAVE_Click);
            // 
            // CB_ENABLE
            // 
            this.CB_ENABLE.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.CB_ENABLE.AutoSize = true;
            this.CB_ENABLE.Location = new System.Drawing.Point(642, 22);
            this.CB_ENABLE.Name = "CB_ENABLE";
            this.CB_ENABLE.Size = new System.Drawing.Size(15, 14);
            this.CB_ENABLE.TabIndex = 1;
            this.CB_ENABLE.UseVisualStyleBackColor = true;
            // 
            // CBH_Commands
            // 
            this.CBH_Commands.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.CBH_Commands.FormattingEnabled = true;
            this.CBH_Commands.Location = new System.Drawing.Point(13, 19);
            this.CBH_Commands.Name = "CBH_Commands";
            this.CBH_Commands.Size = new System.Drawing.Size(550, 21);
            this.CBH_Commands.TabIndex = 0;
            // 
            // BT_HELP
            // 
            this.BT_HELP.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.BT_HELP.Image = global::AlraLio.Properties.Resources.help;
            this.BT_HELP.Location = new System.Drawing.Point(569, 14);
            this.BT_HELP.Name = "BT_HELP";
            this.BT_HELP.Size = new System.Drawing.Size(29, 30);
            this.BT_HELP.TabIndex = 3;
            this.BT_HELP.UseVisualStyleBackColor = true;
            this.BT_HELP.Click += new System.EventHandler(this.BT_HELP_Click);
            // 
            // LogAnalyseSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.GB_LOG_SETTINGS);
            this.Name = "LogAnalyseSettings";
            this.Size = new System.Drawing.Size(657, 65);
            this.GB_LOG_SETTINGS.ResumeLayout(false);
            this.GB_LOG_SETTINGS.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox GB_LOG_SETTINGS;
        private ComboBoxHistory CBH_Commands;
        private System.Windows.Forms.Button BT_SAVE;
        private System.Windows.Forms.CheckBox CB_ENABLE;
        private System.Windows.Forms.Button BT_HELP;
    }
}
