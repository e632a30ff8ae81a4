/*
 * Edits the options for generating predictive GPS seeds in a WinForms panel and stores them in a
 * PredictiveConfig. Public properties wrap the controls, and the CheckedChanged and TextChanged
 * handlers keep related controls in step: a picker is disabled while its current date or time is
 * selected, the NMEA path follows the binary path, and GALILEO and BEIDOU can be edited only under
 * V8 with the defaults off. GetConfigurationObject reads the controls into a new PredictiveConfig,
 * and SaveCurrentConfiguration writes that object as XML. LoadConfiguration, which runs at the end
 * of the constructor, reads the XML back and applies it through the same properties. A one-second
 * timer updates the pickers while the current date or time is selected.
 */
using System;
using System.Drawing;
using AlraLio.CYRIVEL;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using Tools;
using System.Xml.Serialization;

namespace AlraLio.Controls
{
    /// <summary>
    /// Every public property reads from or writes to a control directly, so the controls hold all
    /// the state and no backing fields are kept beside them.
    /// </summary>
    public class PredictiveGPSPanel : UserControl
    {

        #region User Info and Properties

        /// <summary>
        /// These category names are passed to the Category attributes below, which group the
        /// properties under these headings in a property browser.
        /// </summary>
        internal const string CAT_DOWNLOAD_OPTIONS      = "ST-PGPS Download options";
        internal const string CAT_OUTPUT                = "ST-PGPS Output";
        internal const string CAT_CONSTELLATION_FLAG    = "ST-PGPS Constellation flag";
        internal const string CAT_SEED_DATETIME         = "ST-PGPS Seed date and time";

                                /*========================================*
                                 *  SEED DATE
                                 *========================================*/
        #region seed date
        /// <summary>
        /// Gets or sets whether to use the current date. Defaults to true.
        /// </summary>
        [DisplayName( "Seed Date, use current" )]
        [Description( "Use the current date for the seed date." )]
        [Category( CAT_SEED_DATETIME )]
        [DefaultValue( true )]
        public bool SeedDate_UseCurrentDate
        {
            get { return radioButton_seed_date_current.Checked; }
            // Both radio buttons are set explicitly. Their CheckedChanged handlers then enable or
            // disable the date picker and, in current mode, reset it to now.
            set { radioButton_seed_date_current.Checked = value; radioButton_seed_date_custom.Checked = !value; }
        }

        /// <summary>
        /// Gets or sets the custom date to use. If SeedDate_UseCurrentDate is true, the value
        /// is not considered.
        /// </summary>
        [DisplayName( "Custom seed date" )]
        [Description( "Set the custom date for the seed date." )]
        [Category( CAT_SEED_DATETIME )]
        [ReadOnly( true )]
        public DateTime SeedDate_CustomDate
        {
            get { return dateTimePicker_SeedDate.Value; }
            set
            {
                // Choosing a custom date switches to custom mode first, so a caller that wants
                // current mode must set SeedDate_UseCurrentDate after this setter, as
                // LoadConfiguration does.
                SeedDate_UseCurrentDate = false;
                dateTimePicker_SeedDate.Value = value;
            }
        }
        #endregion

                                /*========================================*
                                 *  SEED TIME
                                 *========================================*/
        #region seed time
        /// <summary>
        /// Gets or sets whether to use the current time. Defaults to true.
        /// </summary>
        [DisplayName( "Seed time, use current" )]
        [Description( "Use the current time for the seed time." )]
        [Category( CAT_SEED_DATETIME )]
        [DefaultValue( true )]
        public bool SeedTime_UseCurrentTime
        {
            get { return radioButton_seed_time_current.Checked; }
            // Works like the date flag: the radio handlers enable the time picker in custom mode
            // and lock it to now in current mode.
            set { radioButton_seed_time_current.Checked = value; radioButton_seed_time_custom.Checked = !value; }
        }

        /// <summary>
        /// Gets or sets the custom time to use. If SeedTime_UseCurrentTime is true, the value
        /// is not considered.
        /// </summary>
        [DisplayName( "Custom seed time" )]
        [Description( "Set the custom time for the seed time." )]
        [Category( CAT_SEED_DATETIME )]
        [ReadOnly( true )]
        public DateTime SeedTime_CustomTime
        {
            get { return dateTimePicker_SeedTime.Value; }
            set
            {
                // Clears the current-time flag before the value is stored, so an assignment here
                // always leaves custom time selected until the flag is set again.
                SeedTime_UseCurrentTime = false;
                dateTimePicker_SeedTime.Value = value;
            }
        }
        #endregion

                                /*========================================*
                                 *  CONSTELLATION
                                 *========================================*/
        #region constellatio flag

        /// <summary>
        /// Gets or sets whether to use the default constellation flags. Defaults to true.
        /// </summary>
        [DisplayName( "Default constellation flag" )]
        [Description( "Use the default constellation flags (use all the constellation)." )]
        [Category( CAT_CONSTELLATION_FLAG )]
        [DefaultValue( true )]
        public bool Constellation_UseDefaults
        {
            get { return checkBox_Constellation_Default.Checked; }
            // When this is checked, checkBox_Constellation_Default_CheckedChanged forces GPS and
            // GLONASS on, GALILEO and BEIDOU off, and disables all four boxes.
            set { checkBox_Constellation_Default.Checked = value; }
        }
        /// <summary>
        /// Gets or sets whether to use the GPS constellation flag.
        /// </summary>
        [DisplayName( "Constellation: GPS" )]
        [Description( "Enable GPS Constellation." )]
        [Category( CAT_CONSTELLATION_FLAG )]
        [DefaultValue( true )]
        public bool Constellation_GPS
        {
            get
            {
                // Reports true while Default is checked, whatever the GPS box shows, because the
                // default set includes GPS.
                return checkBox_Constellation_Default.Checked || checkBox_Constellation_GPS.Checked;
            }
            set
            {
                // Setting a single constellation always leaves default mode, and may raise the
                // Default handler, which enables the individual boxes again.
                checkBox_Constellation_Default.Checked = false;
                checkBox_Constellation_GPS.Checked = value;
            }
        }
        
        /// <summary>
        /// Gets or sets whether to use the GLONASS constellation flag.
        /// </summary>
        [DisplayName( "Constellation: GLONASS" )]
        [Description( "Enable GLONASS Constellation." )]
        [Category( CAT_CONSTELLATION_FLAG )]
        [DefaultValue( true )]
        public bool Constellation_GLONASS
        {
            get
            {
                // Default mode counts as GLONASS enabled, as it does for GPS.
                return checkBox_Constellation_Default.Checked || checkBox_Constellation_GLONASS.Checked;
            }
            set
            {
                checkBox_Constellation_Default.Checked = false;
                checkBox_Constellation_GLONASS.Checked = value;
            }
        }


        /// <summary>
        /// Gets or sets whether to use the BEIDOU constellation flag.
        /// </summary>
        [DisplayName( "Constellation: BEIDOU" )]
        [Description( "Enable BEIDOU Constellation." )]
        [Category( CAT_CONSTELLATION_FLAG )]
        [DefaultValue( false )]
        public bool Constellation_BEIDOU
        {
            get
            {
                // BEIDOU counts only under V8, so a checked but disabled box under V7 reads as
                // false. The designer leaves it checked with V7 selected.
                return RB_V8.Checked && checkBox_Constellation_BEIDOU.Checked;
            }
            set
            {
                checkBox_Constellation_BEIDOU.Checked = value;
                // Selects V8 whether the value is true or false. RB_V8_CheckedChanged then runs
                // PGPS_Version = V8 and enables the box unless Default is checked.
                RB_V8.Checked = true;
                
            }
        }

        /// <summary>
        /// Gets or sets whether to use the GALILEO constellation flag.
        /// </summary>
        [DisplayName( "Constellation: GALILEO" )]
        [Description( "Enable GALILEO Constellation." )]
        [Category( CAT_CONSTELLATION_FLAG )]
        [DefaultValue( false )]
        public bool Constellation_GALILEO
        {
            get
            {
                // As with BEIDOU, GALILEO is reported only when V8 is selected.
                return RB_V8.Checked && checkBox_Constellation_Galileo.Checked;
            }
            set
            {
                checkBox_Constellation_Galileo.Checked = value;
                // Selects V8 for any value, so the V8 enablement rules apply after every
                // assignment.
                RB_V8.Checked = true;
            }
        }

        /// <summary>
        /// Gets or sets the PGPS version.
        /// </summary>
        [DisplayName("PGPS : Version")]
        [Description("Modify PGPS Version.")]
        [Category(CAT_CONSTELLATION_FLAG)]
        [DefaultValue(false)]
        public AlraLio.CYRIVEL.PredictiveConfig.ProcotolVersion PGPS_Version
        {
            get 
            {
                // Any state other than V7 selected is reported as V8.
                if (RB_V7.Checked)
                    return AlraLio.CYRIVEL.PredictiveConfig.ProcotolVersion.V7;
                else
                    return AlraLio.CYRIVEL.PredictiveConfig.ProcotolVersion.V8;
            }
            set
            {
                // The setter only changes the GALILEO and BEIDOU boxes and never selects RB_V7 or
                // RB_V8. The radio handlers call it after a selection has already changed. A value
                // other than V7 or V8 changes nothing.
                switch (value)
                {
                    case AlraLio.CYRIVEL.PredictiveConfig.ProcotolVersion.V7:
                        // Under V7 both extra constellations are unchecked as well as disabled, so
                        // their checked state is lost on a later return to V8.
                        checkBox_Constellation_BEIDOU.Checked = false;
                        checkBox_Constellation_Galileo.Checked = false;
                        checkBox_Constellation_BEIDOU.Enabled = false;
                        checkBox_Constellation_Galileo.Enabled = false;
                        break;
                    case AlraLio.CYRIVEL.PredictiveConfig.ProcotolVersion.V8:
                        // Under V8 the extra boxes become editable only when Default is off. Their
                        // checked state stays as it was.
                        checkBox_Constellation_BEIDOU.Enabled = !checkBox_Constellation_Default.Checked;
                        checkBox_Constellation_Galileo.Enabled = !checkBox_Constellation_Default.Checked;
                        break;

                }
            }
        }
        #endregion

                                /*========================================*
                                 *  OUTPUT
                                 *========================================*/
        #region output
        /// <summary>
        /// Gets or sets whether to transfer the generated seed to the device.
        /// </summary>
        [DisplayName( "Transfer to device" )]
        [Description( "Transfer the seed to the device." )]
        [Category( CAT_OUTPUT )]
        [DefaultValue( true )]
        public bool TransferToDevice
        {
            get { return checkBox_transferToDevice.Checked; }
            // GetConfigurationObject turns this flag into bit 4 of PredictiveConfig.Option.
            set { checkBox_transferToDevice.Checked = value; }
        }

        /// <summary>
        /// Gets or sets the delay to retry transfering in seconds.
        /// </summary>
        [DisplayName( "Retry delay" )]
        [Description( "Time in seconds before retrying to send the seed to the device." )]
        [Category( CAT_OUTPUT )]
        [DefaultValue( 5 )]
        public int RetryDelay
        {
            // The decimal control value is cast to int. InitializeComponent does not set
            // DecimalPlaces, so the value is a whole number.
            get { return (int)numericUpDown_retryDelay.Value; }
            // Negative values are raised to 0. The upper limit is the control's Maximum, which
            // InitializeComponent leaves at the NumericUpDown default.
            set { numericUpDown_retryDelay.Value = value < 0 ? 0 : value; }
        }
        #endregion

                                /*========================================*
                                 *  DOWNLOADING
                                 *========================================*/
        #region downloaded
        /// <summary>
        /// Gets or sets the binary seed folder path.
        /// </summary>
        [DisplayName("Binary seed folder path")]
        [Description("Folder where to download binary seeds.")]
        [Category(CAT_DOWNLOAD_OPTIONS)]
        [DefaultValue("")]
        public string BynarySeedFolderPath
        {
            // The text box's TextChanged handler colors it red when the folder does not exist.
            get { return textBox_SeedPath.Text; }
            set
            {
                // set the new path
                textBox_SeedPath.Text = value;

                // if we have to use the same path for both binary and nmea, set it also here
                if (checkBox_NmeaFolder_SameAsBinary.Checked)
                    textBox_NmeaPath.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the NMEA seed folder path.
        /// </summary>
        [DisplayName("NMEA seed folder path")]
        [Description("Folder where to store converted NMEA seeds.")]
        [Category(CAT_DOWNLOAD_OPTIONS)]
        [DefaultValue("")]
        public string NMEASeedFolderPath
        {
            // When the two paths are linked, the NMEA box holds a copy of the binary path.
            get { return textBox_NmeaPath.Text; }
            // The link is broken before the text is assigned. Unchecking the link runs a handler
            // that blanks textBox_NmeaPath, which would otherwise erase the new value.
            set
            {
                // using a different folder path for the nmea???
                if( value != textBox_SeedPath.Text )
                    SameFolderForBinaryAndNMEA = false;

                // set the folder path
                textBox_NmeaPath.Text = value;
            }
        }


        /// <summary>
        /// Gets or sets whether to use the same folder for binary and NMEA seeds.
        /// </summary>
        [DisplayName( "Same folder for Binary and NMEA" )]
        [Description( "Use the same folder to store binary and NMEA seeds" )]
        [Category( CAT_DOWNLOAD_OPTIONS )]
        [DefaultValue( true )]
        public bool SameFolderForBinaryAndNMEA
        {
            get { return checkBox_NmeaFolder_SameAsBinary.Checked; }
            // Checking copies the binary path into the NMEA box and disables it. Unchecking
            // enables the box and clears it.
            set { checkBox_NmeaFolder_SameAsBinary.Checked = value; }
        }

        #endregion

        #region old
        /// <summary>
        /// Gets or sets whether to download binary seed or use an existing one.
        /// </summary>
        [DisplayName("Download seed")]
        [Description("Download seed from internet, or use previously downloaded seeds.")]
        [Category(CAT_DOWNLOAD_OPTIONS)]
        [DefaultValue(true)]
        public bool DownloadSeed
        {
            get { return radioButton_downloadSeed.Checked; }
            // Sets both radio buttons. The download button's handler shows Configure Proxy only
            // while downloading is selected.
            set { radioButton_downloadSeed.Checked = value; radioButton_useExistingSeed.Checked = !value; }
        }
        #endregion

        #endregion Configuration

        /// <summary>
        /// A WinForms Timer, so Tick runs on the UI thread and can set the pickers directly.
        /// </summary>
        private readonly Timer _updateCurrentTime;

        private IContainer components;
        private GroupBox groupBox_seed_date;
        private DateTimePicker dateTimePicker_SeedDate;
        private RadioButton radioButton_seed_date_custom;
        private RadioButton radioButton_seed_date_current;
        private GroupBox groupBox_Constellation;
        private CheckBox checkBox_Constellation_Default;
        private CheckBox checkBox_Constellation_GLONASS;
        private CheckBox checkBox_Constellation_GPS;
        private GroupBox groupBox_SeedFileOptions;
        private Button button_BrowseNmeaPath;
        private TextBox textBox_NmeaPath;
        private Label label2;
        private Button button_BrowseSeedPath;
        private TextBox textBox_SeedPath;
        private Label label1;
        private GroupBox groupBox_seed_time;
        private RadioButton radioButton_seed_time_custom;
        private RadioButton radioButton_seed_time_current;
        private DateTimePicker dateTimePicker_SeedTime;
        private GroupBox groupBox_output;
        private NumericUpDown numericUpDown_retryDelay;
        private Label label3;
        private CheckBox checkBox_transferToDevice;
        private CheckBox checkBox_NmeaFolder_SameAsBinary;
        private RadioButton radioButton_useExistingSeed;
        private RadioButton radioButton_downloadSeed;
        private Button button_ConfigureProxy;
        private CheckBox checkBox_Constellation_BEIDOU;
        private CheckBox checkBox_Constellation_Galileo;
        private GroupBox GB_VERSION;
        private RadioButton RB_V8;
        private RadioButton RB_V7;

        /// <summary>
        /// Sets up the panel's controls, starts the one-second timer that refreshes the date and
        /// time pickers, and applies any saved configuration.
        /// </summary>
        public PredictiveGPSPanel()
        {
            InitializeComponent();
            // The designer checks radioButton_downloadSeed before it attaches the handler, so the
            // proxy button's visibility has to be set once here.
            button_ConfigureProxy.Visible = radioButton_downloadSeed.Checked;
            // The date picker accepts nothing before yesterday. The custom dates that
            // LoadConfiguration sets (now, or now minus one day) stay inside this range.
            dateTimePicker_SeedDate.MinDate = DateTime.Today.AddDays(-1);
            _updateCurrentTime = new Timer();
            _updateCurrentTime.Interval = 1000;
            _updateCurrentTime.Tick += new EventHandler(_updateCurrentTime_Tick);
            // The timer starts before LoadConfiguration runs, so the first tick already sees the
            // loaded current or custom modes.
            _updateCurrentTime.Start();
            // Runs last because it sets control values through the properties and relies on
            // InitializeComponent having created the controls.
            LoadConfiguration();
        }

        /// <summary>
        /// Gets the PredictiveConfig object from this object.
        /// </summary>
        /// <returns></returns>
        public PredictiveConfig GetConfigurationObject()
        {
            // Builds a new PredictiveConfig from the current control values on each call and keeps
            // no reference to it.
            PredictiveConfig config = new PredictiveConfig();

            // When the paths are linked, the NMEA path is copied from the binary path, whatever
            // the disabled NMEA box shows.
            config.SeedFolderPath = textBox_SeedPath.Text;
            if (checkBox_NmeaFolder_SameAsBinary.Checked)
                config.NmeaFolderPath = config.SeedFolderPath;
            else
                config.NmeaFolderPath = textBox_NmeaPath.Text;

            // Constellation mask.
            if (checkBox_Constellation_Default.Checked)
            {
                // Default mode stores GPS and GLONASS explicitly, so readers of Constellations get
                // a full list even when DefaultConstellations is set.
                config.DefaultConstellations = true;
                config.Constellations = new System.Collections.Generic.List<AGPSConverter.Constellation>(4);
                config.Constellations.Add(AGPSConverter.Constellation.GPS);
                config.Constellations.Add(AGPSConverter.Constellation.GLONASS);
            }
            else
            {
                // The list is filled from the raw checkbox states, in the order GLONASS, GPS,
                // GALILEO, BEIDOU. It can be empty if every box is unchecked.
                config.DefaultConstellations = false;

                // determine constellation to use
                config.Constellations = new System.Collections.Generic.List<AGPSConverter.Constellation>(4);
                // These checks read the boxes directly, not the Constellation_* properties, so the
                // V8 condition in the GALILEO and BEIDOU getters does not apply here.
                if (checkBox_Constellation_GLONASS.Checked)
                    config.Constellations.Add(AGPSConverter.Constellation.GLONASS);
                if (checkBox_Constellation_GPS.Checked)
                    config.Constellations.Add(AGPSConverter.Constellation.GPS);
                if (checkBox_Constellation_Galileo.Checked)
                    config.Constellations.Add(AGPSConverter.Constellation.GALILEO);
                if (checkBox_Constellation_BEIDOU.Checked)
                    config.Constellations.Add(AGPSConverter.Constellation.BEIDOU);
            }


            // Seed Date
            if (radioButton_seed_date_current.Checked)
            {
                // In current-date mode the full current timestamp is stored for now. The time step
                // below then replaces its time of day.
                config.SeedTime = DateTime.Now;
                config.UseCurrentDate = true;
            }
            else
            {
                // my own datetime picker doesn't seem to have any time component, but just in case...
                config.SeedTime = new DateTime(dateTimePicker_SeedDate.Value.Year,
                                               dateTimePicker_SeedDate.Value.Month,
                                               dateTimePicker_SeedDate.Value.Day);
                // Only the year, month and day of the picker are kept. The time of day is added in
                // the next step.
                config.UseCurrentDate = false;
            }

            // Seed Time
            if (radioButton_seed_time_current.Checked)
            {
                // Adds the current time of day to the chosen day. For example, a custom day D with
                // the clock at 14:30:05 gives D at 14:30:05 with UseCurrentTime true.
                config.SeedTime = new DateTime(config.SeedTime.Year,
                                               config.SeedTime.Month,
                                               config.SeedTime.Day,
                                               DateTime.Now.Hour,
                                               DateTime.Now.Minute,
                                               DateTime.Now.Second);
                config.UseCurrentTime = true;
            }
            else
            {
                // Adds the custom picker's hour, minute and second to the chosen day. Milliseconds
                // are dropped in both branches.
                config.SeedTime = new DateTime(config.SeedTime.Year,
                                               config.SeedTime.Month,
                                               config.SeedTime.Day,
                                               dateTimePicker_SeedTime.Value.Hour,
                                               dateTimePicker_SeedTime.Value.Minute,
                                               dateTimePicker_SeedTime.Value.Second);
                config.UseCurrentTime = false;
            }


            // Option setting

            config.Option = 0;

            // generate nmea: always generate nmea, otherwise who is transfering?
            config.Option |= 2;

            // binary generation. Run it only if downloading binary seed or using current date/hour
            if (radioButton_downloadSeed.Checked ||
                config.UseCurrentTime)
            {
                // Option is a bit set: 2 is always set, 1 is set when downloading or when the
                // current time is used, and 4 is set when transfer is checked. For example, an
                // existing seed with a custom time and transfer on gives 2|4 = 6, and downloading
                // with transfer gives 1|2|4 = 7.
                config.Option |= 1;
            }

            // transfer
            if (checkBox_transferToDevice.Checked)
                config.Option |= 4;

            // Delay
            config.RetryDelay = (int)numericUpDown_retryDelay.Value;

            // Version
            if (RB_V7.Checked)
                config.Version = AlraLio.CYRIVEL.PredictiveConfig.ProcotolVersion.V7;
            else
                config.Version = AlraLio.CYRIVEL.PredictiveConfig.ProcotolVersion.V8;

            // The caller owns the returned object. SaveCurrentConfiguration is the only caller
            // shown here.
            return config;
        }

        /// <summary>
        /// Writes a fresh snapshot from GetConfigurationObject to PredictiveUserConfig.xml in the
        /// folder that AppSettings.GetLocalUserData resolves. LoadConfiguration later reads the
        /// same file.
        /// </summary>
        public void SaveCurrentConfiguration()
        {
            // Every exception from building, opening or serializing is caught and discarded, so
            // the caller gets no sign that saving failed.
            try
            {
                PredictiveConfig config = GetConfigurationObject();
                XmlSerializer ser = new XmlSerializer(typeof(PredictiveConfig));

                StreamWriter wr = new StreamWriter(AppSettings.GetLocalUserData("PredictiveUserConfig.xml"));
                ser.Serialize(wr, config);
                wr.Close();
            }
            catch (Exception)
            {
            }
        }

        public void LoadConfiguration()
        {
            PredictiveConfig config;
            try
            {
                // A missing file takes the else branch and uses PredictiveConfig.Default, as a
                // first run does.
                if ( File.Exists(AppSettings.GetLocalUserData("PredictiveUserConfig.xml")) )
                {
                    XmlSerializer ser = new XmlSerializer(typeof(PredictiveConfig));
                    StreamReader wr = new StreamReader(AppSettings.GetLocalUserData("PredictiveUserConfig.xml"));
                    config = (AlraLio.CYRIVEL.PredictiveConfig)ser.Deserialize(wr);
                    wr.Close();
                }
                else
                {
                    //this is first time
                    config = PredictiveConfig.Default;
                }


            }
            catch (Exception)
            {
                // Any failure while opening or deserializing the file also falls back to
                // PredictiveConfig.Default, so a corrupt file does not stop the panel from being
                // built.
                config = PredictiveConfig.Default;
            }


            // seed folder path
            BynarySeedFolderPath = config.SeedFolderPath;
            // The binary path was set first, so under the linked setting the NMEA box already
            // matches. This setter unlinks the paths only when the stored NMEA path differs.
            NMEASeedFolderPath = config.NmeaFolderPath;
            // Linked means the two stored paths are equal, so a config saved with linked paths
            // reloads with the link checked.
            SameFolderForBinaryAndNMEA = config.SeedFolderPath == config.NmeaFolderPath;

            // Seed date
            SeedDate_CustomDate = (config.UseCurrentDate ? DateTime.Now : DateTime.Now.AddDays(-1));
            // Set after the custom date, because that setter switches to custom mode. In custom
            // mode the picker starts one day before now, not at the stored SeedTime date.
            SeedDate_UseCurrentDate = config.UseCurrentDate;

            // Seed time
            SeedTime_CustomTime = (config.UseCurrentTime ? DateTime.Now : config.SeedTime );
            // Also set after its custom value, for the same reason. In custom mode the picker gets
            // the stored SeedTime, and the time of day is the part the control shows.
            SeedTime_UseCurrentTime = config.UseCurrentTime;

            // Constellation
            if (config.Constellations==null ||
                config.DefaultConstellations)
            {
                // These setters also clear Default, which may enable the individual boxes until
                // Default is checked again below.
                Constellation_GPS = true;
                Constellation_GLONASS = true;

                // use PGPS v7 as default
                PGPS_Version = AlraLio.CYRIVEL.PredictiveConfig.ProcotolVersion.V7;

                // Set last, because the GPS and GLONASS setters above clear it. The Default
                // handler then disables the boxes and forces GPS and GLONASS on.
                Constellation_UseDefaults = true;
            }
            else
            {
                // Each setter clears Default. The BEIDOU and GALILEO setters also select V8, which
                // runs RB_V8_CheckedChanged.
                Constellation_GPS       = config.Constellations.Contains( AGPSConverter.Constellation.GPS );
                Constellation_GLONASS   = config.Constellations.Contains( AGPSConverter.Constellation.GLONASS );
                Constellation_BEIDOU   = config.Constellations.Contains(AGPSConverter.Constellation.BEIDOU);
                Constellation_GALILEO   = config.Constellations.Contains(AGPSConverter.Constellation.GALILEO);

                // Set after BEIDOU and GALILEO, whose setters select RB_V8.
                RB_V7.Checked = config.Version == AlraLio.CYRIVEL.PredictiveConfig.ProcotolVersion.V7;
                // If V7 is selected here, RB_V7_CheckedChanged runs PGPS_Version = V7, which
                // unchecks GALILEO and BEIDOU even when the list contains them.
                RB_V8.Checked = config.Version != AlraLio.CYRIVEL.PredictiveConfig.ProcotolVersion.V7;
                // Applies the enablement rules for the stored version. This is needed when the
                // radio selection did not change and no handler ran.
                PGPS_Version = config.Version;

                // Default was already cleared by the setters above. Assigning it again leaves the
                // box unchecked without raising its handler, because a CheckBox raises
                // CheckedChanged only when the value changes.
                Constellation_UseDefaults = false;
            }

            // Retry delay
            RetryDelay = config.RetryDelay;

            // Transfer to device
            TransferToDevice = AGPSConverter.SeedOption.IsSend( config.Option );

            // seed downloading
            DownloadSeed = AGPSConverter.SeedOption.IsDownload( config.Option );
        }
        
        /// <summary>
        /// Handles both the check and the uncheck that a radio group raises. Only the button that
        /// became checked applies its version.
        /// </summary>
        private void RB_V8_CheckedChanged(object sender, EventArgs e)
        {
            if (((RadioButton)sender).Checked)
            {
                PGPS_Version = CYRIVEL.PredictiveConfig.ProcotolVersion.V8;
            }

        }

        /// <summary>
        /// Applies V7, which unchecks and disables GALILEO and BEIDOU.
        /// </summary>
        private void RB_V7_CheckedChanged(object sender, EventArgs e)
        {
            if (((RadioButton)sender).Checked)
            {
                PGPS_Version = CYRIVEL.PredictiveConfig.ProcotolVersion.V7;
            }

        }

        /// <summary>
        /// Disposes the designer container when one was created, then the base control and its
        /// child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Every second, each picker in current mode is set to the present moment. The date picker
        /// gets the full timestamp, which stays above its MinDate of yesterday.
        /// </summary>
        private void _updateCurrentTime_Tick(object sender, EventArgs e)
        {
            if (radioButton_seed_time_current.Checked)
                dateTimePicker_SeedTime.Value = DateTime.Now;
            if (radioButton_seed_date_current.Checked)
                dateTimePicker_SeedDate.Value = DateTime.Now;
        }

        /// <summary>
        /// Only enables the picker. The value from current mode stays as the starting custom date.
        /// </summary>
        private void radioButton_seed_date_custom_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton_seed_date_custom.Checked)
                dateTimePicker_SeedDate.Enabled = true;
        }

        /// <summary>
        /// Disables the date picker and resets it to now, so it shows the value that
        /// GetConfigurationObject will use.
        /// </summary>
        private void radioButton_seed_date_current_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton_seed_date_current.Checked)
            {
                dateTimePicker_SeedDate.Enabled = false;
                dateTimePicker_SeedDate.Value = DateTime.Now;
            }
        }

        /// <summary>
        /// Like the date handler: it locks the time picker and resets it to now.
        /// </summary>
        private void radioButton_seed_time_current_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton_seed_time_current.Checked)
            {
                dateTimePicker_SeedTime.Enabled = false;
                dateTimePicker_SeedTime.Value = DateTime.Now;
            }
        }

        /// <summary>
        /// Enables the time picker, which starts from the last current time.
        /// </summary>
        private void radioButton_seed_time_custom_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton_seed_time_custom.Checked)
                dateTimePicker_SeedTime.Enabled = true;
        }

        /// <summary>
        /// Checking copies the binary path and disables the NMEA controls. Unchecking blanks the
        /// NMEA path, so a new path must be typed or browsed.
        /// </summary>
        private void checkBox_NmeaFolder_SameAsBinary_CheckedChanged(object sender, EventArgs e)
        {
            if( checkBox_NmeaFolder_SameAsBinary.Checked )
            {
                textBox_NmeaPath.Enabled = false;
                button_BrowseNmeaPath.Enabled = false;
                textBox_NmeaPath.Text = textBox_SeedPath.Text;
            }
            else
            {
                textBox_NmeaPath.Enabled = true;
                button_BrowseNmeaPath.Enabled = true;
                textBox_NmeaPath.Text = "";
            }
        }

        /// <summary>
        /// Runs only when Default changes. Unchecking it enables GPS and GLONASS, and GALILEO and
        /// BEIDOU only when PGPS_Version is V8. The individual boxes keep their current checks.
        /// </summary>
        private void checkBox_Constellation_Default_CheckedChanged(object sender, EventArgs e)
        {
            bool enable = !checkBox_Constellation_Default.Checked;
            checkBox_Constellation_GPS.Enabled = enable;
            checkBox_Constellation_GLONASS.Enabled = enable;

            // This reads PGPS_Version, which is V8 whenever RB_V7 is not checked.
            checkBox_Constellation_Galileo.Enabled = enable && PGPS_Version == AlraLio.CYRIVEL.PredictiveConfig.ProcotolVersion.V8;
            checkBox_Constellation_BEIDOU.Enabled = enable && PGPS_Version == AlraLio.CYRIVEL.PredictiveConfig.ProcotolVersion.V8;

            if ( checkBox_Constellation_Default.Checked )
            {
                // Default mode always means exactly GPS and GLONASS. This matches the list that
                // GetConfigurationObject builds for DefaultConstellations.
                checkBox_Constellation_GPS.Checked = true;
                checkBox_Constellation_GLONASS.Checked = true;
                checkBox_Constellation_Galileo.Checked = false;
                checkBox_Constellation_BEIDOU.Checked = false;
            }
        }

        /// <summary>
        /// Does nothing while the paths are linked, even if the button were enabled.
        /// </summary>
        private void button_BrowseNmeaPath_Click(object sender, EventArgs e)
        {
            if (checkBox_NmeaFolder_SameAsBinary.Checked)
                return;

            FolderBrowserDialog fDlg = new FolderBrowserDialog();
            fDlg.Description = "Select the folder where to store converted NMEA seeds.";
            fDlg.ShowNewFolderButton = true;
            // Cancelling the dialog keeps the old path. The chosen path then goes through
            // textBox_NmeaPath_TextChanged for its color check.
            if (fDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                textBox_NmeaPath.Text = fDlg.SelectedPath;
        }

        /// <summary>
        /// Both boxes are set on OK so the NMEA path follows even when the chosen folder would fail
        /// the Directory.Exists check in the TextChanged handler.
        /// </summary>
        private void button_BrowseSeedPath_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fDlg = new FolderBrowserDialog();
            fDlg.Description = "Select the folder where to store downloaded binary seeds.";
            fDlg.ShowNewFolderButton = true;
            if (fDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                textBox_SeedPath.Text = fDlg.SelectedPath;
                if (checkBox_NmeaFolder_SameAsBinary.Checked)
                    textBox_NmeaPath.Text = fDlg.SelectedPath;
            }
        }
        
        /// <summary>
        /// Shows the proxy dialog modally and disposes it once it closes.
        /// </summary>
        private void button_ConfigureProxy_Click(object sender, EventArgs e)
        {
            Forms.ProxySettings frm = new Forms.ProxySettings();
            frm.ShowDialog();
            frm.Dispose();
        }

        /// <summary>
        /// The proxy settings matter only for downloading, so the button is shown only then.
        /// </summary>
        private void radioButton_downloadSeed_CheckedChanged(object sender, EventArgs e)
        {
            button_ConfigureProxy.Visible = radioButton_downloadSeed.Checked;
        }

        /// <summary>
        /// Red marks a folder that does not exist or an empty path. Only an existing folder is
        /// copied to the linked NMEA box, so the NMEA box does not follow while the path is being
        /// typed.
        /// </summary>
        private void textBox_SeedPath_TextChanged(object sender, EventArgs e)
        {
            if (!Directory.Exists(textBox_SeedPath.Text))
            {
                textBox_SeedPath.ForeColor = Color.Red;
            }
            else
            {
                textBox_SeedPath.ForeColor = Color.Black;
                if (checkBox_NmeaFolder_SameAsBinary.Checked)
                    textBox_NmeaPath.Text = textBox_SeedPath.Text;
            }
        }

        /// <summary>
        /// Only the color changes here. An NMEA path that does not exist is still kept and returned
        /// by GetConfigurationObject.
        /// </summary>
        private void textBox_NmeaPath_TextChanged(object sender, EventArgs e)
        {
            if (!Directory.Exists(textBox_NmeaPath.Text))
            {
                textBox_NmeaPath.ForeColor = Color.Red;
            }
            else
            {
                textBox_NmeaPath.ForeColor = Color.Black;
            }
        }

        /// <summary>
        /// Designer layout code that creates the controls and sets their start state: current date
        /// and time, Default constellations, download seed, transfer on, retry delay 5 and V7. Some
        /// Checked values are set before their handlers are attached, so those handlers do not run
        /// for the start state.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox_seed_date = new GroupBox();
            this.dateTimePicker_SeedDate = new DateTimePicker();
            this.radioButton_seed_date_custom = new RadioButton();
            this.radioButton_seed_date_current = new RadioButton();
            this.groupBox_Constellation = new GroupBox();
            this.checkBox_Constellation_BEIDOU = new CheckBox();
            this.checkBox_Constellation_Galileo = new CheckBox();
            this.checkBox_Constellation_Default = new CheckBox();
            this.checkBox_Constellation_GLONASS = new CheckBox();
            this.checkBox_Constellation_GPS = new CheckBox();
            this.groupBox_SeedFileOptions = new GroupBox();
            this.button_ConfigureProxy = new Button();
            this.radioButton_downloadSeed = new RadioButton();
            this.radioButton_useExistingSeed = new RadioButton();
            this.checkBox_NmeaFolder_SameAsBinary = new CheckBox();
            this.button_BrowseNmeaPath = new Button();
            this.textBox_NmeaPath = new TextBox();
            this.label2 = new Label();
            this.button_BrowseSeedPath = new Button();
            this.textBox_SeedPath = new TextBox();
            this.label1 = new Label();
            this.groupBox_seed_time = new GroupBox();
            this.dateTimePicker_SeedTime = new DateTimePicker();
            this.radioButton_seed_time_custom = new RadioButton();
            this.radioButton_seed_time_current = new RadioButton();
            this.groupBox_output = new GroupBox();
            this.numericUpDown_retryDelay = new NumericUpDown();
            this.checkBox_transferToDevice = new CheckBox();
            this.label3 = new Label();
            this.GB_VERSION = new GroupBox();
            this.RB_V8 = new RadioButton();
            this.RB_V7 = new RadioButton();
            this.groupBox_seed_date.SuspendLayout();
            this.groupBox_Constellation.SuspendLayout();
            this.groupBox_SeedFileOptions.SuspendLayout();
            this.groupBox_seed_time.SuspendLayout();
            this.groupBox_output.SuspendLayout();
            ((ISupportInitialize)(this.numericUpDown_retryDelay)).BeginInit();
            this.GB_VERSION.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox_seed_date
            // 
            this.groupBox_seed_date.Controls.Add(this.dateTimePicker_SeedDate);
            this.groupBox_seed_date.Controls.Add(this.radioButton_seed_date_custom);
            this.groupBox_seed_date.Controls.Add(this.radioButton_seed_date_current);
            this.groupBox_seed_date.Location = new Point(3, 3);
            this.groupBox_seed_date.Name = "groupBox_seed_date";
            this.groupBox_seed_date.Size = new Size(161, 94);
            this.groupBox_seed_date.TabIndex = 1;
            this.groupBox_seed_date.TabStop = false;
            this.groupBox_seed_date.Text = "Seed date";
            // 
            // dateTimePicker_SeedDate
            // 
            this.dateTimePicker_SeedDate.CustomFormat = "dd/MM/yyyy";
            this.dateTimePicker_SeedDate.Enabled = false;
            this.dateTimePicker_SeedDate.Format = DateTimePickerFormat.Custom;
            this.dateTimePicker_SeedDate.Location = new Point(6, 67);
            this.dateTimePicker_SeedDate.Name = "dateTimePicker_SeedDate";
            this.dateTimePicker_SeedDate.Size = new Size(148, 20);
            this.dateTimePicker_SeedDate.TabIndex = 2;
            // 
            // radioButton_seed_date_custom
            // 
            this.radioButton_seed_date_custom.AutoSize = true;
            this.radioButton_seed_date_custom.Location = new Point(6, 43);
            this.radioButton_seed_date_custom.Name = "radioButton_seed_date_custom";
            this.radioButton_seed_date_custom.Size = new Size(84, 17);
            this.radioButton_seed_date_custom.TabIndex = 1;
            this.radioButton_seed_date_custom.Text = "Custom date";
            this.radioButton_seed_date_custom.UseVisualStyleBackColor = true;
            this.radioButton_seed_date_custom.CheckedChanged += new EventHandler(this.radioButton_seed_date_custom_CheckedChanged);
            // 
            // radioButton_seed_date_current
            // 
            this.radioButton_seed_date_current.AutoSize = true;
            this.radioButton_seed_date_current.Checked = true;
            this.radioButton_seed_date_current.Location = new Point(7, 20);
            this.radioButton_seed_date_current.Name = "radioButton_seed_date_current";
            this.radioButton_seed_date_current.Size = new Size(83, 17);
            this.radioButton_seed_date_current.TabIndex = 0;
            this.radioButton_seed_date_current.TabStop = true;
            this.radioButton_seed_date_current.Text = "Current date";
            this.radioButton_seed_date_current.UseVisualStyleBackColor = true;
            this.radioButton_seed_date_current.CheckedChanged += new EventHandler(this.radioButton_seed_date_current_CheckedChanged);
            // 
            // groupBox_Constellation
            // 
            this.groupBox_Constellation.Controls.Add(this.checkBox_Constellation_BEIDOU);
            this.groupBox_Constellation.Controls.Add(this.checkBox_Constellation_Galileo);
            this.groupBox_Constellation.Controls.Add(this.checkBox_Constellation_Default);
            this.groupBox_Constellation.Controls.Add(this.checkBox_Constellation_GLONASS);
            this.groupBox_Constellation.Controls.Add(this.checkBox_Constellation_GPS);
            this.groupBox_Constellation.Location = new Point(337, 3);
            this.groupBox_Constellation.Name = "groupBox_Constellation";
            this.groupBox_Constellation.Size = new Size(164, 95);
            this.groupBox_Constellation.TabIndex = 2;
            this.groupBox_Constellation.TabStop = false;
            this.groupBox_Constellation.Text = "Constellation";
            // 
            // checkBox_Constellation_BEIDOU
            // 
            this.checkBox_Constellation_BEIDOU.AutoSize = true;
            this.checkBox_Constellation_BEIDOU.Checked = true;
            this.checkBox_Constellation_BEIDOU.CheckState = CheckState.Checked;
            this.checkBox_Constellation_BEIDOU.Enabled = false;
            this.checkBox_Constellation_BEIDOU.Location = new Point(90, 66);
            this.checkBox_Constellation_BEIDOU.Name = "checkBox_Constellation_BEIDOU";
            this.checkBox_Constellation_BEIDOU.Size = new Size(67, 17);
            this.checkBox_Constellation_BEIDOU.TabIndex = 4;
            this.checkBox_Constellation_BEIDOU.Text = "BEIDOU";
            this.checkBox_Constellation_BEIDOU.UseVisualStyleBackColor = true;
            // 
            // checkBox_Constellation_Galileo
            // 
            this.checkBox_Constellation_Galileo.AutoSize = true;
            this.checkBox_Constellation_Galileo.Checked = true;
            this.checkBox_Constellation_Galileo.CheckState = CheckState.Checked;
            this.checkBox_Constellation_Galileo.Enabled = false;
            this.checkBox_Constellation_Galileo.Location = new Point(91, 43);
            this.checkBox_Constellation_Galileo.Name = "checkBox_Constellation_Galileo";
            this.checkBox_Constellation_Galileo.Size = new Size(71, 17);
            this.checkBox_Constellation_Galileo.TabIndex = 3;
            this.checkBox_Constellation_Galileo.Text = "GALILEO";
            this.checkBox_Constellation_Galileo.UseVisualStyleBackColor = true;
            // 
            // checkBox_Constellation_Default
            // 
            this.checkBox_Constellation_Default.AutoSize = true;
            this.checkBox_Constellation_Default.Checked = true;
            this.checkBox_Constellation_Default.CheckState = CheckState.Checked;
            this.checkBox_Constellation_Default.Location = new Point(7, 20);
            this.checkBox_Constellation_Default.Name = "checkBox_Constellation_Default";
            this.checkBox_Constellation_Default.Size = new Size(60, 17);
            this.checkBox_Constellation_Default.TabIndex = 2;
            this.checkBox_Constellation_Default.Text = "Default";
            this.checkBox_Constellation_Default.UseVisualStyleBackColor = true;
            this.checkBox_Constellation_Default.CheckedChanged += new EventHandler(this.checkBox_Constellation_Default_CheckedChanged);
            // 
            // checkBox_Constellation_GLONASS
            // 
            this.checkBox_Constellation_GLONASS.AutoSize = true;
            this.checkBox_Constellation_GLONASS.Checked = true;
            this.checkBox_Constellation_GLONASS.CheckState = CheckState.Checked;
            this.checkBox_Constellation_GLONASS.Enabled = false;
            this.checkBox_Constellation_GLONASS.Location = new Point(7, 66);
            this.checkBox_Constellation_GLONASS.Name = "checkBox_Constellation_GLONASS";
            this.checkBox_Constellation_GLONASS.Size = new Size(77, 17);
            this.checkBox_Constellation_GLONASS.TabIndex = 1;
            this.checkBox_Constellation_GLONASS.Text = "GLONASS";
            this.checkBox_Constellation_GLONASS.UseVisualStyleBackColor = true;
            // 
            // checkBox_Constellation_GPS
            // 
            this.checkBox_Constellation_GPS.AutoSize = true;
            this.checkBox_Constellation_GPS.Checked = true;
            this.checkBox_Constellation_GPS.CheckState = CheckState.Checked;
            this.checkBox_Constellation_GPS.Enabled = false;
            this.checkBox_Constellation_GPS.Location = new Point(7, 43);
            this.checkBox_Constellation_GPS.Name = "checkBox_Constellation_GPS";
            this.checkBox_Constellation_GPS.Size = new Size(48, 17);
            this.checkBox_Constellation_GPS.TabIndex = 0;
            this.checkBox_Constellation_GPS.Text = "GPS";
            this.checkBox_Constellation_GPS.UseVisualStyleBackColor = true;
            // 
            // groupBox_SeedFileOptions
            // 
            this.groupBox_SeedFileOptions.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox_SeedFileOptions.Controls.Add(this.button_ConfigureProxy);
            this.groupBox_SeedFileOptions.Controls.Add(this.radioButton_downloadSeed);
            this.groupBox_SeedFileOptions.Controls.Add(this.radioButton_useExistingSeed);
            this.groupBox_SeedFileOptions.Controls.Add(this.checkBox_NmeaFolder_SameAsBinary);
            this.groupBox_SeedFileOptions.Controls.Add(this.button_BrowseNmeaPath);
            this.groupBox_SeedFileOptions.Controls.Add(this.textBox_NmeaPath);
            this.groupBox_SeedFileOptions.Controls.Add(this.label2);
            this.groupBox_SeedFileOptions.Controls.Add(this.button_BrowseSeedPath);
            this.groupBox_SeedFileOptions.Controls.Add(this.textBox_SeedPath);
            this.groupBox_SeedFileOptions.Controls.Add(this.label1);
            this.groupBox_SeedFileOptions.Location = new Point(3, 103);
            this.groupBox_SeedFileOptions.Name = "groupBox_SeedFileOptions";
            this.groupBox_SeedFileOptions.Size = new Size(837, 142);
            this.groupBox_SeedFileOptions.TabIndex = 3;
            this.groupBox_SeedFileOptions.TabStop = false;
            this.groupBox_SeedFileOptions.Text = "Seeds options";
            // 
            // button_ConfigureProxy
            // 
            this.button_ConfigureProxy.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.button_ConfigureProxy.Location = new Point(729, 16);
            this.button_ConfigureProxy.Name = "button_ConfigureProxy";
            this.button_ConfigureProxy.Size = new Size(101, 23);
            this.button_ConfigureProxy.TabIndex = 7;
            this.button_ConfigureProxy.Text = "Configure Proxy";
            this.button_ConfigureProxy.UseVisualStyleBackColor = true;
            this.button_ConfigureProxy.Click += new EventHandler(this.button_ConfigureProxy_Click);
            // 
            // radioButton_downloadSeed
            // 
            this.radioButton_downloadSeed.AutoSize = true;
            this.radioButton_downloadSeed.Checked = true;
            this.radioButton_downloadSeed.Location = new Point(151, 19);
            this.radioButton_downloadSeed.Name = "radioButton_downloadSeed";
            this.radioButton_downloadSeed.Size = new Size(130, 17);
            this.radioButton_downloadSeed.TabIndex = 1;
            this.radioButton_downloadSeed.TabStop = true;
            this.radioButton_downloadSeed.Text = "Download binary seed";
            this.radioButton_downloadSeed.UseVisualStyleBackColor = true;
            this.radioButton_downloadSeed.CheckedChanged += new EventHandler(this.radioButton_downloadSeed_CheckedChanged);
            // 
            // radioButton_useExistingSeed
            // 
            this.radioButton_useExistingSeed.AutoSize = true;
            this.radioButton_useExistingSeed.Location = new Point(6, 19);
            this.radioButton_useExistingSeed.Name = "radioButton_useExistingSeed";
            this.radioButton_useExistingSeed.Size = new Size(139, 17);
            this.radioButton_useExistingSeed.TabIndex = 0;
            this.radioButton_useExistingSeed.Text = "Use existing binary seed";
            this.radioButton_useExistingSeed.UseVisualStyleBackColor = true;
            // 
            // checkBox_NmeaFolder_SameAsBinary
            // 
            this.checkBox_NmeaFolder_SameAsBinary.AutoSize = true;
            this.checkBox_NmeaFolder_SameAsBinary.Checked = true;
            this.checkBox_NmeaFolder_SameAsBinary.CheckState = CheckState.Checked;
            this.checkBox_NmeaFolder_SameAsBinary.Location = new Point(131, 88);
            this.checkBox_NmeaFolder_SameAsBinary.Name = "checkBox_NmeaFolder_SameAsBinary";
            this.checkBox_NmeaFolder_SameAsBinary.Size = new Size(191, 17);
            this.checkBox_NmeaFolder_SameAsBinary.TabIndex = 6;
            this.checkBox_NmeaFolder_SameAsBinary.Text = "Use the same as binary seed folder";
            this.checkBox_NmeaFolder_SameAsBinary.UseVisualStyleBackColor = true;
            this.checkBox_NmeaFolder_SameAsBinary.CheckedChanged += new EventHandler(this.checkBox_NmeaFolder_SameAsBinary_CheckedChanged);
            // 
            // button_BrowseNmeaPath
            // 
            this.button_BrowseNmeaPath.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.button_BrowseNmeaPath.Enabled = false;
            this.button_BrowseNmeaPath.Location = new Point(755, 103);
            this.button_BrowseNmeaPath.Name = "button_BrowseNmeaPath";
            this.button_BrowseNmeaPath.Size = new Size(75, 23);
            this.button_BrowseNmeaPath.TabIndex = 5;
            this.button_BrowseNmeaPath.Text = "Browse";
            this.button_BrowseNmeaPath.UseVisualStyleBackColor = true;
            this.button_BrowseNmeaPath.Click += new EventHandler(this.button_BrowseNmeaPath_Click);
            // 
            // textBox_NmeaPath
            // 
            this.textBox_NmeaPath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBox_NmeaPath.Enabled = false;
            this.textBox_NmeaPath.Location = new Point(6, 106);
            this.textBox_NmeaPath.Name = "textBox_NmeaPath";
            this.textBox_NmeaPath.Size = new Size(744, 20);
            this.textBox_NmeaPath.TabIndex = 4;
            this.textBox_NmeaPath.TextChanged += new EventHandler(this.textBox_NmeaPath_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(6, 89);
            this.label2.Name = "label2";
            this.label2.Size = new Size(119, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "NMEA Seed folder path";
            // 
            // button_BrowseSeedPath
            // 
            this.button_BrowseSeedPath.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.button_BrowseSeedPath.Location = new Point(755, 60);
            this.button_BrowseSeedPath.Name = "button_BrowseSeedPath";
            this.button_BrowseSeedPath.Size = new Size(75, 23);
            this.button_BrowseSeedPath.TabIndex = 2;
            this.button_BrowseSeedPath.Text = "Browse...";
            this.button_BrowseSeedPath.UseVisualStyleBackColor = true;
            this.button_BrowseSeedPath.Click += new EventHandler(this.button_BrowseSeedPath_Click);
            // 
            // textBox_SeedPath
            // 
            this.textBox_SeedPath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.textBox_SeedPath.Location = new Point(6, 62);
            this.textBox_SeedPath.Name = "textBox_SeedPath";
            this.textBox_SeedPath.Size = new Size(743, 20);
            this.textBox_SeedPath.TabIndex = 1;
            this.textBox_SeedPath.TextChanged += new EventHandler(this.textBox_SeedPath_TextChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(6, 45);
            this.label1.Name = "label1";
            this.label1.Size = new Size(117, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Binary Seed folder path";
            // 
            // groupBox_seed_time
            // 
            this.groupBox_seed_time.Controls.Add(this.dateTimePicker_SeedTime);
            this.groupBox_seed_time.Controls.Add(this.radioButton_seed_time_custom);
            this.groupBox_seed_time.Controls.Add(this.radioButton_seed_time_current);
            this.groupBox_seed_time.Location = new Point(170, 4);
            this.groupBox_seed_time.Name = "groupBox_seed_time";
            this.groupBox_seed_time.Size = new Size(161, 94);
            this.groupBox_seed_time.TabIndex = 5;
            this.groupBox_seed_time.TabStop = false;
            this.groupBox_seed_time.Text = "Seed time";
            // 
            // dateTimePicker_SeedTime
            // 
            this.dateTimePicker_SeedTime.CustomFormat = "dd/MM/yyyy";
            this.dateTimePicker_SeedTime.Enabled = false;
            this.dateTimePicker_SeedTime.Format = DateTimePickerFormat.Time;
            this.dateTimePicker_SeedTime.Location = new Point(6, 67);
            this.dateTimePicker_SeedTime.Name = "dateTimePicker_SeedTime";
            this.dateTimePicker_SeedTime.ShowUpDown = true;
            this.dateTimePicker_SeedTime.Size = new Size(148, 20);
            this.dateTimePicker_SeedTime.TabIndex = 2;
            // 
            // radioButton_seed_time_custom
            // 
            this.radioButton_seed_time_custom.AutoSize = true;
            this.radioButton_seed_time_custom.Location = new Point(7, 42);
            this.radioButton_seed_time_custom.Name = "radioButton_seed_time_custom";
            this.radioButton_seed_time_custom.Size = new Size(82, 17);
            this.radioButton_seed_time_custom.TabIndex = 1;
            this.radioButton_seed_time_custom.Text = "Custom time";
            this.radioButton_seed_time_custom.UseVisualStyleBackColor = true;
            this.radioButton_seed_time_custom.CheckedChanged += new EventHandler(this.radioButton_seed_time_custom_CheckedChanged);
            // 
            // radioButton_seed_time_current
            // 
            this.radioButton_seed_time_current.AutoSize = true;
            this.radioButton_seed_time_current.Checked = true;
            this.radioButton_seed_time_current.Location = new Point(7, 20);
            this.radioButton_seed_time_current.Name = "radioButton_seed_time_current";
            this.radioButton_seed_time_current.Size = new Size(81, 17);
            this.radioButton_seed_time_current.TabIndex = 0;
            this.radioButton_seed_time_current.TabStop = true;
            this.radioButton_seed_time_current.Text = "Current time";
            this.radioButton_seed_time_current.UseVisualStyleBackColor = true;
            this.radioButton_seed_time_current.CheckedChanged += new EventHandler(this.radioButton_seed_time_current_CheckedChanged);
            // 
            // groupBox_output
            // 
            this.groupBox_output.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox_output.Controls.Add(this.numericUpDown_retryDelay);
            this.groupBox_output.Controls.Add(this.checkBox_transferToDevice);
            this.groupBox_output.Controls.Add(this.label3);
            this.groupBox_output.Location = new Point(623, 4);
            this.groupBox_output.Name = "groupBox_output";
            this.groupBox_output.Size = new Size(217, 93);
            this.groupBox_output.TabIndex = 6;
            this.groupBox_output.TabStop = false;
            this.groupBox_output.Text = "Output";
            // 
            // numericUpDown_retryDelay
            // 
            this.numericUpDown_retryDelay.Location = new Point(101, 42);
            this.numericUpDown_retryDelay.Name = "numericUpDown_retryDelay";
            this.numericUpDown_retryDelay.Size = new Size(57, 20);
            this.numericUpDown_retryDelay.TabIndex = 3;
            this.numericUpDown_retryDelay.Value = new decimal(new int[] { 5, 0, 0, 0 });
            // 
            // checkBox_transferToDevice
            // 
            this.checkBox_transferToDevice.AutoSize = true;
            this.checkBox_transferToDevice.Checked = true;
            this.checkBox_transferToDevice.CheckState = CheckState.Checked;
            this.checkBox_transferToDevice.Location = new Point(6, 19);
            this.checkBox_transferToDevice.Name = "checkBox_transferToDevice";
            this.checkBox_transferToDevice.Size = new Size(112, 17);
            this.checkBox_transferToDevice.TabIndex = 0;
            this.checkBox_transferToDevice.Text = "Transfer to device";
            this.checkBox_transferToDevice.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(23, 43);
            this.label3.Name = "label3";
            this.label3.Size = new Size(60, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "Retry delay";
            // 
            // GB_VERSION
            // 
            this.GB_VERSION.Controls.Add(this.RB_V8);
            this.GB_VERSION.Controls.Add(this.RB_V7);
            this.GB_VERSION.Location = new Point(507, 4);
            this.GB_VERSION.Name = "GB_VERSION";
            this.GB_VERSION.Size = new Size(110, 94);
            this.GB_VERSION.TabIndex = 7;
            this.GB_VERSION.TabStop = false;
            this.GB_VERSION.Text = "PGPS Version";
            // 
            // RB_V8
            // 
            this.RB_V8.AutoSize = true;
            this.RB_V8.Location = new Point(7, 41);
            this.RB_V8.Name = "RB_V8";
            this.RB_V8.Size = new Size(38, 17);
            this.RB_V8.TabIndex = 1;
            this.RB_V8.Text = "V8";
            this.RB_V8.UseVisualStyleBackColor = true;
            this.RB_V8.CheckedChanged += new EventHandler(this.RB_V8_CheckedChanged);
            // 
            // RB_V7
            // 
            this.RB_V7.AutoSize = true;
            this.RB_V7.Checked = true;
            this.RB_V7.Location = new Point(7, 20);
            this.RB_V7.Name = "RB_V7";
            this.RB_V7.Size = new Size(38, 17);
            this.RB_V7.TabIndex = 0;
            this.RB_V7.TabStop = true;
            this.RB_V7.Text = "V7";
            this.RB_V7.UseVisualStyleBackColor = true;
            this.RB_V7.CheckedChanged += new EventHandler(this.RB_V7_CheckedChanged);
            // 
            // PredictiveGPSPanel
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.GB_VERSION);
            this.Controls.Add(this.groupBox_output);
            this.Controls.Add(this.groupBox_seed_time);
            this.Controls.Add(this.groupBox_SeedFileOptions);
            this.Controls.Add(this.groupBox_Constellation);
            this.Controls.Add(this.groupBox_seed_date);
            this.Name = "PredictiveGPSPanel";
            this.Size = new Size(843, 616);
            this.groupBox_seed_date.ResumeLayout(false);
            this.groupBox_seed_date.PerformLayout();
            this.groupBox_Constellation.ResumeLayout(false);
            this.groupBox_Constellation.PerformLayout();
            this.groupBox_SeedFileOptions.ResumeLayout(false);
            this.groupBox_SeedFileOptions.PerformLayout();
            this.groupBox_seed_time.ResumeLayout(false);
            this.groupBox_seed_time.PerformLayout();
            this.groupBox_output.ResumeLayout(false);
            this.groupBox_output.PerformLayout();
            ((ISupportInitialize)(this.numericUpDown_retryDelay)).EndInit();
            this.GB_VERSION.ResumeLayout(false);
            this.GB_VERSION.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
