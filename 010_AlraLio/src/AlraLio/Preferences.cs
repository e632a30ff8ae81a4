/*
 * Keeps the GNSS settings and user preferences, restores both from XML when constructed and writes
 * them back on request. GNSS settings live in ConfigGNSS.xml inside the folder that
 * Tools.AppSettings.GetLocalAppData returns. User settings live in ConfigUser.xml under the
 * roaming ApplicationData profile, and an older ConfigUser.xml found in the working directory is
 * moved there once. Any restore that fails falls back to factory values and reports false through
 * the status properties. The proxy password is kept decrypted in memory and encrypted only in the
 * saved file, so SaveUserSettings and RestoreUserSettings convert it in opposite directions.
 */
namespace AlraLio
{
    using System;
    using System.Xml.Serialization;
    using System.IO;
    using System.Windows.Forms;
    using CryptoParamStorage = Tools.CryptoParamStorage;

    public class Preferences
    {
        private GNSSSettings _GNSS;
        private UserSettings _User;

        /// <summary>
        /// Subfolder of the roaming ApplicationData folder that holds the user config file.
        /// </summary>
        private const string APP_DATA_FOLDER = @"DalbeRio\Teseo_Suite";
        /// <summary>
        /// Also used as a relative path to find an older config file in the current working
        /// directory.
        /// </summary>
        private const string APP_DATA_FILENAME = "ConfigUser.xml";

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
        /// Set by the constructor; false means that restore failed and factory values are in use.
        /// </summary>
        public bool GNSSSettingsStatus { get; set; }
        public bool UserSettingsStatus { get; set; }

        public Preferences()
        {
            _GNSS = new GNSSSettings();
            _User = new UserSettings();

            // Each restore uses ref to replace the object created just above, with either the
            // loaded settings or the defaults.
            GNSSSettingsStatus = this.RestoreGNSSSettings(ref _GNSS);
            UserSettingsStatus = this.RestoreUserSettings(ref _User);

        }
        /// <summary>
        /// Return a GNSSSetting object with factory values
        /// </summary>
        /// <returns></returns>
        public GNSSSettings DefaultGNSSSettings()
        {
            // Factory values: NMEA and binary start-up strings and triggers, plus two GSA
            // sentences each for GN, GP and GL.
            GNSSSettings GNSS = new GNSSSettings();

            GNSS.NMEAStartUpString   = "GNSSLIB";
            GNSS.NMEATrigger         = "RMC";

            GNSS.BinStartUpString    = "0102";
            GNSS.BinTrigger          = "0102";
            
            GNSS.NumGNGSASentence    = 2;
            GNSS.NumGPGSASentence    = 2;
            GNSS.NumGLGSASentence    = 2;

            return GNSS;
        }

        public UserSettings DefaultUserSettings()
        {
            // User defaults are whatever the UserSettings constructor sets.
            return new UserSettings();
        }

        /// <summary>
        /// Save user preferences inside ConfigUser.xml
        /// </summary>
        /// <returns></returns>
        public bool SaveUserSettings(UserSettings UserSetting)
        {
            try
            {
                // Encrypts the password in place on the passed object before serialization; null
                // or empty passwords are written unchanged.
                if (UserSetting.ProxyUserPwd != null && !UserSetting.ProxyUserPwd.Equals(""))
                {
                    UserSetting.ProxyUserPwd = CryptoParamStorage.PasswordEncryptor().encrypt(UserSetting.ProxyUserPwd);
                    

                }
                // Saves the id and the already-encrypted password so they can be put back after
                // the file is written with blank credentials.
                string UserId = UserSetting.ProxyUserId;
                string UserPwd = UserSetting.ProxyUserPwd;
                // With ProxySaveCredentials off, the file gets an empty id and password while the
                // caller's object keeps its values.
                if (!UserSetting.ProxySaveCredentials)
                {
                    UserSetting.ProxyUserId = "";
                    UserSetting.ProxyUserPwd = "";
                }

                XmlSerializer deserializer = new XmlSerializer(typeof(UserSettings));

                // Opening the writer truncates any existing file before the new content is
                // written.
                StreamWriter ConfigFile = GetUserConfigFileStreamWriter();

                deserializer.Serialize(ConfigFile, UserSetting);
                ConfigFile.Close();

                // Puts the caller's credentials back; the password is still encrypted here and is
                // decrypted just below.
                if (!UserSetting.ProxySaveCredentials)
                {
                    UserSetting.ProxyUserId = UserId;
                    UserSetting.ProxyUserPwd = UserPwd;
                }

                if(UserSetting.ProxyUserPwd != null && !UserSetting.ProxyUserPwd.Equals(""))
                {
                    // Leaves the caller's object holding the decrypted password again, the same
                    // form RestoreUserSettings produces. If anything above throws, the catch
                    // returns false without these steps, so the object can keep the encrypted or
                    // blanked values.
                    UserSetting.ProxyUserPwd = CryptoParamStorage.PasswordEncryptor().decrypt(UserSetting.ProxyUserPwd);
                }

            }
            catch (Exception e)
            {
                AppSettings.News(AppEnv.AppModule.SYSTEM, "Preferences " + e.ToString());
                return false;
            }
            return true;
        }
        /// <summary>
        /// Save GNSS settings inside ConfigGNSS.xml
        /// </summary>
        /// <returns></returns>
        public bool SaveGNSSSettings(GNSSSettings GNSSSetting)
        {
            try
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(GNSSSettings));

                // Tools' settings file (local application data), the one the program reads.
                StreamWriter ConfigFile = new StreamWriter(Tools.AppSettings.GetLocalAppData("ConfigGNSS.xml"));

                deserializer.Serialize(ConfigFile, GNSSSetting);
                ConfigFile.Close();

            }
            catch (Exception e)
            {
                AppSettings.News(AppEnv.AppModule.SYSTEM, "Preferences " + e.ToString());
                return false;
            }
            return true;
        }
        /// <summary>
        /// Restore retrieve GNSS setting from ConfigGNSS.xml
        /// </summary>
        /// <returns></returns>
        public bool RestoreGNSSSettings(ref GNSSSettings GNSSSetting)
        {
            try
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(GNSSSettings));
                StreamReader ConfigFile = new StreamReader(Tools.AppSettings.GetLocalAppData("ConfigGNSS.xml"));

                GNSSSetting = (GNSSSettings)deserializer.Deserialize(ConfigFile);
                ConfigFile.Close();

            }
            catch (Exception e)
            {
                // Any read failure, including a missing file, is logged and answered with factory
                // values.
                AppSettings.News(AppEnv.AppModule.SYSTEM, "Preferences " + e.ToString());
                // An unreadable file that exists is copied to ConfigGNSS.xml.bck, overwriting any
                // earlier backup, before the defaults take over; the original file stays in place
                // until the next save.
                if (File.Exists(Tools.AppSettings.GetLocalAppData("ConfigGNSS.xml")))
                    File.Copy(Tools.AppSettings.GetLocalAppData("ConfigGNSS.xml"), Tools.AppSettings.GetLocalAppData("ConfigGNSS.xml.bck"),true);
                GNSSSetting = DefaultGNSSSettings();
                return false;
            }
            return true;
        }
        /// <summary>
        /// Restore user settings from ConfigUser.xml
        /// </summary>
        /// <returns></returns>
        public bool RestoreUserSettings(ref UserSettings UserSetting)
        {
            try
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(UserSettings));
                // Throws FileNotFoundException when neither the roaming file nor an old local file
                // exists; the first catch below turns that into defaults.
                StreamReader ConfigFile = GetUserConfigFileStreamReader();
                UserSetting = (UserSettings)deserializer.Deserialize(ConfigFile);
                ConfigFile.Close();

                // A ProxyUserPwd stored as nil deserializes as null and is left as it is.
                if(UserSetting.ProxyUserPwd != null && !UserSetting.ProxyUserPwd.Equals(""))
                {
                    UserSetting.ProxyUserPwd = CryptoParamStorage.PasswordEncryptor().decrypt(UserSetting.ProxyUserPwd);
                }

                // ApplicationLogFile is treated as a folder. Each of the three folders is created
                // if it is missing, and if creation fails only that setting is replaced by the
                // current directory, while the rest still loads.
                if (!Directory.Exists(UserSetting.ApplicationLogFile))
                {
                    try
                    {
                        Directory.CreateDirectory(UserSetting.ApplicationLogFile);
                    }
                    catch (Exception e)
                    {
                        AppSettings.News(AppEnv.AppModule.SYSTEM, "Preferences " + e.ToString());
                        UserSetting.ApplicationLogFile = System.Environment.CurrentDirectory;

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
                        AppSettings.News(AppEnv.AppModule.SYSTEM, "Preferences " + e.ToString());
                        UserSetting.LogPath = System.Environment.CurrentDirectory;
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
                        AppSettings.News(AppEnv.AppModule.SYSTEM, "Preferences " + e.ToString());
                        UserSetting.SettingsPath = System.Environment.CurrentDirectory;
                    }
                }
            }
            catch (FileNotFoundException e)
            {
                // A missing file is expected on first run, so it is logged only as a warning,
                // unlike the error path below.
                log.Warn("User setting not found. Default settings were applied.", e);

                UserSetting = DefaultUserSettings();
                return false;
            }
            catch (Exception e)
            {
                AppSettings.News(AppEnv.AppModule.SYSTEM, "Preferences " + e.ToString());
                log.Error("Error while restoring user settings. Default settings were applied.", e);
                UserSetting = DefaultUserSettings();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets a {StreamReader} config file.
        /// It first looks for it inside application folder. If it's not there, uses application roaming folder.
        /// </summary> 
        /// <param name="recursiveCall">Prevent from an infinite recursion loop while checking for an old {ConfigUser.xml} file.</param>
        /// <exception cref="FileNotFoundException">If no config file has been found.</exception>
        public StreamReader GetUserConfigFileStreamReader(bool recursiveCall = false)
        {
            // If the file already exists in the roaming folder: take it
            var roamingUserConfig = GetUserConfigFilePath();
            // The roaming profile path is tried first.
            if (File.Exists(roamingUserConfig))
            {
                return new StreamReader(roamingUserConfig);
            }

            // Otherwise we have to create it
            else
            {
                /* Check if we have an old file, such as an installation from a version prior to v2.1.0, if yes move it in the roaming profile. */
                if (!recursiveCall && File.Exists(APP_DATA_FILENAME))
                {
                    // APP_DATA_FILENAME is a relative path, so this looks in the current working
                    // directory; the file is moved, not copied, so it no longer exists at the old
                    // location afterwards.
                    log.InfoFormat("Old {0} file found. Move it to AppData -> {1}", APP_DATA_FILENAME, roamingUserConfig);

                    // Create folder if it does not exist
                    if (!Directory.Exists(GetUserConfigFolder()))
                    {
                        // File.Move needs the target folder to exist.
                        Directory.CreateDirectory(GetUserConfigFolder());
                    }

                    // Move the file in AppData
                    File.Move(APP_DATA_FILENAME, roamingUserConfig);

                    // Call the method again, this time the file should be in AppData
                    return GetUserConfigFileStreamReader(true);
                }

                // Reached when there is no roaming file and either no old file exists or this is
                // the second call; recursiveCall being true stops the recursion after at most one
                // move.
                throw new FileNotFoundException("No configuration file found.");
            }
        }

        /// <summary>
        /// Both branches open the file to write from the start and replace any previous content;
        /// only the branch for a missing file creates the folder first.
        /// </summary>
        public StreamWriter GetUserConfigFileStreamWriter()
        {
            var roamingUserConfig = GetUserConfigFilePath();
            if(File.Exists(roamingUserConfig))
            {
                return new StreamWriter(roamingUserConfig);
            }
            else // Create the file in the roaming profile
            {
                // Check if folder exists
                var folder = GetUserConfigFolder();
                if(!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }

                return File.CreateText(roamingUserConfig);
            }
        }

        public string GetUserConfigFolder()
        {
            // ApplicationData is the current Windows user's roaming profile folder.
            return Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), // Roaming profile
                APP_DATA_FOLDER
            );
        }

        public string GetUserConfigFilePath()
        {
            return Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), // Roaming profile
                APP_DATA_FOLDER,
                APP_DATA_FILENAME
            );
        }

        /// <summary>
        /// Update last setting with the new layout file path
        /// </summary>
        public void NewLayout(string FilePath)
        {
            // The new layout path is stored and saved only when the user chose to reload the last
            // session; otherwise the call does nothing.
            if (User.LastSessionLoad)
            {
                User.LastSessionLayoutPath = FilePath;
                this.SaveUserSettings(User);
            }
        }

        // Instance of log4net
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger("Preferences");
    }
}
