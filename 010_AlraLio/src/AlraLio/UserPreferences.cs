/*
 * Defines the serializable user and GNSS preference classes. The UserSettings constructor creates
 * the default ApplicationLogs, Logs and Settings folders under the user's Documents folder. If
 * creating one fails, it logs the error through AppSettings.News and uses the current directory
 * instead. It then fills most other properties with defaults: empty remembered paths, relative
 * payload folders, the antenna reference strings from the AppSettings constants, and no proxy.
 * AppSettings.Load later replaces the payload and sample folders with absolute paths. GNSSSettings
 * holds startup strings and triggers, and AppSettings.TbinTriggerCommandId reads and writes its
 * BinTrigger as hex.
 */
using System;
using AlraLio.CYRIVEL;

namespace AlraLio
{
    /// <summary>
    /// User settings
    /// </summary>
    [Serializable()]
    public class UserSettings
    {
        /// <summary>
        /// Constructor : init some settings folders
        /// </summary>
        public UserSettings()
        {
            // The three default folders sit under the user's Personal (Documents) folder; the
            // backslash inside the second argument ties these paths to Windows separators.
            string defaultApplicationLogFile = System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ST_Teseo_Suite\\ApplicationLogs");
            string defaultLogFile = System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ST_Teseo_Suite\\Logs");
            string defaultSettingsFile = System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ST_Teseo_Suite\\Settings");

            // Each folder is created if missing; on failure the error text goes to
            // AppSettings.News, which swallows its own errors, and the current working directory
            // is used instead.
            try
            {
                if (!System.IO.Directory.Exists(defaultApplicationLogFile))
                    System.IO.Directory.CreateDirectory(defaultApplicationLogFile);
            }
            catch (Exception e)
            {
                AlraLio.AppSettings.News(AppEnv.AppModule.SYSTEM, "Preferences " + e.ToString());
                defaultApplicationLogFile = System.Environment.CurrentDirectory;
            }

            // Assigned after the try so that the fallback value is kept when creation failed.
            ApplicationLogFile = defaultApplicationLogFile;

            try
            {
                if (!System.IO.Directory.Exists(defaultLogFile))
                    System.IO.Directory.CreateDirectory(defaultLogFile);
            }
            catch (Exception e)
            {
                AlraLio.AppSettings.News(AppEnv.AppModule.SYSTEM, "Preferences " + e.ToString());
                defaultLogFile = System.Environment.CurrentDirectory;

            }
            LogPath = defaultLogFile;

            try
            {
                if (!System.IO.Directory.Exists(defaultSettingsFile))
                    System.IO.Directory.CreateDirectory(defaultSettingsFile);
            }
            catch (Exception e)
            {
                AlraLio.AppSettings.News(AppEnv.AppModule.SYSTEM, "Preferences " + e.ToString());
                defaultSettingsFile = System.Environment.CurrentDirectory;
            }

            SettingsPath = defaultSettingsFile;

            LastSessionLoad = false;
            LastSessionLayoutPath = "";

            AutoDeviceDetection = true;
            AutoBaudRate = true;

            // Kept as text, not as a number.
            DefaultBaudRate = "115200";

            PlayerSkip = false;

            LowPwrModeTimeOutEnable = false;
            
            // Antenna reference defaults come from the AppSettings constants.
            strLatitudeAnt = AppSettings.REF_LAT_ANT;
            strLatDirAnt = AppSettings.REF_LAT_DIR_ANT;
            strLongitudeAnt = AppSettings.REF_LONG_ANT;
            strLonDirAnt = AppSettings.REF_LONG_DIR_ANT;
            strHeightAnt = AppSettings.REF_HEI_ANT;
            
            // The directory where NMEA files will be saved by the GNSS viewer
            LastNMEALogPath = "";
            // The remembered paths start empty; an empty LastNMEALogPath makes
            // AppSettings.GiveBestLogPath fall back to LogPath.
            LastBinLogPath = "";
            LastDBLogPath = "";
            LastBinImagePath = "";
            LastScriptSWConfigPath = "";
            
            LastBinImageFile = "";
            LastScriptSWConfigFile = "";
            
            UseCustomNMEAPayload = false;
            CustomNMEAPayloadDir = "";

            // Payload folders start relative; AppSettings.Load replaces them with absolute paths
            // under the application base directory.
            STA8088_NMEA_PayloadDirR7 = "NMEA_Payload" + "\\" + "STA8088_7";
            STA8088_NMEA_PayloadDirR8 = "NMEA_Payload" + "\\" + "STA8088_8";
            STA8090_NMEA_PayloadDirR8 = "NMEA_Payload" + "\\" + "STA8089_8090";
            
            STA8088_STBIN_PayloadDirR7 = "STBIN_Payload" + "\\" + "STA8088_7";
            STA8088_STBIN_PayloadDirR8 = "STBIN_Payload" + "\\" + "STA8088_8";
            STA8090_STBIN_PayloadDirR8 = "STBIN_Payload" + "\\" + "STA8089_8090";
            
            ConfigFWSettingDir = "FW_Settings";
            TestPlanSampleDir = "Tests" + "\\" + "Samples";
            
            CYRIVELRinexFilesDir = "";

            ProxyUserId = "";
            ProxyUserPwd = "";
            ProxyAddress = "";
            ProxySaveCredentials = false;
            // The proxy starts disabled with empty credentials that are neither used nor saved,
            // and ProxyBypassOnLocal defaults to true.
            ProxyType = AlraLio.ProxyConfig.ProxyType.NO_PROXY;
            ProxyUseCredentials = false;
            ProxyBypassOnLocal = true;
            // Starts from the shared PredictiveConfig.Default value.
            this.PredictiveGPSConfiguration = PredictiveConfig.Default;
        }

        #region [----- Settings Directories -----]
        /// <summary>
        /// Retrieves or set Application log files
        /// </summary>
        public string ApplicationLogFile { get; set; }
        /// <summary>
        /// Retrieves or sets path where NMEA logs are saved
        /// </summary>
        public string LogPath { get; set; }
        /// <summary>
        /// Retrieves or set setting files
        /// </summary>
        public string SettingsPath { get; set; }
        #endregion

        #region [----- Settings for sessions and layout -----]
        /// <summary>
        /// If session must be loaded
        /// </summary>
        public bool LastSessionLoad { get; set; }
        /// <summary>
        /// Path to last layout for autload
        /// </summary>
        public string LastSessionLayoutPath { get; set; }
        #endregion
        public string strLatitudeAnt { get; set; }
        public string strLatDirAnt { get; set; }
        public string strLongitudeAnt { get; set; }
        public string strLonDirAnt { get; set; }
        public string strHeightAnt { get; set; }
        public string LastNMEALogPath { get; set; }
        public string LastBinLogPath { get; set; }
        public string LastDBLogPath { get; set; }
        /// <summary>
        /// maj 1.0.0.38
        /// </summary>
        public string LastBinImagePath { get; set; }
        public string LastScriptSWConfigPath { get; set; }
        public string LastBinImageFile { get; set; }
        public string LastScriptSWConfigFile { get; set; }
        /// <summary>
        /// LastTestPlanScriptpath and LastTestPlanScriptFile are not set by the constructor and
        /// stay null until assigned.
        /// </summary>
        public string LastTestPlanScriptpath { get; set; }
        public string LastTestPlanScriptFile { get; set; }
        
        //maj 1.0.0.38
        /// <summary>
        /// auto detect drivers port or not.
        /// </summary>
        public bool AutoDeviceDetection { get; set; }
        /// <summary>
        /// Retrieves or set if the baud rate auto detection is enable.
        /// </summary>
        public bool AutoBaudRate { get; set; }
        public bool UseCustomNMEAPayload { get; set; }
        public string CustomNMEAPayloadDir { get; set; }
        public string STA8088_NMEA_PayloadDirR7 { get; set; }
        public string STA8088_NMEA_PayloadDirR8 { get; set; }
        public string STA8090_NMEA_PayloadDirR8 { get; set; }
        public string STA8088_STBIN_PayloadDirR7 { get; set; }
        public string STA8088_STBIN_PayloadDirR8 { get; set; }
        public string STA8090_STBIN_PayloadDirR8 { get; set; }
        public string ConfigFWSettingDir { get; set; }
        /// <summary>
        /// Setting CYRIVEL Rinex files directory
        /// </summary>
        public string CYRIVELRinexFilesDir { get; set; }
        public string TestPlanSampleDir { get; set; }
        /// <summary>
        /// If we skip configuration all the time on colors
        /// </summary>
        public bool PlayerSkip { get; set; }
        /// <summary>
        /// Low power timeout forced to be configured in sample querry.
        /// </summary>
        public bool LowPwrModeTimeOutEnable { get; set; }
        /// <summary>
        /// Default Rate for configuration
        /// </summary>
        public string DefaultBaudRate { get; set; }
        /// <summary>
        /// CYRIVEL Configuration
        /// </summary>
        public PredictiveConfig PredictiveGPSConfiguration { get; set; }

        /// <summary>
        /// Network proxy type
        /// </summary>
        public AlraLio.ProxyConfig.ProxyType ProxyType { get; set; }
        public string ProxyUserId { get; set; }
        public string ProxyUserPwd { get; set; }
        public string ProxyAddress { get; set; }
        public bool ProxyUseCredentials { get; set; }
        public bool ProxySaveCredentials { get; set; }
        public bool ProxyBypassOnLocal { get; set; }

    }

    /// <summary>
    /// A complete GNSS parameters for preference
    /// </summary>
    [Serializable()]
    public class GNSSSettings
    {
        public string NMEAStartUpString { get; set; }
        public string NMEATrigger { get; set; }
        public string BinStartUpString { get; set; }
        /// <summary>
        /// Hex text for a command id; AppSettings.TbinTriggerCommandId parses it, so it must be
        /// valid hexadecimal that fits in 16 bits.
        /// </summary>
        public string BinTrigger { get; set; }
        /// <summary>
        /// The sentence counts stay 0 until assigned, since this class has no constructor that sets
        /// them.
        /// </summary>
        public int NumGNGSASentence { get; set; }
        public int NumGPGSASentence { get; set; }
        public int NumGLGSASentence { get; set; }
    }
}
