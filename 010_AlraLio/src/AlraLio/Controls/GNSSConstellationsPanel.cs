/*
 * A panel that shows a GNSS constellation configuration as six checkboxes and builds a new
 * configuration from them. LoadGNSSconfig clears the boxes, then sets each one from IsConstSet.
 * GetGNSSconfig passes one SetConstFlag value for each checked box to a fresh configuration.
 * BeiDou and GLONASS are kept mutually exclusive in two ways: the property setters cover code that
 * sets them, and the click handlers cover the user.
 */
using System;
using System.Windows.Forms; 

namespace AlraLio.Controls {
    public partial class GNSSConstellationsPanel : UserControl {

        public GNSSConstellationsPanel() {
            InitializeComponent();
            ClearAll();
        }

        public void LoadGNSSconfig(GNSSConfig.GNSSConfiguration CfgIn) {

            ClearAll();

            GPS_Enable = CfgIn.IsConstSet(GNSSConfig.GNSSConfiguration.CONSTELLATION.E_GPS_ENABLE);
            GALILEO_Enable = CfgIn.IsConstSet(GNSSConfig.GNSSConfiguration.CONSTELLATION.E_GALILEO_ENABLE);
            SBAS_Enable = CfgIn.IsConstSet(GNSSConfig.GNSSConfiguration.CONSTELLATION.E_SBAS_ENABLE);
            QZSS_Enable = CfgIn.IsConstSet(GNSSConfig.GNSSConfiguration.CONSTELLATION.E_QZSS_ENABLE);
            BEIDOU_Enable = CfgIn.IsConstSet(GNSSConfig.GNSSConfiguration.CONSTELLATION.E_BEIDOU_ENABLE);
            // GLONASS is assigned after BeiDou, so when a configuration has both set, this setter
            // unchecks BeiDou and GLONASS is the one shown.
            GLONASS_Enable = CfgIn.IsConstSet(GNSSConfig.GNSSConfiguration.CONSTELLATION.E_GLONASS_ENABLE);
        }

        public GNSSConfig.GNSSConfiguration GetGNSSconfig() {
            //--- Get GNSS constellations
            GNSSConfig.GNSSConfiguration CfgOut = new GNSSConfig.GNSSConfiguration();

            // Unchecked boxes add nothing, so with every box clear the configuration comes back as
            // its constructor left it.
            if (GPS_Enable)
                CfgOut.SetConstFlag = GNSSConfig.GNSSConfiguration.CONSTELLATION.E_GPS_ENABLE;

            if (SBAS_Enable)
                CfgOut.SetConstFlag = GNSSConfig.GNSSConfiguration.CONSTELLATION.E_SBAS_ENABLE;

            if (BEIDOU_Enable)
                CfgOut.SetConstFlag = GNSSConfig.GNSSConfiguration.CONSTELLATION.E_BEIDOU_ENABLE;

            if (GALILEO_Enable)
                CfgOut.SetConstFlag = GNSSConfig.GNSSConfiguration.CONSTELLATION.E_GALILEO_ENABLE;

            if (GLONASS_Enable)
                CfgOut.SetConstFlag = GNSSConfig.GNSSConfiguration.CONSTELLATION.E_GLONASS_ENABLE;

            if (QZSS_Enable)
                CfgOut.SetConstFlag = GNSSConfig.GNSSConfiguration.CONSTELLATION.E_QZSS_ENABLE;

            return CfgOut;
        }

        public void ClearAll() {
            cbGPS.Checked = false;
            cbSBAS.Checked = false;
            cbGalileo.Checked = false;
            cbBeiDou.Checked = false;
            cbQZSS.Checked = false;
            cbGlonass.Checked = false;
        }

        /// <summary>
        /// Only enables or disables the box; a BeiDou box that is already checked stays checked and
        /// is still reported by BEIDOU_Enable and GetGNSSconfig.
        /// </summary>
        public bool AllowBeidou { set { cbBeiDou.Enabled = value; } }

        public bool GPS_Enable {
            get { return cbGPS.Checked; }
            set { cbGPS.Checked = value; }
        }

        public bool SBAS_Enable {
            get { return cbSBAS.Checked; }
            set { cbSBAS.Checked = value; }
        }

        public bool GALILEO_Enable {
            get { return cbGalileo.Checked; }
            set { cbGalileo.Checked = value; }
        }

        public bool BEIDOU_Enable {
            get { return cbBeiDou.Checked; }
            // Checking BeiDou clears GLONASS, while setting it to false leaves GLONASS as it was.
            set { cbBeiDou.Checked = value; if(cbBeiDou.Checked && cbGlonass.Checked) cbGlonass.Checked = false; }
        }

        public bool QZSS_Enable {
            get { return cbQZSS.Checked; }
            set { cbQZSS.Checked = value; }
        }

        public bool GLONASS_Enable {
            get { return cbGlonass.Checked; }
            set { cbGlonass.Checked = value; if (cbGlonass.Checked && cbBeiDou.Checked) cbBeiDou.Checked = false; }
        }

        /// <summary>
        /// True while the "Yes" option is selected; the designer makes it the initial choice, and
        /// "No" is the other radio button.
        /// </summary>
        public bool ResetSystem {
            get { return rbReset.Checked; }
        }

        //---- GUI Events ----//

        private void cbBeiDou_Click(object sender, EventArgs e) {
            // CheckBox toggles Checked before raising Click, so this sees the new state; user
            // clicks bypass the property setters, so the exclusion is repeated here.
            if (BEIDOU_Enable)
                cbGlonass.Checked = false;
        }

        private void cbGlonass_Click(object sender, EventArgs e) {
            // This mirrors the BeiDou handler, so a user check of GLONASS unchecks BeiDou.
            if (GLONASS_Enable)
                cbBeiDou.Checked = false;
        }

    }
}
