using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using AlraLio.DataTestPlan;
using Xunit;

namespace AlraLio.Tests
{
    /// <summary>
    /// Test plans: a script compiled and run through TTest, the syntax-error path, and the
    /// unattended run the command line asks for (FormTestPlan with the stand-alone tester), with
    /// its exit code and its TCP remote control.
    /// </summary>
    public class TestPlanTests : IDisposable
    {
        private readonly string dir;

        [DllImport("__Internal")]
        static extern void mono_dllmap_insert(IntPtr assembly, string dll, string func, string tdll, string tfunc);

        /// <summary>
        /// Mono 6.8 refuses a pseudo-terminal in SerialPort.Open (its DTR/RTS helper takes the
        /// ENOTTY of newer kernels for an error): that one helper call is mapped to isatty, as
        /// stubs/receiver/mono-pty does for the program. Done when the test assembly loads: Mono
        /// binds the helper at its first call, so a mapping made after any serial port of any
        /// test was opened comes too late.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void MapPseudoTerminalSignals()
        {
            if (Type.GetType("Mono.Runtime") != null)
            {
                mono_dllmap_insert(IntPtr.Zero, "MonoPosixHelper", "set_signal", "libc.so.6", "isatty");
                mono_dllmap_insert(IntPtr.Zero, "MonoPosixHelper", null, "libMonoPosixHelper.so", null);
            }
        }

        public TestPlanTests()
        {
            dir = Path.Combine(Path.GetTempPath(), "TestPlanTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            AlraLio.AppSettings.AbortTest = false;
            AppSession.Factory();
        }

        public void Dispose()
        {
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        private string Plan(string name, params string[] lines)
        {
            string path = Path.Combine(dir, name + ".txt");
            File.WriteAllText(path, string.Join("\n", lines));
            return path;
        }

        /// <summary>
        /// The log tabs TLogTestPlan writes to: the build log in tab 0, the run log in tab 1.
        /// </summary>
        private static TabControl LogTabs()
        {
            TabControl tabs = new TabControl();
            TabPage build = new TabPage("Build"), run = new TabPage("Run");
            build.Controls.Add(new TextBox { Multiline = true });
            run.Controls.Add(new ListBox());
            tabs.TabPages.Add(build);
            tabs.TabPages.Add(run);
            return tabs;
        }

        private static string BuildLog(TabControl tabs) { return ((TextBox)tabs.TabPages[0].Controls[0]).Text; }

        private static string[] RunLog(TabControl tabs) { return ((ListBox)tabs.TabPages[1].Controls[0]).Items.Cast<object>().Select(o => o.ToString()).ToArray(); }

        private static bool WaitUntil(Func<bool> done, int timeoutMs)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!done() && sw.ElapsedMilliseconds < timeoutMs)
                System.Threading.Thread.Sleep(10);
            return done();
        }

        /// <summary>
        /// Runs the part of a test that makes or drives windows on the tests' window thread, where
        /// the plan worker's completions are posted too; its failure is thrown here.
        /// </summary>
        private static void OnUi(Action action)
        {
            Exception failure = null;
            RecordReplayTests.WindowThread.Ui.Invoke((MethodInvoker)(() =>
            {
                try { action(); }
                catch (Exception e) { failure = e; }
            }));
            if (failure != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
        }

        [Fact]
        public void PlanOfVariablesLoopAndDelayCompilesAndRuns()
        {
            OnUi(() =>
            {
                using (FormTestPlan form = new FormTestPlan(new string[0]))
                {
                    TabControl tabs = LogTabs();
                    TTest test = new TTest(tabs) { NameTest = "counting" };
                    string[] lines = { "# three turns", "@turns = 0", "LOOP 3", "  @turns += 1", "  DELAY 20", "ENDLOOP", "RANDOMDELAY 5,10" };
                    int index = 0;

                    Assert.True(test.compileCommand(lines, ref index));
                    Assert.Equal(TTest.EStateTest.E_STATE_TEST_COMPILE_OK, test.CompileTestState);
                    Assert.Equal(lines.Length, index);
                    Assert.Contains("Test [counting] compiled successfully", BuildLog(tabs));

                    Stopwatch sw = Stopwatch.StartNew();
                    Assert.True(test.executeCommand(form));
                    Assert.True(sw.ElapsedMilliseconds >= 60);
                    Assert.Equal("3", AlraLio.AppSettings.VarCol.Print("turns"));
                    Assert.Contains(RunLog(tabs), l => l.Contains("Execution of test [counting] terminated successfully"));
                }
            });
        }

        [Fact]
        public void SyntaxErrorStopsTheCompileOnItsLine()
        {
            TabControl tabs = LogTabs();
            TTest test = new TTest(tabs) { NameTest = "typo" };
            string[] lines = { "DELAY 10", "DELAY ten", "DELAY 10" };
            int index = 0;

            Assert.False(test.compileCommand(lines, ref index));
            Assert.Equal(1, index);
            Assert.Equal(TTest.EStateTest.E_STATE_TEST_COMPILE_NOK, test.CompileTestState);
            Assert.Contains("Syntax error at line [2]:[DELAY ten]", BuildLog(tabs));

            // an unknown keyword, and a block left open at the end of the script
            index = 0;
            Assert.False(new TTest(tabs) { NameTest = "unknown" }.compileCommand(new[] { "WAIT 10" }, ref index));
            index = 0;
            Assert.False(new TTest(tabs) { NameTest = "open" }.compileCommand(new[] { "LOOP 2", "DELAY 1" }, ref index));
            Assert.Equal(1, index);
        }

        [Fact]
        public void ApplicationRegisteredInALoopRunsItsLatestPath()
        {
            OnUi(() =>
            {
                using (FormTestPlan form = new FormTestPlan(new string[0]))
                {
                    TabControl tabs = LogTabs();
                    TTest test = new TTest(tabs) { NameTest = "apps" };
                    // (AppSettings.Load makes the alias table at the program's start)
                    AlraLio.AppSettings.AppApplicationAlias = new Dictionary<string, string>();
                    // the alias takes the path the variable holds at each turn: /bin/true at the last
                    string[] lines = { "@tool = /bin/false", "LOOP 2", "  APPLICATION_REGISTER check,@tool", "  @tool = /bin/true", "ENDLOOP", "APPLICATION_EXECUTE 5000,check" };
                    int index = 0;

                    Assert.True(test.compileCommand(lines, ref index), BuildLog(tabs));
                    Assert.True(test.executeCommand(form), string.Join("\n", RunLog(tabs)));
                    Assert.Equal("/bin/true", AlraLio.AppSettings.AppApplicationAlias["check"]);
                }
            });

            // a line short of its fields is a syntax error
            foreach (string line in new[] { "APPLICATION_REGISTER check", "APPLICATION_EXECUTE 5000" })
            {
                int index = 0;
                Assert.False(new TTest(LogTabs()) { NameTest = "short" }.compileCommand(new[] { line }, ref index));
            }
        }

        [Fact]
        public void SerialPortCommandsDriveLabEquipmentOnAPty()
        {
            // socat makes the two ends of a serial line: the plan opens "equip", the test plays the
            // lab equipment on "lab"
            string equip = Path.Combine(dir, "equip"), lab = Path.Combine(dir, "lab"), log = Path.Combine(dir, "equip.log");
            Process socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + equip + " pty,raw,echo=0,link=" + lab) { UseShellExecute = false });
            try
            {
                Assert.True(WaitUntil(() => File.Exists(equip) && File.Exists(lab), 5000));
                using (System.IO.Ports.SerialPort labPort = new System.IO.Ports.SerialPort(lab, 9600))
                {
                    labPort.ReadTimeout = 5000;
                    labPort.Open();
                    string heard = null;
                    bool answering = true;
                    System.Threading.Tasks.Task equipment = System.Threading.Tasks.Task.Run(() =>
                    {
                        heard = labPort.ReadLine();
                        labPort.Write("VOLT 3.30\n");
                        // the instrument repeats its state, so the plan's WAITFOR sees it whenever it starts
                        while (System.Threading.Volatile.Read(ref answering))
                        {
                            labPort.Write("READY\n");
                            System.Threading.Thread.Sleep(100);
                        }
                    });

                    long elapsed = 0;
                    try
                    {
                        OnUi(() =>
                        {
                            using (FormTestPlan form = new FormTestPlan(new string[0]))
                            {
                                TabControl tabs = LogTabs();
                                TTest test = new TTest(tabs) { NameTest = "equipment" };
                                string[] lines =
                                {
                                    "SERIALPORT " + equip + ",OPEN,9600,8",
                                    "SERIALPORT " + equip + ",LOG," + log,
                                    "SERIALPORT " + equip + ",SEND,\"MEAS:VOLT?\"",
                                    "SERIALPORT " + equip + ",WAITFOR,2000,\"READY\"",
                                    "SERIALPORT " + equip + ",WAITFOR,3000,\"ERROR\"",
                                    "DELAY 300",
                                    "SERIALPORT " + equip + ",ENDLOG",
                                    "SERIALPORT " + equip + ",CLOSE",
                                };
                                int index = 0;
                                Assert.True(test.compileCommand(lines, ref index));
                                Stopwatch sw = Stopwatch.StartNew();
                                Assert.True(test.executeCommand(form));
                                elapsed = sw.ElapsedMilliseconds;
                            }
                        });
                    }
                    finally
                    {
                        System.Threading.Volatile.Write(ref answering, false);
                        equipment.Wait(5000);
                    }

                    Assert.Equal("MEAS:VOLT?", heard);
                    // the first WAITFOR ended on READY, not on its 2 s timeout, and its timer did not
                    // cut the second one short: that one waited its whole 3 s
                    Assert.True(elapsed >= 3000 && elapsed < 5000, "the plan ran " + elapsed + " ms");
                    string[] logged = File.ReadAllLines(log);
                    Assert.Equal("VOLT 3.30", logged[0]);
                    Assert.NotEmpty(logged.Skip(1));
                    Assert.All(logged.Skip(1), l => Assert.Equal("READY", l));
                }
            }
            finally
            {
                AlraLio.AppSettings.EquipmentPort.Clear();
                socat.Kill();
                socat.WaitForExit();
            }
        }

        [Fact]
        public void UnattendedRunLeavesWithTheTesterCode()
        {
            string plan = Plan("unattended", "@n = 1", "DELAY 10");
            FormTestPlan form = null;
            int code = -1;
            OnUi(() =>
            {
                form = new FormTestPlan(new[] { "--s", plan, "--f", "dt" });
                form._CloseAndExit += c => code = c;

                Assert.True(form.GetTesterStatus);
                Assert.Equal("", form.GetTesterError);
                Assert.Equal("unattended", AppStandAloneTester.GetInstance().GetTestName);
                Assert.True(form.AddTest());
            });
            try
            {
                // the run ends on the worker; its completion, on the window thread, leaves with the code
                Assert.True(WaitUntil(() => System.Threading.Volatile.Read(ref code) != -1, 10000));
                Assert.Equal((int)TStandAloneTester.SYSTEM_ERROR.NO_ERROR, code);
            }
            finally
            {
                OnUi(() => form.Dispose());
            }

            // a script that does not compile leaves with TEST_FILE_COMPILATION_ERROR
            plan = Plan("broken", "DELAY 10", "LOOP x");
            OnUi(() =>
            {
                using (form = new FormTestPlan(new[] { "--s", plan, "--m" }))
                {
                    code = -1;
                    form._CloseAndExit += c => code = c;
                    Assert.False(form.AddTest());
                    Assert.False(form.bIsTestLoaded);
                    Assert.Equal((int)TStandAloneTester.SYSTEM_ERROR.TEST_FILE_COMPILATION_ERROR, code);
                }
            });
        }

        /// <summary>
        /// The unattended run on a receiver: the rover of the session on the receiver stand-in, the
        /// session panel that frees its port for the plan (whose device reads the receiver's versions),
        /// and a plan that sends a command to it; the tester leaves with 0, the plan's log file of
        /// the device, its LOG block and its result are written in the output folder (--o) and the
        /// rover has its port back.
        /// </summary>
        [Fact]
        public void UnattendedPlanRunsOnTheReceiver()
        {
            string link = Path.Combine(dir, "ttyTP0"), rover = "planrover" + Guid.NewGuid().ToString("N").Substring(0, 6), output = Directory.CreateDirectory(Path.Combine(dir, "out")).FullName;
            // a hot start gives the fix back after 1 s and then $PSTMTTFF,1000
            string plan = Plan("onreceiver", "SEND \"$PSTMGETPAR,1201\"", "DELAY 300", "LOG CTRL, \"" + dir + "\", \"fix.nmea\"", "SEND \"$PSTMHOT\"", "WAITFIX 15000", "ENDLOG",
                               "SEND \"$PSTMHOT\"", "WAITFOR_CONTROL $PSTMTTFF,15000", "WAITFOR_PARAMETER $GPGGA,5,1,15000");
            if (AlraLio.AppSettings.Settings == null)
                AlraLio.AppSettings.Settings = new AlraLio.Preferences();
            string payload = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NMEA_Payload");
            string payloadPath = AlraLio.AppSettings.Settings.User.STA8090_NMEA_PayloadDirR8;
            // the devices of a plan read the descriptors of the program's payload folder, as AlraLio.AppSettings.Load sets them
            AlraLio.AppSettings.Settings.User.STA8090_NMEA_PayloadDirR8 = Path.Combine(payload, "STA8089_8090");
            AlraLio.AppSettings.NoKey = "Nom";
            if (Tools.AppSettings.Settings == null)
                Tools.AppSettings.Settings = new Tools.Preferences();
            string logPath = Tools.AppSettings.Settings.User.LogPath;
            Tools.AppSettings.Settings.User.LogPath = dir;
            Tools.AppSettings.Settings.User.STA8090_NMEA_PayloadDirR8 = payload;
            Tools.AppSettings.Settings.User.STA8100_NMEA_PayloadDirR9 = payload;
            new Tools.GNSS.GNSSCfgBuilder().LoadSetup(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GNSS", "GNSSSetup.ini"));

            List<string> heard = new List<string>();
            Process receiver = StartReceiver(link, heard);
            FormSessionSetup panel = null;
            FormTestPlan form = null;
            int code = -1;
            try
            {
                // the rover as a device file (--d) or a layout (--c) gives it: a product, no versions,
                // which the plan's device then asks the receiver for
                GNSSStationCore.TeseoInfo info = new GNSSStationCore.TeseoInfo(GNSSStationCore.ST_Product.product.TESEO3_STA8090, new Tools.VersionNumber());
                Assert.True(GNSSStationCore.GSM.Manager.AddRover(rover, info, new GNSSStationCore.TSerialSettings(link, "115200", "8", "None", "One", "500", false),
                    new List<GNSSStationCore.Decoder.DECODER_TYPE> { GNSSStationCore.Decoder.DECODER_TYPE.NMEA_3_X }, null, null));
                Assert.True(((GNSSStationCore.IGNSSStation)GNSSStationCore.GSM.IRover(rover)).Start(GNSSStationCore.StreamRouter.TYPE.CONTROL));

                OnUi(() =>
                {
                    ToolStrip toolStrip = new ToolStrip();
                    AlraLio.Data.TConfiguration configuration = new AlraLio.Data.TConfiguration(null);
                    panel = new FormSessionSetup(ref toolStrip, null, ref configuration);
                    form = new FormTestPlan(new[] { "--s", plan, "--f", "dt", "--o", output });
                    form._CloseAndExit += c => code = c;
                    Assert.True(form.AddTest());
                    Assert.Equal(new[] { link }, form.LstNmeaComChecked);
                });

                Assert.True(WaitUntil(() => System.Threading.Volatile.Read(ref code) != -1, 60000), "the plan did not end");
                Assert.Equal((int)TStandAloneTester.SYSTEM_ERROR.NO_ERROR, code);
                lock (heard)
                {
                    Assert.Contains(heard, l => l.Contains("command: $PSTMGETSWVER,255"));
                    Assert.Contains(heard, l => l.Contains("command: $PSTMGETPAR,1201"));
                }
                // the plan's log of the device, in the output folder: the time to fix the receiver reported, then
                // each wait ended by its sentence, before its timeout
                string[] waits = File.ReadAllLines(Assert.Single(Directory.GetFiles(output, "*_" + rover + "_onreceiver.txt")));
                Assert.Equal(3, waits.Length);
                Assert.StartsWith("Ms [1000] Loop [] Sentence [", waits[0]);
                Assert.All(waits.Skip(1), w => Assert.True(int.Parse(w.Substring(4, w.IndexOf(']') - 4)) < 15000, w));
                // the LOG block's file, there too, holds what the receiver sent while it ran; the result is beside it
                Assert.Contains("$PSTMVER,", File.ReadAllText(Assert.Single(Directory.GetFiles(output, "*_fix.nmea"))));
                Assert.Equal("0", File.ReadAllText(Path.Combine(output, "onreceiver_result.txt")));
                // the rover has its port back
                Assert.True(WaitUntil(() => GNSSStationCore.GSM.Manager.GetRoverInformation(rover).Connected_control, 5000));
            }
            finally
            {
                OnUi(() =>
                {
                    if (form != null) form.Dispose();
                    if (panel != null) panel.Dispose();
                });
                if (GNSSStationCore.GSM.Manager.GetRoverInformation(rover) != null)
                {
                    ((GNSSStationCore.IGNSSStation)GNSSStationCore.GSM.IRover(rover)).Stop();
                    GNSSStationCore.GSM.Manager.RemoveRover(rover);
                }
                Tools.AppSettings.Settings.User.LogPath = logPath;
                AlraLio.AppSettings.Settings.User.STA8090_NMEA_PayloadDirR8 = payloadPath;
                StopReceiver(receiver);
            }
        }

        private static Process StartReceiver(string link, List<string> heard)
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (root != null && !File.Exists(Path.Combine(root, "stubs", "receiver", "receiver.py")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            Assert.NotNull(root);
            ProcessStartInfo start = new ProcessStartInfo("python3", string.Format("\"{0}\" --link \"{1}\"", Path.Combine(root, "stubs", "receiver", "receiver.py"), link))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            Process receiver = Process.Start(start);
            receiver.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (heard) heard.Add(e.Data); };
            receiver.BeginErrorReadLine();
            Assert.Equal("ready " + link, receiver.StandardOutput.ReadLine());
            return receiver;
        }

        private static void StopReceiver(Process receiver)
        {
            Process.Start("kill", "-TERM " + receiver.Id).WaitForExit();
            if (!receiver.WaitForExit(5000))
                receiver.Kill();
        }

        /// <summary>
        /// WAITFIX's wait on a plan's device (TComWaitFix runs waitFixDevice on a task), ended by the fix
        /// the reading thread validates after the receiver's $PSTMTTFF: the wait gives its result only
        /// once the validation has filled it in and written the fix log, here held by the test.
        /// </summary>
        [Fact]
        public void WaitFixGivesTheDeviceNameSentenceAndTime()
        {
            string fix = Path.Combine(dir, "fix.log");
            OnPlanDevice("fixdevice", device =>
            {
                device.addFileLogFix(File.Create(fix));
                device.MsWaitFix = 10000;
                System.Threading.Tasks.Task<AlraLio.Data.TWaitFixRet> wait = System.Threading.Tasks.Task<AlraLio.Data.TWaitFixRet>.Factory.StartNew(device.waitFixDevice);
                System.Threading.Thread.Sleep(300);
                Assert.True(device.StartTTFF() && device.StopTTFF(1000.0));
                object fixLog = typeof(AlraLio.Data.TDevice).GetField("lockLstFileLogFix", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(device);
                lock (fixLog)
                {
                    System.Threading.Tasks.Task.Run(() => device.stopAndSignalTimerWaitFixDevice("$GPGGA,120000.00,4000.00000,N,00500.00000,E,1,08,1.0,100.0,M,0.0,M,,"));
                    Assert.False(wait.Wait(1000), "the wait ended before its result was filled in");
                }
                Assert.True(wait.Wait(5000));
                Assert.Equal("fixdevice", wait.Result.strDeviceName);
                Assert.StartsWith("$GPGGA,120000.00,", wait.Result.strGPGGASentence);
                Assert.Equal(1000, wait.Result.nMsWaitFix);
            });
            // the fix log gives the time as seconds and three digits of milliseconds
            Assert.StartsWith("1.000   % ", File.ReadAllText(fix));
        }

        /// <summary>
        /// A log of a plan's device that refuses writes (opened for reading) is closed and dropped at
        /// its first write; the device's other log goes on.
        /// </summary>
        [Fact]
        public void FailedLogWriteClosesThatLogAndTheOtherGoesOn()
        {
            string refusing = Path.Combine(dir, "refusing.log"), kept = Path.Combine(dir, "kept.log");
            File.WriteAllText(refusing, "");
            FileStream failing = File.OpenRead(refusing);
            OnPlanDevice("logdevice", device =>
            {
                device.addFileLogFix(failing);
                device.addFileLogFix(File.Create(kept));
                device.writeLogFileFixTest("first");
                device.writeLogFileFixTest("second");
                Assert.False(failing.CanRead);
            });
            Assert.Equal("second" + Environment.NewLine, File.ReadAllText(kept));
        }

        /// <summary>
        /// The favorites of a plan's device's data base, saved to a file and loaded again: the
        /// C/N0 of one satellite of $GPGSV keeps that satellite as its key, so the next $GPGSV
        /// that holds the satellite refreshes it.
        /// </summary>
        [Fact]
        public void FavoriteOfASatelliteIsSavedLoadedAndRefreshedByItsSatellite()
        {
            string file = Path.Combine(dir, "Favorites.xml");
            OnPlanDevice("favdevice", device =>
            {
                TDataBaseBinary db = device.objDBBinary;
                ushort gsv = device.NMEAConfiguration.DNMEADecoderInverse["$GPGSV"];
                db.FavoriteAddElements(new List<TDBFavorite.FavoriteEntry> { new TDBFavorite.FavoriteEntry(gsv, 6, device, "12") });
                Assert.True(db.FavoriteSave(file));
                db.RemoveAll();
                Assert.True(db.FavoriteLoad(file));
                db.Event_NMEA(new AlraLio.Data.TMessage { MessageId = "$GPGSV", CompoundID = gsv, LstFields = "1,1,08,12,45,090,38,20,30,180,41,25,10,270,33,29,60,045,44,1".Split(',').ToList() });
                System.Data.DataRow favorite = db.TableofFavorite().Rows.Cast<System.Data.DataRow>().Single();
                Assert.Equal("12", favorite["Key"]);
                Assert.Equal("38", favorite["value"]);
            });
        }

        /// <summary>
        /// The binary monitor of a plan's device in binary mode, on a payload description whose
        /// command names hold spaces: the messages the filter buffers get one row each, a
        /// double-click on a row decodes its message and shows its frame, a NACK's row too, and a
        /// view filter that no buffered message matches leaves the list box painting.
        /// </summary>
        [Fact]
        public void BinaryMonitor_RowsOfTheBufferedMessages_AreDecodedOnDoubleClick()
        {
            File.WriteAllText(Path.Combine(dir, "ConfigPayloadBinary.xml"), @"<?xml version=""1.0""?>
<ConfigFileBinaryProtocol>
  <ListPayloadStructInput>
    <PayloadStruct ClassId=""0A"" MsgId=""01"" NameCommand=""SW VERSION READ"">
      <Field><Label>Id</Label><Type Name=""Number""><LenByte>2</LenByte><Endianess>Little</Endianess><Scaling>1</Scaling><Sign>Unsigned</Sign></Type></Field>
    </PayloadStruct>
  </ListPayloadStructInput>
  <ListPayloadStructOutput>
    <PayloadStruct ClassId=""0A"" MsgId=""02"" NameCommand=""SW VERSION"" Multiplicity=""1"">
      <Field><Label>Id</Label><Type Name=""Number""><LenByte>2</LenByte><Endianess>Little</Endianess><OffsetByte>0</OffsetByte><Scaling>1</Scaling><Sign>Unsigned</Sign></Type></Field>
    </PayloadStruct>
    <PayloadStruct ClassId=""0A"" MsgId=""03"" NameCommand=""SW VERSION ALL"" Multiplicity=""1"">
      <Field><Label>Count</Label><Type Name=""Number""><LenByte>1</LenByte><Endianess>Little</Endianess><OffsetByte>0</OffsetByte><Scaling>1</Scaling><Sign>Unsigned</Sign></Type></Field>
    </PayloadStruct>
  </ListPayloadStructOutput>
</ConfigFileBinaryProtocol>");
            if (AlraLio.AppSettings.Settings == null)
                AlraLio.AppSettings.Settings = new AlraLio.Preferences();
            if (Tools.AppSettings.Settings == null)
                Tools.AppSettings.Settings = new Tools.Preferences();
            string payloadPath = AlraLio.AppSettings.Settings.User.STA8090_STBIN_PayloadDirR8;
            AlraLio.AppSettings.Settings.User.STA8090_STBIN_PayloadDirR8 = dir;
            AlraLio.Data.TDevice device = null;
            try
            {
                OnUi(() => device = new AlraLio.Data.TDevice(null, null, AlraLio.Data.TDevice.EDeviceMode.E_DEVICE_MODE_BINARY, "bindevice",
                                                              new AlraLio.Data.DeviceInfoSt(new[] { "$PSTMVER,BINIMG_4.6.14.1_ARM", "$PSTMVER,STA8090_822bc043" })));
                Assert.Equal(AlraLio.Data.TDevice.EnumMountStatus.E_NO_ERROR, device.GetMountingStatus);
                FormBinaryMonitor monitor = device.formBinaryMonitor;
                ListBox view = null;
                OnUi(() =>
                {
                    view = (ListBox)typeof(FormBinaryMonitor).GetField("lbBinMessageView", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(monitor);
                    monitor.ShowPanel();
                });
                Filter filter = device.objDynBinFilter;
                filter.CreateBinFilter();
                filter.AddElemToBinFilter(0x0A02);
                filter.AddElemToBinFilter(0x0A03);
                filter.RefreshFormBinMonitor(new TBinaryMessage("0A", "02", new byte[] { 0xAA, 0x01 }, new List<string> { "7" }, TBinaryMessage.EAckNack.E_ACK));
                filter.RefreshFormBinMonitor(new TBinaryMessage("0A", "03", new byte[] { 0xAA, 0x02 }, new List<string>(), TBinaryMessage.EAckNack.E_NACK));
                Assert.True(WaitUntil(() => { int n = 0; OnUi(() => n = view.Items.Count); return n == 2; }, 5000));
                OnUi(() =>
                {
                    Assert.EndsWith("     SW VERSION", (string)view.Items[0]);
                    Assert.EndsWith("     SW VERSION ALL > NACK", (string)view.Items[1]);

                    ComboBox decoded = (ComboBox)typeof(FormBinaryMonitor).GetField("cbClassMsgId", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(monitor);
                    RichTextBox frame = (RichTextBox)typeof(FormBinaryMonitor).GetField("rtbFrameReceived", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(monitor);
                    System.Reflection.MethodInfo doubleClick = typeof(Control).GetMethod("OnDoubleClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                    view.SelectedIndex = 1;
                    doubleClick.Invoke(view, new object[] { EventArgs.Empty });
                    Assert.Equal("0A - 03 - SW VERSION ALL", decoded.Text);
                    Assert.Equal(">> AA 02 ", frame.Text);
                    view.SelectedIndex = 0;
                    doubleClick.Invoke(view, new object[] { EventArgs.Empty });
                    Assert.Equal("0A - 02 - SW VERSION", decoded.Text);
                    Assert.Equal(">> AA 01 ", frame.Text);
                });

                // stopped, a view filter of a message that never came delivers no message
                filter.Stop();
                filter.UpdateMsgViewFilter(new List<ushort> { 0x0A01 });
                OnUi(() => Application.DoEvents());
                // Mono holds a list box's BeginUpdate in suspend_layout, and paints none of its rows
                // while it is set
                OnUi(() => Assert.False((bool)typeof(ListBox).GetField("suspend_layout", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(view)));
            }
            finally
            {
                if (device != null)
                    OnUi(() => device.closeDevice());
                AlraLio.AppSettings.Settings.User.STA8090_STBIN_PayloadDirR8 = payloadPath;
            }
        }

        /// <summary>
        /// A device of a plan as FormTestPlan makes it for the receiver stand-in's versions, reading
        /// the descriptors of the program's payload folder; closed after use, the setting given back.
        /// </summary>
        private static void OnPlanDevice(string name, Action<AlraLio.Data.TDevice> use)
        {
            if (AlraLio.AppSettings.Settings == null)
                AlraLio.AppSettings.Settings = new AlraLio.Preferences();
            if (Tools.AppSettings.Settings == null)
                Tools.AppSettings.Settings = new Tools.Preferences();
            string payloadPath = AlraLio.AppSettings.Settings.User.STA8090_NMEA_PayloadDirR8;
            AlraLio.AppSettings.Settings.User.STA8090_NMEA_PayloadDirR8 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NMEA_Payload", "STA8089_8090");
            AlraLio.Data.TDevice device = null;
            try
            {
                OnUi(() => device = new AlraLio.Data.TDevice(null, null, AlraLio.Data.TDevice.EDeviceMode.E_DEVICE_MODE_TEXT, name,
                                                              new AlraLio.Data.DeviceInfoSt(new[] { "$PSTMVER,BINIMG_4.6.14.1_ARM", "$PSTMVER,STA8090_822bc043" })));
                Assert.Equal(AlraLio.Data.TDevice.EnumMountStatus.E_NO_ERROR, device.GetMountingStatus);
                use(device);
            }
            finally
            {
                if (device != null)
                    OnUi(() => device.closeDevice());
                AlraLio.AppSettings.Settings.User.STA8090_NMEA_PayloadDirR8 = payloadPath;
            }
        }

        [Fact]
        public void CommandLineErrorsGiveTheirCodes()
        {
            TStandAloneTester tester = new TStandAloneTester(new[] { "--s", Path.Combine(dir, "none.txt"), "--t" });
            Assert.True(tester.GetActivated);
            Assert.Equal((int)TStandAloneTester.SYSTEM_ERROR.TEST_FILE_DOES_NOT_EXIST, tester.SystemError);
            Assert.Equal("TEST_FILE_DOES_NOT_EXIST", tester.GetErrorLabel);
            Assert.True(tester.GetWaitForClosing);
            Assert.False(tester.GetRunnable);

            tester = new TStandAloneTester(new[] { "--s", Plan("p", "DELAY 1"), "--q", "x" });
            Assert.Equal((int)TStandAloneTester.SYSTEM_ERROR.PARAMETER_ERROR, tester.SystemError);
            Assert.Equal("Option Unknown", tester.Error);

            // a --h port the server cannot take stops the run, and no server is loaded on port -1
            tester = new TStandAloneTester(new[] { "--s", Plan("p1", "DELAY 1"), "--h", "127.0.0.1:40000" });
            Assert.Equal("Bad arguments", tester.Error);
            Assert.Null(tester.RCV_Server);

            tester = new TStandAloneTester(new[] { "--s", Plan("p2", "DELAY 1"), "--f", "dq" });
            Assert.Equal((int)TStandAloneTester.SYSTEM_ERROR.FILENAME_OPTION_UNKNOWN, tester.SystemError);
            Assert.True(tester.FixFileNameDateTime);

            // --o names an output directory
            Assert.Equal((int)TStandAloneTester.SYSTEM_ERROR.NO_ERROR, new TStandAloneTester(new[] { "--s", Plan("p3", "DELAY 1"), "--o", dir }).SystemError);
            Assert.Equal((int)TStandAloneTester.SYSTEM_ERROR.OUTPUT_DIRECTORY_DOES_NOT_EXIST, new TStandAloneTester(new[] { "--s", Plan("p4", "DELAY 1"), "--o", Path.Combine(dir, "nodir") }).SystemError);

            // a single option does not ask for an unattended run
            Assert.False(new TStandAloneTester(new[] { "--m" }).GetActivated);
        }

        [Fact]
        public void RemoteCommandsComeFromTheTcpServer()
        {
            int port = FreePort();
            // made on the window thread, as the program does: the server's worker, which runs until
            // the program ends, is not an operation of the test's own context that xunit waits for
            TStandAloneTester tester = null;
            OnUi(() => tester = new TStandAloneTester(new[] { "--h", "127.0.0.1:" + port }));
            try
            {
                Assert.True(tester.GetActivated);
                Assert.NotNull(tester.RCV_Server);
                List<TStandAloneTester.RCV_CommandEventArgs> received = new List<TStandAloneTester.RCV_CommandEventArgs>();
                tester.EvtRCV_Command += (s, e) => { received.Add(e); tester.ComputeRCV_Error(TStandAloneTester.SYSTEM_ERROR.NO_ERROR); };

                Assert.Equal("0", Exchange(port, "LOAD_TEST /tmp/plan.txt"));
                Assert.Equal(TStandAloneTester.RCV_CMD.LOAD_TEST, received[0].RCV_Cmd);
                Assert.Equal("/tmp/plan.txt", received[0].Parameters.Single().Trim());

                Assert.Equal(((int)TStandAloneTester.SYSTEM_ERROR.COMMAND_UNKNOWN).ToString(), Exchange(port, "HELLO"));
                Assert.Single(received);

                // a port already in use ends the server, disconnected, and a later start serves
                int taken = FreePort();
                TcpListener holder = new TcpListener(IPAddress.Loopback, taken);
                holder.Start();
                TStandAloneTester busy = null;
                OnUi(() => busy = new TStandAloneTester(new[] { "--h", "127.0.0.1:" + taken }));
                Assert.True(WaitUntil(() => busy.RCV_CnxSte == SolbeRen.TCP_Server.CnxSte.DISCONNECTED, 5000), "the server did not end");
                holder.Stop();
                OnUi(() => busy.RCV_Server.StartServer());
                Assert.Equal(((int)TStandAloneTester.SYSTEM_ERROR.COMMAND_UNKNOWN).ToString(), Exchange(taken, "HELLO"));
                busy.RCV_Server.Dispose();

                // a host name, which the server does not resolve, ends it as well
                TStandAloneTester named = null;
                OnUi(() => named = new TStandAloneTester(new[] { "--h", "localhost:" + FreePort() }));
                Assert.True(WaitUntil(() => named.RCV_CnxSte == SolbeRen.TCP_Server.CnxSte.DISCONNECTED, 5000), "the server on a host name did not end");
                named.RCV_Server.Dispose();
            }
            finally
            {
                tester.RCV_Server.Dispose();
            }
        }

        /// <summary>
        /// INTERRUPT_TEST on its own connection while the plan LOAD_TEST started plays: it is answered
        /// at once, and the plan stops and answers LOAD_TEST's connection.
        /// </summary>
        [Fact]
        public void InterruptTestOnItsOwnConnectionStopsThePlan()
        {
            string plan = Plan("long", "LOOP 300", "DELAY 100", "ENDLOOP");
            RemoteRun((port, form) =>
            {
                System.Threading.Tasks.Task<string> load = System.Threading.Tasks.Task.Run(() => Exchange(port, "LOAD_TEST " + plan));
                Assert.True(WaitUntil(() => form.IsRunningTest, 10000));
                Assert.Equal("0", Exchange(port, "INTERRUPT_TEST"));
                Assert.True(load.Wait(5000), "the plan did not stop");
                Assert.Equal(((int)TStandAloneTester.SYSTEM_ERROR.TEST_EXECUTION_HAS_BEEN_INTERRUPTED).ToString(), load.Result);
                Assert.Equal(((int)TStandAloneTester.SYSTEM_ERROR.NO_TEST_EXECUTION_IN_PROGRESS).ToString(), Exchange(port, "INTERRUPT_TEST"));
            });
        }

        /// <summary>
        /// LOAD_TEST_EXIT is answered as its plan starts, and the end of the plan answers nothing:
        /// the next command, once the plan has ended, gets its own answer.
        /// </summary>
        [Fact]
        public void LoadTestExitIsAnsweredOnceAndTheNextCommandToo()
        {
            string plan = Plan("quick", "DELAY 1000");
            RemoteRun((port, form) =>
            {
                Assert.Equal("0", Exchange(port, "LOAD_TEST_EXIT " + plan));
                Assert.True(WaitUntil(() => !form.IsRunningTest, 10000));
                System.Threading.Thread.Sleep(1000);
                Assert.Equal("0", Exchange(port, "EXIT"));
            });
        }

        /// <summary>
        /// The tester of a --h command line with the test-plan window; its commands are carried out on
        /// the window thread as the main window does them (FormMainAlraLioSuite.objTester_EvtRCV_Command).
        /// </summary>
        private static void RemoteRun(Action<int, FormTestPlan> run)
        {
            int port = FreePort();
            FormTestPlan form = null;
            OnUi(() => form = new FormTestPlan(new[] { "--h", "127.0.0.1:" + port }));
            TStandAloneTester tester = AppStandAloneTester.GetInstance();
            tester.EvtRCV_Command += (s, e) => OnUi(() =>
            {
                TStandAloneTester.SYSTEM_ERROR? answer = null;
                switch (e.RCV_Cmd)
                {
                    case TStandAloneTester.RCV_CMD.LOAD_TEST:
                    case TStandAloneTester.RCV_CMD.LOAD_TEST_EXIT:
                        form.RemoveAllTest();
                        tester.CurrentFilePlay = e.Parameters[0].Trim();
                        tester.BuildTestName();
                        if (!form.AddTest())
                            answer = TStandAloneTester.SYSTEM_ERROR.TEST_FILE_CONTENT_ERROR;
                        else if (e.RCV_Cmd == TStandAloneTester.RCV_CMD.LOAD_TEST_EXIT)
                        {
                            form.bAnsweredAtLoad = true;
                            answer = TStandAloneTester.SYSTEM_ERROR.NO_ERROR;
                        }
                        break;
                    case TStandAloneTester.RCV_CMD.INTERRUPT_TEST:
                        answer = form.IsRunningTest ? TStandAloneTester.SYSTEM_ERROR.NO_ERROR : TStandAloneTester.SYSTEM_ERROR.NO_TEST_EXECUTION_IN_PROGRESS;
                        form.StopTest();
                        break;
                    case TStandAloneTester.RCV_CMD.EXIT:
                        answer = form.IsRunningTest ? TStandAloneTester.SYSTEM_ERROR.CANNOT_EXECUTE_COMMAND_TEST_IS_RUNNING : TStandAloneTester.SYSTEM_ERROR.NO_ERROR;
                        break;
                }
                if (answer != null)
                    tester.ComputeRCV_Error(answer.Value);
            });
            try
            {
                run(port, form);
            }
            finally
            {
                OnUi(() => form.Dispose());
                tester.RCV_Server.Dispose();
            }
        }

        /// <summary>
        /// The tester reads the port as a short: a free one below 32768.
        /// </summary>
        private static int FreePort()
        {
            Random random = new Random();
            while (true)
            {
                int candidate = random.Next(20000, 32000);
                TcpListener probe = new TcpListener(IPAddress.Loopback, candidate);
                try { probe.Start(); return candidate; }
                catch (SocketException) { }
                finally { probe.Stop(); }
            }
        }

        /// <summary>
        /// One command a connection, as the server answers once and then drops the link.
        /// </summary>
        private static string Exchange(int port, string command)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (true)
            {
                try
                {
                    using (TcpClient client = new TcpClient())
                    {
                        client.Connect(IPAddress.Loopback, port);
                        NetworkStream stream = client.GetStream();
                        byte[] data = Encoding.ASCII.GetBytes(command);
                        stream.Write(data, 0, data.Length);
                        stream.ReadTimeout = 5000;
                        byte[] answer = new byte[64];
                        int n = stream.Read(answer, 0, answer.Length);
                        return Encoding.ASCII.GetString(answer, 0, n);
                    }
                }
                catch (Exception) when (sw.ElapsedMilliseconds < 10000)
                {
                    System.Threading.Thread.Sleep(200);
                }
            }
        }
    }
}
