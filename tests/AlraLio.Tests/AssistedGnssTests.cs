using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using AlraLio.CYRIVEL;
using GNSSStationCore;
using Tools;
using Xunit;

namespace AlraLio.Tests
{
    /// <summary>
    /// Assisted GNSS (CYRIVEL): the predictive job run through AlraLio.CYRIVEL.Predictive, with the
    /// assistance server played by the web stand-in (stubs/webserver/webserver.py, as the HTTP
    /// proxy), the seed converted by the converter stand-in (stubs/AGPSConverter) and the $PSTM
    /// lines kept as the rover's control port receives them. Under Mono no serial port of a rover
    /// opens (SerialPort.DataReceived, see SessionsTests), so the receiver's control port is a
    /// test port, and the receiver's answers are handed to the rover's product data as its data
    /// supervisor does when it decodes them.
    /// </summary>
    [Collection("Web stand-in")]
    public class AssistedGnssTests
    {
        [DllImport("__Internal")]
        static extern IntPtr mono_assembly_get_image(IntPtr assembly);
        [DllImport("__Internal")]
        static extern void mono_dllmap_insert(IntPtr image, string dll, string func, string tdll, string tfunc);

        static AssistedGnssTests()
        {
            // AlraLio.exe.config maps the converters to the stand-ins beside the program; under the
            // test runner the program runs from a shadow copy, where they are not: map them for
            // this assembly to the copies in the test folder.
            if (Type.GetType("Mono.Runtime") != null)
            {
                Assembly program = typeof(Predictive).Assembly;
                var field = program.GetType().GetField("_mono_assembly", BindingFlags.Instance | BindingFlags.NonPublic);
                IntPtr image = mono_assembly_get_image((IntPtr)field.GetValue(program));
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                mono_dllmap_insert(image, "agps_converter_dll.dll", "?agps_converter_main@@YAHHQAPAD@Z", Path.Combine(dir, "agps_converter_dll.dll"), "agps_converter_main");
                mono_dllmap_insert(image, "agps_converterv8_dll.dll", "?agps_converterv8_main@@YAHHQAPAD@Z", Path.Combine(dir, "agps_converterv8_dll.dll"), "agps_converterv8_main");
                mono_dllmap_insert(image, "Ephemeris_tool_RT_dll.dll", "?JSON_2_NMEA@@YAHPBD0DH@Z", Path.Combine(dir, "Ephemeris_tool_RT_dll.dll"), "JSON_2_NMEA");
            }
        }

        /// <summary>
        /// The seed the server gives is downloaded once the receiver has made the password,
        /// converted to $PSTMSTAGPSSATSEED commands (one a 32-byte block of the seed) and sent to
        /// the receiver line by line, each after the receiver's answer to the one before.
        /// </summary>
        [Fact]
        public void PredictiveSeed_IsDownloadedConvertedAndSentToTheReceiver()
        {
            byte[] seed = Enumerable.Range(0, 64).Select(i => (byte)(i * 7 + 3)).ToArray();
            using (Rig rig = new Rig("agps1"))
            using (WebStandIn web = new WebStandIn())
            {
                File.WriteAllBytes(Path.Combine(web.Folder, "RXNPredictedData"), seed);
                UseProxy(web.Port);

                List<string> errors;
                Assert.True(rig.Run(out errors), string.Join("; ", errors));

                List<string> lines = rig.Lines();
                Assert.StartsWith("$PSTMSTAGPSPASSGEN,", lines[0]);
                string[] sent = lines.Where(l => l.StartsWith("$PSTMSTAGPSSATSEED,")).ToArray();
                Assert.Equal(2, sent.Length);
                for (int b = 0; b < 2; b++)
                {
                    string hex = BitConverter.ToString(seed, b * 32, 32).Replace("-", "");
                    string body = string.Format("PSTMSTAGPSSATSEED,{0},{1}", b + 1, hex);
                    Assert.Equal(string.Format("${0}*{1}", body, TDecodeNmea.calcCrc(body)), sent[b]);
                }
                // the request carried the password the receiver made
                Assert.Contains("pw=" + Rig.Password, web.Log());
            }
        }

        /// <summary>
        /// With the assistance server not answering, the job ends in error after the download and
        /// nothing but the password request reaches the receiver.
        /// </summary>
        [Fact]
        public void PredictiveSeed_ServerDown_EndsInDownloadError()
        {
            using (Rig rig = new Rig("agps2"))
            {
                UseProxy(FreePort());

                List<string> errors;
                Assert.False(rig.Run(out errors));
                Assert.Contains(errors, e => e.Contains("Error while downloading the binary seed."));
                Assert.True(rig.Lines().All(l => l.StartsWith("$PSTMSTAGPSPASSGEN,")));
            }
        }

        /// <summary>
        /// Stop while the job waits to send the second seed block ends it with its cancel message
        /// and sends no more lines; a new job then sends the whole seed.
        /// </summary>
        [Fact]
        public void PredictiveSeed_Stop_EndsTheJobAndANewStartWorks()
        {
            using (Rig rig = new Rig("agps3"))
            using (WebStandIn web = new WebStandIn())
            {
                File.WriteAllBytes(Path.Combine(web.Folder, "RXNPredictedData"), new byte[64]);
                UseProxy(web.Port);

                List<string> errors;
                rig.Run(out errors, null, "Send command in 3 seconds");
                Assert.Contains("Cancel Predictive GPS worker.", rig.Updates);
                Assert.Single(rig.Lines(), l => l.StartsWith("$PSTMSTAGPSSATSEED,"));
                Assert.True(rig.Run(out errors), string.Join("; ", errors));
                Assert.Equal(3, rig.Lines().Count(l => l.StartsWith("$PSTMSTAGPSSATSEED,")));
            }
        }

        /// <summary>
        /// The real-time job with "Warm start" chosen in its panel sends the warm start before the
        /// converted ephemerides.
        /// </summary>
        [Fact]
        public void RealTime_WarmStartChosen_IsSentBeforeTheData()
        {
            using (Rig rig = new Rig("agps4"))
            using (var panel = new AlraLio.Controls.RealTimeAGNSSPanel { DownloadRTData = false, TransferToDevice = true, WarmRestart = true,
                Constellation_GPS = true, Constellation_GLONASS = false, Constellation_GALILEO = false, Constellation_BEIDOU = false, EphemerisDirectory = rig.Dir })
            {
                File.WriteAllText(Path.Combine(rig.Dir, "rt_data.json"), "[{\"sat\": 5, \"data\": \"0A0B\"}]");
                Type realTime = typeof(Predictive).Assembly.GetType("AlraLio.CYRIVEL.RealTime");
                List<string> errors;
                Assert.True(rig.Run(out errors, (CYRIVEL_Task)Activator.CreateInstance(realTime, panel.GetConfiguration(), rig.Name)), string.Join("; ", errors));
                List<string> lines = rig.Lines();
                Assert.Equal("$PSTMWARM*" + TDecodeNmea.calcCrc("PSTMWARM"), lines[0]);
                Assert.StartsWith("$PSTMEPHEM,5,2,0A0B*", lines[1]);
            }
        }

        /// <summary>
        /// The choices saved by the assistance panels come back when a panel opens again: the
        /// predictive protocol V7 with the systems the user picked, and the real-time custom time.
        /// </summary>
        [Fact]
        public void Panels_SavedChoices_AreShownAgain()
        {
            string[] files = { Tools.AppSettings.GetLocalUserData("PredictiveUserConfig.xml"), Tools.AppSettings.GetLocalUserData("RealTimeUserConfig.xml") };
            string[] kept = files.Select(f => File.Exists(f) ? File.ReadAllText(f) : null).ToArray();
            Directory.CreateDirectory(Path.GetDirectoryName(files[0]));
            try
            {
                using (var panel = new AlraLio.Controls.PredictiveGPSPanel())
                {
                    panel.Constellation_UseDefaults = false;
                    panel.Constellation_GPS = true;
                    panel.Constellation_GLONASS = false;
                    panel.SaveCurrentConfiguration();
                }
                using (var panel = new AlraLio.Controls.PredictiveGPSPanel())
                {
                    Assert.False(panel.Constellation_UseDefaults);
                    Assert.Equal(PredictiveConfig.ProcotolVersion.V7, panel.GetConfigurationObject().Version);
                }

                using (var panel = new AlraLio.Controls.RealTimeAGNSSPanel { EphemerisTime_CustomTime = new DateTime(2024, 3, 1, 14, 5, 30) })
                    panel.SaveCurrentConfiguration();
                using (var panel = new AlraLio.Controls.RealTimeAGNSSPanel())
                {
                    Assert.False(panel.EphemerisTime_UseCurrentTime);
                    Assert.Equal(new TimeSpan(14, 5, 30), panel.EphemerisTime_CustomTime.TimeOfDay);
                }
            }
            finally
            {
                for (int i = 0; i < files.Length; i++)
                    if (kept[i] == null) File.Delete(files[i]); else File.WriteAllText(files[i], kept[i]);
            }
        }

        /// <summary>
        /// Protocol V8: the seed the server builds for the systems asked (the default ones, GPS and
        /// GLONASS) is downloaded once the receiver has made the V8 password, converted to
        /// $PSTMSTAGPSSEEDPKT commands (a block a system, starting with its name) and sent line by line.
        /// </summary>
        [Fact]
        public void PredictiveSeedV8_IsDownloadedConvertedAndSentToTheReceiver()
        {
            using (Rig rig = new Rig("agps5", ST_Product.product.TESEO3_STA8090) { Version = PredictiveConfig.ProcotolVersion.V8 })
            using (WebStandIn web = new WebStandIn())
            {
                UseProxy(web.Port);

                List<string> errors;
                Assert.True(rig.Run(out errors), string.Join("; ", errors));

                List<string> lines = rig.Lines();
                Assert.StartsWith("$PSTMSTAGPS8PASSGEN,", lines[0]);
                string[] sent = lines.Where(l => l.StartsWith("$PSTMSTAGPSSEEDPKT,")).ToArray();
                Assert.Equal(2, sent.Length);
                Assert.StartsWith("$PSTMSTAGPSSEEDPKT,1,47505300", sent[0]);
                Assert.StartsWith("$PSTMSTAGPSSEEDPKT,2,474C4F00", sent[1]);
            }
        }

        /// <summary>
        /// Tools > CYRIVEL (TSession.CYRIVELPanelLoad) after the window was closed with its X
        /// button shows the same window again rather than a disposed one.
        /// </summary>
        [Fact]
        public void CyrivelWindow_ClosedThenOpenedAgain_IsShownAgain()
        {
            TSession session = new TSession();
            Form main = null;
            bool[] shown = (bool[])RecordReplayTests.WindowThread.Ui.Invoke((Func<bool[]>)(() =>
            {
                try
                {
                    main = new Form { IsMdiContainer = true };
                    main.Show();
                    session.CYRIVELPanelLoad(true, main);
                    FormSTAPGS first = session.formCYRIVEL;
                    first.Close();
                    session.CYRIVELPanelLoad(true, main);
                    return new[] { first.IsDisposed, session.formCYRIVEL == first && first.Visible };
                }
                finally
                {
                    main.Dispose();
                }
            }));
            Assert.Equal(new[] { false, true }, shown);
        }

        #region Helpers
        static void UseProxy(int port)
        {
            Tools.ProxyConfig.Type = Tools.ProxyConfig.ProxyType.USER_DEFINED;
            Tools.ProxyConfig.Address = "http://127.0.0.1:" + port;
            Tools.ProxyConfig.BypassOnLocal = false;
        }

        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        static string RepositoryRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (dir != null && !File.Exists(Path.Combine(dir, "stubs", "webserver", "webserver.py")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            Assert.NotNull(dir);
            return dir;
        }

        /// <summary>The web stand-in on a free loopback port, serving a temporary folder.</summary>
        sealed class WebStandIn : IDisposable
        {
            readonly Process process;
            readonly StringBuilder log = new StringBuilder();
            public readonly int Port;
            public readonly string Folder;

            public WebStandIn()
            {
                Port = FreePort();
                Folder = Path.Combine(Path.GetTempPath(), "agnss-web-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(Folder);
                string script = Path.Combine(RepositoryRoot(), "stubs", "webserver", "webserver.py");
                var psi = new ProcessStartInfo("python3", "\"" + script + "\" " + Port + " \"" + Folder + "\"")
                {
                    UseShellExecute = false,
                    RedirectStandardError = true,
                };
                process = Process.Start(psi);
                process.ErrorDataReceived += (s, e) => { lock (log) log.AppendLine(e.Data); };
                process.BeginErrorReadLine();
                for (int i = 0; i < 100; i++)
                {
                    try { using (new TcpClient("127.0.0.1", Port)) return; }
                    catch (SocketException) { Thread.Sleep(100); }
                }
                Dispose();
                throw new Exception("web stand-in did not start");
            }

            public string Log()
            {
                lock (log) return log.ToString();
            }

            public void Dispose()
            {
                if (!process.HasExited) process.Kill();
                process.WaitForExit();
                Directory.Delete(Folder, true);
            }
        }

        /// <summary>
        /// A rover (a replay of an empty log) whose control port is the DevicePort below: what the
        /// program sends to the receiver is kept line by line, and the password request and each
        /// seed line get the receiver's answer.
        /// </summary>
        sealed class Rig : IDisposable
        {
            public const string Password = "5a17c0de";
            public readonly string Name;
            public readonly List<string> Updates = new List<string>();
            readonly string dir;
            readonly DevicePort port;

            public PredictiveConfig.ProcotolVersion Version;

            public Rig(string name, ST_Product.product product = ST_Product.product.GENERIC)
            {
                Name = name + Guid.NewGuid().ToString("N").Substring(0, 6);
                dir = Path.Combine(Path.GetTempPath(), "agnss-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                if (Tools.AppSettings.Settings == null)
                    Tools.AppSettings.Settings = new Tools.Preferences();
                string payload = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NMEA_Payload");
                Tools.AppSettings.Settings.User.STA8090_NMEA_PayloadDirR8 = payload;
                Tools.AppSettings.Settings.User.STA8100_NMEA_PayloadDirR9 = payload;
                Tools.AppSettings.Settings.User.LogPath = dir;
                if (Tools.GNSS.GNSS.LBands == null || Tools.GNSS.GNSS.LBands.Count == 0)
                    new Tools.GNSS.GNSSCfgBuilder().LoadSetup(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GNSS", "GNSSSetup.ini"));

                string log = Path.Combine(dir, Name + ".txt");
                File.WriteAllText(log, "");
                Assert.True(GSM.Manager.AddReplay(log, new TeseoInfo(product, new VersionNumber()),
                    new List<GNSSStationCore.Decoder.DECODER_TYPE> { GNSSStationCore.Decoder.DECODER_TYPE.NMEA_3_X }));
                port = new DevicePort(Name);
                GSM.GetProduct(Name).LoadControleInterface(port);
            }

            public List<string> Lines()
            {
                return port.Lines();
            }

            public string Dir { get { return dir; } }

            /// <summary>The job (by default the predictive one, GPS only, protocol V7, seed of this
            /// hour), stopped at the first update holding stopAt.</summary>
            public bool Run(out List<string> errors, CYRIVEL_Task job = null, string stopAt = null)
            {
                PredictiveConfig config = PredictiveConfig.Default;
                config.Constellations = new List<AGPSConverter.Constellation> { AGPSConverter.Constellation.GPS };
                config.SeedFolderPath = dir;
                config.NmeaFolderPath = dir;
                config.RetryDelay = 1;
                config.Version = Version;
                var found = new List<string>();
                bool success = false;
                var done = new ManualResetEventSlim();
                job = job ?? new Predictive(config, Name);
                job.OnUpdate += (t, text) => { lock (Updates) Updates.Add(text); if (stopAt != null && text.Contains(stopAt)) t.Stop(); };
                job.OnError += (t, text, ex) => { lock (found) found.Add(text + (ex == null ? "" : " " + ex.Message)); };
                job.OnFinish += (t, ok) => { success = ok; done.Set(); };
                job.Start();
                Assert.True(done.Wait(60000), "the job did not end");
                errors = found;
                return success;
            }

            public void Dispose()
            {
                GSM.Manager.RemoveRover(Name);
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// The receiver's control port as the rover's product writes to it: each command line is
        /// kept, and the answers the receiver gives ($PSTMSTAGPSPASSRTN, $PSTMSTAGPSSATSEEDOK and their
        /// V8 forms) are handed to the rover's product data as the data supervisor does on decoding them.
        /// </summary>
        sealed class DevicePort : IStreamPort
        {
            readonly string rover;
            readonly List<string> lines = new List<string>();

            public DevicePort(string rover) { this.rover = rover; }

            public List<string> Lines()
            {
                lock (lines) return lines.ToList();
            }

            public ulong Write(string data)
            {
                foreach (string line in data.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    lock (lines) lines.Add(line);
                    ThreadPool.QueueUserWorkItem(_ => Answer(line));
                }
                return (ulong)data.Length;
            }

            void Answer(string line)
            {
                Thread.Sleep(50);
                if (line.StartsWith("$PSTMSTAGPSPASSGEN,"))
                    GSM.GetMD_Product(rover).InsertData(MD_Product.REQUEST_TYPE.PASSWORD_STAPGS,
                        new GNSSStationCore.CYRIVEL_RcvPasswordGenEventArgs { password = Rig.Password, success = true });
                else if (line.StartsWith("$PSTMSTAGPSSATSEED,"))
                    GSM.GetMD_Product(rover).InsertData(MD_Product.REQUEST_TYPE.SAT_SEED,
                        new GNSSStationCore.CYRIVEL_SatSeedEventArgs { success = true });
                else if (line.StartsWith("$PSTMSTAGPS8PASSGEN,"))
                    GSM.GetMD_Product(rover).InsertData(MD_Product.REQUEST_TYPE.PASSWORD_STAPGSV8,
                        new GNSSStationCore.CYRIVEL_RcvPasswordGen8EventArgs { password = Rig.Password, productID = "822bc043", success = true });
                else if (line.StartsWith("$PSTMSTAGPSSEEDPKT,"))
                    GSM.GetMD_Product(rover).InsertData(MD_Product.REQUEST_TYPE.SAT_SEEDV8,
                        new GNSSStationCore.CYRIVEL_SatSeedEventArgs { success = true });
            }

            public ulong Write(byte[] byteArray, ulong length) { return Write(Encoding.ASCII.GetString(byteArray, 0, (int)length)); }
            public bool IsStreamOpen() { return true; }
            public object GetDescriptor() { return null; }
            public ulong Read(ref string data, ulong Maxlength) { return 0; }
            public ulong Read(ref byte[] byteArray, ulong Maxlength) { return 0; }
            public bool RegisterReadEvent(Action<byte[], ulong> handler) { return false; }
            public bool StreamOpen() { return true; }
            public bool StreamClose() { return true; }
            public bool IsRecord() { return false; }
            public bool RegisterServiceEvent(Action<object, StreamPortEvent> act) { return false; }
            public bool ServiceEvent(object sender, StreamPortEvent evt) { return false; }
            public bool StreamResume(GNSSTag TAG) { return false; }
            public bool StreamSuspend(GNSSTag TAG) { return false; }
            public bool StreamPlay(StreamPort.Request request) { return false; }
            public StreamPort.Info StreamGetInfo() { return null; }
            public string media() { return "device"; }
            public GNSSTag Tag() { return null; }
            public string GetName() { return rover; }
            public bool Hook(string Hardware, bool state) { return false; }
            public GNSSStationCore.Decoder.MODE SetMode(GNSSStationCore.Decoder.MODE mode) { return mode; }
            public object SetTrigger(object trigger) { return null; }
        }
        #endregion
    }
}
