using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AlraLio.Forms;
using AlraLio.Utils;
using GNSSStationCore;
using Tools;
using Xunit;
using Decoder = GNSSStationCore.Decoder;

namespace AlraLio.Tests
{
    using AppSettings = Tools.AppSettings;
    using Preferences = Tools.Preferences;

    /// <summary>
    /// Record and replay of 010: the toolbar's CTRL recorder on a receiver port fed by the test
    /// (a socat pty pair), the list of files written, the player's replay of a small log into
    /// the rover's position, and the kind of log a file holds.
    /// </summary>
    public class RecordReplayTests : IDisposable
    {
        private readonly string dir;

        public RecordReplayTests()
        {
            dir = Path.Combine(Path.GetTempPath(), "recreplay_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            if (AppSettings.Settings == null)
                AppSettings.Settings = new Preferences();
            string payload = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NMEA_Payload");
            AppSettings.Settings.User.STA8100_NMEA_PayloadDirR9 = payload;
            AppSettings.Settings.User.STA8090_NMEA_PayloadDirR8 = payload;
            // the rovers' working files (their data base) go to the user's log folder
            AppSettings.Settings.User.LogPath = dir;
            lock (SetupLock)
            {
                if (!SetupLoaded)
                    SetupLoaded = new Tools.GNSS.GNSSCfgBuilder().LoadSetup(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GNSS", "GNSSSetup.ini"));
            }
        }
        private static readonly object SetupLock = new object();
        private static bool SetupLoaded;

        public void Dispose()
        {
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        private static string Nmea(string body)
        {
            return "$" + body + "*" + TDecodeNmea.calcCrc(body) + "\r\n";
        }

        private static readonly string[] Epoch =
        {
            Nmea("GPRMC,123519.000,A,4807.038,N,01131.000,E,0.5,54.7,230394,,,A"),
            Nmea("GPGGA,123519.000,4807.038,N,01131.000,E,1,04,0.9,545.4,M,46.9,M,,"),
            Nmea("GPGSV,1,1,04,05,40,083,46,12,17,308,41,15,55,130,44,24,70,200,38"),
        };

        /// <summary> RTCM 3 message 1005 (content left at zero): preamble, length, payload, CRC-24Q </summary>
        private static byte[] Rtcm1005()
        {
            byte[] frame = new byte[3 + 19 + 3];
            frame[0] = 0xD3; frame[2] = 19; frame[3] = 0x3E; frame[4] = 0xD0;
            uint crc = 0;
            for (int i = 0; i < 22; i++)
            {
                crc ^= (uint)frame[i] << 16;
                for (int b = 0; b < 8; b++)
                {
                    crc <<= 1;
                    if ((crc & 0x1000000) != 0)
                        crc ^= 0x1864CFB;
                }
            }
            frame[22] = (byte)(crc >> 16); frame[23] = (byte)(crc >> 8); frame[24] = (byte)crc;
            return frame;
        }

        /// <summary>
        /// The windows of these tests live on one thread that keeps its message loop for the whole
        /// run, as the program's own window thread does. It is started when the test assembly
        /// loads, so it makes the first control of the process: Mono's WinForms posts
        /// (WindowsFormsSynchronizationContext, BackgroundWorker completions) to the thread that made
        /// the first control, and a thread that stopped pumping would leave them unserved, in these
        /// tests and in the others.
        /// </summary>
        internal static class WindowThread
        {
            public static Control Ui { get; private set; }

            [System.Runtime.CompilerServices.ModuleInitializer]
            internal static void Start()
            {
                // Tests make windows on their own threads too; Mono's X input-method calls are not
                // under its Xlib lock, and two threads in them at once crashed the test host.
                Environment.SetEnvironmentVariable("MONO_WINFORMS_XIM_STYLE", "disabled");
                ManualResetEvent ready = new ManualResetEvent(false);
                Thread loop = new Thread(() =>
                {
                    Ui = new Control();
                    Ui.CreateControl();
                    ready.Set();
                    // A control touched from another thread can break Mono's X event handling
                    // ("Collection was modified" in the expose code): the loop goes on after it
                    // instead of ending the test host.
                    for (bool running = true; running; )
                    {
                        try
                        {
                            Application.Run();
                            running = false;
                        }
                        catch (Exception)
                        {
                        }
                    }
                }) { IsBackground = true, Name = "windows of the tests" };
                loop.SetApartmentState(ApartmentState.STA);
                loop.Start();
                ready.WaitOne();
            }
        }

        /// <summary>
        /// Shows a window as the main window would, runs onShown on it, then closes it (unless
        /// onShown already did).
        /// </summary>
        private static void RunWindow(Func<Form> make, Action<Form> onShown)
        {
            WindowThread.Ui.Invoke((MethodInvoker)(() =>
            {
                using (Form form = make())
                {
                    form.Show();
                    Application.DoEvents();
                    onShown(form);
                    if (form.Visible)
                        form.Close();
                }
            }));
        }

        private static bool WaitFor(Func<bool> cond, int ms = 5000)
        {
            for (int i = 0; i < ms / 50 && !cond(); i++)
                Thread.Sleep(50);
            return cond();
        }

        /// <summary>
        /// The control recorder of the toolbar (tsMainStartStopRecorderNmea_Click) on a rover whose
        /// port is one end of a socat pty pair the test writes to: CTRL resumed, the sentences
        /// decoded, CTRL suspended with the "file closed" events collected; the file holds the
        /// sentences written meanwhile, as they were written.
        /// </summary>
        [Fact]
        public void ControlRecordingOfARoverHoldsTheSentencesItReceived()
        {
            string port = Path.Combine(dir, "ttyREC0"), line = Path.Combine(dir, "ttyREC1");
            System.Diagnostics.Process socat = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("socat",
                "pty,raw,echo=0,link=" + port + " pty,raw,echo=0,link=" + line) { UseShellExecute = false });
            string name = "rec_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            try
            {
                Assert.True(WaitFor(() => File.Exists(port) && File.Exists(line)), "no pty pair");
                Assert.True(GSM.Manager.AddRover(name, new TeseoInfo(ST_Product.product.GENERIC, new VersionNumber()),
                    new TSerialSettings(port, "115200", "8", "None", "One", "500", false),
                    new List<Decoder.DECODER_TYPE> { Decoder.DECODER_TYPE.NMEA_3_X }, null, null));
                IGNSSStationRover rover = GSM.IRover(name);
                Assert.True(((IGNSSStation)rover).Start(StreamRouter.TYPE.CONTROL));
                Func<bool> recording = () => GSM.Manager.GetRoverInformations()
                    .Any(info => info.StationName == name && info.Connected_control && info.Record_control);
                Assert.False(recording());

                rover.Resume(GNSSTag.Factory(null, /* logType */ "CTRL", /* extension */ null));
                Assert.True(recording());

                // two epochs: the first is published once the second begins
                string sent = string.Concat(Epoch)
                    + Nmea("GPRMC,123520.000,A,4807.038,N,01131.000,E,0.5,54.7,230394,,,A")
                    + Nmea("GPGGA,123520.000,4807.038,N,01131.000,E,1,04,0.9,545.4,M,46.9,M,,");
                IMD_GNSS md = GSM.GetMD_GNSS(name);
                using (FileStream other = new FileStream(line, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1, false))
                {
                    byte[] bytes = Encoding.ASCII.GetBytes(sent);
                    other.Write(bytes, 0, bytes.Length);
                    other.Flush();
                    // the decoder sits after the recorder on the route: once it has the fix, so has the file
                    Assert.True(WaitFor(() => { try { return md.GetPVT().ValueDecLatitudeIs != 0; } catch (NullReferenceException) { return false; } }),
                        "the rover decoded nothing");
                }

                List<string> records = new List<string>();
                rover.RegisterServiceEvent((sender, evt) =>
                {
                    foreach (StreamRouterEvent sre in evt.lSRE)
                        foreach (StreamPortEvent spe in sre.lportevents)
                            if (spe.Category == GNSSStation.EventCategory.INFO && spe.Media == "IOFILE" && spe.Message == "file closed")
                                records.Add(spe.Name);
                });
                rover.Suspend(GNSSTag.Factory(null, /* logType */ "CTRL", /* extension */ null));
                rover.RegisterServiceEvent(null);
                Assert.False(recording());

                string file = Assert.Single(records);
                Assert.Equal(dir, Path.GetDirectoryName(file));
                // in order and whole up to the suspend: at least the epoch the rover published and
                // the sentence that closed it
                string recorded = File.ReadAllText(file, Encoding.ASCII);
                Assert.StartsWith(recorded, sent);
                Assert.StartsWith(string.Concat(Epoch) + Nmea("GPRMC,123520.000,A,4807.038,N,01131.000,E,0.5,54.7,230394,,,A"), recorded);
                Assert.Equal(FileUtils.EReplayType.E_NMEA_REPLAY, FileUtils.GetFileReplayType(file));
            }
            finally
            {
                GSM.Manager.RemoveRover(name);
                socat.Kill();
                socat.WaitForExit();
            }
        }

        /// <summary>
        /// The assistance recorder of the toolbar (TSB_RECORD_ASSISTANCE_Click): CTRL resumed on
        /// every assistance, then suspended with the "file closed" events collected and listed.
        /// The assistance is a caster the test runs on loopback.
        /// </summary>
        [Fact]
        public void AssistanceRecordingHoldsWhatTheCasterSentAndIsListed()
        {
            // where an Ethernet assistance writes its log (a user setting of GNSSStationCore)
            System.Configuration.ApplicationSettingsBase coreSettings = (System.Configuration.ApplicationSettingsBase)
                typeof(GSM).Assembly.GetType("GNSSStationCore.Properties.Settings").GetProperty("Default").GetValue(null);
            coreSettings["StreamLog"] = dir;

            TcpListener caster = new TcpListener(IPAddress.Loopback, 0);
            caster.Start();
            List<TcpClient> clients = new List<TcpClient>();
            Thread accept = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient c = caster.AcceptTcpClient();
                        lock (clients) clients.Add(c);
                    }
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            }) { IsBackground = true };
            accept.Start();

            string name = "asr_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            EthernetSettings eth = new EthernetSettings { ServerAddress = "127.0.0.1", PortName = ((IPEndPoint)caster.LocalEndpoint).Port.ToString() };
            Assert.True(GSM.Manager.AddAssistance(AssistanceStationIdentity.Factory(name, eth, new List<Decoder.DECODER_TYPE> { Decoder.DECODER_TYPE.RTCM_3_5 })));
            IGNSSStationAssistance station = GSM.IAssistance(name);
            try
            {
                Assert.True(((IGNSSStation)station).Start(StreamRouter.TYPE.ASSISTANCE));
                Func<bool> recording = () => GSM.Manager.GetAssistanceInformations()
                    .Any(info => info.StationName == name && info.Connected && info.Record_Assistance);
                Assert.False(recording());

                // start: CTRL resumed on every assistance
                station.Resume(GNSSTag.Factory(null, /* logType */ "CTRL", /* extension */ null));
                Assert.True(recording());

                Assert.True(WaitFor(() => { lock (clients) return clients.Count > 0; }));
                byte[] bytes = Rtcm1005().Concat(Rtcm1005()).ToArray();
                lock (clients)
                    foreach (TcpClient c in clients)
                        c.GetStream().Write(bytes, 0, bytes.Length);
                string live = Directory.GetFiles(dir, "*_RTCM_" + name + ".rtcm").Single();
                // the decoder sits after the recorder on the route: once it has the frames, so has the file
                // (GetRtcmMsg copies the statistics while the decoder may add to them: try again then)
                Assert.True(WaitFor(() =>
                {
                    try
                    {
                        Dictionary<int, MD_Product.RTCMStatistics> msgs = GSM.GetMD_Product(name).GetRtcmMsg();
                        return msgs != null && msgs.ContainsKey(1005);
                    }
                    catch (InvalidOperationException)
                    {
                        return false;
                    }
                }), "the assistance stream did not arrive");

                // stop: the "file closed" events name the files written
                List<string> records = new List<string>();
                station.RegisterServiceEvent((sender, evt) =>
                {
                    foreach (StreamRouterEvent sre in evt.lSRE)
                        foreach (StreamPortEvent spe in sre.lportevents)
                            if (spe.Category == GNSSStation.EventCategory.INFO && spe.Media == "IOFILE" && spe.Message == "file closed")
                                records.Add(spe.Name);
                });
                station.Suspend(GNSSTag.Factory(null, /* logType */ "CTRL", /* extension */ null));
                station.RegisterServiceEvent(null);
                Assert.False(recording());

                string file = Assert.Single(records);
                Assert.Equal(live, file);
                Assert.Equal(bytes, File.ReadAllBytes(file));
                // and the player takes it for an RTCM log
                Assert.Equal(FileUtils.EReplayType.E_RTCM_REPLAY, FileUtils.GetFileReplayType(file));

                object[] listed = null;
                RunWindow(() => new FormOpenFileGenerated(Path.GetDirectoryName(file), records),
                    list => listed = list.Controls.OfType<ListBox>().Single().Items.Cast<object>().ToArray());
                Assert.Equal(new object[] { file }, listed);
            }
            finally
            {
                GSM.Manager.RemoveAssistance(name);
                caster.Stop();
                lock (clients)
                    foreach (TcpClient c in clients)
                        c.Close();
            }
        }

        /// <summary>
        /// The player's open-log request and its replay ticks: the log is taken for NMEA, the replay
        /// setup gives the hardware and decoders, a replay rover is added for the file, and each
        /// tick plays up to the next NMEA trigger until the log ends. A log the player gets no
        /// stream of is warned about and ejected, and the next Play click asks for a log again.
        /// </summary>
        [Fact]
        public void PlayerTicksDriveTheRoverPositionThroughTheLog()
        {
            // 20 one-second epochs going north by 0.1' each
            StringBuilder log = new StringBuilder();
            for (int i = 0; i < 20; i++)
            {
                string t = "1235" + (10 + i).ToString() + ".000";
                string lat = (4807.038 + 0.1 * i).ToString("0000.000", System.Globalization.CultureInfo.InvariantCulture);
                log.Append(Nmea("GPRMC," + t + ",A," + lat + ",N,01131.000,E,0.5,54.7,230394,,,A"));
                log.Append(Nmea("GPGGA," + t + "," + lat + ",N,01131.000,E,1,04,0.9,545.4,M,46.9,M,,"));
                log.Append(Nmea("GPGSV,1,1,04,05,40,083,46,12,17,308,41,15,55,130,44,24,70,200,38"));
            }
            string file = Path.Combine(dir, "walk_" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".txt");
            File.WriteAllText(file, log.ToString(), Encoding.ASCII);
            Assert.Equal(FileUtils.EReplayType.E_NMEA_REPLAY, FileUtils.GetFileReplayType(file));

            // the replay setup, left as it opens (generic receiver, NMEA 3.x) and confirmed
            FormReplaySetup setup = null;
            DialogResult answer = DialogResult.None;
            RunWindow(() => setup = new FormReplaySetup(), f =>
            {
                f.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                answer = f.DialogResult;
            });
            Assert.Equal(DialogResult.OK, answer);
            Assert.Equal(ST_Product.product.GENERIC, setup.HWType);
            Assert.Equal(new List<Decoder.DECODER_TYPE> { Decoder.DECODER_TYPE.NMEA_3_X }, setup.Decoders);

            // the session adds a rover that replays the file, named after it, and its panel lists
            // it (player_PlayerOpenLogReqEvt: AddRover, ForceUpdate, RefreshMainGuiSession)
            string rover = Path.GetFileNameWithoutExtension(file);
            RoverStationIdentity identity = new RoverStationIdentity
            {
                FileReplay = file,
                RoverName = rover,
                Product = new TeseoInfo(setup.HWType, new VersionNumber()),
                MainDecoders = setup.Decoders,
            };
            TSession previous = AppSession.GetApplicationSession();
            TSession session = null;
            FormSessionSetup panel = null;
            bool added = false;
            int rows = 0;
            WindowThread.Ui.Invoke((MethodInvoker)(() =>
            {
                session = new TSession { _FLPMainDock = new FlowLayoutPanel() };
                AppSession.Factory(session);
                ToolStrip noToolStrip = null;
                AlraLio.Data.TConfiguration noConfiguration = null;
                panel = new FormSessionSetup(ref noToolStrip, null, ref noConfiguration);
                added = session.AddRover(identity);
                session.ForceUpdate();
                panel.RefreshMainGuiSession();
                Application.DoEvents();
                panel.RefreshMainGuiSession();
                rows = ((System.Collections.IDictionary)typeof(FormSessionSetup)
                    .GetField("GraphicDevices", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(panel)).Count;
            }));
            Assert.True(added);
            Assert.Equal(1, rows);
            try
            {
                IGNSSStationRover station = GSM.IRover(rover);
                Assert.True(((IGNSSStation)station).Start(StreamRouter.TYPE.CONTROL));
                IMD_GNSS md = GSM.GetMD_GNSS(rover);
                StreamPort.Request tick = StreamPort.Request.FactoryUntilLabel(AppSettings.Settings.GNSS.NMEATrigger);

                // the position is published once an epoch is closed by the next one
                Func<double> latitude = () => { try { return md.GetPVT().ValueDecLatitudeIs; } catch (NullReferenceException) { return 0; } };

                Func<int, double> epoch = i => 48 + (7.038 + 0.1 * i) / 60;

                Assert.True(station.Play(tick));
                Assert.True(WaitFor(() => latitude() != 0), "no position after the first tick");
                double last = latitude();
                Assert.InRange(last, epoch(0) - 1e-6, epoch(17));

                // each tick moves the rover on, the last one reaches the end of the log
                int ticks = 1;
                while (station.Play(tick))
                {
                    Assert.True(++ticks < 20, "the replay did not end");
                    double before = last;
                    Assert.True(WaitFor(() => latitude() > before), "a tick did not move the rover");
                    last = latitude();
                }
                Assert.Equal(station.GetStreamInfo().Size, station.GetStreamInfo().ReadIndex);
                // the last epoch has no next one to close it: the rover stays on the one before
                Assert.True(WaitFor(() => Math.Abs(latitude() - epoch(18)) < 1e-6), "the rover did not reach the end of the log");
            }
            finally
            {
                WindowThread.Ui.Invoke((MethodInvoker)(() =>
                {
                    session.RemoveDevice(rover, true);
                    panel.Dispose();
                    AppSession.Factory(previous);
                }));
            }

            // the player's own Play click: the host adds the log's rover with no decoder chosen,
            // which gives the player no stream; it warns and asks the host to eject, and the next
            // Play click asks for a log again
            int opens = 0;
            Form host = null;
            AlraLio.Controls.Player player = null;
            Button play = null;
            WindowThread.Ui.Invoke((MethodInvoker)(() =>
            {
                session = new TSession { _FLPMainDock = new FlowLayoutPanel() };
                AppSession.Factory(session);
                ToolStrip noToolStrip = null;
                AlraLio.Data.TConfiguration noConfiguration = null;
                panel = new FormSessionSetup(ref noToolStrip, null, ref noConfiguration);
                host = new Form();
                player = new AlraLio.Controls.Player();
                host.Controls.Add(player);
                host.Show();
                play = (Button)typeof(AlraLio.Controls.Player).GetField("btnPlay", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(player);
                player.Register((o, e) =>
                {
                    if (++opens == 1)
                        session.AddRover(new RoverStationIdentity
                        {
                            FileReplay = file,
                            RoverName = rover,
                            Product = new TeseoInfo(ST_Product.product.GENERIC, new VersionNumber()),
                            MainDecoders = new List<Decoder.DECODER_TYPE>(),
                        });
                }, (o, e) => session.RemoveAllDevices());
            }));
            try
            {
                IAsyncResult click = WindowThread.Ui.BeginInvoke((MethodInvoker)(() => play.PerformClick()));
                Form warning = null;
                Assert.True(WaitFor(() => (warning = (Form)WindowThread.Ui.Invoke((Func<Form>)(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal)))) != null), "no warning for the log without a stream");
                WindowThread.Ui.Invoke((MethodInvoker)(() => warning.Close()));
                WindowThread.Ui.EndInvoke(click);
                Assert.Null(GSM.IRover(rover));
                WindowThread.Ui.Invoke((MethodInvoker)(() => play.PerformClick()));
                Assert.Equal(2, opens);
            }
            finally
            {
                WindowThread.Ui.Invoke((MethodInvoker)(() =>
                {
                    session.RemoveAllDevices();
                    panel.Dispose();
                    host.Dispose();
                    AppSession.Factory(previous);
                }));
            }
        }

        /// <summary>
        /// The player's go-last button during a replay moves the rover's log to its end and the
        /// slider with it.
        /// </summary>
        [Fact]
        public void PlayerGoLastMovesTheReplayToTheEndOfTheLog()
        {
            StringBuilder log = new StringBuilder();
            for (int i = 0; i < 20; i++)
                log.Append(string.Concat(Epoch));
            string file = Path.Combine(dir, "golast_" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".txt");
            File.WriteAllText(file, log.ToString(), Encoding.ASCII);
            string rover = Path.GetFileNameWithoutExtension(file);
            RoverStationIdentity identity = new RoverStationIdentity
            {
                FileReplay = file,
                RoverName = rover,
                Product = new TeseoInfo(ST_Product.product.GENERIC, new VersionNumber()),
                MainDecoders = new List<Decoder.DECODER_TYPE> { Decoder.DECODER_TYPE.NMEA_3_X },
            };
            TSession previous = AppSession.GetApplicationSession();
            TSession session = null;
            FormSessionSetup panel = null;
            Form form = null;
            AlraLio.Controls.Player player = null;
            Func<string, object> field = name => typeof(AlraLio.Controls.Player)
                .GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(player);
            WindowThread.Ui.Invoke((MethodInvoker)(() =>
            {
                session = new TSession { _FLPMainDock = new FlowLayoutPanel() };
                AppSession.Factory(session);
                ToolStrip noToolStrip = null;
                AlraLio.Data.TConfiguration noConfiguration = null;
                panel = new FormSessionSetup(ref noToolStrip, null, ref noConfiguration);
                Assert.True(session.AddRover(identity));
                form = new Form();
                player = new AlraLio.Controls.Player();
                form.Controls.Add(player);
                form.Show();
                player.InitPlayer(rover);
            }));
            try
            {
                IGNSSStationRover station = GSM.IRover(rover);
                Assert.True(station.GetStreamInfo().ReadIndex < station.GetStreamInfo().Size / 2);
                WindowThread.Ui.Invoke((MethodInvoker)(() => ((Button)field("btnGoLast")).PerformClick()));
                Assert.True(WaitFor(() => station.GetStreamInfo().ReadIndex == station.GetStreamInfo().Size), "the replay did not reach the end of the log");
                TrackBar slider = (TrackBar)field("trackBar");
                Assert.True(WaitFor(() => (int)WindowThread.Ui.Invoke((Func<int>)(() => slider.Maximum - slider.Value)) == 0), "the slider did not reach its end");
            }
            finally
            {
                WindowThread.Ui.Invoke((MethodInvoker)(() =>
                {
                    player.Stop();
                    session.RemoveDevice(rover, true);
                    panel.Dispose();
                    form.Dispose();
                    AppSession.Factory(previous);
                }));
            }
        }

        [Fact]
        public void ReplayTypeIsFoundInTheHeadOfALog()
        {
            // a recording starts wherever the stream was: here inside a sentence
            string nmea = Path.Combine(dir, "cut.txt");
            File.WriteAllText(nmea, "4.0,M,,*47\r\n" + string.Concat(Epoch), Encoding.ASCII);
            Assert.Equal(FileUtils.EReplayType.E_NMEA_REPLAY, FileUtils.GetFileReplayType(nmea));

            // two RTCM 3 frames after the end of a cut one
            string rtcm = Path.Combine(dir, "base.rtcm");
            File.WriteAllBytes(rtcm, new byte[] { 0x12, 0x34 }.Concat(Rtcm1005()).Concat(Rtcm1005()).ToArray());
            Assert.Equal(FileUtils.EReplayType.E_RTCM_REPLAY, FileUtils.GetFileReplayType(rtcm));
        }

        [Fact]
        public void AFileThatIsNotALogHasNoReplayType()
        {
            string text = Path.Combine(dir, "notes.txt");
            File.WriteAllText(text, "shopping list: $5 of bread\r\n0xD3 is not a frame\r\n", Encoding.ASCII);
            Assert.Equal(FileUtils.EReplayType.E_UNKNOWN_REPLAY, FileUtils.GetFileReplayType(text));

            string empty = Path.Combine(dir, "empty.txt");
            File.WriteAllBytes(empty, new byte[0]);
            Assert.Equal(FileUtils.EReplayType.E_UNKNOWN_REPLAY, FileUtils.GetFileReplayType(empty));
        }

        /// <summary>
        /// A data base saved by the recorder (a header that names the protocol, then one sequence
        /// a record) is replayed: the device takes the protocol of the header (the payload file it
        /// then asks for is not given), and the header and the records are read back. A file that
        /// starts with a type such files never hold is refused as a damaged file is: that type is
        /// not made, and the device reports that it could not be mounted.
        /// </summary>
        [Fact]
        public void DataBaseReplayReadsTheSavedFileAndRefusesOneHoldingAnotherType()
        {
            var element = new DBElementSerializable { Compound = 7 };
            element.Keys.Add("Latitude");
            element.Values.Add(new List<string> { "48.1173" });
            var sequence = new DBSequenceSerializable();
            sequence.Add(element);
            string file = Path.Combine(dir, "Record.db");
            string stray = Path.Combine(dir, "Stray.db");
            using (FileStream fs = File.Create(file))
            {
                new BinaryFormatter().Serialize(fs, new DBFileHeader { DeviceName = "Session_rover", DateTime = DateTime.Now, Protocol = AlraLio.Data.TDevice.EDeviceMode.E_DEVICE_MODE_TEXT });
                new BinaryFormatter().Serialize(fs, sequence);
            }
            using (FileStream fs = File.Create(stray))
            {
                new BinaryFormatter().Serialize(fs, new StrayRecord());
                new BinaryFormatter().Serialize(fs, sequence);
            }
            var multiplicity = new Dictionary<ushort, int> { { 7, 1 } };

            TSession session = new TSession { _FLPMainDock = new FlowLayoutPanel(), SessionName = "Session" };
            AlraLio.Data.TDevice device = null;
            IAsyncResult replay = WindowThread.Ui.BeginInvoke((MethodInvoker)(() =>
                device = new AlraLio.Data.TDevice(null, session, file, AlraLio.Data.TDevice.EReplayType.E_DATABASE_REPLAY)));
            // past the header, the replay asks for the payload file of the protocol: the user cancels
            Form ask = null;
            Assert.True(WaitFor(() => (ask = (Form)WindowThread.Ui.Invoke((Func<Form>)(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal)))) != null));
            WindowThread.Ui.Invoke((MethodInvoker)(() => ask.Close()));
            WindowThread.Ui.EndInvoke(replay);
            Assert.Equal(AlraLio.Data.TDevice.EDeviceMode.E_DEVICE_MODE_TEXT, device.DeviceMode);
            using (var db = new TDataBaseLowLayer(file, device, false, multiplicity))
            {
                Assert.Equal("Session_rover", db.Header.DeviceName);
                Assert.Equal(new List<string> { "48.1173" }, db.GetRecord(0).GetRecordValues(7)["Latitude"]);
            }

            int made = StrayRecord.Made;
            AlraLio.Data.TDevice refused = null;
            WindowThread.Ui.Invoke((MethodInvoker)(() =>
                refused = new AlraLio.Data.TDevice(null, session, stray, AlraLio.Data.TDevice.EReplayType.E_DATABASE_REPLAY)));
            Assert.Equal(AlraLio.Data.TDevice.EnumMountStatus.E_ERROR, refused.GetMountingStatus);
            using (var db = new TDataBaseLowLayer(stray, device, false, multiplicity))
                Assert.Null(db.GetRecord(0));
            Assert.Equal(made, StrayRecord.Made);
        }
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary> The compiler's module-initializer mark, which net48 does not define </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute { }
}
