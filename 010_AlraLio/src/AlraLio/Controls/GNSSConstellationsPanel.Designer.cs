namespace AlraLio.Controls {
    partial class GNSSConstellationsPanel {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cbGlonass = new System.Windows.Forms.CheckBox();
            this.cbQZSS = new System.Windows.Forms.CheckBox();
            this.cbBeiDou = new System.Windows.Forms.CheckBox();
            this.cbGalileo = new System.Windows.Forms.CheckBox();
            this.cbSBAS = new System.Windows.Forms.CheckBox();
            this.cbGPS = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.rbReset = new System.Windows.Forms.RadioButton();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.cbGlonass);
            this.groupBox1.Controls.Add(this.cbQZSS);
            this.groupBox1.Controls.Add(this.cbBeiDou);
            this.groupBox1.Controls.Add(this.cbGalileo);
            this.groupBox1.Controls.Add(this.cbSBAS);
            this.groupBox1.Controls.Add(this.cbGPS);
            this.groupBox1.Location = new System.Drawing.Point(20, 19);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(140, 188);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Constellations settings";
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(79, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(40, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "Enable";
            // 
            // cbGlonass
            // 
            this.cbGlonass.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbGlonass.AutoSize = true;
            this.cbGlonass.Location = new System.Drawing.Point(21, 160);
            this.cbGlonass.Name = "cbGlonass";
            this.cbGlonass.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.cbGlonass.Size = new System.Drawing.Size(77, 17);
            this.cbGlonass.TabIndex = 5;
            this.cbGlonass.Text = "GLONASS";
            this.cbGlonass.UseVisualStyleBackColor = true;
            this.cbGlonass.Click += new System.EventHandler(this.cbGlonass_Click);
            // 
            // cbQZSS
            // 
            this.cbQZSS.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbQZSS.AutoSize = true;
            this.cbQZSS.Location = new System.Drawing.Point(43, 137);
            this.cbQZSS.Name = "cbQZSS";
            this.cbQZSS.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.cbQZSS.Size = new System.Drawing.Size(55, 17);
            this.cbQZSS.TabIndex = 4;
            this.cbQZSS.Text = "QZSS";
            this.cbQZSS.UseVisualStyleBackColor = true;
            // 
            // cbBeiDou
            // 
            this.cbBeiDou.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbBeiDou.AutoSize = true;
            this.cbBeiDou.Location = new System.Drawing.Point(37, 114);
            this.cbBeiDou.Name = "cbBeiDou";
            this.cbBeiDou.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.cbBeiDou.Size = new System.Drawing.Size(61, 17);
            this.cbBeiDou.TabIndex = 3;
            this.cbBeiDou.Text = "BeiDou";
            this.cbBeiDou.UseVisualStyleBackColor = true;
            this.cbBeiDou.Click += new System.EventHandler(this.cbBeiDou_Click);
            // 
            // cbGalileo
            // 
            this.cbGalileo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbGalileo.AutoSize = true;
            this.cbGalileo.Location = new System.Drawing.Point(40, 91);
            this.cbGalileo.Name = "cbGalileo";
            this.cbGalileo.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.cbGalileo.Size = new System.Drawing.Size(58, 17);
            this.cbGalileo.TabIndex = 2;
            this.cbGalileo.Text = "Galileo";
            this.cbGalileo.UseVisualStyleBackColor = true;
            // 
            // cbSBAS
            // 
            this.cbSBAS.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbSBAS.AutoSize = true;
            this.cbSBAS.Location = new System.Drawing.Point(44, 68);
            this.cbSBAS.Name = "cbSBAS";
            this.cbSBAS.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.cbSBAS.Size = new System.Drawing.Size(54, 17);
            this.cbSBAS.TabIndex = 1;
            this.cbSBAS.Text = "SBAS";
            this.cbSBAS.UseVisualStyleBackColor = true;
            // 
            // cbGPS
            // 
            this.cbGPS.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbGPS.AutoSize = true;
            this.cbGPS.Location = new System.Drawing.Point(50, 45);
            this.cbGPS.Name = "cbGPS";
            this.cbGPS.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.cbGPS.Size = new System.Drawing.Size(48, 17);
            this.cbGPS.TabIndex = 0;
            this.cbGPS.Text = "GPS";
            this.cbGPS.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(-3, 215);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(75, 13);
            this.label2.TabIndex = 7;
            this.label2.Text = "System Reset:";
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Location = new System.Drawing.Point(121, 213);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(39, 17);
            this.radioButton1.TabIndex = 6;
            this.radioButton1.TabStop = true;
            this.radioButton1.Text = "No";
            this.radioButton1.UseVisualStyleBackColor = true;
            // 
            // rbReset
            // 
            this.rbReset.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.rbReset.AutoSize = true;
            this.rbReset.Checked = true;
            this.rbReset.Location = new System.Drawing.Point(75, 213);
            this.rbReset.Name = "rbReset";
            this.rbReset.Size = new System.Drawing.Size(43, 17);
            this.rbReset.TabIndex = 5;
            this.rbReset.TabStop = true;
            this.rbReset.Text = "Yes";
            this.rbReset.UseVisualStyleBackColor = true;
            // 
            // GNSSConstellationsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.radioButton1);
            this.Controls.Add(this.rbReset);
            this.Controls.Add(this.groupBox1);
            this.Name = "GNSSConstellationsPanel";
            this.Size = new System.Drawing.Size(182, 249);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox cbGPS;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox cbGlonass;
        private System.Windows.Forms.CheckBox cbQZSS;
        private System.Windows.Forms.CheckBox cbBeiDou;
        private System.Windows.Forms.CheckBox cbGalileo;
        private System.Windows.Forms.CheckBox cbSBAS;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.RadioButton rbReset;
        
    }
}
