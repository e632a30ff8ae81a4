/*
 * Loads the static ProxyConfig values into the dialog's controls and keeps the controls enabled or
 * disabled to match the chosen proxy type and the credentials checkbox. On OK, the controls are
 * copied back into ProxyConfig, then into the user settings, which are then saved. Cancel closes
 * without touching ProxyConfig or the settings, so any edits made in the dialog are dropped. The
 * three radio buttons and the credentials checkbox share one handler that recomputes every enabled
 * state from the current checks.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AlraLio.Forms
{
    using ProxyConfig = Tools.ProxyConfig;

    /// <summary>
    /// Edits the proxy used for the internet connections (ProxyConfig); OK stores it in the user
    /// settings file.
    /// </summary>
    public class ProxySettings : Form
    {
        private System.ComponentModel.IContainer components = null;
        private GroupBox GB_TYPE;
        private RadioButton RB_NO_PROXY;
        private RadioButton RB_SYSTEM_PROXY;
        private RadioButton RB_USER_DEFINED;
        private Label LBL_ADDRESS;
        private TextBox TB_ADDRESS;
        private CheckBox CB_BYPASS_LOCAL;
        private GroupBox GB_CREDENTIALS;
        private CheckBox CB_USE_CREDENTIALS;
        private Label LBL_USER;
        private TextBox TB_USER;
        private Label LBL_PASSWORD;
        private TextBox TB_PASSWORD;
        private CheckBox CB_SAVE_CREDENTIALS;
        private Button BT_OK;
        private Button BT_CANCEL;

        public ProxySettings()
        {
            InitializeComponent();

            // Any type other than SYSTEM_PROXY or USER_DEFINED, including NO_PROXY itself, ends up
            // checking the no-proxy button.
            switch (ProxyConfig.Type)
            {
                case ProxyConfig.ProxyType.SYSTEM_PROXY:
                    RB_SYSTEM_PROXY.Checked = true;
                    break;
                case ProxyConfig.ProxyType.USER_DEFINED:
                    RB_USER_DEFINED.Checked = true;
                    break;
                default:
                    RB_NO_PROXY.Checked = true;
                    break;
            }
            TB_ADDRESS.Text = ProxyConfig.Address;
            CB_BYPASS_LOCAL.Checked = ProxyConfig.BypassOnLocal;
            CB_USE_CREDENTIALS.Checked = ProxyConfig.UseCredentials;
            TB_USER.Text = ProxyConfig.Username;
            TB_PASSWORD.Text = ProxyConfig.Password;
            CB_SAVE_CREDENTIALS.Checked = ProxyConfig.SaveCredentials;
            // CheckedChanged fires only when a value actually changes, so when the loaded values
            // equal the designer defaults no handler has run yet; this call makes the enabled
            // states match the loaded values in every case.
            RefreshEnabled();
        }

        /// <summary>
        /// Address and bypass apply only to a manual proxy, and the credentials group is off only
        /// for a direct connection. Inside that group, the user, password and save fields follow
        /// the credentials checkbox. For example, system proxy with credentials unchecked leaves
        /// the address disabled, the group enabled and the user and password boxes disabled.
        /// </summary>
        private void RefreshEnabled()
        {
            TB_ADDRESS.Enabled = RB_USER_DEFINED.Checked;
            CB_BYPASS_LOCAL.Enabled = RB_USER_DEFINED.Checked;
            GB_CREDENTIALS.Enabled = !RB_NO_PROXY.Checked;
            TB_USER.Enabled = CB_USE_CREDENTIALS.Checked;
            TB_PASSWORD.Enabled = CB_USE_CREDENTIALS.Checked;
            CB_SAVE_CREDENTIALS.Enabled = CB_USE_CREDENTIALS.Checked;
        }

        private void Option_CheckedChanged(object sender, EventArgs e)
        {
            RefreshEnabled();
        }

        private void BT_OK_Click(object sender, EventArgs e)
        {
            // The three radio buttons share one group box, so at most one is checked; if none is
            // checked, the type falls back to NO_PROXY.
            if (RB_SYSTEM_PROXY.Checked)
                ProxyConfig.Type = ProxyConfig.ProxyType.SYSTEM_PROXY;
            else if (RB_USER_DEFINED.Checked)
                ProxyConfig.Type = ProxyConfig.ProxyType.USER_DEFINED;
            else
                ProxyConfig.Type = ProxyConfig.ProxyType.NO_PROXY;
            // The address and credentials are copied even while their controls are disabled, so
            // values typed for a manual proxy are kept when another type is chosen.
            ProxyConfig.Address = TB_ADDRESS.Text;
            ProxyConfig.BypassOnLocal = CB_BYPASS_LOCAL.Checked;
            ProxyConfig.UseCredentials = CB_USE_CREDENTIALS.Checked;
            ProxyConfig.Username = TB_USER.Text;
            ProxyConfig.Password = TB_PASSWORD.Text;
            ProxyConfig.SaveCredentials = CB_SAVE_CREDENTIALS.Checked;
            // The downloads (MapLibrary.TWebReq: maps, assistance data) go through this proxy; the user
            // settings keep it for the next start (Tools.AppSettings.Load puts it back).
            Tools.AppSettings.Settings.User.ProxyType = ProxyConfig.Type;
            Tools.AppSettings.Settings.User.ProxyAddress = ProxyConfig.Address;
            Tools.AppSettings.Settings.User.ProxyBypassOnLocal = ProxyConfig.BypassOnLocal;
            Tools.AppSettings.Settings.User.ProxyUseCredentials = ProxyConfig.UseCredentials;
            Tools.AppSettings.Settings.User.ProxyUserId = ProxyConfig.Username;
            Tools.AppSettings.Settings.User.ProxyUserPwd = ProxyConfig.Password;
            Tools.AppSettings.Settings.User.ProxySaveCredentials = ProxyConfig.SaveCredentials;

            // Saving happens only after every field has been set, so the file receives one
            // consistent set of proxy values.
            Tools.AppSettings.Settings.SaveUserSettings(Tools.AppSettings.Settings.User);

            // DialogResult lets a caller of ShowDialog tell OK from Cancel.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void BT_CANCEL_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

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
            this.GB_TYPE = new System.Windows.Forms.GroupBox();
            this.RB_NO_PROXY = new System.Windows.Forms.RadioButton();
            this.RB_SYSTEM_PROXY = new System.Windows.Forms.RadioButton();
            this.RB_USER_DEFINED = new System.Windows.Forms.RadioButton();
            this.LBL_ADDRESS = new System.Windows.Forms.Label();
            this.TB_ADDRESS = new System.Windows.Forms.TextBox();
            this.CB_BYPASS_LOCAL = new System.Windows.Forms.CheckBox();
            this.GB_CREDENTIALS = new System.Windows.Forms.GroupBox();
            this.CB_USE_CREDENTIALS = new System.Windows.Forms.CheckBox();
            this.LBL_USER = new System.Windows.Forms.Label();
            this.TB_USER = new System.Windows.Forms.TextBox();
            this.LBL_PASSWORD = new System.Windows.Forms.Label();
            this.TB_PASSWORD = new System.Windows.Forms.TextBox();
            this.CB_SAVE_CREDENTIALS = new System.Windows.Forms.CheckBox();
            this.BT_OK = new System.Windows.Forms.Button();
            this.BT_CANCEL = new System.Windows.Forms.Button();
            this.GB_TYPE.SuspendLayout();
            this.GB_CREDENTIALS.SuspendLayout();
            this.SuspendLayout();
            // 
            // GB_TYPE
            // 
            this.GB_TYPE.Controls.Add(this.RB_NO_PROXY);
            this.GB_TYPE.Controls.Add(this.RB_SYSTEM_PROXY);
            this.GB_TYPE.Controls.Add(this.RB_USER_DEFINED);
            this.GB_TYPE.Controls.Add(this.LBL_ADDRESS);
            this.GB_TYPE.Controls.Add(this.TB_ADDRESS);
            this.GB_TYPE.Controls.Add(this.CB_BYPASS_LOCAL);
            this.GB_TYPE.Location = new System.Drawing.Point(12, 12);
            this.GB_TYPE.Name = "GB_TYPE";
            this.GB_TYPE.Size = new System.Drawing.Size(360, 150);
            this.GB_TYPE.TabIndex = 0;
            this.GB_TYPE.TabStop = false;
            this.GB_TYPE.Text = "Proxy";
            // 
            // RB_NO_PROXY
            // 
            this.RB_NO_PROXY.Location = new System.Drawing.Point(12, 20);
            this.RB_NO_PROXY.Name = "RB_NO_PROXY";
            this.RB_NO_PROXY.Size = new System.Drawing.Size(330, 20);
            this.RB_NO_PROXY.TabIndex = 0;
            this.RB_NO_PROXY.Text = "No proxy (direct connection)";
            this.RB_NO_PROXY.CheckedChanged += new System.EventHandler(this.Option_CheckedChanged);
            // 
            // RB_SYSTEM_PROXY
            // 
            this.RB_SYSTEM_PROXY.Location = new System.Drawing.Point(12, 44);
            this.RB_SYSTEM_PROXY.Name = "RB_SYSTEM_PROXY";
            this.RB_SYSTEM_PROXY.Size = new System.Drawing.Size(330, 20);
            this.RB_SYSTEM_PROXY.TabIndex = 1;
            this.RB_SYSTEM_PROXY.Text = "Use the system proxy settings";
            this.RB_SYSTEM_PROXY.CheckedChanged += new System.EventHandler(this.Option_CheckedChanged);
            // 
            // RB_USER_DEFINED
            // 
            this.RB_USER_DEFINED.Location = new System.Drawing.Point(12, 68);
            this.RB_USER_DEFINED.Name = "RB_USER_DEFINED";
            this.RB_USER_DEFINED.Size = new System.Drawing.Size(330, 20);
            this.RB_USER_DEFINED.TabIndex = 2;
            this.RB_USER_DEFINED.Text = "Manual proxy configuration";
            this.RB_USER_DEFINED.CheckedChanged += new System.EventHandler(this.Option_CheckedChanged);
            // 
            // LBL_ADDRESS
            // 
            this.LBL_ADDRESS.Location = new System.Drawing.Point(30, 95);
            this.LBL_ADDRESS.Name = "LBL_ADDRESS";
            this.LBL_ADDRESS.Size = new System.Drawing.Size(60, 20);
            this.LBL_ADDRESS.Text = "Address:";
            // 
            // TB_ADDRESS
            // 
            this.TB_ADDRESS.Location = new System.Drawing.Point(95, 92);
            this.TB_ADDRESS.Name = "TB_ADDRESS";
            this.TB_ADDRESS.Size = new System.Drawing.Size(250, 20);
            this.TB_ADDRESS.TabIndex = 3;
            // 
            // CB_BYPASS_LOCAL
            // 
            this.CB_BYPASS_LOCAL.Location = new System.Drawing.Point(30, 120);
            this.CB_BYPASS_LOCAL.Name = "CB_BYPASS_LOCAL";
            this.CB_BYPASS_LOCAL.Size = new System.Drawing.Size(310, 20);
            this.CB_BYPASS_LOCAL.TabIndex = 4;
            this.CB_BYPASS_LOCAL.Text = "Bypass proxy for local addresses";
            // 
            // GB_CREDENTIALS
            // 
            this.GB_CREDENTIALS.Controls.Add(this.CB_USE_CREDENTIALS);
            this.GB_CREDENTIALS.Controls.Add(this.LBL_USER);
            this.GB_CREDENTIALS.Controls.Add(this.TB_USER);
            this.GB_CREDENTIALS.Controls.Add(this.LBL_PASSWORD);
            this.GB_CREDENTIALS.Controls.Add(this.TB_PASSWORD);
            this.GB_CREDENTIALS.Controls.Add(this.CB_SAVE_CREDENTIALS);
            this.GB_CREDENTIALS.Location = new System.Drawing.Point(12, 168);
            this.GB_CREDENTIALS.Name = "GB_CREDENTIALS";
            this.GB_CREDENTIALS.Size = new System.Drawing.Size(360, 130);
            this.GB_CREDENTIALS.TabIndex = 1;
            this.GB_CREDENTIALS.TabStop = false;
            this.GB_CREDENTIALS.Text = "Credentials";
            // 
            // CB_USE_CREDENTIALS
            // 
            this.CB_USE_CREDENTIALS.Location = new System.Drawing.Point(12, 20);
            this.CB_USE_CREDENTIALS.Name = "CB_USE_CREDENTIALS";
            this.CB_USE_CREDENTIALS.Size = new System.Drawing.Size(330, 20);
            this.CB_USE_CREDENTIALS.TabIndex = 0;
            this.CB_USE_CREDENTIALS.Text = "The proxy needs a user name and a password";
            this.CB_USE_CREDENTIALS.CheckedChanged += new System.EventHandler(this.Option_CheckedChanged);
            // 
            // LBL_USER
            // 
            this.LBL_USER.Location = new System.Drawing.Point(30, 49);
            this.LBL_USER.Name = "LBL_USER";
            this.LBL_USER.Size = new System.Drawing.Size(60, 20);
            this.LBL_USER.Text = "User:";
            // 
            // TB_USER
            // 
            this.TB_USER.Location = new System.Drawing.Point(95, 46);
            this.TB_USER.Name = "TB_USER";
            this.TB_USER.Size = new System.Drawing.Size(250, 20);
            this.TB_USER.TabIndex = 1;
            // 
            // LBL_PASSWORD
            // 
            this.LBL_PASSWORD.Location = new System.Drawing.Point(30, 75);
            this.LBL_PASSWORD.Name = "LBL_PASSWORD";
            this.LBL_PASSWORD.Size = new System.Drawing.Size(60, 20);
            this.LBL_PASSWORD.Text = "Password:";
            // 
            // TB_PASSWORD
            // 
            this.TB_PASSWORD.Location = new System.Drawing.Point(95, 72);
            this.TB_PASSWORD.Name = "TB_PASSWORD";
            this.TB_PASSWORD.PasswordChar = '*';
            this.TB_PASSWORD.Size = new System.Drawing.Size(250, 20);
            this.TB_PASSWORD.TabIndex = 2;
            // 
            // CB_SAVE_CREDENTIALS
            // 
            this.CB_SAVE_CREDENTIALS.Location = new System.Drawing.Point(30, 100);
            this.CB_SAVE_CREDENTIALS.Name = "CB_SAVE_CREDENTIALS";
            this.CB_SAVE_CREDENTIALS.Size = new System.Drawing.Size(310, 20);
            this.CB_SAVE_CREDENTIALS.TabIndex = 3;
            this.CB_SAVE_CREDENTIALS.Text = "Save the user name and password";
            // 
            // BT_OK
            // 
            this.BT_OK.Location = new System.Drawing.Point(216, 308);
            this.BT_OK.Name = "BT_OK";
            this.BT_OK.Size = new System.Drawing.Size(75, 23);
            this.BT_OK.TabIndex = 2;
            this.BT_OK.Text = "OK";
            this.BT_OK.Click += new System.EventHandler(this.BT_OK_Click);
            // 
            // BT_CANCEL
            // 
            this.BT_CANCEL.Location = new System.Drawing.Point(297, 308);
            this.BT_CANCEL.Name = "BT_CANCEL";
            this.BT_CANCEL.Size = new System.Drawing.Size(75, 23);
            this.BT_CANCEL.TabIndex = 3;
            this.BT_CANCEL.Text = "Cancel";
            this.BT_CANCEL.Click += new System.EventHandler(this.BT_CANCEL_Click);
            // 
            // ProxySettings
            // 
            this.AcceptButton = this.BT_OK;
            this.CancelButton = this.BT_CANCEL;
            this.ClientSize = new System.Drawing.Size(384, 341);
            this.Controls.Add(this.GB_TYPE);
            this.Controls.Add(this.GB_CREDENTIALS);
            this.Controls.Add(this.BT_OK);
            this.Controls.Add(this.BT_CANCEL);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProxySettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Proxy Settings";
            this.GB_TYPE.ResumeLayout(false);
            this.GB_TYPE.PerformLayout();
            this.GB_CREDENTIALS.ResumeLayout(false);
            this.GB_CREDENTIALS.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
