using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

using AlraLio;
using AlraLio.Controls;
using AlraLio.Data;
using GNSSStationCore;
using Tools;
using Xunit;
using WindowThread = AlraLio.Tests.RecordReplayTests.WindowThread;

namespace AlraLio.Tests
{
    /// <summary>
    /// Sessions and devices of 010_AlraLio: a rover on the receiver stand-in
    /// (stubs/receiver/receiver.py on a pseudo-terminal), watched and commanded through the
    /// program's own classes.
    /// </summary>
    [Collection("GNSSStationCore")]
    public class SessionsTests
    {
        /// <summary>
        /// A rover on the stand-in's ports: the NMEA feed of its monitor (StreamFilter) gets the
        /// sentences, its docked status panel the position, its debug monitor the debug port's
        /// trace, a parameter read is answered, a wrong
        /// parameter gets the error answer, and a cold start (TCmdSystem) loses the fix.
        /// </summary>
        [Fact]
        public void Rover_OnTheStandIn_IsMonitoredAndAnswersCommands()
        {
            using (Rig rig = new Rig("ses1"))
            {
                List<string> sentences = rig.Sentences;

                // monitor: the standard sentences and the $PSTM lines come through the filter
                Assert.True(WaitFor(() => Has(sentences, "$GPGGA,") && Has(sentences, "$GPGSV,") && Has(sentences, "$PSTMTG,"), 8000));
                // status panel: the position of the reduced PVT is shown
                Assert.True(WaitFor(() => rig.Dock.GetValue("Latitude") != "", 8000));
                // debug monitor: the trace of the debug port
                FiltrableTextBox debugView = (FiltrableTextBox)typeof(FormDebugMonitor).GetField("logViewBox", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(rig.Debug);
                Assert.True(WaitFor(() => { Flush(debugView); return rig.Debug.DebugText.Contains("][NAV] fix 3D"); }, 8000));

                // parameter read of the current configuration, answered by a $PSTMSETPAR
                Assert.True(GSM.GetProduct(rig.Name).GetNMEAReadCommand(201, ST_Product.STORAGE_TYPE.CURRENT));
                Assert.True(WaitFor(() => Has(sentences, "$PSTMSETPAR,1201,80000c"), 5000));

                // a parameter the receiver does not have: error answer
                Assert.True(GSM.GetProduct(rig.Name).GetNMEAReadCommand(999, ST_Product.STORAGE_TYPE.CURRENT));
                Assert.True(WaitFor(() => Has(sentences, "$PSTMGETPARERROR"), 5000));

                // cold start: the next GGA has no fix
                int before = Count(sentences);
                // TCmdSystem is internal to the program: called as the tool bar's cold start calls it
                typeof(FormDataDock).Assembly.GetType("AlraLio.TCmdSystem").GetMethod("SendColdStart").Invoke(null, new object[] { rig.Name });
                Assert.True(WaitFor(() => Snapshot(sentences).Skip(before).Any(s => s.StartsWith("$GPGGA,") && s.Split(',')[6] == "0"), 5000));
            }
        }

        /// <summary>
        /// What the stand-in writes on its port, recorded and replayed as a log by a rover (the
        /// program's replay path, which needs no serial port): its monitor feed (StreamFilter) gets
        /// the standard and $PSTM sentences, its docked status panel the position and fix.
        /// </summary>
        [Fact]
        public void StandInOutput_ReplayedByARover_ReachesTheMonitorAndTheStatusDock()
        {
            string dir = Path.Combine(Path.GetTempPath(), "sessions-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                Rig.Setup(dir);
                string link = Path.Combine(dir, "ttySES0");
                string rover = "standin" + Guid.NewGuid().ToString("N").Substring(0, 6);
                string log = Path.Combine(dir, rover + ".txt");
                Process receiver = StartReceiver(link, null);
                try
                {
                    // three seconds of the receiver's port, read as a file (the first fix comes
                    // two seconds after power-up)
                    using (FileStream port = new FileStream(link, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1, false))
                    using (FileStream file = File.Create(log))
                    {
                        byte[] buffer = new byte[4096];
                        Stopwatch watch = Stopwatch.StartNew();
                        while (watch.ElapsedMilliseconds < 3500)
                        {
                            int n = port.Read(buffer, 0, buffer.Length);
                            file.Write(buffer, 0, n);
                        }
                    }
                }
                finally
                {
                    StopReceiver(receiver);
                }

                Assert.True(GSM.Manager.AddReplay(log, new TeseoInfo(ST_Product.product.GENERIC, new VersionNumber()),
                    new List<Decoder.DECODER_TYPE> { Decoder.DECODER_TYPE.NMEA_3_X }));
                List<string> sentences = new List<string>();
                StreamFilter filter = new StreamFilter(rover, new TConfiguration(null));
                FormDataDock dock = new FormDataDock(rover);
                try
                {
                    filter.NMEA_Msg += (sender, e) => { lock (sentences) sentences.Add(e.objMessageIn.Message); };
                    filter.UpdateFilter(filter.NMEAFilter.Keys.ToList());
                    filter.Run();
                    IGNSSStationRover station = GSM.IRover(rover);
                    Assert.True(((IGNSSStation)station).Start());
                    Assert.True(station.Play(StreamPort.Request.FactoryToEnd()));

                    Assert.True(WaitFor(() => Has(sentences, "$GPGGA,") && Has(sentences, "$GPRMC,") && Has(sentences, "$PSTMTG,"), 5000));
                    // the fix of the replayed epochs: 8 satellites used, a latitude near the track's centre
                    Assert.True(WaitFor(() => dock.GetValue("Sats used") == "8", 5000));
                    Assert.StartsWith("45", dock.GetValue("Latitude").TrimStart('+', ' '));
                }
                finally
                {
                    filter.Stop();
                    dock.Dispose();
                    GSM.Manager.RemoveRover(rover);
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Automatic port detection as the tool bar runs it (TSerialPortManagement): the stand-in's
        /// port is found as a control port with the receiver's versions; the session takes the
        /// detected receiver and asks to connect all its devices, and the session panel opens the
        /// port of the new device (its row had no port selected). A port with nothing behind it is
        /// not taken for a receiver: the no-device path.
        /// </summary>
        [Fact]
        public void Detection_FindsTheStandIn_AndConnectAllOpensItsPort()
        {
            string dir = Path.Combine(Path.GetTempPath(), "sessions-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Rig.Setup(dir);
            string link = Path.Combine(dir, "ttySES0");
            string silent = Path.Combine(dir, "ttySES9");
            Process receiver = StartReceiver(link, null);
            Process nothing = Process.Start(new ProcessStartInfo("socat", string.Format("pty,link={0},raw,echo=0 pty,raw,echo=0", silent)) { UseShellExecute = false });
            TSession previous = AppSession.GetApplicationSession();
            TSession session = null;
            FormSessionSetup panel = null;
            string rover = "detected" + Guid.NewGuid().ToString("N").Substring(0, 6);
            try
            {
                Assert.True(WaitFor(() => File.Exists(silent), 5000));
                object detection = Detect(silent, link);
                TPortDiscovery port = Assert.Single(DetectionResult<List<TPortDiscovery>>(detection, "GetCtrlPorts"));
                Assert.Equal(link, port.StrNameCom);
                Assert.Empty(DetectionResult<List<TPortDiscovery>>(detection, "GetDbgPorts"));
                Assert.Contains(port.RawVersionInfo, v => v.Contains("BINIMG_"));

                // the detected receiver joins the session (as the main window's AddDetectedRover)
                RoverStationIdentity identity = new RoverStationIdentity
                {
                    RoverName = rover,
                    Product = new TeseoInfo(port.RawVersionInfo.ToArray()),
                    MainSerial = port.GetSettings,
                    MainDecoders = new List<Decoder.DECODER_TYPE> { Decoder.DECODER_TYPE.NMEA_3_X },
                };
                bool added = false;
                WindowThread.Ui.Invoke((MethodInvoker)(() =>
                {
                    session = new TSession { _FLPMainDock = new FlowLayoutPanel() };
                    AppSession.Factory(session);
                    ToolStrip noToolStrip = null;
                    AlraLio.Data.TConfiguration noConfiguration = null;
                    panel = new FormSessionSetup(ref noToolStrip, null, ref noConfiguration);
                    added = session.AddRover(identity);
                    session.ForceUpdate();
                    session.RequestConnectAllDevices();
                }));
                Assert.True(added);
                Assert.True(WaitFor(() => GSM.Manager.GetRoverInformation(rover).Connected_control, 5000));

                // with only the silent port, nothing is found
                Assert.Equal(0, DetectionResult<int>(Detect(silent), "NbPortsFound"));
            }
            finally
            {
                WindowThread.Ui.Invoke((MethodInvoker)(() =>
                {
                    if (session != null && session.LstRovers.Contains(rover))
                        session.RemoveDevice(rover, true);
                    if (panel != null)
                        panel.Dispose();
                    AppSession.Factory(previous);
                }));
                StopReceiver(receiver);
                StopReceiver(nothing);
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// The session panel's row of a device on the stand-in, connected with Rec. ticked by its own
        /// button, then disconnected by it: the row keeps its Rec. box as it was, free to change (the
        /// panel's refresh read the port, which closes on its own thread, and locked or cleared the
        /// row), and unticked it leaves the next connection unrecorded; ticked again, Connect all
        /// records (its refresh of the panel cleared the box of a row not connected).
        /// </summary>
        [Fact]
        public void SessionPanelRow_AfterADisconnect_ItsRecordBoxCanBeChanged()
        {
            string dir = Path.Combine(Path.GetTempPath(), "sessions-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Rig.Setup(dir);
            string link = Path.Combine(dir, "ttySES0");
            Process receiver = StartReceiver(link, null);
            TSession previous = AppSession.GetApplicationSession();
            TSession session = null;
            FormSessionSetup panel = null;
            string rover = "row" + Guid.NewGuid().ToString("N").Substring(0, 6);
            Func<GNSSStationRover.Information> info = () => GSM.Manager.GetRoverInformation(rover);
            try
            {
                object row = null;
                bool added = false;
                WindowThread.Ui.Invoke((MethodInvoker)(() =>
                {
                    session = new TSession { _FLPMainDock = new FlowLayoutPanel() };
                    AppSession.Factory(session);
                    ToolStrip noToolStrip = null;
                    AlraLio.Data.TConfiguration noConfiguration = null;
                    panel = new FormSessionSetup(ref noToolStrip, null, ref noConfiguration);
                    added = session.AddRover(new RoverStationIdentity
                    {
                        RoverName = rover,
                        Product = new TeseoInfo(ST_Product.product.GENERIC, new VersionNumber()),
                        MainSerial = new TSerialSettings(link, "115200", "8", "None", "One", "500", false),
                        MainDecoders = new List<Decoder.DECODER_TYPE> { Decoder.DECODER_TYPE.NMEA_3_X },
                    });
                    // as Add device does (FormSessionSetup_FormGUIEvent): the panel makes the row
                    session.ForceUpdate();
                    panel.Show();
                    row = ((System.Collections.IDictionary)typeof(FormSessionSetup)
                        .GetField("GraphicDevices", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(panel))[rover];
                }));
                Assert.True(added);
                // TGraphicDevice is internal to the program
                Func<string, object> member = name => row.GetType().GetProperty(name).GetValue(row);
                CheckBox record = (CheckBox)member("RecordControlRadioButton");
                Button connect = (Button)member("ConnectButton");
                Action click = () => WindowThread.Ui.Invoke((MethodInvoker)(() => connect.PerformClick()));

                WindowThread.Ui.Invoke((MethodInvoker)(() => record.Checked = true));
                click();
                Assert.True(info().Connected_control && info().Record_control);
                click();
                // the row as its handler left it: Rec. free and still ticked
                Assert.True((bool)WindowThread.Ui.Invoke((Func<bool>)(() => record.Enabled && record.Checked)), "Rec. locked or cleared after the disconnect");

                WindowThread.Ui.Invoke((MethodInvoker)(() => record.Checked = false));
                Assert.True(WaitFor(() => !info().Connected_control, 5000));
                click();
                Assert.True(info().Connected_control);
                Assert.False(info().Record_control);
                click();

                // Connect all keeps the disconnected row's Rec. box (the panel's refresh cleared it)
                WindowThread.Ui.Invoke((MethodInvoker)(() => record.Checked = true));
                Assert.True(WaitFor(() => !info().Connected_control, 5000));
                WindowThread.Ui.Invoke((MethodInvoker)(() => panel.SelectAllAndConnect()));
                Assert.True(info().Connected_control && info().Record_control, "Connect all did not record");
                click();
            }
            finally
            {
                WindowThread.Ui.Invoke((MethodInvoker)(() =>
                {
                    if (session != null && session.LstRovers.Contains(rover))
                        session.RemoveDevice(rover, true);
                    if (panel != null)
                        panel.Dispose();
                    AppSession.Factory(previous);
                }));
                StopReceiver(receiver);
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// The NMEA script editor: Delete answered No keeps the script file, its name and the
        /// edits not yet saved.
        /// </summary>
        [Fact]
        public void NmeaScriptDelete_AnsweredNo_KeepsTheScriptAndItsEdits()
        {
            if (Tools.AppSettings.Settings == null)
                Tools.AppSettings.Settings = new Tools.Preferences();
            string folder = Tools.AppSettings.Settings.User.SettingsPath;
            string dir = Path.Combine(Path.GetTempPath(), "nms_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "a_first.nms"), "$PSTMHOT");
            File.WriteAllText(Path.Combine(dir, "b_mine.nms"), "$PSTMCOLD");
            Tools.AppSettings.Settings.User.SettingsPath = dir;
            Form form = null;
            NMEAScriptControl scripts = null;
            Func<string, Control> field = name => (Control)typeof(NMEAScriptControl)
                .GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(scripts);
            Func<Form> box = () => (Form)WindowThread.Ui.Invoke((Func<Form>)(() =>
                Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible)));
            try
            {
                WindowThread.Ui.Invoke((MethodInvoker)(() =>
                {
                    form = new Form();
                    scripts = new NMEAScriptControl();
                    form.Controls.Add(scripts);
                    form.Show();
                    ((ComboBox)field("CB_SCRIPTS")).SelectedItem = "b_mine";
                    field("RTB_SCRIPT_EDITOR").Text = "$PSTMCOLD\nDELAY 10";
                }));
                WindowThread.Ui.BeginInvoke((MethodInvoker)(() => ((Button)field("BT_DELETE")).PerformClick()));
                Assert.True(WaitFor(() => box() != null, 5000), "no question asked");
                Form question = box();
                WindowThread.Ui.Invoke((MethodInvoker)(() => question.Controls.OfType<Button>().Single(b => b.Text.Replace("&", "") == "No").PerformClick()));
                Assert.True(WaitFor(() => box() == null, 5000));

                Assert.True(File.Exists(Path.Combine(dir, "b_mine.nms")));
                WindowThread.Ui.Invoke((MethodInvoker)(() =>
                {
                    Assert.Equal("b_mine", field("TB_EDITED_SCRIPT").Text);
                    Assert.Equal("$PSTMCOLD\nDELAY 10", field("RTB_SCRIPT_EDITOR").Text);
                }));
            }
            finally
            {
                WindowThread.Ui.Invoke((MethodInvoker)(() => { if (form != null) form.Dispose(); }));
                Tools.AppSettings.Settings.User.SettingsPath = folder;
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// The debug monitor's text box keeps only the lines holding the filter text in FILTER
        /// mode, every line in SEARCH mode, and only whole lines.
        /// </summary>
        [Fact]
        public void FiltrableTextBox_FiltersWholeLines()
        {
            using (FiltrableTextBox box = new FiltrableTextBox())
            {
                box.FilteringText = "gga";
                box.FilteringOption = FiltrableTextBox.EFilteringOptions.CASE_INSENSITIVE;
                box.FilteringType = FiltrableTextBox.EFilteringType.FILTER;
                box.FilteringEnabled = true;
                box.AppendText("$GPGGA,1\r\n$GPRMC,2\r\n$GPG");
                Flush(box);
                Assert.Equal("$GPGGA,1" + Environment.NewLine, box.Text);

                // the rest of the line arrives; SEARCH keeps every line
                box.FilteringType = FiltrableTextBox.EFilteringType.SEARCH;
                box.AppendText("SV,3\n");
                Flush(box);
                Assert.Equal("$GPGGA,1" + Environment.NewLine + "$GPGSV,3" + Environment.NewLine, box.Text);

                // case-sensitive and regular-expression matching
                box.FilteringOption = FiltrableTextBox.EFilteringOptions.CASE_SENSITIVE;
                Assert.False(box.IsMatching("$GPGGA,1"));
                box.FilteringOption = FiltrableTextBox.EFilteringOptions.REGULAR_EXPRESSION;
                box.FilteringText = "^\\$GP(GGA|RMC)";
                Assert.True(box.IsMatching("$GPRMC,2"));
                Assert.False(box.IsMatching("$GPGSV,3"));
                // an expression that does not parse matches nothing
                box.FilteringText = "(";
                Assert.False(box.IsMatching("("));
            }
        }

        /// <summary>
        /// A monitor's text box past its line limit, fed the way the monitors are: each refresh
        /// stays quick (the oldest lines leave the view in place) and the view keeps the latest
        /// 2000 lines in order.
        /// </summary>
        [Fact]
        public void FiltrableTextBox_PastItsLimit_StaysQuickAndKeepsTheLatestLines()
        {
            using (FiltrableTextBox box = new FiltrableTextBox())
            {
                Func<int, string> line = i => "$GPGSV,3,1,10,02,62,045,47,05,38,120,44,07,71,300,48,09,25,200,40*" + i;
                for (int i = 0; i < 2000; i++)
                {
                    box.AppendText(line(i) + "\r\n");
                    if (i % 7 == 6)
                        Flush(box);
                }
                Flush(box);
                Stopwatch watch = Stopwatch.StartNew();
                for (int i = 2000; i < 2050; i++)
                {
                    box.AppendText(line(i) + "\r\n");
                    Flush(box);
                }
                // a rewrite of the whole view took about 0.1 s a refresh here, seconds in the program
                Assert.True(watch.ElapsedMilliseconds < 2000, watch.ElapsedMilliseconds + " ms");
                Assert.Equal(Enumerable.Range(50, 2000).Select(line).Concat(new[] { "" }),
                    box.Text.Split(new[] { Environment.NewLine }, StringSplitOptions.None));
            }
        }

        /// <summary>
        /// The tool bar's version window on a rover set up without versions (as Add device makes
        /// it): Request asks the receiver, and the versions of its $PSTMVER answers are listed; the
        /// positioning view has the week of the receiver's $PSTMTG.
        /// </summary>
        [Fact]
        public void VersionInfo_Request_ListsTheVersionsTheReceiverReports()
        {
            using (Rig rig = new Rig("ses2"))
            using (AlraLio.Forms.VersionInfo window = new AlraLio.Forms.VersionInfo(new List<string> { rig.Name }))
            {
                Assert.True(WaitFor(() => GSM.Manager.GetRoverInformation(rig.Name).Connected_control, 5000));
                Assert.Equal("", window.GetVersion(rig.Name, "BINIMG"));
                typeof(AlraLio.Forms.VersionInfo).GetMethod("BT_REQUEST_Click", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(window, new object[] { null, EventArgs.Empty });
                Assert.True(WaitFor(() => { window.RefreshVersions(); return window.GetVersion(rig.Name, "BINIMG").StartsWith("BINIMG_"); }, 5000));
                Assert.StartsWith("GNSSLIB_", window.GetVersion(rig.Name, "GNSSLIB"));
                // "Week" of the positioning view's time table, once a fix is published
                Assert.True(WaitFor(() => rig.Dock.GetValue("Latitude") != "", 8000));
                Assert.True(WaitFor(() => GSM.IRover(rig.Name).GetMetaData().GetGNSS().GetPVT().ValueTimeIs[4] != "", 5000));
            }
        }

        /// <summary>
        /// A rover set to NMEA 4.10 (the 4.10 descriptor) on the stand-in speaking 4.10: the
        /// positioning view has the fix mode and PDOP of its GSA, and its used satellites, Request lists the versions of its
        /// $PSTMVER answers, and its configuration block ($PSTMSWCONFIG) comes and decodes.
        /// </summary>
        [Fact]
        public void Nmea410Rover_ReadsItsFixModeVersionsAndConfigurationBlock()
        {
            using (Rig rig = new Rig("ses410", Decoder.DECODER_TYPE.NMEA_4_10))
            using (AlraLio.Forms.VersionInfo window = new AlraLio.Forms.VersionInfo(new List<string> { rig.Name }))
            {
                Assert.True(WaitFor(() => rig.Dock.GetValue("Fix Mode") == "3D" && rig.Dock.GetValue("PDOP") == (1.6).ToString(), 8000));
                // the satellites its GSA lists (by satellite and system id) are used for the fix
                Assert.True(WaitFor(() => GSM.GetMD_GNSS(rig.Name).GetAllInfoSat().allSatInfo.Values.Count(s => s.Used4Fix) == 8, 5000));
                typeof(AlraLio.Forms.VersionInfo).GetMethod("BT_REQUEST_Click", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(window, new object[] { null, EventArgs.Empty });
                Assert.True(WaitFor(() => { window.RefreshVersions(); return window.GetVersion(rig.Name, "BINIMG").StartsWith("BINIMG_"); }, 5000));
                Assert.True(GSM.GetProduct(rig.Name).SendRequestConfigurationBlocks());
                Assert.True(WaitFor(() => GSM.GetMD_Product(rig.Name).GetData(MD_Product.REQUEST_TYPE.SWCONFIGBLOCK) != null, 5000));
                Assert.Equal(FW_Config_Manager.FWCfgManager.ConfigBlocks.BOTH_PARTS_RECEIVED,
                    new FW_Config_Manager.FWCfgManager().DecodeFwConfigBlock(((GNSSStationCore.DeviceEventArgs)GSM.GetMD_Product(rig.Name).GetData(MD_Product.REQUEST_TYPE.SWCONFIGBLOCK)).data));
            }
        }

        /// <summary>
        /// File > Empty DB as the main window runs it on a rover: the device's data base file is back
        /// to its header, and its sequences start again from 0.
        /// </summary>
        [Fact]
        public void EmptyDataBase_EmptiesTheDeviceDataBaseAndItsFile()
        {
            using (Rig rig = new Rig("ses3"))
            {
                string file = Assert.Single(Directory.GetFiles(Tools.AppSettings.Settings.User.LogPath, "DB_" + rig.Name + "_*.tmp"));
                IMD_Product product = GSM.Manager.GetRoverInterface(rig.Name).GetMetaData().GetProduct();
                // the sequences go to the file ten at a time
                Assert.True(WaitFor(() => new FileInfo(file).Length > 4096, 25000));
                ulong before = ((MD_Product.Sequence)product.GetData(MD_Product.REQUEST_TYPE.SEQUENCE)).SequenceIdx;

                Assert.True(product.EmptyDataBase());
                Assert.True(new FileInfo(file).Length < 1024);
                Assert.True(WaitFor(() => product.GetData(MD_Product.REQUEST_TYPE.SEQUENCE) != null, 5000));
                Assert.True(((MD_Product.Sequence)product.GetData(MD_Product.REQUEST_TYPE.SEQUENCE)).SequenceIdx < before);
            }
        }

        /// <summary>
        /// A test plan as the command line runs it (FormTestPlan --s ... --f dt) on a rover of the session:
        /// the messages of the plan's device (here a log file that fails under it) reach the log
        /// window the main window shows in View > View Log.
        /// </summary>
        [Fact]
        public void TestPlanDevice_Messages_ReachTheMainLogWindow()
        {
            using (Rig rig = new Rig("ses4"))
            {
                string dir = Tools.AppSettings.Settings.User.LogPath, plan = Path.Combine(dir, "wait.txt");
                File.WriteAllText(plan, "DELAY 6000");
                if (AlraLio.AppSettings.Settings == null)
                    AlraLio.AppSettings.Settings = new AlraLio.Preferences();
                // the devices of a plan read the descriptors of the program's payload folder, as AlraLio.AppSettings.Load sets them
                string payloadPath = AlraLio.AppSettings.Settings.User.STA8090_NMEA_PayloadDirR8;
                AlraLio.AppSettings.Settings.User.STA8090_NMEA_PayloadDirR8 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NMEA_Payload", "STA8089_8090");
                AlraLio.AppSettings.NoKey = "Nom";
                AlraLio.AppSettings.AbortTest = false;
                AppSession.Factory();
                FormLogView previous = AppSettingsGUI.AppLogView, logView = null;
                FormSessionSetup panel = null;
                FormTestPlan form = null;
                int code = -1;
                try
                {
                    WindowThread.Ui.Invoke((MethodInvoker)(() =>
                    {
                        // the log window, as the main window makes it at its start
                        AppSettingsGUI.AppLogView = logView = new FormLogView();
                        ToolStrip toolStrip = new ToolStrip();
                        TConfiguration configuration = new TConfiguration(null);
                        panel = new FormSessionSetup(ref toolStrip, logView, ref configuration);
                        form = new FormTestPlan(new[] { "--s", plan, "--f", "dt" });
                        form._CloseAndExit += c => code = c;
                        Assert.True(form.AddTest());
                    }));
                    Assert.True(WaitFor(() => form.Session.DicTestPlanDevices.Count == 1, 10000));
                    // a log file closed under the device: its next write fails
                    FileStream failing = File.Create(Path.Combine(dir, "failing.nmea"));
                    failing.Close();
                    form.Session.DicTestPlanDevices.Values.Single().addFileLogNmea(failing);
                    Assert.True(WaitFor(() => ((string)WindowThread.Ui.Invoke((Func<string>)(() => logView.RichTBLog.Text))).Contains("failing.nmea"), 5000));
                    Assert.True(WaitFor(() => Volatile.Read(ref code) != -1, 20000));
                }
                finally
                {
                    WindowThread.Ui.Invoke((MethodInvoker)(() =>
                    {
                        if (form != null) form.Dispose();
                        if (panel != null) panel.Dispose();
                        if (logView != null) logView.Dispose();
                    }));
                    AppSettingsGUI.AppLogView = previous;
                    AlraLio.AppSettings.Settings.User.STA8090_NMEA_PayloadDirR8 = payloadPath;
                }
            }
        }

        #region Helpers
        /// <summary>
        /// The stand-in on a pseudo-terminal under a temporary folder and a rover on it, with its
        /// docked status panel and the NMEA feed of its monitor.
        /// </summary>
        internal class Rig : IDisposable
        {
            public string Name;
            public FormDataDock Dock;
            public FormDebugMonitor Debug;
            public List<string> Sentences = new List<string>();
            readonly string dir;
            readonly Process receiver;
            StreamFilter filter;

            public Rig(string name, Decoder.DECODER_TYPE decoder = Decoder.DECODER_TYPE.NMEA_3_X)
            {
                Name = name + Guid.NewGuid().ToString("N").Substring(0, 6);
                dir = Path.Combine(Path.GetTempPath(), "sessions-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                Setup(dir);
                string link = Path.Combine(dir, "ttySES0");
                string debugLink = Path.Combine(dir, "ttySES1");
                receiver = StartReceiver(link, debugLink, decoder == Decoder.DECODER_TYPE.NMEA_4_10);
                try
                {
                    Start(link, debugLink, decoder);
                }
                catch
                {
                    StopReceiver(receiver);
                    Directory.Delete(dir, true);
                    throw;
                }
            }

            void Start(string link, string debugLink, Decoder.DECODER_TYPE decoder)
            {
                TSerialSettings serial = new TSerialSettings(link, "115200", "8", "None", "One", "500", false);
                TSerialSettings debugSerial = new TSerialSettings(debugLink, "115200", "8", "None", "One", "500", false);
                Assert.True(GSM.Manager.AddRover(Name, new TeseoInfo(ST_Product.product.GENERIC, new VersionNumber()), serial,
                    new List<Decoder.DECODER_TYPE> { decoder }, debugSerial,
                    new List<Decoder.DECODER_TYPE> { Decoder.DECODER_TYPE.DEBUG }));
                Dock = new FormDataDock(Name);
                Debug = new FormDebugMonitor(Name);
                filter = new StreamFilter(Name, new TConfiguration(null));
                filter.NMEA_Msg += (sender, e) => { lock (Sentences) Sentences.Add(e.objMessageIn.Message); };
                filter.UpdateFilter(filter.NMEAFilter.Keys.ToList());
                filter.Run();
                Assert.True(((IGNSSStation)GSM.IRover(Name)).Start());
            }

            /// <summary>
            /// As the program's start-up: settings, NMEA descriptors, GNSS setup; logs in dir.
            /// </summary>
            public static void Setup(string dir)
            {
                if (Tools.AppSettings.Settings == null)
                    Tools.AppSettings.Settings = new Tools.Preferences();
                string payload = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NMEA_Payload");
                Tools.AppSettings.Settings.User.STA8090_NMEA_PayloadDirR8 = payload;
                Tools.AppSettings.Settings.User.STA8100_NMEA_PayloadDirR9 = payload;
                Tools.AppSettings.Settings.User.LogPath = dir;
                LoadGNSSSetup();
            }

            public void Dispose()
            {
                try
                {
                    filter.Stop();
                    ((IGNSSStation)GSM.IRover(Name)).Stop();
                    Dock.Dispose();
                    Debug.Dispose();
                    GSM.Manager.RemoveRover(Name);
                }
                finally
                {
                    StopReceiver(receiver);
                    Directory.Delete(dir, true);
                }
            }
        }

        /// <summary>
        /// The tool bar's detection (TSerialPortManagement is internal to the program) on the given
        /// ports instead of every port of the machine.
        /// </summary>
        static object Detect(params string[] ports)
        {
            // the detection's first speed is the program's setting
            if (Tools.AppSettings.Settings == null)
                Tools.AppSettings.Settings = new Tools.Preferences();
            Type type = typeof(FormDataDock).Assembly.GetType("AlraLio.TSerialPortManagement");
            object detection = Activator.CreateInstance(type, new object[] { true });
            // the machine's own ports, taken as free by the constructor, are left out
            ((List<TPortDiscovery>)type.GetProperty("GetFreePorts").GetValue(detection)).Clear();
            type.GetProperty("PortNameCollection").SetValue(detection, ports);
            Assert.True(((System.Threading.Tasks.Task)type.GetMethod("StartAsynchronousSearchFreePort").Invoke(detection, null)).Wait(10000));
            type.GetMethod("StartPortDetection").Invoke(detection, null);
            return detection;
        }

        static T DetectionResult<T>(object detection, string property)
        {
            return (T)detection.GetType().GetProperty(property).GetValue(detection);
        }

        static readonly object SetupLock = new object();
        static bool SetupLoaded;

        static void LoadGNSSSetup()
        {
            lock (SetupLock)
            {
                if (!SetupLoaded)
                    SetupLoaded = new Tools.GNSS.GNSSCfgBuilder().LoadSetup(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GNSS", "GNSSSetup.ini"));
            }
        }

        static List<string> Snapshot(List<string> sentences)
        {
            lock (sentences)
                return sentences.ToList();
        }

        static int Count(List<string> sentences)
        {
            lock (sentences)
                return sentences.Count;
        }

        internal static bool Has(List<string> sentences, string start)
        {
            return Snapshot(sentences).Any(s => s != null && s.StartsWith(start));
        }

        internal static bool WaitFor(Func<bool> condition, int ms)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < ms)
            {
                if (condition())
                    return true;
                Thread.Sleep(50);
            }
            return condition();
        }

        /// <summary>
        /// Runs the text box's refresh as its timer does.
        /// </summary>
        static void Flush(FiltrableTextBox box)
        {
            typeof(FiltrableTextBox).GetMethod("TimerRefresh_Tick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(box, new object[] { null, EventArgs.Empty });
        }

        static Process StartReceiver(string link, string debugLink, bool nmea410 = false)
        {
            string script = Path.Combine(RepositoryRoot(), "stubs", "receiver", "receiver.py");
            string arguments = string.Format("\"{0}\" --link \"{1}\"", script, link) + (nmea410 ? " --nmea410" : "");
            if (debugLink != null)
                arguments += string.Format(" --debug-link \"{0}\"", debugLink);
            ProcessStartInfo info = new ProcessStartInfo("python3", arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            Process receiver = Process.Start(info);
            Assert.Equal("ready " + link, receiver.StandardOutput.ReadLine());
            return receiver;
        }

        static void StopReceiver(Process receiver)
        {
            Process.Start("kill", "-TERM " + receiver.Id).WaitForExit();
            if (!receiver.WaitForExit(5000))
                receiver.Kill();
        }

        static string RepositoryRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (dir != null && !File.Exists(Path.Combine(dir, "stubs", "receiver", "receiver.py")))
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            Assert.NotNull(dir);
            return dir;
        }
        #endregion
    }
}
