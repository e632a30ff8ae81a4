using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;

using AlraLio;
using AlraLio.Assistance;
using AlraLio.Controls;
using GNSSStationCore;
using Xunit;
using Decoder = GNSSStationCore.Decoder;
using WindowThread = AlraLio.Tests.RecordReplayTests.WindowThread;

namespace AlraLio.Tests
{
    /// <summary>
    /// The correction stream of 010_AlraLio: an assistance source set up as the assistance form
    /// sets it up (saved setup, Ethernet control, session, station started on its assistance
    /// route), fed by the caster stand-in (stubs/caster/caster.py) on loopback. The setup form
    /// itself is behind the licence gate: its steps are called directly.
    /// </summary>
    [Collection("GNSSStationCore")]
    public class CorrectionStreamTests : IDisposable
    {
        private readonly string dir;
        private readonly TSession session = new TSession();
        private readonly System.Configuration.ApplicationSettingsBase coreSettings = (System.Configuration.ApplicationSettingsBase)
            typeof(GSM).Assembly.GetType("GNSSStationCore.Properties.Settings").GetProperty("Default").GetValue(null);
        private readonly object streamLog;

        public CorrectionStreamTests()
        {
            dir = Path.Combine(Path.GetTempPath(), "correction_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // where an Ethernet assistance writes its stream (a user setting of GNSSStationCore)
            streamLog = coreSettings["StreamLog"];
            coreSettings["StreamLog"] = dir;
        }

        public void Dispose()
        {
            foreach (string name in new List<string>(session.LstAssistances))
                session.RemoveAssistance(name);
            coreSettings["StreamLog"] = streamLog;
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        /// <summary>
        /// The caster's address as the user saves it (an assistance setup of Ethernet type),
        /// read back through the form's Ethernet control, and handed to the session as the form's
        /// Connect does.
        /// </summary>
        private AssistanceStationIdentity Identity(string name, int port)
        {
            AssistanceSetup setup = new AssistanceSetup
            {
                AssistanceName = name,
                AssType = AssistanceSetup.AssistanceType.ETHERNET,
                EthSetup = new EthernetSettings { ServerAddress = "127.0.0.1", PortName = port.ToString() },
            };
            using (EthernetSetup control = new EthernetSetup(setup.EthSetup))
                return AssistanceStationIdentity.Factory(name, control.LoadChoice(), new List<Decoder.DECODER_TYPE> { Decoder.DECODER_TYPE.RTCM_3_5 });
        }

        /// <summary>
        /// The assistance form on a saved setup naming the caster: Connect adds the source to the
        /// session and starts it; the stand-in's 1005, sent once a second, is framed, checked and
        /// counted by the RTCM decoder; View assistance shows it in the RTCM monitor with its
        /// period; Connect again stops and removes it.
        /// </summary>
        [Fact]
        public void AssistanceFormOnTheCaster_ReceivesDecodesAndShowsItsFramesOnceASecond()
        {
            int port = FreePort();
            string name = "caster_" + port;
            string config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            TSession previous = AppSession.GetApplicationSession();
            AppSession.Factory(session);
            Process caster = StartCaster(port);
            FormAssistanceEdition form = null;
            Form main = null;
            try
            {
                SaveSetup(name, port, EthernetSettings.PROTOCOL.TCPIP);
                Ui(() => form = new FormAssistanceEdition(0));
                Ui(() => Connect(form));
                Assert.Equal(new[] { name }, session.LstAssistances.ToArray());
                Assert.True(GSM.Manager.GetAssistanceInformation(name).Connected);
                // one assistance a session: a second source is refused
                Assert.False(session.AddAssitance(Identity(name + "b", port)));

                Assert.True(WaitFor(() => Rtcm(name).ContainsKey(1005) && Rtcm(name)[1005].FreeCounter >= 2, 6000));
                MD_Product.RTCMStatistics stat = Rtcm(name)[1005];
                Assert.Equal(new[] { 1005 }, new List<int>(Rtcm(name).Keys).ToArray());
                Assert.InRange((stat.TimeStamp - stat.PreviousTimeStamp).TotalSeconds, 0.5, 1.5);

                // View assistance (MainViewAssistanceMonitor): the layout's RTCM monitor in the main window
                Ui(() =>
                {
                    main = new Form { IsMdiContainer = true };
                    main.Show();
                    Assert.True(session.TSL[name].LoadFormDecodingRTCM(false));
                    session.TSL[name].formMonitoringRTCM.ToggleView(main);
                });
                DataGridView grid = (DataGridView)Field(session.TSL[name].formMonitoringRTCM, "DGV_RTCM_FRAMES");
                string[] row = null;
                Assert.True(WaitFor(() => (row = (string[])WindowThread.Ui.Invoke((Func<string[]>)(() => grid.Rows.Count == 0 ? null
                    : new[] { (string)grid.Rows[0].Cells[0].Value, (string)grid.Rows[0].Cells[1].Value, (string)grid.Rows[0].Cells[3].Value })))
                    != null, 4000));
                Assert.Equal(new[] { "Stationary RTK Reference Station ARP", "1005", "1.0 s" }, row);

                // Connect again: the source is stopped, reports its disconnection, and leaves the session
                List<string> closed = CloseEvents(name);
                Ui(() => Connect(form));
                Assert.Equal(new[] { "INFO disconnected" }, closed.Distinct().ToArray());
                Assert.Null(GSM.IAssistance(name));
                Assert.Empty(session.LstAssistances);
            }
            finally
            {
                Ui(() => { form?.Dispose(); main?.Dispose(); });
                caster.Kill();
                caster.WaitForExit(5000);
                caster.Dispose();
                AppSession.Factory(previous);
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            }
        }

        /// <summary>
        /// A saved setup naming the caster over UDP: the form's Ethernet control shows UDP and
        /// Connect opens the source over UDP; the caster learns of it from its first datagram and
        /// sends it its frames. Record assistance (CTRL resumed, then suspended) writes them whole,
        /// as received, to the file it names.
        /// </summary>
        [Fact]
        public void AssistanceOverUdp_ReceivesTheCasterFramesAndRecordsThem()
        {
            int port = FreePort();
            string name = "udpcaster_" + port;
            string config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            TSession previous = AppSession.GetApplicationSession();
            AppSession.Factory(session);
            Process caster = StartCaster(port);
            FormAssistanceEdition form = null;
            try
            {
                SaveSetup(name, port, EthernetSettings.PROTOCOL.UDP);
                Ui(() =>
                {
                    form = new FormAssistanceEdition(0);
                    form.Show();
                    EthernetSetup link = (EthernetSetup)((TableLayoutPanel)Field(form, "TLP_MAIN")).GetControlFromPosition(0, 1);
                    Assert.Equal("UDP", ((ComboBox)Field(link, "CB_PROTOCOL")).Text);
                    Connect(form);
                });
                Assert.True(GSM.Manager.GetAssistanceInformation(name).Connected);
                // (the counter is the decoder's count of the message once it is listed)
                Assert.True(WaitFor(() => Rtcm(name).ContainsKey(1005) && Rtcm(name)[1005].FreeCounter >= 2, 5000), "no frame over UDP");

                IGNSSStationAssistance station = GSM.IAssistance(name);
                station.Resume(GNSSTag.Factory(null, "CTRL", null));
                Assert.True(GSM.Manager.GetAssistanceInformation(name).Record_Assistance);
                ulong counted = Rtcm(name)[1005].FreeCounter;
                Assert.True(WaitFor(() => Rtcm(name)[1005].FreeCounter >= counted + 2, 4000));
                List<string> records = new List<string>();
                station.RegisterServiceEvent((sender, evt) =>
                {
                    foreach (StreamRouterEvent sre in evt.lSRE)
                        foreach (StreamPortEvent spe in sre.lportevents)
                            if (spe.Media == "IOFILE" && spe.Message == "file closed")
                                records.Add(spe.Name);
                });
                station.Suspend(GNSSTag.Factory(null, "CTRL", null));
                station.RegisterServiceEvent(null);

                byte[] log = File.ReadAllBytes(Assert.Single(records));
                // 1005 frames of 25 bytes (preamble, length 19, message, CRC), all alike
                Assert.True(log.Length >= 2 * 25 && log.Length % 25 == 0, "recorded " + log.Length + " bytes");
                Assert.Equal(new byte[] { 0xD3, 0x00, 19 }, log.Take(3).ToArray());
                for (int i = 25; i < log.Length; i += 25)
                    Assert.Equal(log.Take(25).ToArray(), log.Skip(i).Take(25).ToArray());

                List<string> closed = CloseEvents(name);
                Ui(() => Connect(form));
                Assert.Equal(new[] { "INFO disconnected" }, closed.Distinct().ToArray());
                Assert.Null(GSM.IAssistance(name));
            }
            finally
            {
                Ui(() => form?.Dispose());
                caster.Kill();
                caster.WaitForExit(5000);
                caster.Dispose();
                AppSession.Factory(previous);
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            }
        }

        /// <summary>
        /// A rover taking its corrections from the caster, added while the assistance streams (the
        /// device setup offers only assistances already there): the assistance route hands the
        /// stream to the rover's assistance bridge, which decodes it and writes it to the rover's
        /// assistance port (a pseudo-terminal whose other end the test keeps).
        /// </summary>
        [Fact]
        public void RoverWithTheCasterAsAssistance_GetsTheFramesOnItsAssistancePort()
        {
            int port = FreePort();
            string name = "fwdcaster_" + port;
            string rover = "fwdrover_" + port;
            if (Tools.AppSettings.Settings == null)
                Tools.AppSettings.Settings = new Tools.Preferences();
            string logPath = Tools.AppSettings.Settings.User.LogPath;
            Tools.AppSettings.Settings.User.LogPath = dir;
            string link = Path.Combine(dir, "ttyRTK");
            string received = Path.Combine(dir, "received.bin");
            // the receiver's side of the line: what reaches it is kept in a file
            Process line = Process.Start(new ProcessStartInfo("socat",
                "-u pty,raw,echo=0,link=\"" + link + "\" CREATE:\"" + received + "\"") { UseShellExecute = false });
            Process caster = StartCaster(port);
            try
            {
                Assert.True(WaitFor(() => File.Exists(link), 5000));
                Assert.True(session.AddAssitance(Identity(name, port)));
                Assert.True(((IGNSSStation)GSM.IAssistance(name)).Start(StreamRouter.TYPE.ASSISTANCE));
                Assert.True(GSM.Manager.AddRover(rover, new TeseoInfo(ST_Product.product.GENERIC, new Tools.VersionNumber()), null, null, null, null,
                    true, name, new TSerialSettings(link, "115200", "8", "None", "One", "500", false)));
                Assert.True(((IGNSSStation)GSM.IRover(rover)).Start());

                Assert.True(WaitFor(() => File.Exists(received) && new FileInfo(received).Length >= 2 * 25, 5000), "no frame on the rover's port");
                byte[] got = File.ReadAllBytes(received);
                Assert.Equal(new byte[] { 0xD3, 0x00, 19 }, got.Take(3).ToArray());
                Assert.Equal(got.Take(25).ToArray(), got.Skip(25).Take(25).ToArray());
                // the rover's own RTCM decoder has them too
                Assert.True(Rtcm(rover).ContainsKey(1005));
            }
            finally
            {
                if (GSM.IRover(rover) != null)
                {
                    ((IGNSSStation)GSM.IRover(rover)).Stop();
                    GSM.Manager.RemoveRover(rover);
                }
                caster.Kill();
                caster.WaitForExit(5000);
                caster.Dispose();
                line.Kill();
                line.WaitForExit(5000);
                Tools.AppSettings.Settings.User.LogPath = logPath;
            }
        }

        /// <summary>
        /// The saved assistance setup the form loads (Assistance0.xml in the user data folder,
        /// AppSettings.GetLocalUserData), here of Ethernet type naming the caster.
        /// </summary>
        private void SaveSetup(string name, int port, EthernetSettings.PROTOCOL protocol)
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
            string saved = Path.Combine(Tools.AppSettings.GetLocalUserData(), "Assistance0.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(saved));
            using (StreamWriter w = new StreamWriter(saved))
                new XmlSerializer(typeof(AssistanceSetup)).Serialize(w, new AssistanceSetup
                {
                    AssistanceName = name,
                    AssType = AssistanceSetup.AssistanceType.ETHERNET,
                    EthSetup = new EthernetSettings { ServerAddress = "127.0.0.1", PortName = port.ToString(), Protocol = protocol },
                });
        }

        /// <summary>
        /// The category and message of each "NTRIP disconnection" event the assistance reports (the
        /// station's broadcast may hold the same one more than once).
        /// </summary>
        private static List<string> CloseEvents(string name)
        {
            List<string> closed = new List<string>();
            GSM.IAssistance(name).RegisterServiceEvent((sender, evt) =>
            {
                foreach (StreamRouterEvent sre in evt.lSRE)
                    foreach (StreamPortEvent spe in sre.lportevents)
                        if (spe.Item == "NTRIP disconnection")
                            closed.Add(spe.Category + " " + spe.Message);
            });
            return closed;
        }

        private static void Connect(FormAssistanceEdition form)
        {
            typeof(FormAssistanceEdition).GetMethod("BT_CONNECT_Click", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(form, new object[] { form, EventArgs.Empty });
        }

        private static void Ui(Action a)
        {
            WindowThread.Ui.Invoke((MethodInvoker)(() => a()));
        }

        /// <summary>
        /// No saved setup: the form offers a serial source; choosing Ethernet puts the caster's
        /// address fields in the link cell in its place, and Save keeps the protocol chosen there.
        /// </summary>
        [Fact]
        public void AssistanceFormWithoutSetup_OffersSerialThenEthernetAndSavesTheProtocolChosen()
        {
            string config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
            // the user data folder the program makes at its start
            Directory.CreateDirectory(Tools.AppSettings.GetLocalUserData());
            try
            {
                Ui(() =>
                {
                    using (FormAssistanceEdition form = new FormAssistanceEdition(0))
                    {
                        form.Show();
                        TableLayoutPanel main = (TableLayoutPanel)Field(form, "TLP_MAIN");
                        Assert.IsType<UARTSetup>(main.GetControlFromPosition(0, 1));

                        ((ComboBox)Field(form, "CB_ASSISTANCE_TYPE")).SelectedItem = "ETHERNET";
                        EthernetSetup link = Assert.IsType<EthernetSetup>(main.GetControlFromPosition(0, 1));
                        Assert.Equal(3, main.Controls.Count);

                        ComboBox protocol = (ComboBox)Field(link, "CB_PROTOCOL");
                        Assert.Equal(new object[] { "TCP IP", "UDP" }, protocol.Items.Cast<object>().ToArray());
                        protocol.SelectedItem = "UDP";
                        typeof(FormAssistanceEdition).GetMethod("BT_SAVE_Click", BindingFlags.Instance | BindingFlags.NonPublic)
                            .Invoke(form, new object[] { form, EventArgs.Empty });
                    }
                });
                using (StreamReader r = new StreamReader(Path.Combine(Tools.AppSettings.GetLocalUserData(), "Assistance0.xml")))
                {
                    AssistanceSetup saved = (AssistanceSetup)new XmlSerializer(typeof(AssistanceSetup)).Deserialize(r);
                    Assert.Equal(AssistanceSetup.AssistanceType.ETHERNET, saved.AssType);
                    Assert.Equal(EthernetSettings.PROTOCOL.UDP, saved.EthSetup.Protocol);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            }
        }

        private static object Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        [Fact]
        public void AssistanceWhereNothingListens_DoesNotStartAndStaysDisconnected()
        {
            int port = FreePort();
            string name = "nocaster_" + port;
            Assert.True(session.AddAssitance(Identity(name, port)));

            Assert.False(((IGNSSStation)GSM.IAssistance(name)).Start(StreamRouter.TYPE.ASSISTANCE));
            Assert.False(GSM.Manager.GetAssistanceInformation(name).Connected);
            Assert.Empty(GSM.GetMD_Product(name).GetRtcmMsg());
        }

        /// <summary>
        /// The assistance form connected to the caster, then a new session (the session
        /// released): Connect adds the same source to the session again and starts it.
        /// </summary>
        [Fact]
        public void AssistanceForm_AfterANewSession_ConnectsTheSameSourceAgain()
        {
            int port = FreePort();
            string name = "again_" + port;
            string config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            TSession previous = AppSession.GetApplicationSession();
            Process caster = StartCaster(port);
            FormAssistanceEdition form = null;
            FormSessionSetup panel = null;
            try
            {
                SaveSetup(name, port, EthernetSettings.PROTOCOL.TCPIP);
                Ui(() =>
                {
                    AppSession.Factory(session);
                    ToolStrip noToolStrip = null;
                    AlraLio.Data.TConfiguration noConfiguration = null;
                    panel = new FormSessionSetup(ref noToolStrip, null, ref noConfiguration);
                    form = new FormAssistanceEdition(0);
                    Connect(form);
                    session.releaseSession();
                    Connect(form);
                });
                Assert.Equal(new[] { name }, session.LstAssistances.ToArray());
                Assert.Equal(new[] { name }, session.TSL.Keys.ToArray());
                Assert.True(GSM.Manager.GetAssistanceInformation(name).Connected);
            }
            finally
            {
                Ui(() => { form?.Dispose(); panel?.Dispose(); });
                caster.Kill();
                caster.WaitForExit(5000);
                caster.Dispose();
                AppSession.Factory(previous);
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            }
        }

        private static Dictionary<int, MD_Product.RTCMStatistics> Rtcm(string name)
        {
            // GetRtcmMsg copies the statistics while the decoder may add to them: try again then
            for (int i = 0; ; i++)
            {
                try { return GSM.GetMD_Product(name).GetRtcmMsg() ?? new Dictionary<int, MD_Product.RTCMStatistics>(); }
                catch (InvalidOperationException) when (i < 5) { Thread.Sleep(10); }
            }
        }

        private static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary> The caster stand-in on 127.0.0.1:port, for a station near Grenoble. </summary>
        private static Process StartCaster(int port)
        {
            string script = Path.Combine(RepositoryRoot(), "stubs", "caster", "caster.py");
            Process p = Process.Start(new ProcessStartInfo("python3", $"\"{script}\" {port} 45.19 5.72 212.0")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            Assert.StartsWith("listening", p.StandardOutput.ReadLine());
            return p;
        }

        private static string RepositoryRoot()
        {
            string d = AppDomain.CurrentDomain.BaseDirectory;
            while (d != null && !File.Exists(Path.Combine(d, "stubs", "caster", "caster.py")))
                d = Path.GetDirectoryName(d.TrimEnd(Path.DirectorySeparatorChar));
            return d;
        }

        private static bool WaitFor(Func<bool> cond, int ms)
        {
            for (int i = 0; i < ms / 50 && !cond(); i++)
                Thread.Sleep(50);
            return cond();
        }
    }
}
