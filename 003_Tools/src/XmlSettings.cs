/*
 * Persists application preferences as XML. UserSettings holds per-user folders, session, antenna
 * position and proxy options, with defaults set in its constructor. GNSSSettings holds protocol
 * start strings, triggers and sentence counts. Preferences creates both, then immediately replaces
 * each with its deserialized file or, on failure, with defaults, and records which happened in two
 * status flags. Saving user settings encrypts the proxy password and can blank the credentials for
 * serialization only, then restores the in-memory values. User settings live in the local user
 * data folder, and an older copy in the current directory is moved there on first read.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Tools.ExportInFile;

namespace Tools
{
    [Serializable]
    public class UserSettings
    {
        /// <summary>
        /// XmlSerializer runs this parameterless constructor before it sets properties. These
        /// defaults therefore also fill any element missing from a loaded file, and the folder
        /// creation below runs on every deserialization too.
        /// </summary>
        public UserSettings()
        {
            ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.SYSTEM, (int)ApplicationSystem.ID.USER_SETTINGS, Vortex.Collect);
            // Set default paths
            String sDefDir = AppSettings.GetMyDocuments("ST_Teseo_Suite" + "\\" + "ApplicationLogs");
            String sAppLogDir = AppSettings.GetMyDocuments("ST_Teseo_Suite" + "\\" + "Logs");
            String sSettingDir = AppSettings.GetMyDocuments("ST_Teseo_Suite" + "\\" + "Settings");
            String sFWConfigDir = AppSettings.GetMyDocuments("ST_Teseo_Suite" + "\\" + "FWConfig");
            String sFWSReportConfigDir = AppSettings.GetMyDocuments("ST_Teseo_Suite" + "\\" + "FWSReport");

            // Each folder has its own try block. A failure logs the error and points only that
            // setting at the current directory.
            try
            {
                if (!Directory.Exists(sDefDir)) { Directory.CreateDirectory(sDefDir); }
            }
            catch (Exception e) { log.SetError("Preferences {0}", e.ToString()); sDefDir = Environment.CurrentDirectory; }

            this.ApplicationLogFile = sDefDir;

            try
            {
                if (!Directory.Exists(sAppLogDir)) { Directory.CreateDirectory(sAppLogDir); }
            }
            catch (Exception e) { log.SetError("Preferences {0}", e.ToString()); sAppLogDir = Environment.CurrentDirectory; }

            this.LogPath = sAppLogDir;

            try
            {
                if (!Directory.Exists(sSettingDir)) { Directory.CreateDirectory(sSettingDir); }
            }
            catch (Exception e) { log.SetError("Preferences {0}", e.ToString()); sSettingDir = Environment.CurrentDirectory; }

            this.SettingsPath = sSettingDir;

            try
            {
                if (!Directory.Exists(sFWConfigDir)) { Directory.CreateDirectory(sFWConfigDir); }
            }
            catch (Exception e) { log.SetError("Preferences {0}", e.ToString()); sFWConfigDir = Environment.CurrentDirectory; }

            this.FWConfigPath = sFWConfigDir;

            try
            {
                if (!Directory.Exists(sFWSReportConfigDir)) { Directory.CreateDirectory(sFWSReportConfigDir); }
            }
            catch (Exception e) { log.SetError("Preferences {0}", e.ToString()); sFWSReportConfigDir = Environment.CurrentDirectory; }

            this.FWSReportConfigPath = sFWSReportConfigDir;
            
            this.LastSessionLoad = false;
            this.LastSessionLayoutPath = "";
            this.AutoDeviceDetection = true;
            this.AutoBaudRate = true;
            // Stored as a string, not a number.
            this.DefaultBaudRate = "115200";
            this.PlayerSkip = false;
            this.LowPwrModeTimeOutEnable = false;

            // Default Antenna Lat,Lon & Height
            this.strLatitudeAnt = "4055.04798";
            this.strLatDirAnt = "N";
            this.strLongitudeAnt = "01416.55162";
            this.strLonDirAnt = "E";
            this.strHeightAnt = "88.4330700090124";

            LastNMEALogPath = "";
            LastBinLogPath = "";
            LastDBLogPath = "";

            UseCustomNMEAPayload = false;
            CustomNMEAPayloadDir = "";
            // Relative paths; nothing in this class resolves them against a base folder.
            STA8088_NMEA_PayloadDirR7 = @"NMEA_Payload\STA8088_7";
            STA8088_NMEA_PayloadDirR8 = @"NMEA_Payload\STA8088_8";
            STA8090_NMEA_PayloadDirR8 = @"NMEA_Payload\STA8089_8090";
            ConfigFWSettingDir = "FW_Settings";
            TestPlanSampleDir = @"Tests\Samples";

            CYRIVELRinexFilesDir = "";

            ProxyUserId = "";
            ProxyUserPwd = "";
            ProxyAddress = "";
            ProxySaveCredentials = false;
            ProxyType = ProxyConfig.ProxyType.NO_PROXY;
            ProxyUseCredentials = false;
            ProxyBypassOnLocal = true;

        }

        #region public properties
        public string ApplicationLogFile { get; set; }
        public string LogPath { get; set; }
        public string SettingsPath { get; set; }
        public string FWConfigPath { get; set; }
        public string FWSReportConfigPath { get; set; }
        public Boolean LastSessionLoad { get; set; }
        public String LastSessionLayoutPath { get; set; }

        public String strLatitudeAnt { get; set; }
        public String strLatDirAnt { get; set; }
        public String strLongitudeAnt { get; set; }
        public String strLonDirAnt { get; set; }
        public String strHeightAnt { get; set; }

        public String LastNMEALogPath { get; set; }
        public String LastBinLogPath { get; set; }
        public String LastDBLogPath { get; set; }
        /// <summary>
        /// This and the other properties that the constructor does not set stay null by default.
        /// XmlSerializer writes no element for a null string.
        /// </summary>
        public String LastBinImagePath { get; set; }
        public String LastScriptSWConfigPath { get; set; }

        public String LastBinImageFile { get; set; }
        public String LastScriptSWConfigFile { get; set; }

        public String LastTestPlanScriptpath { get; set; }
        public String LastTestPlanScriptFile { get; set; }
        public Boolean AutoDeviceDetection { get; set; }
        public Boolean AutoBaudRate { get; set; }
        public Boolean UseCustomNMEAPayload { get; set; }
        public String CustomNMEAPayloadDir { get; set; }
        public String STA8088_NMEA_PayloadDirR7 { get; set; }
        public String STA8088_NMEA_PayloadDirR8 { get; set; }
        public String STA8090_NMEA_PayloadDirR8 { get; set; }
        public String STA8100_NMEA_PayloadDirR9 { get; set; }

        public String STA8088_STBIN_PayloadDirR7 { get; set; }
        public String STA8088_STBIN_PayloadDirR8 { get; set; }
        public String STA8090_STBIN_PayloadDirR8 { get; set; }
        public String STA8100_STBIN_PayloadDirR9 { get; set; }
        public String GNSSSetupIni { get; set; }
        public String ConfigFWSettingDir { get; set; }
        public String CYRIVELRinexFilesDir { get; set; }
        public String TestPlanSampleDir { get; set; }
        public Boolean PlayerSkip { get; set; }
        public Boolean LowPwrModeTimeOutEnable { get; set; }
        public String DefaultBaudRate { get; set; }
        public ProxyConfig.ProxyType ProxyType { get; set; }
        public String ProxyUserId { get; set; }
        /// <summary>
        /// Holds plain text in memory. SaveUserSettings encrypts it only for writing, and
        /// RestoreUserSettings decrypts it after reading.
        /// </summary>
        public String ProxyUserPwd { get; set; }
        public String ProxyAddress { get; set; }
        public Boolean ProxyUseCredentials { get; set; }
        public Boolean ProxySaveCredentials { get; set; }
        public Boolean ProxyBypassOnLocal { get; set; }
        #endregion
    }

    [Serializable]
    public class GNSSSettings
    {
        public string NMEAStartUpString { get; set; }
        public string NMEATrigger { get; set; }

        public string BinStartUpString { get; set; }
        public string BinTrigger { get; set; }
        public int NumGNGSASentence { get; set; }
        public int NumGPGSASentence { get; set; }
        public int NumGLGSASentence { get; set; }
    }

    public class Preferences
    {
        // Predefined
        private GNSSSettings _GNSS;

       // User defined
        private UserSettings _User;

        private const String GNSS_CONFIG_FILENAME = "ConfigGNSS.xml";
        private const String APP_DATA_FILENAME = "ConfigUser.xml";
        /// <summary>
        /// A single logger shared by all Preferences instances.
        /// </summary>
        private static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.SYSTEM, (int)ApplicationSystem.ID.PREFERENCE, Vortex.Collect);

        public GNSSSettings GNSS
        {
            get { return _GNSS; }
            set { _GNSS = value; }
        }

        public UserSettings User
        {
            get { return _User; }
            set { _User = value; }
        }

        /// <summary>
        /// True when the matching file was read successfully, false when defaults were used
        /// instead.
        /// </summary>
        public bool GNSSSettingsStatus { get; set; }
        public bool UserSettingsStatus { get; set; }

        /// <summary>
        /// The two objects created here are replaced by the restore calls. The UserSettings
        /// constructor therefore runs again, either during deserialization or in
        /// DefaultUserSettings.
        /// </summary>
        public Preferences()
        {
            _GNSS = new GNSSSettings();
            _User = new UserSettings();

            // Restore Settings
            GNSSSettingsStatus = RestoreGNSSSettings(ref _GNSS);
            UserSettingsStatus = RestoreUserSettings(ref _User);
        }

        public GNSSSettings DefaultGNSSSettings()
        {
            return new GNSSSettings()
            {
                NMEAStartUpString = "GNSSLIB",
                NMEATrigger = "RMC",
                BinStartUpString = "0102",
                BinTrigger = "0102",
                NumGNGSASentence = 2,
                NumGPGSASentence = 2,
                NumGLGSASentence = 2
            };
        }

        public UserSettings DefaultUserSettings()
        {
            return new UserSettings();
        }

        #region Save/Restore employed methods
        /// <summary>
        /// Temporarily changes the object passed in. It encrypts the password, optionally blanks
        /// both credentials, serializes, then puts back the saved values and decrypts the password,
        /// so on success the caller's object holds the same plain text it started with.
        /// </summary>
        public Boolean SaveUserSettings(UserSettings UserSetting)
        {
            try
            {
                if (UserSetting.ProxyUserPwd != null && UserSetting.ProxyUserPwd != "")
                {
                    UserSetting.ProxyUserPwd = CryptoParamStorage.PasswordEncryptor().encrypt(UserSetting.ProxyUserPwd);
                }
                // Captured after encryption, so the restore at 623 puts back ciphertext, which the
                // decryption at 629 then turns into plain text.
                string proxyUserId = UserSetting.ProxyUserId;
                string proxyUserPwd = UserSetting.ProxyUserPwd;
                // With ProxySaveCredentials off, the file gets empty user and password elements
                // while the in-memory values survive.
                if (!UserSetting.ProxySaveCredentials)
                {
                    UserSetting.ProxyUserId = "";
                    UserSetting.ProxyUserPwd = "";
                }

                XmlSerializer writer = new XmlSerializer(typeof(UserSettings));
                // Truncates an existing file, or creates the file and its folder.
                StreamWriter file = GetUserConfigFileStreamWriter();
                writer.Serialize(file, UserSetting);
                file.Close();

                if (!UserSetting.ProxySaveCredentials)
                {
                    UserSetting.ProxyUserId = proxyUserId;
                    UserSetting.ProxyUserPwd = proxyUserPwd;
                }

                if (UserSetting.ProxyUserPwd != null && UserSetting.ProxyUserPwd != "")
                {
                    UserSetting.ProxyUserPwd = CryptoParamStorage.PasswordEncryptor().decrypt(UserSetting.ProxyUserPwd);
                }
            }
            catch (Exception e)
            {
                log.SetError("Preferences {0}", e.ToString());
                return false;
            }

            return true;
        }

        public Boolean SaveGNSSSettings(GNSSSettings GNSSSetting)
        {
            try
            {
                XmlSerializer writer = new XmlSerializer(typeof(GNSSSettings));

                // StreamWriter overwrites any existing file. A missing folder makes it throw,
                // which is logged and reported as false.
                var file = new StreamWriter(GetConfigGNSSFilePath());
                writer.Serialize(file, GNSSSetting);
                file.Close();
            }
            catch (Exception e)
            {
                log.SetError("Preferences {0}", e.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// On any failure, such as a missing file or malformed XML, it logs, copies an existing
        /// file to a .bck file (overwriting an earlier backup), substitutes defaults and returns
        /// false. The unreadable file is kept before a later save overwrites it.
        /// </summary>
        public Boolean RestoreGNSSSettings(ref GNSSSettings GNSSSetting)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(GNSSSettings));
                var file = new StreamReader(GetConfigGNSSFilePath());

                GNSSSetting = (GNSSSettings)serializer.Deserialize(file);
                file.Close();
            }
            catch (Exception e)
            {
                log.SetError("Preferences {0}", e.ToString());

                if (System.IO.File.Exists(GetConfigGNSSFilePath()))
                {
                    System.IO.File.Copy(GetConfigGNSSFilePath(), GetConfigGNSSFilePath() + ".bck", true);
                }

                GNSSSetting = DefaultGNSSSettings();
                return false;
            }

            return true;
        }

        /// <summary>
        /// A missing file raises FileNotFoundException and is logged as a warning. Any other
        /// failure is logged as an error. Both cases apply defaults and return false, and unlike
        /// the GNSS restore they make no backup.
        /// </summary>
        public Boolean RestoreUserSettings(ref UserSettings UserSetting)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(UserSettings));
                var file = GetUserConfigFileStreamReader();

                UserSetting = (UserSettings)serializer.Deserialize(file);
                file.Close();

                // An absent password element keeps the constructor's empty string, so decryption
                // is skipped.
                if (UserSetting.ProxyUserPwd != "")
                {
                    UserSetting.ProxyUserPwd = CryptoParamStorage.PasswordEncryptor().decrypt(UserSetting.ProxyUserPwd);
                }

                // Recreates saved folders that no longer exist. A folder that cannot be created
                // falls back to the current directory for this session only.
                if (!Directory.Exists(UserSetting.ApplicationLogFile))
                {
                    try
                    {
                        Directory.CreateDirectory(UserSetting.ApplicationLogFile);
                    }
                    catch (Exception e)
                    {
                        log.SetError("Preferences {0}", e.ToString());
                        UserSetting.ApplicationLogFile = Environment.CurrentDirectory;
                    }

                }

                if (!Directory.Exists(UserSetting.LogPath))
                {
                    try
                    {
                        Directory.CreateDirectory(UserSetting.LogPath);
                    }
                    catch (Exception e)
                    {
                        log.SetError("Preferences {0}", e.ToString());
                        UserSetting.LogPath = Environment.CurrentDirectory;
                    }

                }

                if (!Directory.Exists(UserSetting.SettingsPath))
                {
                    try
                    {
                        Directory.CreateDirectory(UserSetting.SettingsPath);
                    }
                    catch (Exception e)
                    {
                        log.SetError("Preferences {0}", e.ToString());
                        UserSetting.SettingsPath = Environment.CurrentDirectory;
                    }

                }

                if (!Directory.Exists(UserSetting.FWConfigPath))
                {
                    try
                    {
                        Directory.CreateDirectory(UserSetting.FWConfigPath);
                    }
                    catch (Exception e)
                    {
                        log.SetError("Preferences {0}", e.ToString());
                        UserSetting.FWConfigPath = Environment.CurrentDirectory;
                    }

                }
            }
            catch (FileNotFoundException e)
            {
                log.SetWarning("User setting not found. Default settings were applied.", e);
                UserSetting = DefaultUserSettings();
                return false;
            }
            catch (Exception e)
            {
                log.SetError("Preferences {0}", e.ToString());
                log.SetError("Error while restoring user settings. Default settings were applied.", e);
                UserSetting = DefaultUserSettings();
                return false;
            }

            return true;
        }

        /// <summary>
        /// When the file is missing from the user data folder, a file with the same name in the
        /// current directory is moved there and read through one recursive call. The recursiveCall
        /// flag stops that call from trying the move again, so it either opens the file or throws
        /// FileNotFoundException.
        /// </summary>
        public StreamReader GetUserConfigFileStreamReader(bool recursiveCall = false)
        {
            var filePath = GetUserConfigFilePath();
            if (File.Exists(filePath))
            {
                return new StreamReader(filePath);
            }
            else
            {
                if (!recursiveCall && File.Exists(APP_DATA_FILENAME))
                {
                    log.SetInfo("Old {0} file found. Move it to AppData -> {1}", APP_DATA_FILENAME, filePath);
                    if (!Directory.Exists(GetUserConfigFolder()))
                    {
                        Directory.CreateDirectory(GetUserConfigFolder());
                    }
                    // The destination was just found missing, so the move does not collide with an
                    // existing file.
                    File.Move(APP_DATA_FILENAME, filePath);
                    return GetUserConfigFileStreamReader(recursiveCall:true);
                }
                else
                {
                    throw new FileNotFoundException("No configuration file found.");
                }
            }
        }

        public StreamWriter GetUserConfigFileStreamWriter()
        {
            string filePath = GetUserConfigFilePath();
            if (File.Exists(filePath))
            {
                return new StreamWriter(filePath);
            }
            else
            {
                // Creates the folder first, because File.CreateText does not create missing
                // directories.
                string userConfigFolder = GetUserConfigFolder();
                if (!Directory.Exists(userConfigFolder))
                {
                    Directory.CreateDirectory(userConfigFolder);
                }
                return File.CreateText(filePath);
            }
        }

        public string GetUserConfigFolder()
        {
            // An empty file name yields the folder path itself.
            return AppSettings.GetLocalUserData("");
        }

        public string GetUserConfigFilePath()
        {
            return AppSettings.GetLocalUserData(APP_DATA_FILENAME);
        }

        public string GetConfigGNSSFilePath()
        {
            return AppSettings.GetLocalAppData(GNSS_CONFIG_FILENAME);
        }
        #endregion


        /// <summary>
        /// Records the layout path and saves immediately, but only while last-session loading is
        /// enabled. Otherwise the call does nothing.
        /// </summary>
        public void NewLayout(String FilePath)
        {
            if (User.LastSessionLoad)
            {
                User.LastSessionLayoutPath = FilePath;
                SaveUserSettings(User);
            }
        }
    }
}
