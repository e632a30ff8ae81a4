/*
 * Hosts the settings panel for real-time assisted GNSS data: it turns its date, time,
 * constellation, download and output controls into a CYRIVEL.RealTimeConfig and back, and keeps
 * that config as XML in the user data file RealTimeUserConfig.xml. The constructor builds the
 * controls, starts a one-second timer that keeps the pickers on the present date and time while
 * the current options are selected, then calls LoadConfiguration so saved settings replace the
 * designer defaults. GetConfiguration reads the controls, SaveCurrentConfiguration serializes its
 * result, and LoadConfiguration writes back through the public properties. Those setters and the
 * event handlers keep paired radio buttons consistent, keep the cold and warm restart boxes
 * exclusive, and enable, disable or hide dependent controls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using Tools;

namespace AlraLio.Controls
{
    public partial class RealTimeAGNSSPanel : UserControl
    {
        /// <summary>
        /// A Windows Forms timer, so its Tick runs on the UI thread and only refreshes pickers
        /// whose current radio button is checked.
        /// </summary>
        private readonly Timer _updateCurrentTime;

        public RealTimeAGNSSPanel()
        {
            InitializeComponent();

            // Proxy setup only matters when downloading, so the button follows the Download radio
            // button; radioButton_ExistingFile_CheckedChanged keeps it in step afterwards.
            button_ConfigureProxy.Visible = this.radioButton_Download.Checked;
            // Midnight yesterday becomes the earliest selectable date, and LoadConfiguration's
            // custom date of this time yesterday stays within it.
            dateTimePicker_RTDate.MinDate = DateTime.Today.AddDays(-1);

            _updateCurrentTime = new Timer();
            _updateCurrentTime.Interval = 1000;
            _updateCurrentTime.Tick += _updateCurrentTime_Tick;
            _updateCurrentTime.Start();


            // Runs last so saved settings override the designer defaults; the setters it calls
            // fire the CheckedChanged handlers that enable or disable the pickers.
            LoadConfiguration();
        }

        /// <summary>
        /// Sets the ephemeris directory if it exists, otherwise throw a System.IO.DirectoryNotFoundException.
        /// </summary>
        /// <param name="dir"></param>
        /// <exception cref="System.IO.DirectoryNotFoundException"></exception>
        private void SetEphemerisDirectory(string dir, bool noCheck = false)
        {
            // noCheck lets a loaded setting or a folder picked in the dialog be shown even if it
            // does not exist; textBox_EphemerisFilesDir_TextChanged then colours it red instead of
            // an exception being raised.
            if (noCheck)
            {
                textBox_EphemerisFilesDir.Text = dir;
                return;
            }

            if (Directory.Exists(dir))
            {
                textBox_EphemerisFilesDir.Text = dir;
            }
            else
            {
                // Reached only through the EphemerisDirectory setter; the text box keeps its
                // previous value.
                throw new DirectoryNotFoundException("The directory '" + dir + "' doesn't exists.");
            }
        }

        public CYRIVEL.RealTimeConfig GetConfiguration()
        {
            var rtconfig = new CYRIVEL.RealTimeConfig();
            // The capacity is only a starting size and the list grows past it. Items are added in
            // the order GLONASS, GPS, Galileo, BeiDou, not in enum order.
            rtconfig.RTConstellations = new List<E_RT_CONSTELLATIONS>(NBR_OF_SUPPORTED_CONSTELLATION);
            if (this.checkBox_Constellation_GLONASS.Checked)
                rtconfig.RTConstellations.Add(E_RT_CONSTELLATIONS.E_GLONASS);
            if (this.checkBox_Constellation_GPS.Checked)
                rtconfig.RTConstellations.Add(E_RT_CONSTELLATIONS.E_GPS);
            if (this.checkBox_Constellation_Galileo.Checked)
                rtconfig.RTConstellations.Add(E_RT_CONSTELLATIONS.E_GALILEO);
            if (this.checkBox_Constellation_Beidou.Checked)
                rtconfig.RTConstellations.Add(E_RT_CONSTELLATIONS.E_BEIDOU);

            if (this.radioButton_rt_date_current.Checked)
            {
                // Current mode stores the full present date and time, not just the date.
                rtconfig.EphemerisTime = DateTime.Now;
                rtconfig.UseCurrentDate = true;
            }
            else
            {
                // In custom mode only the picked date is kept, at midnight. The time picker is
                // applied below.
                rtconfig.EphemerisTime = new DateTime(this.dateTimePicker_RTDate.Value.Year, this.dateTimePicker_RTDate.Value.Month, this.dateTimePicker_RTDate.Value.Day);
                rtconfig.UseCurrentDate = false;
            }

            // Worked cases: custom date D with custom time 14:30 gives D at 14:30; current date
            // with custom time gives today at 14:30; custom date with current time leaves D at
            // midnight and only the UseCurrentTime flag records the choice.
            rtconfig.UseCurrentTime = this.radioButton_rt_time_current.Checked;
            if (!rtconfig.UseCurrentTime)
                rtconfig.EphemerisTime = rtconfig.EphemerisTime.Date + this.dateTimePicker_RTTime.Value.TimeOfDay;

            // CONVERT is always set. SEND and a restart flag are added only when transferring;
            // cold wins if both boxes are checked, since warm is tested only in the else branch.
            rtconfig.Options = 0;
            rtconfig.Options |= RTOption.CONVERT;
            if (this.radioButton_Download.Checked)
                rtconfig.Options |= RTOption.DOWNLOAD;
            if (this.TransferToDevice)
            {
                rtconfig.Options |= RTOption.SEND;
                if (ColdRestart)
                    rtconfig.Options |= RTOption.SEND_COLD_START;
                else if (WarmRestart)
                    rtconfig.Options |= RTOption.SEND_WARM_START;
            }

            rtconfig.RetryDelay = RetryDelay;

            rtconfig.EphemerisDirectory = this.EphemerisDirectory;


            return rtconfig;
        }

        public void LoadConfiguration()
        {
            // The fallback both when the file is missing and when reading or deserializing it
            // throws anything.
            CYRIVEL.RealTimeConfig conf = CYRIVEL.RealTimeConfig.Default;

            try
            {
                if (File.Exists(AppSettings.GetLocalUserData("RealTimeUserConfig.xml")))
                {
                    //Open connection to XML config
                    XmlSerializer x = new XmlSerializer(typeof(CYRIVEL.RealTimeConfig));
                    StreamReader sr = new StreamReader(AppSettings.GetLocalUserData("RealTimeUserConfig.xml"));
                    conf = (CYRIVEL.RealTimeConfig)x.Deserialize(sr);
                    sr.Close();

                }
            }
            catch (Exception Exp)
            {
                //Load default data if Exception
                conf = CYRIVEL.RealTimeConfig.Default;
            }

            // Transfer is applied first; unchecking it clears and hides both restart boxes through
            // checkBox_Transfer_CheckedChanged, and any restart box checked below is ignored by
            // GetConfiguration unless transfer is on.
            TransferToDevice = RTOption.IsSend(conf.Options);
            DownloadRTData = RTOption.IsDownload(conf.Options);
            // A stored pair with both cold and warm set becomes neither. Otherwise cold is
            // assigned first: ColdRestart = true clears warm and WarmRestart = false keeps it
            // clear. The designer leaves both boxes checked, and this step leaves at most one.
            if (RTOption.IsCold(conf.Options) && RTOption.IsWarm(conf.Options))
            {
                ColdRestart = false;
                WarmRestart = false;
            }
            else
            {
                ColdRestart = RTOption.IsCold(conf.Options);
                WarmRestart = RTOption.IsWarm(conf.Options);
            }
            // Zero is replaced with 1.0, the designer's value, because the numeric box accepts
            // only values between its Minimum and Maximum and zero is below that range.
            if (conf.RetryDelay == 0)
                conf.RetryDelay = 1.0;
            RetryDelay = conf.RetryDelay;
            // The saved custom date is not restored: the picker gets now, or this time yesterday
            // in custom mode. The custom-value setters switch their radio buttons to custom, so
            // the UseCurrent flags must be assigned after them to restore the saved mode.
            EphemerisDate_CustomDate = conf.UseCurrentDate ? DateTime.Now : DateTime.Now.AddDays(-1);
            EphemerisDate_UseCurrentDate = conf.UseCurrentDate;
            // In custom time mode only the time of day of the saved EphemerisTime matters, since
            // GetConfiguration joins it to the chosen date.
            EphemerisTime_CustomTime = conf.UseCurrentTime ? DateTime.Now : conf.EphemerisTime;
            EphemerisTime_UseCurrentTime = conf.UseCurrentTime;
            // A config without a constellation list falls back to GPS only, matching the
            // designer's check boxes.
            if (conf.RTConstellations == null)
            {
                Constellation_GPS = true;
                Constellation_GLONASS = false;
                Constellation_GALILEO = false;
                Constellation_BEIDOU = false;
            }
            else
            {
                Constellation_GPS = conf.RTConstellations.Contains(AlraLio.Controls.RealTimeAGNSSPanel.E_RT_CONSTELLATIONS.E_GPS);
                Constellation_GLONASS = conf.RTConstellations.Contains(AlraLio.Controls.RealTimeAGNSSPanel.E_RT_CONSTELLATIONS.E_GLONASS);
                Constellation_GALILEO = conf.RTConstellations.Contains(AlraLio.Controls.RealTimeAGNSSPanel.E_RT_CONSTELLATIONS.E_GALILEO);
                Constellation_BEIDOU = conf.RTConstellations.Contains(AlraLio.Controls.RealTimeAGNSSPanel.E_RT_CONSTELLATIONS.E_BEIDOU);
            }
            // Loaded without the existence check, so a missing folder shows in red instead of
            // throwing from the constructor.
            SetEphemerisDirectory(conf.EphemerisDirectory, true);
        }


        public void SaveCurrentConfiguration()
        {
            // Any exception while building or writing the config is caught and ignored, so callers
            // get no sign of failure; the StreamWriter replaces the old file as soon as it opens
            // it.
            try
            {
                //Save Conf Data
                var conf = this.GetConfiguration();

                XmlSerializer x = new XmlSerializer(typeof(CYRIVEL.RealTimeConfig));
                //Create a stream to the configuration file
                StreamWriter sw = new StreamWriter(AppSettings.GetLocalUserData("RealTimeUserConfig.xml"));
                x.Serialize(sw, conf);
                sw.Close();

            }
            catch (Exception Exp)
            {
            }
        }


        /// <summary>
        /// In custom mode the user's value is left alone; setting the date picker to now stays
        /// above its MinDate of yesterday.
        /// </summary>
        void _updateCurrentTime_Tick(object sender, EventArgs e)
        {
            if (radioButton_rt_time_current.Checked)
            {
                this.dateTimePicker_RTTime.Value = DateTime.Now;
            }
            if (radioButton_rt_date_current.Checked)
            {
                this.dateTimePicker_RTDate.Value = DateTime.Now;
            }
        }

        /// <summary>
        /// Each radio pair raises CheckedChanged on both buttons; only the one becoming checked
        /// acts, so each handler tests its own Checked state first.
        /// </summary>
        private void radioButton_seed_date_custom_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton_rt_date_custom.Checked)
                this.dateTimePicker_RTDate.Enabled = true;

        }

        private void radioButton_seed_date_current_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton_rt_date_current.Checked)
            {
                this.dateTimePicker_RTDate.Enabled = false;
                // Snapping to now at once avoids showing a stale custom date until the next timer
                // tick.
                this.dateTimePicker_RTDate.Value = DateTime.Now;
            }

        }

        private void radioButton_seed_time_current_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton_rt_time_current.Checked)
            {
                this.dateTimePicker_RTTime.Enabled = false;
                this.dateTimePicker_RTTime.Value = DateTime.Now;
            }
        }

        private void radioButton_seed_time_custom_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton_rt_time_custom.Checked)
                this.dateTimePicker_RTTime.Enabled = true;

        }

        /// <summary>
        /// The dialog is modal and is disposed once it closes, whatever its result.
        /// </summary>
        private void button_ConfigureProxy_Click(object sender, EventArgs e)
        {
            Forms.ProxySettings form = new Forms.ProxySettings();
            form.ShowDialog();
            form.Dispose();
        }

        private void button_BrowseDir_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderBrowser = new FolderBrowserDialog();
            folderBrowser.Description = "Select the folder where to store downloaded ephemeris.";
            folderBrowser.ShowNewFolderButton = true;

            // Cancelling leaves the directory unchanged; an accepted path is set without the
            // existence check.
            if (folderBrowser.ShowDialog() == DialogResult.OK)
            {
                SetEphemerisDirectory(folderBrowser.SelectedPath, true);
            }
        }

        private void checkBox_Transfer_CheckedChanged(object sender, EventArgs e)
        {
            // The retry delay applies only when sending, so it is disabled rather than hidden.
            this.label_RetryDelay.Enabled = this.checkBox_Transfer.Checked;
            this.numericUpDown_RetryDelay.Enabled = this.checkBox_Transfer.Checked;

            // Unchecking transfer also clears both restart boxes, so turning it back on shows them
            // unchecked.
            if (!this.checkBox_Transfer.Checked)
            {
              CB_COLD.Checked = false;
              CB_COLD.Visible = false;
              CB_WARM.Checked = false;
              CB_WARM.Visible = false;
            }
            else
            {
              CB_COLD.Visible = true;
              CB_WARM.Visible = true;

            }

        }

        private void radioButton_ExistingFile_CheckedChanged(object sender, EventArgs e)
        {
            // The designer disables this radio button, so only the DownloadRTData setter can check
            // it and hide the proxy button.
            this.button_ConfigureProxy.Visible = !this.radioButton_ExistingFile.Checked;
        }


        #region Properties

        /// <summary>
        /// Reads and writes the same picker as EphemerisDate_CustomDate but leaves the date mode
        /// unchanged; ReadOnly only affects a property grid.
        /// </summary>
        [DisplayName("Ephemeris date")]
        [Description("")]
        [Category(CAT_EPHEMERIS_DATETIME)]
        [ReadOnly(true)]
        public DateTime EphemerisDate
        {
            get { return this.dateTimePicker_RTDate.Value; }
            set { this.dateTimePicker_RTDate.Value = value; }
        }

        [DisplayName("Ephemeris Date, use current")]
        [Description("Use the current date for the ephemeris date.")]
        [Category(CAT_EPHEMERIS_DATETIME)]
        [DefaultValue(true)]
        public bool EphemerisDate_UseCurrentDate
        {
            get { return radioButton_rt_date_current.Checked; }
            // Both buttons are set explicitly so the matching CheckedChanged handlers run for
            // either value.
            set
            {
                radioButton_rt_date_current.Checked = value;
                radioButton_rt_date_custom.Checked = !value;
            }
        }

        [DisplayName("Custom Ephemeris date")]
        [Description("Set the custom date for the ephemeris date.")]
        [Category(CAT_EPHEMERIS_DATETIME)]
        [ReadOnly(true)]
        public DateTime EphemerisDate_CustomDate
        {
            get { return this.dateTimePicker_RTDate.Value; }
            set
            {
                // Switches to custom mode first; otherwise the next timer tick would overwrite the
                // value with now. The picker rejects values outside its MinDate and MaxDate.
                this.EphemerisDate_UseCurrentDate = false;
                this.dateTimePicker_RTDate.Value = value;
            }
        }

        [DisplayName("Ephemeris time, use current")]
        [Description("Use the current time for the ephemeris time.")]
        [Category(CAT_EPHEMERIS_DATETIME)]
        [DefaultValue(true)]
        public bool EphemerisTime_UseCurrentTime
        {
            get { return radioButton_rt_time_current.Checked; }
            set
            {
                radioButton_rt_time_current.Checked = value;
                radioButton_rt_time_custom.Checked = !value;
            }
        }

        [DisplayName("Custom ephemeris time")]
        [Description("Set the custom time for the ephemeris time.")]
        [Category(CAT_EPHEMERIS_DATETIME)]
        [ReadOnly(true)]
        public DateTime EphemerisTime_CustomTime
        {
            get { return this.dateTimePicker_RTTime.Value; }
            set
            {
                this.EphemerisTime_UseCurrentTime = false;
                this.dateTimePicker_RTTime.Value = value;
            }
        }

        [DisplayName("Constellation: GPS")]
        [Description("Enable GPS Constellation.")]
        [Category(CAT_CONSTELLATION_FLAG)]
        [DefaultValue(true)]
        public bool Constellation_GPS
        {
            get { return checkBox_Constellation_GPS.Checked; }
            set { checkBox_Constellation_GPS.Checked = value; }
        }

        [DisplayName("Constellation: GLONASS")]
        [Description("Enable GLONASS Constellation.")]
        [Category(CAT_CONSTELLATION_FLAG)]
        [DefaultValue(false)]
        public bool Constellation_GLONASS
        {
            get { return checkBox_Constellation_GLONASS.Checked; }
            set { checkBox_Constellation_GLONASS.Checked = value; }
        }

        [DisplayName("Constellation: BEIDOU")]
        [Description("Enable BEIDOU Constellation.")]
        [Category(CAT_CONSTELLATION_FLAG)]
        [DefaultValue(false)]
        public bool Constellation_BEIDOU
        {
            get { return checkBox_Constellation_Beidou.Checked; }
            set { checkBox_Constellation_Beidou.Checked = value; }
        }

        [DisplayName("Constellation: GALILEO")]
        [Description("Enable GALILEO Constellation.")]
        [Category(CAT_CONSTELLATION_FLAG)]
        [DefaultValue(false)]
        public bool Constellation_GALILEO
        {
            get { return checkBox_Constellation_Galileo.Checked; }
            set { checkBox_Constellation_Galileo.Checked = value; }
        }

        [DisplayName("Transfer to device")]
        [Description("Transfer the ephemeris to the device.")]
        [Category(CAT_OUTPUT)]
        [DefaultValue(true)]
        public bool TransferToDevice
        {
            get { return this.checkBox_Transfer.Checked; }
            set { checkBox_Transfer.Checked = value; }
        }


        [DisplayName("Cold restart")]
        [Description("Initiate a cold restart to measure ttff.")]
        [Category(CAT_OUTPUT)]
        [DefaultValue(true)]
        public bool ColdRestart
        {
            get { return this.CB_COLD.Checked; }
            // Checking cold unchecks warm; passing false leaves warm alone, so both may be
            // unchecked but these setters never leave both checked.
            set
            {
                CB_COLD.Checked = value;
                if (value) CB_WARM.Checked = false;
            }
        }

        [DisplayName("Warm restart")]
        [Description("Initiate a Warm restart to measure ttff.")]
        [Category(CAT_OUTPUT)]
        [DefaultValue(true)]
        public bool WarmRestart
        {
            get { return this.CB_WARM.Checked; }
            set
            {
                CB_WARM.Checked = value;
                if (value) CB_COLD.Checked = false;
            }
        }

        /// <summary>
        /// Converted between double and decimal; the value must lie within the numeric box's range,
        /// 0.2 to 5 in the designer, or the control throws.
        /// </summary>
        [DisplayName("Retry Delay")]
        [Description("Retry delay (in seconds) when sending ephemeris to the board.")]
        [Category(CAT_OUTPUT)]
        [DefaultValue(5)]
        public double RetryDelay
        {
            get { return (double)this.numericUpDown_RetryDelay.Value; }
            set { this.numericUpDown_RetryDelay.Value = (decimal)value; }
        }

        [DisplayName("Ephemeris Directory")]
        [Description("Directory where to download ephemeris")]
        [Category(CAT_EPHEMERIS_FILE)]
        [DefaultValue("")]
        public string EphemerisDirectory
        {
            get { return textBox_EphemerisFilesDir.Text; }
            // Unlike LoadConfiguration and the browse button, this setter checks that the folder
            // exists and throws DirectoryNotFoundException otherwise.
            set { this.SetEphemerisDirectory(value, false); }
        }

        [DisplayName("Download RT data")]
        [Description("Download RT data from internet, or use previously downloaded RT data.")]
        [Category(CAT_DOWNLOAD_OPTIONS)]
        [DefaultValue(true)]
        public bool DownloadRTData
        {
            get { return this.radioButton_Download.Checked; }
            // Both radio buttons are set explicitly so the ExistingFile handler updates the proxy
            // button either way.
            set
            {
                this.radioButton_Download.Checked = value;
                this.radioButton_ExistingFile.Checked = !value;
            }
        }

        #endregion

        #region Categories

        /// <summary>
        /// Category names group the properties in a property grid.
        /// </summary>
        internal const string CAT_DOWNLOAD_OPTIONS = "ealTime AGNSS Download options";
        internal const string CAT_EPHEMERIS_FILE = "RealTime AGNSS - Ephemeris File";
        internal const string CAT_OUTPUT = "RealTime AGNSS - Output";
        internal const string CAT_CONSTELLATION_FLAG = "RealTime AGNSS - Constellation flag";
        /// <summary>
        /// Used here only as the initial list capacity in GetConfiguration; it does not cap how
        /// many constellations are added.
        /// </summary>
        public const int NBR_OF_SUPPORTED_CONSTELLATION = 2;

        internal const string CAT_EPHEMERIS_DATETIME = "VELBERIX Seed date and time";

        public enum E_RT_CONSTELLATIONS : int
        {
            E_GPS,
            E_GLONASS,
            E_GALILEO,
            E_BEIDOU,
        }
        #endregion

        /// <summary>
        /// Checking one box unchecks the other; unchecking never checks the other. The change
        /// re-enters the opposite handler, which stops because that box is now unchecked.
        /// </summary>
        private void CB_WARM_CheckedChanged(object sender, EventArgs e)
        {
            if (CB_WARM.Checked) CB_COLD.Checked = !CB_WARM.Checked;
        }

        private void CB_COLD_CheckedChanged(object sender, EventArgs e)
        {
            if (CB_COLD.Checked) CB_WARM.Checked = !CB_COLD.Checked;

        }

        /// <summary>
        /// Runs on every change, typed or set in code, and shows a missing folder, including an
        /// empty path, in red.
        /// </summary>
        private void textBox_EphemerisFilesDir_TextChanged(object sender, EventArgs e)
        {
            if (!Directory.Exists(EphemerisDirectory))
            {
                textBox_EphemerisFilesDir.ForeColor = System.Drawing.Color.Red;
            }
            else
            {
                this.textBox_EphemerisFilesDir.ForeColor = System.Drawing.Color.Black;
            }
        }
    }
}
