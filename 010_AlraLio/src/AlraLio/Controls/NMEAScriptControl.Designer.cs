namespace AlraLio.Controls
{
    partial class NMEAScriptControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NMEAScriptControl));
            this.TLP_MAIN = new System.Windows.Forms.TableLayoutPanel();
            this.TLP_SCRIPTS = new System.Windows.Forms.TableLayoutPanel();
            this.CB_SCRIPTS = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.TLP_EDITED_NMS = new System.Windows.Forms.TableLayoutPanel();
            this.BT_SAVE = new System.Windows.Forms.Button();
            this.BT_DELETE = new System.Windows.Forms.Button();
            this.FSDF = new System.Windows.Forms.Label();
            this.TB_EDITED_SCRIPT = new System.Windows.Forms.TextBox();
            this.TLP_HELP = new System.Windows.Forms.TableLayoutPanel();
            this.BT_HELP = new System.Windows.Forms.Button();
            this.BT_SEND = new System.Windows.Forms.Button();
            this.RTB_SCRIPT_EDITOR = new System.Windows.Forms.RichTextBox();
            this.TLP_MAIN.SuspendLayout();
            this.TLP_SCRIPTS.SuspendLayout();
            this.TLP_EDITED_NMS.SuspendLayout();
            this.TLP_HELP.SuspendLayout();
            this.SuspendLayout();
            // 
            // TLP_MAIN
            // 
            this.TLP_MAIN.ColumnCount = 1;
            this.TLP_MAIN.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TLP_MAIN.Controls.Add(this.TLP_SCRIPTS, 0, 0);
            this.TLP_MAIN.Controls.Add(this.TLP_EDITED_NMS, 0, 1);
            this.TLP_MAIN.Controls.Add(this.TLP_HELP, 0, 3);
            this.TLP_MAIN.Controls.Add(this.RTB_SCRIPT_EDITOR, 0, 2);
            this.TLP_MAIN.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TLP_MAIN.Location = new System.Drawing.Point(0, 0);
            this.TLP_MAIN.Name = "TLP_MAIN";
            this.TLP_MAIN.RowCount = 4;
            this.TLP_MAIN.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.TLP_MAIN.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.TLP_MAIN.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TLP_MAIN.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.TLP_MAIN.Size = new System.Drawing.Size(649, 225);
            this.TLP_MAIN.TabIndex = 0;
            // 
            // TLP_SCRIPTS
            // 
            this.TLP_SCRIPTS.ColumnCount = 2;
            this.TLP_SCRIPTS.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.TLP_SCRIPTS.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TLP_SCRIPTS.Controls.Add(this.CB_SCRIPTS, 1, 0);
            this.TLP_SCRIPTS.Controls.Add(this.label1, 0, 0);
            this.TLP_SCRIPTS.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TLP_SCRIPTS.Location = new System.Drawing.Point(3, 3);
            this.TLP_SCRIPTS.Name = "TLP_SCRIPTS";
            this.TLP_SCRIPTS.RowCount = 1;
            this.TLP_SCRIPTS.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TLP_SCRIPTS.Size = new System.Drawing.Size(643, 27);
            this.TLP_SCRIPTS.TabIndex = 0;
            // 
            // CB_SCRIPTS
            // 
            this.CB_SCRIPTS.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CB_SCRIPTS.FormattingEnabled = true;
            this.CB_SCRIPTS.Location = new System.Drawing.Point(103, 3);
            this.CB_SCRIPTS.Name = "CB_SCRIPTS";
            this.CB_SCRIPTS.Size = new System.Drawing.Size(537, 21);
            this.CB_SCRIPTS.TabIndex = 0;
            this.CB_SCRIPTS.SelectedIndexChanged += new System.EventHandler(this.CB_SCRIPTS_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(94, 27);
            this.label1.TabIndex = 1;
            this.label1.Text = "NMEA Scripts";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // TLP_EDITED_NMS
            // 
            this.TLP_EDITED_NMS.ColumnCount = 4;
            this.TLP_EDITED_NMS.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.TLP_EDITED_NMS.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TLP_EDITED_NMS.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            this.TLP_EDITED_NMS.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            this.TLP_EDITED_NMS.Controls.Add(this.BT_SAVE, 2, 0);
            this.TLP_EDITED_NMS.Controls.Add(this.BT_DELETE, 3, 0);
            this.TLP_EDITED_NMS.Controls.Add(this.FSDF, 0, 0);
            this.TLP_EDITED_NMS.Controls.Add(this.TB_EDITED_SCRIPT, 1, 0);
            this.TLP_EDITED_NMS.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TLP_EDITED_NMS.Location = new System.Drawing.Point(3, 36);
            this.TLP_EDITED_NMS.Name = "TLP_EDITED_NMS";
            this.TLP_EDITED_NMS.RowCount = 1;
            this.TLP_EDITED_NMS.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TLP_EDITED_NMS.Size = new System.Drawing.Size(643, 34);
            this.TLP_EDITED_NMS.TabIndex = 1;
            // 
            // BT_SAVE
            // 
            this.BT_SAVE.Image = ((System.Drawing.Image)(resources.GetObject("BT_SAVE.Image")));
            this.BT_SAVE.Location = new System.Drawing.Point(574, 3);
            this.BT_SAVE.Name = "BT_SAVE";
            this.BT_SAVE.Size = new System.Drawing.Size(28, 28);
            this.BT_SAVE.TabIndex = 0;
            this.BT_SAVE.UseVisualStyleBackColor = true;
            this.BT_SAVE.Click += new System.EventHandler(this.BT_SAVE_Click);
            // 
            // BT_DELETE
            // 
            this.BT_DELETE.Image = ((System.Drawing.Image)(resources.GetObject("BT_DELETE.Image")));
            this.BT_DELETE.Location = new System.Drawing.Point(610, 3);
            this.BT_DELETE.Name = "BT_DELETE";
            this.BT_DELETE.Size = new System.Drawing.Size(29, 28);
            this.BT_DELETE.TabIndex = 1;
            this.BT_DELETE.UseVisualStyleBackColor = true;
            this.BT_DELETE.Click += new System.EventHandler(this.BT_DELETE_Click);
            // 
            // FSDF
            // 
            this.FSDF.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.FSDF.AutoSize = true;
            this.FSDF.Location = new System.Drawing.Point(3, 0);
            this.FSDF.Name = "FSDF";
            this.FSDF.Size = new System.Drawing.Size(94, 34);
            this.FSDF.TabIndex = 2;
            this.FSDF.Text = "Edited Script";
            this.FSDF.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // TB_EDITED_SCRIPT
            // 
            this.TB_EDITED_SCRIPT.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TB_EDITED_SCRIPT.Location = new System.Drawing.Point(103, 3);
            this.TB_EDITED_SCRIPT.Name = "TB_EDITED_SCRIPT";
            this.TB_EDITED_SCRIPT.Size = new System.Drawing.Size(465, 20);
            this.TB_EDITED_SCRIPT.TabIndex = 3;
            this.TB_EDITED_SCRIPT.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // TLP_HELP
            // 
            this.TLP_HELP.ColumnCount = 2;
            this.TLP_HELP.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            this.TLP_HELP.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TLP_HELP.Controls.Add(this.BT_HELP, 0, 0);
            this.TLP_HELP.Controls.Add(this.BT_SEND, 1, 0);
            this.TLP_HELP.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TLP_HELP.Location = new System.Drawing.Point(3, 188);
            this.TLP_HELP.Name = "TLP_HELP";
            this.TLP_HELP.RowCount = 1;
            this.TLP_HELP.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.TLP_HELP.Size = new System.Drawing.Size(643, 34);
            this.TLP_HELP.TabIndex = 2;
            // 
            // BT_HELP
            // 
            this.BT_HELP.Image = global::AlraLio.Properties.Resources.help;
            this.BT_HELP.Location = new System.Drawing.Point(3, 3);
            this.BT_HELP.Name = "BT_HELP";
            this.BT_HELP.Size = new System.Drawing.Size(25, 28);
            this.BT_HELP.TabIndex = 0;
            this.BT_HELP.UseVisualStyleBackColor = true;
            this.BT_HELP.Click += new System.EventHandler(this.BT_HELP_Click);
            // 
            // BT_SEND
            // 
            this.BT_SEND.Dock = System.Windows.Forms.DockStyle.Fill;
            this.BT_SEND.Location = new System.Drawing.Point(39, 3);
            this.BT_SEND.Name = "BT_SEND";
            this.BT_SEND.Size = new System.Drawing.Size(601, 28);
            this.BT_SEND.TabIndex = 1;
            this.BT_SEND.Text = "Execute NMA script";
            this.BT_SEND.UseVisualStyleBackColor = true;
            this.BT_SEND.Click += new System.EventHandler(this.BT_SEND_Click);
            // 
            // RTB_SCRIPT_EDITOR
            // 
            this.RTB_SCRIPT_EDITOR.Dock = System.Windows.Forms.DockStyle.Fill;
            this.RTB_SCRIPT_EDITOR.Location = new System.Drawing.Point(3, 76);
            this.RTB_SCRIPT_EDITOR.Name = "RTB_SCRIPT_EDITOR";
            this.RTB_SCRIPT_EDITOR.Size = new System.Drawing.Size(643, 106);
            this.RTB_SCRIPT_EDITOR.TabIndex = 3;
            this.RTB_SCRIPT_EDITOR.Text = "";
            // 
            // NMEAScriptControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.TLP_MAIN);
            this.MinimumSize = new System.Drawing.Size(400, 225);
            this.Name = "NMEAScriptControl";
            this.Size = new System.Drawing.Size(649, 225);
            this.TLP_MAIN.ResumeLayout(false);
            this.TLP_SCRIPTS.ResumeLayout(false);
            this.TLP_SCRIPTS.PerformLayout();
            this.TLP_EDITED_NMS.ResumeLayout(false);
            this.TLP_EDITED_NMS.PerformLayout();
            this.TLP_HELP.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel TLP_MAIN;
        private System.Windows.Forms.TableLayoutPanel TLP_SCRIPTS;
        private System.Windows.Forms.ComboBox CB_SCRIPTS;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TableLayoutPanel TLP_EDITED_NMS;
        private System.Windows.Forms.Button BT_SAVE;
        private System.Windows.Forms.Button BT_DELETE;
        private System.Windows.Forms.Label FSDF;
        private System.Windows.Forms.TableLayoutPanel TLP_HELP;
        private System.Windows.Forms.Button BT_HELP;
        private System.Windows.Forms.Button BT_SEND;
        private System.Windows.Forms.TextBox TB_EDITED_SCRIPT;
        private System.Windows.Forms.RichTextBox RTB_SCRIPT_EDITOR;
    }
}
