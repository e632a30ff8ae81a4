using System;
using System.Windows.Forms;
using System.Linq;
using GNSSStationCore;

namespace AlraLio.Controls
{
    /// <summary>
    /// Implementation of EthernetSetup UserControl class.
    /// </summary>
    public partial class EthernetSetup : UserControl
    {
        /// <summary>
        /// Generated default public constructor.
        /// </summary>
        public EthernetSetup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Public constructor.
        /// </summary>
        public EthernetSetup(EthernetSettings ES)
        {
            InitializeComponent();

            // ToList copies the keys because DataSource needs an IList, which a key collection is
            // not.
            this.CB_PROTOCOL.DataSource = EthernetSettings.DString2Protocol.Keys.ToList();
            this.CB_PROTOCOL.Text = EthernetSettings.DProtocol2String[ES.Protocol];
            this.TB_PORTNAME.Text = ES.PortName;
            this.TB_SERVER_ADDRESS.Text = ES.ServerAddress;
            // The CheckedChanged handler, and so the proxy button's state, runs only if this
            // changes the box from unchecked.
            this.CB_USE_PROXY.Checked = ES.ProxyUsed;
            this.CB_CREDENTIALS.Checked = ES.ServerCredential;
            this.TB_LOGIN.Text = ES.Login;
            this.TB_PASSWORD.Text = ES.Password;
            // Enabled is set directly because assigning Checked raises CheckedChanged only when
            // the value differs from the unchecked default, so the handler may not run.
            this.TB_LOGIN.Enabled = ES.ServerCredential;
            this.TB_PASSWORD.Enabled = ES.ServerCredential;
        }

        /// <summary>
        /// "Proxy settings" button clicked
        /// </summary>
        private void BT_PROXY_Click(object sender, EventArgs e)
        {
            AlraLio.Forms.ProxySettings MyDialog = new AlraLio.Forms.ProxySettings();
            MyDialog.ShowDialog(this);
            // A form shown with ShowDialog is not disposed on close, so it is disposed here.
            MyDialog.Dispose();
        }

        /// <summary>
        /// On CB_USE_PROXY checked changed, enabling or not "Proxy settings" button.
        /// </summary>
        private void CB_USE_PROXY_CheckedChanged(object sender, EventArgs e)
        {
            this.BT_PROXY.Enabled = this.CB_USE_PROXY.Checked;
        }

        /// <summary>
        /// On CB_CREDENTIALS checked changed, enabling or not TB for login / password.
        /// </summary>
        private void CB_CREDENTIALS_CheckedChanged(object sender, EventArgs e)
        {
            this.TB_LOGIN.Enabled = this.CB_CREDENTIALS.Checked;
            this.TB_PASSWORD.Enabled = this.CB_CREDENTIALS.Checked;
        }

        /// <summary>
        /// Loading user-selected properties for Ethernet connexion.
        /// </summary>
        /// <returns>EthernetSettings object filled with user-selected choices.</returns>
        public EthernetSettings LoadChoice()
        {
            // Login and password are returned even while their boxes are disabled.
            return new EthernetSettings()
            {
                Login = this.TB_LOGIN.Text,
                Password = this.TB_PASSWORD.Text,
                PortName = this.TB_PORTNAME.Text,
                ProxyUsed = this.CB_USE_PROXY.Checked,
                ServerAddress = this.TB_SERVER_ADDRESS.Text,
                ServerCredential = this.CB_CREDENTIALS.Checked,
                Protocol = EthernetSettings.DString2Protocol[this.CB_PROTOCOL.Text]
            };

        }
    }
}
