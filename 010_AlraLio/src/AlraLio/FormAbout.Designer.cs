namespace AlraLio
{
    partial class FormAbout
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
            this.lProductName = new System.Windows.Forms.Label();
            this.lCompanyName = new System.Windows.Forms.Label();
            this.lVersion = new System.Windows.Forms.Label();
            this.gbAbout = new System.Windows.Forms.GroupBox();
            this.Maplibrary = new System.Windows.Forms.Label();
            this.Drarovel = new System.Windows.Forms.Label();
            this.LoaderUpgrade = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lProtocolBin = new System.Windows.Forms.Label();
            this.lDecPayloadBin = new System.Windows.Forms.Label();
            this.lAssemblyVersion = new System.Windows.Forms.Label();
            this.lContact = new System.Windows.Forms.Label();
            this.pbLogo = new System.Windows.Forms.PictureBox();
            this.linkLabelContact = new System.Windows.Forms.LinkLabel();
            this.gbAbout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // lProductName
            // 
            this.lProductName.AutoSize = true;
            this.lProductName.Location = new System.Drawing.Point(6, 18);
            this.lProductName.Name = "lProductName";
            this.lProductName.Size = new System.Drawing.Size(81, 13);
            this.lProductName.TabIndex = 0;
            this.lProductName.Text = "Product Name: ";
            // 
            // lCompanyName
            // 
            this.lCompanyName.AutoSize = true;
            this.lCompanyName.Location = new System.Drawing.Point(225, 166);
            this.lCompanyName.Name = "lCompanyName";
            this.lCompanyName.Size = new System.Drawing.Size(179, 13);
            this.lCompanyName.TabIndex = 1;
            this.lCompanyName.Text = "Company Name: DalbeRio";
            // 
            // lVersion
            // 
            this.lVersion.AutoSize = true;
            this.lVersion.Location = new System.Drawing.Point(6, 39);
            this.lVersion.Name = "lVersion";
            this.lVersion.Size = new System.Drawing.Size(45, 13);
            this.lVersion.TabIndex = 2;
            this.lVersion.Text = "Version:";
            // 
            // gbAbout
            // 
            this.gbAbout.BackColor = System.Drawing.Color.White;
            this.gbAbout.Controls.Add(this.Maplibrary);
            this.gbAbout.Controls.Add(this.Drarovel);
            this.gbAbout.Controls.Add(this.LoaderUpgrade);
            this.gbAbout.Controls.Add(this.pictureBox1);
            this.gbAbout.Controls.Add(this.lProtocolBin);
            this.gbAbout.Controls.Add(this.lDecPayloadBin);
            this.gbAbout.Controls.Add(this.lAssemblyVersion);
            this.gbAbout.Controls.Add(this.lContact);
            this.gbAbout.Controls.Add(this.pbLogo);
            this.gbAbout.Controls.Add(this.linkLabelContact);
            this.gbAbout.Controls.Add(this.lVersion);
            this.gbAbout.Controls.Add(this.lProductName);
            this.gbAbout.Controls.Add(this.lCompanyName);
            this.gbAbout.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.gbAbout.Location = new System.Drawing.Point(6, 0);
            this.gbAbout.Name = "gbAbout";
            this.gbAbout.Size = new System.Drawing.Size(601, 212);
            this.gbAbout.TabIndex = 4;
            this.gbAbout.TabStop = false;
            this.gbAbout.Text = "About";
            // 
            // Maplibrary
            // 
            this.Maplibrary.AutoSize = true;
            this.Maplibrary.Location = new System.Drawing.Point(6, 166);
            this.Maplibrary.Name = "Maplibrary";
            this.Maplibrary.Size = new System.Drawing.Size(65, 13);
            this.Maplibrary.TabIndex = 15;
            this.Maplibrary.Text = "Map Library:";
            // 
            // Drarovel
            // 
            this.Drarovel.AutoSize = true;
            this.Drarovel.Location = new System.Drawing.Point(6, 145);
            this.Drarovel.Name = "Drarovel";
            this.Drarovel.Size = new System.Drawing.Size(74, 13);
            this.Drarovel.TabIndex = 14;
            this.Drarovel.Text = "Capture2Map:";
            // 
            // LoaderUpgrade
            // 
            this.LoaderUpgrade.AutoSize = true;
            this.LoaderUpgrade.Location = new System.Drawing.Point(6, 124);
            this.LoaderUpgrade.Name = "LoaderUpgrade";
            this.LoaderUpgrade.Size = new System.Drawing.Size(89, 13);
            this.LoaderUpgrade.TabIndex = 11;
            this.LoaderUpgrade.Text = "Loader/Upgrade:";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::AlraLio.Properties.Resources.teseo_suite_logo_bubble;
            this.pictureBox1.Location = new System.Drawing.Point(228, 18);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(153, 138);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 10;
            this.pictureBox1.TabStop = false;
            // 
            // lProtocolBin
            // 
            this.lProtocolBin.AutoSize = true;
            this.lProtocolBin.Location = new System.Drawing.Point(6, 102);
            this.lProtocolBin.Name = "lProtocolBin";
            this.lProtocolBin.Size = new System.Drawing.Size(81, 13);
            this.lProtocolBin.TabIndex = 9;
            this.lProtocolBin.Text = "ProtocolBinary: ";
            // 
            // lDecPayloadBin
            // 
            this.lDecPayloadBin.AutoSize = true;
            this.lDecPayloadBin.Location = new System.Drawing.Point(6, 81);
            this.lDecPayloadBin.Name = "lDecPayloadBin";
            this.lDecPayloadBin.Size = new System.Drawing.Size(118, 13);
            this.lDecPayloadBin.TabIndex = 8;
            this.lDecPayloadBin.Text = "DecodePayloadBinary: ";
            // 
            // lAssemblyVersion
            // 
            this.lAssemblyVersion.AutoSize = true;
            this.lAssemblyVersion.Location = new System.Drawing.Point(6, 60);
            this.lAssemblyVersion.Name = "lAssemblyVersion";
            this.lAssemblyVersion.Size = new System.Drawing.Size(92, 13);
            this.lAssemblyVersion.TabIndex = 7;
            this.lAssemblyVersion.Text = "Assembly Version:";
            // 
            // lContact
            // 
            this.lContact.AutoSize = true;
            this.lContact.Location = new System.Drawing.Point(225, 187);
            this.lContact.Name = "lContact";
            this.lContact.Size = new System.Drawing.Size(47, 13);
            this.lContact.TabIndex = 6;
            this.lContact.Text = "Contact:";
            // 
            // pbLogo
            // 
            this.pbLogo.Image = global::AlraLio.Properties.Resources.TorvoRix;
            this.pbLogo.Location = new System.Drawing.Point(387, 18);
            this.pbLogo.Name = "pbLogo";
            this.pbLogo.Size = new System.Drawing.Size(205, 140);
            this.pbLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pbLogo.TabIndex = 3;
            this.pbLogo.TabStop = false;
            // 
            // linkLabelContact
            // 
            this.linkLabelContact.ActiveLinkColor = System.Drawing.Color.Blue;
            this.linkLabelContact.AutoEllipsis = true;
            this.linkLabelContact.Location = new System.Drawing.Point(270, 186);
            this.linkLabelContact.Name = "linkLabelContact";
            this.linkLabelContact.Size = new System.Drawing.Size(151, 13);
            this.linkLabelContact.TabIndex = 5;
            this.linkLabelContact.TabStop = true;
            this.linkLabelContact.Text = "support-email";
            this.linkLabelContact.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelContactClicked);
            // 
            // FormAbout
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.ClientSize = new System.Drawing.Size(611, 215);
            this.Controls.Add(this.gbAbout);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormAbout";
            this.ShowIcon = false;
            this.Text = "About";
            this.gbAbout.ResumeLayout(false);
            this.gbAbout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbLogo)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label lProductName;
        private System.Windows.Forms.Label lCompanyName;
        private System.Windows.Forms.Label lVersion;
        private System.Windows.Forms.PictureBox pbLogo;
        private System.Windows.Forms.GroupBox gbAbout;
        private System.Windows.Forms.LinkLabel linkLabelContact;
        private System.Windows.Forms.Label lContact;
        private System.Windows.Forms.Label lProtocolBin;
        private System.Windows.Forms.Label lDecPayloadBin;
        private System.Windows.Forms.Label lAssemblyVersion;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label LoaderUpgrade;
        private System.Windows.Forms.Label Drarovel;
        private System.Windows.Forms.Label Maplibrary;
    }
}
