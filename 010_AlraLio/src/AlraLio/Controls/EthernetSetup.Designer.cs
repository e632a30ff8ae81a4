namespace AlraLio.Controls
{
    partial class EthernetSetup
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.CB_PROTOCOL = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.TB_PASSWORD = new System.Windows.Forms.TextBox();
            this.LB_PASSWORD = new System.Windows.Forms.Label();
            this.TB_LOGIN = new System.Windows.Forms.TextBox();
            this.LB_LOGIN = new System.Windows.Forms.Label();
            this.CB_CREDENTIALS = new System.Windows.Forms.CheckBox();
            this.BT_PROXY = new System.Windows.Forms.Button();
            this.CB_USE_PROXY = new System.Windows.Forms.CheckBox();
            this.TB_PORTNAME = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.TB_SERVER_ADDRESS = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.CB_PROTOCOL);
            this.panel1.Controls.Add(this.TB_PASSWORD);
            this.panel1.Controls.Add(this.LB_PASSWORD);
            this.panel1.Controls.Add(this.TB_LOGIN);
            this.panel1.Controls.Add(this.LB_LOGIN);
            this.panel1.Controls.Add(this.CB_CREDENTIALS);
            this.panel1.Controls.Add(this.BT_PROXY);
            this.panel1.Controls.Add(this.CB_USE_PROXY);
            this.panel1.Controls.Add(this.TB_PORTNAME);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.TB_SERVER_ADDRESS);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Location = new System.Drawing.Point(-11, -11);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(202, 306);
            this.panel1.TabIndex = 0;
            // 
            // TB_PASSWORD
            // 
            this.TB_PASSWORD.Location = new System.Drawing.Point(14, 276);
            this.TB_PASSWORD.Name = "TB_PASSWORD";
            this.TB_PASSWORD.Size = new System.Drawing.Size(177, 20);
            this.TB_PASSWORD.TabIndex = 21;
            // 
            // LB_PASSWORD
            // 
            this.LB_PASSWORD.AutoSize = true;
            this.LB_PASSWORD.Location = new System.Drawing.Point(15, 260);
            this.LB_PASSWORD.Name = "LB_PASSWORD";
            this.LB_PASSWORD.Size = new System.Drawing.Size(59, 13);
            this.LB_PASSWORD.TabIndex = 20;
            this.LB_PASSWORD.Text = "Password :";
            // 
            // TB_LOGIN
            // 
            this.TB_LOGIN.Location = new System.Drawing.Point(14, 237);
            this.TB_LOGIN.Name = "TB_LOGIN";
            this.TB_LOGIN.Size = new System.Drawing.Size(177, 20);
            this.TB_LOGIN.TabIndex = 19;
            // 
            // LB_LOGIN
            // 
            this.LB_LOGIN.AutoSize = true;
            this.LB_LOGIN.Location = new System.Drawing.Point(15, 221);
            this.LB_LOGIN.Name = "LB_LOGIN";
            this.LB_LOGIN.Size = new System.Drawing.Size(39, 13);
            this.LB_LOGIN.TabIndex = 18;
            this.LB_LOGIN.Text = "Login :";
            // 
            // CB_CREDENTIALS
            // 
            this.CB_CREDENTIALS.AutoSize = true;
            this.CB_CREDENTIALS.Location = new System.Drawing.Point(18, 198);
            this.CB_CREDENTIALS.Name = "CB_CREDENTIALS";
            this.CB_CREDENTIALS.Size = new System.Drawing.Size(111, 17);
            this.CB_CREDENTIALS.TabIndex = 17;
            this.CB_CREDENTIALS.Text = "Server credentials";
            this.CB_CREDENTIALS.UseVisualStyleBackColor = true;
            this.CB_CREDENTIALS.CheckedChanged += new System.EventHandler(this.CB_CREDENTIALS_CheckedChanged);
            // 
            // BT_PROXY
            // 
            this.BT_PROXY.Location = new System.Drawing.Point(98, 160);
            this.BT_PROXY.Name = "BT_PROXY";
            this.BT_PROXY.Size = new System.Drawing.Size(92, 23);
            this.BT_PROXY.TabIndex = 16;
            this.BT_PROXY.Text = "Proxy settings";
            this.BT_PROXY.UseVisualStyleBackColor = true;
            this.BT_PROXY.Click += new System.EventHandler(this.BT_PROXY_Click);
            // 
            // CB_USE_PROXY
            // 
            this.CB_USE_PROXY.AutoSize = true;
            this.CB_USE_PROXY.Location = new System.Drawing.Point(18, 164);
            this.CB_USE_PROXY.Name = "CB_USE_PROXY";
            this.CB_USE_PROXY.Size = new System.Drawing.Size(74, 17);
            this.CB_USE_PROXY.TabIndex = 15;
            this.CB_USE_PROXY.Text = "Use Proxy";
            this.CB_USE_PROXY.UseVisualStyleBackColor = true;
            this.CB_USE_PROXY.CheckedChanged += new System.EventHandler(this.CB_USE_PROXY_CheckedChanged);
            // 
            // TB_PORTNAME
            // 
            this.TB_PORTNAME.Location = new System.Drawing.Point(14, 128);
            this.TB_PORTNAME.Name = "TB_PORTNAME";
            this.TB_PORTNAME.Size = new System.Drawing.Size(177, 20);
            this.TB_PORTNAME.TabIndex = 14;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(15, 112);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(32, 13);
            this.label2.TabIndex = 13;
            this.label2.Text = "Port :";
            // 
            // TB_SERVER_ADDRESS
            // 
            this.TB_SERVER_ADDRESS.Location = new System.Drawing.Point(14, 89);
            this.TB_SERVER_ADDRESS.Name = "TB_SERVER_ADDRESS";
            this.TB_SERVER_ADDRESS.Size = new System.Drawing.Size(177, 20);
            this.TB_SERVER_ADDRESS.TabIndex = 12;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(15, 73);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(84, 13);
            this.label1.TabIndex = 11;
            this.label1.Text = "Server address :";
            // 
            // CB_PROTOCOL
            // 
            this.CB_PROTOCOL.FormattingEnabled = true;
            this.CB_PROTOCOL.Location = new System.Drawing.Point(14, 45);
            this.CB_PROTOCOL.Name = "CB_PROTOCOL";
            this.CB_PROTOCOL.Size = new System.Drawing.Size(176, 21);
            this.CB_PROTOCOL.TabIndex = 22;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(14, 20);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(52, 13);
            this.label3.TabIndex = 23;
            this.label3.Text = "Protocol :";
            // 
            // EthernetSetup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "EthernetSetup";
            this.Size = new System.Drawing.Size(194, 304);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox TB_PASSWORD;
        private System.Windows.Forms.Label LB_PASSWORD;
        private System.Windows.Forms.TextBox TB_LOGIN;
        private System.Windows.Forms.Label LB_LOGIN;
        private System.Windows.Forms.CheckBox CB_CREDENTIALS;
        private System.Windows.Forms.Button BT_PROXY;
        private System.Windows.Forms.CheckBox CB_USE_PROXY;
        private System.Windows.Forms.TextBox TB_PORTNAME;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox TB_SERVER_ADDRESS;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox CB_PROTOCOL;
    }
}
