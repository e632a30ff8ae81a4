/*
 * Exercises the Tools services through their public entry points: ErrorIO messages routed by
 * Vortex filters into log files, user and GNSS settings written and read back, the licence gate,
 * the online map's per-client tracks, the NMEA command descriptor and CryptorEngine round trips.
 * Tests that touch settings or key files wrap their body in UserFolders, which points the XDG
 * variables at a fresh temporary root. On disposal it puts back the environment,
 * AppSettings.Settings and ProxyConfig.Type, because those are process-wide statics that every
 * test shares. The preference and proxy dialogs are driven by finding their controls by name and
 * clicking their buttons. Each dialog test then checks the statics that the rest of the program
 * reads. StrayRecord counts the instances a formatter builds through its OnDeserialized hook.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Xunit;
using ApplicationSystem = Tools.ApplicationSystem;
using AppSettings = Tools.AppSettings;
using CryptorEngine = Tools.CryptorEngine;
using ErrorIO = Tools.ErrorIO;
using LicenseFeatures = Tools.LicenseFeatures;
using OnLineMap = Tools.OnLineMap;
using Preferences = Tools.Preferences;
using ProxyConfig = Tools.ProxyConfig;
using Vortex = Tools.Vortex;

namespace AlraLio.Tests
{
    using ProxyConfig = Tools.ProxyConfig;
    using AppSettings = Tools.AppSettings;
    using Preferences = Tools.Preferences;

    /// <summary>
    /// The jobs Tools offers the other parts: the log sink, the settings files, the licence gate and
    /// the cryptor.
    /// </summary>
    public class ToolsTests
    {
        /// <summary>
        /// Points the per-user folders (XDG config and data) at a fresh temp folder for the time of
        /// one test, so settings and key files are read and written there only.
        /// </summary>
        private sealed class UserFolders : IDisposable
        {
            /// <summary>
            /// The unique temporary folder that both XDG variables point under; Dispose deletes it
            /// with everything the test wrote there.
            /// </summary>
            public string Root { get; private set; }
            /// <summary>
            /// The XDG values read before the change, null when the variable was unset; passing
            /// null back to SetEnvironmentVariable in Dispose removes the variable again.
            /// </summary>
            private readonly string oldConfig, oldData;
            // the settings and proxy loaded here stay in memory: the later tests get the former back
            private readonly Preferences oldSettings = AppSettings.Settings;
            /// <summary>
            /// Field initializers run before the constructor body, so the settings and proxy type
            /// are captured before any test step can change them.
            /// </summary>
            private readonly ProxyConfig.ProxyType oldProxy = ProxyConfig.Type;

            /// <summary>
            /// The root is created here, but its config and data subfolders are not; the code under
            /// test or CreatePayloadFolders makes them as needed.
            /// </summary>
            public UserFolders()
            {
                // The "N" format gives 32 hex digits without hyphens, so repeated or parallel runs
                // never share a root.
                Root = Path.Combine(Path.GetTempPath(), "ToolsTests_" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(Root);
                oldConfig = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
                oldData = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "data"));
            }

            /// <summary>
            /// The environment is put back first, then the statics, and the folder goes last; an
            /// IOException on delete, such as a file still open, is ignored so cleanup never fails
            /// the test.
            /// </summary>
            public void Dispose()
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfig);
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", oldData);
                AppSettings.Settings = oldSettings;
                ProxyConfig.Type = oldProxy;
                try { Directory.Delete(Root, true); } catch (IOException) { }
            }
        }

        /// <summary>
        /// Only a path is built; the file is not created, and callers delete it in finally, where
        /// File.Delete does not throw if the file was never written.
        /// </summary>
        private static string TempFile()
        {
            return Path.Combine(Path.GetTempPath(), "ToolsTests_" + Guid.NewGuid().ToString("N") + ".txt");
        }

        // ---- Vortex: ErrorIO messages reaching the log outputs -----------------------------

        [Fact]
        public void ErrorIOMessageReachesVortexFileOutput()
        {
            // The path is made before the try so the finally can always delete it.
            string logFile = TempFile();
            try
            {
                // Set up as the main program does: every group and ID, file output.
                Vortex.Filter filter = new Vortex.Filter(ApplicationSystem.labelGroup, ApplicationSystem.labelID);
                // The file output is attached to the filter before the filter is registered, so
                // the first message already has somewhere to go.
                filter.AddOutputIO(Vortex.Filter.IOType.File, logFile);
                AppSettings.AddVortexFilter(filter);

                // The group and ID passed here are what appear as "TOOLS TOOLS" in the logged
                // line, and Vortex.Collect is the sink that messages are handed to.
                ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.TOOLS, (int)ApplicationSystem.ID.TOOLS, Vortex.Collect);
                // The arguments are formatted into the message, so "port {0} lost" with "COM7"
                // becomes "port COM7 lost"; SetError returns true here because a sink is attached,
                // unlike the sinkless case further down.
                Assert.True(log.SetError("port {0} lost", "COM7"));
                log.SetInfo("plain info");

                // The sink is closed before the file is read, as the assertions expect every
                // written line to be in the file by then.
                AppSettings.CloseVortex();
                string[] lines = File.ReadAllLines(logFile);
                // Lines are matched with Contains, not equality, so whatever precedes the level on
                // each line does not affect the check.
                Assert.Contains(lines, l => l.Contains("ERROR TOOLS TOOLS : port COM7 lost"));
                Assert.Contains(lines, l => l.Contains("INFO TOOLS TOOLS : plain info"));
            }
            finally
            {
                File.Delete(logFile);
            }
        }

        /// <summary>
        /// A filter restricted to one group must let that group's messages through, drop the
        /// others, and write nothing once Vortex is closed.
        /// </summary>
        [Fact]
        public void VortexFilterDropsOtherGroupsAndClosedSinkWritesNothing()
        {
            string logFile = TempFile();
            try
            {
                // Only the KML group is listed, with every ID label, so a DATABASE message must
                // not pass.
                Vortex.Filter filter = new Vortex.Filter(new[] { "KML" }, ApplicationSystem.labelID);
                filter.AddOutputIO(Vortex.Filter.IOType.File, logFile);
                // This filter is registered directly on the Vortex instance rather than through
                // AppSettings.
                Vortex.GetVortex().AddFilter(filter);

                new ErrorIO((int)ApplicationSystem.GroupID.DATABASE, (int)ApplicationSystem.ID.DATABASE, Vortex.Collect).SetError("not for this filter");
                new ErrorIO((int)ApplicationSystem.GroupID.KML, (int)ApplicationSystem.ID.KML, Vortex.Collect).SetWarning("kept");
                // Closing sits between the kept warning and the last one, so the text after close
                // not reaching the file shows that a closed Vortex writes nothing.
                Vortex.GetVortex().Close();
                new ErrorIO((int)ApplicationSystem.GroupID.KML, (int)ApplicationSystem.ID.KML, Vortex.Collect).SetWarning("after close");

                // The whole text is read because the checks below are substring searches across
                // all lines.
                string text = File.ReadAllText(logFile);
                Assert.Contains("WARNING KML KML : kept", text);
                Assert.DoesNotContain("not for this filter", text);
                Assert.DoesNotContain("after close", text);
            }
            finally
            {
                File.Delete(logFile);
            }
        }

        [Fact]
        public void ErrorIOWithoutSinkOnlyRaisesFlagAndLabelsComeFromModel()
        {
            // With no sink, SetError reports false because nothing received the message, yet the
            // error flag is still raised.
            ErrorIO silent = new ErrorIO(0, 0);
            Assert.False(silent.SetError("nobody listens"));
            Assert.True(silent.IsError());

            string dir = Path.Combine(Path.GetTempPath(), "ToolsTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                // Each model line is "code,label"; the line without a comma must be skipped
                // without failing the load, since LoadErrorModel still returns true for this file.
                File.WriteAllLines(Path.Combine(dir, "Port.txt"), new[] { "3,Port busy", "no comma here", "4,Port gone" });
                // A code that is not a number makes the whole load return false.
                File.WriteAllLines(Path.Combine(dir, "Bad.txt"), new[] { "x,not a number" });
                // Built from null alone, this instance loads or refuses files by their content;
                // with nothing raised, LastErrorLabel gives its fixed "No error raised" text.
                ErrorIO model = new ErrorIO(null);
                Assert.True(model.LoadErrorModel(dir, "Port"));
                Assert.False(model.LoadErrorModel(dir, "Bad"));
                // A model name with no matching file gives false rather than an exception.
                Assert.False(model.LoadErrorModel(dir, "Missing"));
                Assert.Equal("No error raised", model.LastErrorLabel());

                // one made with a group and id loads labels too, and a raised code sends its label
                var infos = new List<ApplicationSystem.Information>();
                // infos.Add is the sink, so every Information the instance sends is collected in
                // the list.
                ErrorIO port = new ErrorIO(0, 0, infos.Add);
                Assert.True(port.LoadErrorModel(dir, "Port"));
                // Code 4 is looked up in the loaded model ("4,Port gone"), so exactly one message
                // carrying that label is sent, and Assert.Single fails on zero or several.
                Assert.True(port.SetError(4));
                Assert.Equal("Port gone", Assert.Single(infos).Comment);
            }
            finally
            {
                // The folder is deleted recursively with both model files in it.
                Directory.Delete(dir, true);
            }
        }

        // ---- AppSettings: settings saved and loaded back -----------------------------------

        private static void CreatePayloadFolders()
        {
            // AppSettings.Load asks the user about missing payload folders; they are made first.
            foreach (string sub in new[] { "NMEA_Payload\\STA8088_7", "NMEA_Payload\\STA8088_8", "NMEA_Payload\\STA8089_8090", "NMEA_Payload\\STA8100" })
                Directory.CreateDirectory(AppSettings.GetLocalAppData(sub));
        }

        /// <summary>
        /// Covers a full user-settings round trip under fresh per-user folders, including a proxy
        /// password kept encoded on disk.
        /// </summary>
        [Fact]
        public void AppSettingsSavedAndLoadedBack()
        {
            using (UserFolders folders = new UserFolders())
            {
                CreatePayloadFolders();
                // In fresh folders Load succeeds even though no settings file exists yet; the
                // status flag on the next line shows defaults were used.
                Assert.True(AppSettings.Load());
                Assert.False(AppSettings.Settings.UserSettingsStatus);   // no file yet: defaults

                AppSettings.Settings.User.DefaultBaudRate = "921600";
                AppSettings.Settings.User.ProxyType = ProxyConfig.ProxyType.USER_DEFINED;
                AppSettings.Settings.User.ProxySaveCredentials = true;
                AppSettings.Settings.User.ProxyUserId = "alice";
                AppSettings.Settings.User.ProxyUserPwd = "s3cret";
                // Saving must leave the in-memory password in plain text, as checked next; only
                // the written file holds it in another form.
                Assert.True(AppSettings.Settings.SaveUserSettings(AppSettings.Settings.User));
                Assert.Equal("s3cret", AppSettings.Settings.User.ProxyUserPwd);

                // The file path must lie under the temporary root, which shows the config path
                // follows XDG_CONFIG_HOME.
                string file = AppSettings.Settings.GetUserConfigFilePath();
                Assert.StartsWith(folders.Root, file);
                Assert.DoesNotContain("s3cret", File.ReadAllText(file));

                // A second Load reads the saved file back: the status turns true and every value
                // returns, the password decoded to its plain form.
                Assert.True(AppSettings.Load());
                Assert.True(AppSettings.Settings.UserSettingsStatus);
                Assert.Equal("921600", AppSettings.Settings.User.DefaultBaudRate);
                Assert.Equal(ProxyConfig.ProxyType.USER_DEFINED, AppSettings.Settings.User.ProxyType);
                Assert.Equal("alice", AppSettings.Settings.User.ProxyUserId);
                Assert.Equal("s3cret", AppSettings.Settings.User.ProxyUserPwd);
            }
        }

        /// <summary> A control of a dialog of the program, by its name. </summary>
        private static T Find<T>(System.Windows.Forms.Form form, string name) where T : System.Windows.Forms.Control
        {
            // Find searches child controls too; [0] throws if no control has that name, and the
            // cast throws if the control is of another type.
            return (T)form.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// File > Preferences: the trigger saved in the dialog is the one the program reads
        /// (Tools.AppSettings.Settings), and after a restart from another working folder too.
        /// </summary>
        [Fact]
        public void PreferencesSavedAreInForceAndAfterRestart()
        {
            // The working folder is changed below and restored in the finally, which runs before
            // UserFolders.Dispose.
            string cwd = Environment.CurrentDirectory;
            Preferences before = AppSettings.Settings;
            using (UserFolders folders = new UserFolders())
            {
                try
                {
                    CreatePayloadFolders();
                    Assert.True(AppSettings.Load());
                    // The dialog saves while the working folder is "a", and the reload below runs
                    // from "b", so a file found relative to the working folder would not be found
                    // again.
                    Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(folders.Root, "a")).FullName;
                    using (AlraLio.FormPreferences dialog = new AlraLio.FormPreferences())
                    {
                        // Show raises the form's Load event, so the dialog is in the state the
                        // user sees before the text is typed.
                        dialog.Show();
                        Find<System.Windows.Forms.TextBox>(dialog, "TB_NMEA_TRIGGER").Text = "GGA";
                        // PerformClick runs the Save button's Click handler just as a user click
                        // would.
                        Find<System.Windows.Forms.Button>(dialog, "BT_SAVE").PerformClick();
                    }
                    // The new trigger is already in the in-memory settings, without any reload.
                    Assert.Equal("GGA", AppSettings.Settings.GNSS.NMEATrigger);

                    Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(folders.Root, "b")).FullName;
                    // The reload from another working folder must still find the saved trigger.
                    Assert.True(AppSettings.Load());
                    Assert.Equal("GGA", AppSettings.Settings.GNSS.NMEATrigger);
                }
                finally
                {
                    // the other tests read the trigger of the settings in memory
                    AppSettings.Settings = before;
                    Environment.CurrentDirectory = cwd;
                }
            }
        }

        /// <summary>
        /// File > Proxy Settings: the proxy chosen with OK is the one the downloads get
        /// (ProxyConfig.GetWebProxyObject), and after a restart (settings loaded at start) too.
        /// </summary>
        [Fact]
        public void ProxySavedIsInForceFromTheStart()
        {
            // Covers the proxy chosen in the dialog being the one GetWebProxyObject returns, both
            // right after OK and after a reload.
            using (UserFolders folders = new UserFolders())
            {
                CreatePayloadFolders();
                Assert.True(AppSettings.Load());
                using (AlraLio.Forms.ProxySettings dialog = new AlraLio.Forms.ProxySettings())
                {
                    dialog.Show();
                    // A user-defined proxy with local bypass switched off is selected before OK is
                    // clicked.
                    Find<System.Windows.Forms.RadioButton>(dialog, "RB_USER_DEFINED").Checked = true;
                    Find<System.Windows.Forms.TextBox>(dialog, "TB_ADDRESS").Text = "http://127.0.0.1:18024";
                    Find<System.Windows.Forms.CheckBox>(dialog, "CB_BYPASS_LOCAL").Checked = false;
                    Find<System.Windows.Forms.Button>(dialog, "BT_OK").PerformClick();
                }
                // The tile URI is only a target to ask the proxy about; no request is sent.
                Uri tile = new Uri("http://tiles.example/1/2/3.png");
                // GetProxy gives the proxy URI to use for the target, which must be the address
                // typed in the dialog.
                Assert.Equal(new Uri("http://127.0.0.1:18024"), ProxyConfig.GetWebProxyObject().GetProxy(tile));

                // a new start: the process' proxy is unset until the settings are loaded
                ProxyConfig.Type = ProxyConfig.ProxyType.NO_PROXY;
                // Resetting both the type and the address leaves nothing in memory, so the next
                // assertion can only pass if Load sets them from the file.
                ProxyConfig.Address = null;
                Assert.True(AppSettings.Load());
                Assert.Equal(new Uri("http://127.0.0.1:18024"), ProxyConfig.GetWebProxyObject().GetProxy(tile));

                // the system's proxy, where the system sets none for the target: the download goes
                // straight to the target, not to the target taken as its proxy
                ProxyConfig.Type = ProxyConfig.ProxyType.SYSTEM_PROXY;
                // Both sides ask about the same target, so the assertion holds whatever proxy the
                // machine itself has configured.
                Assert.Equal(System.Net.WebRequest.GetSystemWebProxy().IsBypassed(tile), ProxyConfig.GetWebProxyObject(tile.ToString()).IsBypassed(tile));
                // The type is reset here as well, although Dispose also restores the value
                // captured at the start.
                ProxyConfig.Type = ProxyConfig.ProxyType.NO_PROXY;
            }
        }

        /// <summary>
        /// Checks that credentials are left out of the file when saving them is off, and that
        /// broken files fall back to defaults.
        /// </summary>
        [Fact]
        public void SettingsWithoutSavedCredentialsAndBrokenFilesFallBackToDefaults()
        {
            using (UserFolders folders = new UserFolders())
            {
                // A new Preferences reads the files in the fresh folders, where none exist yet.
                Preferences prefs = new Preferences();
                prefs.User.ProxySaveCredentials = false;
                prefs.User.ProxyUserId = "bob";
                prefs.User.ProxyUserPwd = "pw";
                // With ProxySaveCredentials false, the save keeps the user ID and password in
                // memory only.
                Assert.True(prefs.SaveUserSettings(prefs.User));
                Assert.Equal("bob", prefs.User.ProxyUserId);           // kept in memory
                // A fresh instance reads the saved file and gets an empty user ID, which shows the
                // credentials were not written.
                Assert.Equal("", new Preferences().User.ProxyUserId);   // but not written

                // Truncated XML replaces the user file just written.
                File.WriteAllText(prefs.GetUserConfigFilePath(), "<UserSettings><broken");
                // The GNSS file's folder is created first, since saving the user settings does not
                // make it.
                Directory.CreateDirectory(Path.GetDirectoryName(prefs.GetConfigGNSSFilePath()));
                File.WriteAllText(prefs.GetConfigGNSSFilePath(), "not xml");
                // Reading both broken files gives false statuses and the defaults 115200 and RMC.
                Preferences broken = new Preferences();
                Assert.False(broken.UserSettingsStatus);
                Assert.False(broken.GNSSSettingsStatus);
                Assert.Equal("115200", broken.User.DefaultBaudRate);
                Assert.Equal("RMC", broken.GNSS.NMEATrigger);
                // A .bck copy of the unreadable GNSS file is left beside it.
                Assert.True(File.Exists(prefs.GetConfigGNSSFilePath() + ".bck"));
            }
        }

        // ---- LicenseFeatures: gated features stay locked without a valid key ---------------

        [Fact]
        public void LicenseRefusesGatedFeatureWithNoKey()
        {
            // No key file exists in the fresh folders, so Check has nothing to unlock with.
            using (UserFolders folders = new UserFolders())
            {
                // Check is run first; IsFeatureAvailable then reflects its result.
                LicenseFeatures.Check();
                Assert.False(LicenseFeatures.IsFeatureAvailable(LicenseFeatures.FEATURES.DR_PANEL));
                Assert.False(LicenseFeatures.IsFeatureAvailable(LicenseFeatures.FEATURES.TEST_PLAN));
                Assert.True(LicenseFeatures.IsFeatureAvailable(LicenseFeatures.FEATURES.AGPS_RT));   // never gated
            }
        }

        /// <summary>
        /// A stored key that does not validate must leave the gated features locked.
        /// </summary>
        [Fact]
        public void LicenseRefusesStoredKeyThatIsNotForThisMachine()
        {
            using (UserFolders folders = new UserFolders())
            {
                // On Unix, .NET maps SpecialFolder.ApplicationData to XDG_CONFIG_HOME, so the key
                // file lands under the temporary root.
                string keyDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ST TESEOSUITE");
                Directory.CreateDirectory(keyDir);
                File.WriteAllText(Path.Combine(keyDir, "key.txt"), "not-a-licence-key\n");

                List<string> stored = new List<string>();
                // Load fills the list passed by ref and returns a count, at least one here for the
                // single stored line.
                Assert.True(LicenseFeatures.Load(ref stored) >= 1);
                Assert.Contains("not-a-licence-key", stored);

                // Check runs after the key is stored; the gated features must still be refused.
                LicenseFeatures.Check();
                Assert.False(LicenseFeatures.IsFeatureAvailable(LicenseFeatures.FEATURES.FW_CONFIG));
                Assert.False(LicenseFeatures.IsFeatureAvailable(LicenseFeatures.FEATURES.PGPS));
            }
        }

        // ---- OnLineMap: tracks of up to four clients on the map ---------------------------

        [Fact]
        public void OnLineMapKeepsTrackPerClientAndRefusesAFifth()
        {
            // Covers the per-client tracks, the four colour slots and freeing a slot when a client
            // is cleared.
            OnLineMap map = new OnLineMap();
            // View is called with both flags false before any point is added.
            map.View(false, false);
            Assert.True(map.AddGnssPoint("rover1", new OnLineMap.Point(48.85, 2.35)));
            Assert.True(map.AddGnssPoint("rover1", new OnLineMap.Point(48.86, 2.36), true));   // history dot + live pin
            Assert.True(map.AddDRPoint("rover1", new OnLineMap.Point(48.87, 2.37)));
            // The marker count is checked after three calls for one client: a first point, a live
            // point and a DR point.
            Assert.Equal(3, map.gmap.Overlays[0].Markers.Count);
            Assert.Equal(48.85, map.gmap.Position.Lat, 6);                                    // first point centres the map

            System.Drawing.Color gnss = System.Drawing.Color.Empty, dr = System.Drawing.Color.Empty;
            // GetLegend fills both colours through ref and returns true only for a known client;
            // GNSS and DR must get different colours.
            Assert.True(map.GetLegend("rover1", ref gnss, ref dr));
            Assert.NotEqual(gnss, dr);

            // Rovers 2 to 4 take the three slots left after rover1.
            for (int i = 2; i <= 4; i++)
                Assert.True(map.AddGnssPoint("rover" + i, new OnLineMap.Point(45, i)));
            Assert.False(map.AddGnssPoint("rover5", new OnLineMap.Point(45, 5)));               // four colour slots only
            Assert.False(map.GetLegend("rover5", ref gnss, ref dr));

            // ClearDR removes rover1's one DR marker: the 3 markers of rover1 plus one each for
            // rovers 2 to 4 make 6, and 6 minus 1 gives 5.
            map.ClearDR("rover1");
            Assert.Equal(5, map.gmap.Overlays[0].Markers.Count);
            // ClearAll drops the client itself, which frees its slot for rover5.
            map.ClearAll("rover1");
            Assert.DoesNotContain("rover1", map.GetClient());
            Assert.True(map.AddGnssPoint("rover5", new OnLineMap.Point(45, 5)));                // slot freed
        }

        /// <summary>
        /// Checks that each of the four slots colours both its history dot and its live pin with
        /// that client's GNSS legend colour.
        /// </summary>
        [Fact]
        public void OnLineMapHistoryTrailTakesTheClientsOwnColour()
        {
            OnLineMap map = new OnLineMap();
            map.View(false, false);
            for (int i = 1; i <= 4; i++)
            {
                string client = "rover" + i;
                Assert.True(map.AddGnssPoint(client, new OnLineMap.Point(45, i)));
                Assert.True(map.AddGnssPoint(client, new OnLineMap.Point(45.01, i), true));
                var markers = map.gmap.Overlays[0].Markers;
                // The second call, with the live flag set, adds the last two markers: the history
                // dot then the live pin; the casts throw if either is of another marker type.
                var history = (GMap.NET.WindowsForms.Markers.GMarkerGoogle)markers[markers.Count - 2];
                var live = (GMap.NET.WindowsForms.Markers.GMarkerGoogle)markers[markers.Count - 1];
                System.Drawing.Color gnss = System.Drawing.Color.Empty, dr = System.Drawing.Color.Empty;
                Assert.True(map.GetLegend(client, ref gnss, ref dr));
                // Colours are compared as ARGB integers because Color equality also compares
                // whether the colour is a named one.
                Assert.Equal(gnss.ToArgb(), live.Color.ToArgb());
                Assert.Equal(gnss.ToArgb(), history.Color.ToArgb());
            }
        }

        // ---- NMEA command descriptor: id, type and acknowledgement bits -------------------

        [Fact]
        public void NmeaDescriptorReadsTheAcknowledgementBitsOfACommandId()
        {
            // The descriptor file is written to the temporary folder under a new GUID and removed
            // in the finally.
            string file = Path.Combine(Path.GetTempPath(), "nmea-" + Guid.NewGuid() + ".xml");
            // 0x40000001: ACK, NMEA, id 1; 0x20000102: NACK, PSTM, id 2; 5: no acknowledgement
            File.WriteAllText(file, "<NMEA><LCommand>"
                + "<Command><Name>1073741825</Name><Label>$PSTMSAVEPAROK</Label></Command>"
                + "<Command><Name>536871170</Name><Label>$PSTMSETPARERROR</Label></Command>"
                + "<Command><Name>5</Name><Label>$GPGGA</Label></Command>"
                + "</LCommand></NMEA>");
            try
            {
                Tools.GNSS.NMEA nmea;
                // The loader returns success as a bool and hands the parsed descriptor back
                // through the out parameter.
                Assert.True(Tools.GNSS.NMEA.Load_NMEA_descriptor(file, out nmea));
                // The acknowledgement text comes from the bits of each Name: ACK, NACK, or "--"
                // when neither is set.
                Assert.Equal(new[] { "ACK OK", "NACK KO", "--" }, nmea.LCommand.ConvertAll(c => c.GetAck));
                // The IDs 1, 2 and 5 are what remain of each Name once the acknowledgement and
                // type parts are set aside.
                Assert.Equal(new ushort[] { 1, 2, 5 }, nmea.LCommand.ConvertAll(c => c.ID));
                // The label type is taken from the Name too, so 5 and the ACK command read as NMEA
                // and the NACK one as PSTM.
                Assert.Equal(new[] { "NMEA", "PSTM", "NMEA" }, nmea.LCommand.ConvertAll(c => c.GetLabelType));
            }
            finally
            {
                File.Delete(file);
            }
        }

        // ---- CryptorEngine -----------------------------------------------------------------

        [Fact]
        public void CryptorEngineEncryptThenDecrypt()
        {
            // The accented character checks that non-ASCII text survives the round trip; the
            // ciphertext must be non-empty and differ from the input.
            string cipher = CryptorEngine.Encrypt("proxy password é", true, CryptorEngine.SECRET_KEY_COLLECTION.CUST2STORAGE);
            Assert.NotEqual("", cipher);
            Assert.NotEqual("proxy password é", cipher);
            Assert.Equal("proxy password é", CryptorEngine.Decrypt(cipher, true, CryptorEngine.SECRET_KEY_COLLECTION.CUST2STORAGE));

            // A round trip with the flag false and the other key must also give back the input.
            string plainKeyCipher = CryptorEngine.Encrypt("abc", false, CryptorEngine.SECRET_KEY_COLLECTION.SUPPORT2CUST);
            Assert.Equal("abc", CryptorEngine.Decrypt(plainKeyCipher, false, CryptorEngine.SECRET_KEY_COLLECTION.SUPPORT2CUST));
        }

        [Fact]
        public void CryptorEngineGivesEmptyTextOnBadInput()
        {
            // Text that is not Base64 gives an empty string rather than an exception.
            Assert.Equal("", CryptorEngine.Decrypt("%%% not base64 %%%", true, CryptorEngine.SECRET_KEY_COLLECTION.CUST2STORAGE));
            Assert.Equal("", CryptorEngine.Decrypt("QUJD", true, CryptorEngine.SECRET_KEY_COLLECTION.CUST2STORAGE));   // 3 bytes: not a whole block
            // A null plaintext also gives an empty string.
            Assert.Equal("", CryptorEngine.Encrypt(null, true, CryptorEngine.SECRET_KEY_COLLECTION.CUST2STORAGE));
        }
    }

    /// <summary>
    /// A serializable type that no file of the program holds. It counts the ones a formatter
    /// makes, so a test can tell that a reader refused it.
    /// </summary>
    [Serializable]
    public class StrayRecord
    {
        /// <summary>
        /// A static counter shared by every instance; a test compares it before and after a read to
        /// see whether one was built.
        /// </summary>
        public static int Made;

        /// <summary>
        /// OnDeserialized runs only when a formatter builds the object, so instances made with new
        /// are never counted.
        /// </summary>
        [OnDeserialized]
        private void Counted(StreamingContext context)
        {
            // Each deserialized instance adds exactly one to the count.
            Made++;
        }
    }
}
