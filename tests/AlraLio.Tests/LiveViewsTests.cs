using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using AlraLio;
using GNSSStationCore;
using Tools;
using Tools.DictionnaryUtils;
using Xunit;
using WindowThread = AlraLio.Tests.RecordReplayTests.WindowThread;

namespace AlraLio.Tests
{
    /// <summary>
    /// The live views of 010_AlraLio (signal level bars, positioning, sky view, chart view, DR main panel), fed by the
    /// program's own data path: a recorded NMEA log replayed by a rover fills the station's
    /// metadata, which the views read as their data events do. The views are made on the tests'
    /// window thread.
    /// </summary>
    [Collection("GNSSStationCore")]
    public class LiveViewsTests
    {
        // The satellites of the log: PRN, elevation, azimuth, C/N0 (all used for the fix).
        static readonly int[][] Satellites = { new[] { 5, 45, 120, 42 }, new[] { 12, 30, 250, 35 }, new[] { 25, 70, 45, 48 } };

        /// <summary>
        /// Signal level window of the session: with no device it shows no bars and hides when its
        /// device list empties; with the replayed receiver, the column of each satellite shows its
        /// PRN, azimuth and elevation and its bar is painted 2 x C/N0 pixels high with the
        /// used-for-fix picture; no satellite in view empties every column, and an update sooner
        /// than a second after the last is dropped.
        /// </summary>
        [Fact]
        public void SignalLevel_ReplayedReceiver_ShowsEachSatelliteBarAtItsCN0()
        {
            AppSession.Factory(new TSession());
            Ui(() =>
            {
                using (FormMultipleSignalLevel empty = new FormMultipleSignalLevel(AppSession.GetApplicationSession()))
                {
                    empty.Show();
                    Application.DoEvents();
                    Assert.Empty(Field<Dictionary<string, TGraphSignalView>>(empty, "_DDeviceSelected"));
                    empty.UpdateDeviceList(new List<string>());
                    Assert.False(empty.Visible);
                }
            });

            using (Replay replay = new Replay())
            using (Shown<FormMultipleSignalLevel> shown = new Shown<FormMultipleSignalLevel>(() => new FormMultipleSignalLevel(AppSession.GetApplicationSession())))
            {
                TGraphSignalView view = Field<Dictionary<string, TGraphSignalView>>(shown.Form, "_DDeviceSelected")[replay.Rover];
                WaitPastRefresh();
                replay.Play();
                Thread.Sleep(1500);
                Ui(() => SignalColumns(replay, view));
            }
        }

        /// <summary>
        /// Signal view with the bar of a column disposed: an update with no satellite in view
        /// still ends, and empties the columns after that one.
        /// </summary>
        [Fact]
        public void SignalLevel_ColumnDisposed_UpdateEndsAndEmptiesTheOthers()
        {
            using (Replay replay = new Replay())
            {
                // the view of a window not shown: no handle, so any thread may update it
                FormMultipleSignalLevel form = Ui(() => new FormMultipleSignalLevel(new TSession(), replay.Rover));
                TGraphSignalView view = Field<Dictionary<string, TGraphSignalView>>(form, "_DDeviceSelected")[replay.Rover];
                System.Collections.IList columns = Columns(view);
                ((TGraphSignalView.TColumn)columns[1]).Dispose();
                Bar(columns[2]).Tag = 5;
                WaitPastRefresh();
                Thread update = new Thread(() => view.InvokeaddPointSignalChart(0, new CloneableDictionary<int, SatInfo>())) { IsBackground = true };
                update.Start();
                Assert.True(update.Join(5000));
                Assert.Equal(0, (int)Bar(columns[2]).Tag);
                Ui(() => form.Dispose());
            }
        }

        /// <summary>
        /// The columns of the signal view after the replay (on the window thread)
        /// </summary>
        static void SignalColumns(Replay replay, TGraphSignalView view)
        {
            System.Collections.IList columns = Columns(view);
            for (int k = 0; k < Satellites.Length; k++)
            {
                int[] sat = Satellites[k];
                Panel bar = Bar(columns[k]);
                Assert.Equal(sat[0], (int)bar.Tag);
                Assert.Equal(new[] { sat[0].ToString(), sat[2].ToString(), sat[1].ToString() },
                    new[] { Box(columns[k], 0), Box(columns[k], 2), Box(columns[k], 3) });
                Assert.Equal(2 * sat[3], BarHeight(bar));
                // used for the fix: the GPS picture of GNSSSetup.ini's ImageSignalBarUsedForFix (UsaFlagLong.png)
                Assert.Equal(Color.FromArgb(0x20, 0x50, 0xc0).ToArgb(), BarColor(bar).ToArgb());
            }
            // the columns past the satellites show no bar
            Assert.Equal(0, (int)Bar(columns[Satellites.Length]).Tag);
            Assert.Equal("-", Box(columns[Satellites.Length], 0));

            // nothing in view: every column empty
            CloneableDictionary<int, SatInfo> satellites = GSM.GetMD_GNSS(replay.Rover).GetAllInfoSat().allSatInfo;
            view.InvokeaddPointSignalChart(0, new CloneableDictionary<int, SatInfo>());
            foreach (object column in columns)
            {
                Assert.Equal(0, (int)Bar(column).Tag);
                Assert.Equal("-", Box(column, 0));
            }
            // too soon after the last update: dropped
            view.InvokeaddPointSignalChart(0, satellites);
            Assert.Equal(0, (int)Bar(columns[0]).Tag);
        }

        /// <summary>
        /// Positioning window: the replayed receiver's column shows the position, height, fix and
        /// time of its last epoch.
        /// </summary>
        [Fact]
        public void Positioning_ReplayedReceiver_ShowsThePVTFields()
        {
            AppSession.Factory(new TSession());
            using (Replay replay = new Replay())
            using (Shown<FormPVT> form = new Shown<FormPVT>(() => new FormPVT()))
            {
                replay.Play();
                Thread.Sleep(500);

                DataTable table = Field<DataTable>(form.Form, "_DT");
                Dictionary<string, string> shown = Ui(() => table.Rows.Cast<DataRow>().ToDictionary(r => (string)r[0], r => r[replay.Rover] as string));
                Assert.Equal("45°00.0000", shown["Latitude"]);
                Assert.Equal("N", shown["North/South"]);
                Assert.Equal("007°00.0000", shown["Longitude"]);
                Assert.Equal("250.00 m", shown["Altitude"]);
                Assert.Equal("3", shown["Nb sats used"]);
                Assert.Equal("3D", shown["Fix Mode"]);
                // the last epoch is published when the next one would start: the third is the last shown
                Assert.Equal("120002.000", shown["UTC Time"]);
            }
        }

        /// <summary>
        /// Positioning window, Set Reference Position: the reference entered (0.1' north of the
        /// log's position, 10 m below it) is the one the shown receiver's 2D and 3D accuracy are
        /// measured against.
        /// </summary>
        [Fact]
        public void Positioning_SetReferencePosition_MeasuresTheAccuracyAgainstIt()
        {
            AppSession.Factory(new TSession());
            using (Replay replay = new Replay())
            using (Shown<FormPVT> form = new Shown<FormPVT>(() => new FormPVT()))
            {
                Ui(() =>
                {
                    Field<MaskedTextBox>(form.Form, "mtbLatAnt").Text = "4500.1000000";
                    Field<MaskedTextBox>(form.Form, "mtbLonAnt").Text = "00700.0000000";
                    Field<TextBox>(form.Form, "tbHeightAnt").Text = "240.0";
                    Field<Button>(form.Form, "btnRefPos").PerformClick();
                });
                replay.Play();
                Thread.Sleep(500);

                DataTable table = Field<DataTable>(form.Form, "_DT");
                Dictionary<string, double> shown = Ui(() => table.Rows.Cast<DataRow>().Where(r => ((string)r[0]).EndsWith("D Acc."))
                    .ToDictionary(r => (string)r[0], r => double.Parse(((string)r[replay.Rover]).Replace(" m", ""), System.Globalization.CultureInfo.InvariantCulture)));
                // 0.1' of latitude is 185.5 m
                Assert.InRange(shown["2D Acc."], 185.0, 186.0);
                Assert.Equal(Math.Sqrt(shown["2D Acc."] * shown["2D Acc."] + 100), shown["3D Acc."], 3);
            }
        }

        /// <summary>
        /// Sky view: each satellite of the replayed receiver is a point at its azimuth and
        /// elevation, labelled with its PRN; a count with an empty snapshot keeps the points, and
        /// no satellite in view clears them. A Galileo and a BeiDou satellite go in the series of
        /// their own constellation.
        /// </summary>
        [Fact]
        public void SkyView_ReplayedReceiver_PlotsEachSatelliteAtItsAzimuthAndElevation()
        {
            Ui(() =>
            {
                using (Replay replay = new Replay())
                using (TGraphSkyView view = new TGraphSkyView(replay.Rover))
                {
                    AllSatInfo all = replay.Play();
                    WaitPastRefresh();
                    view.InvokeaddPointSkyChart(all.sats, all.allSatInfo);

                    Assert.Equal(Satellites.Select(s => s[0] + ":" + s[2] + "/" + s[1]).OrderBy(s => s),
                        Points(Chart(view), 0).Select(p => p.Item1 + ":" + p.Item2 + "/" + p.Item3).OrderBy(s => s));

                    // a transient (satellites counted, none copied) keeps the plot
                    WaitPastRefresh();
                    view.InvokeaddPointSkyChart(3, new CloneableDictionary<int, SatInfo>());
                    Assert.Equal(Satellites.Length, Points(Chart(view), 0).Count);

                    view.InvokeaddPointSkyChart(0, new CloneableDictionary<int, SatInfo>());
                    Assert.Empty(Points(Chart(view), 0));

                    // Galileo E1 PRN 305, BeiDou B1 PRN 145 (GNSSSetup.ini)
                    CloneableDictionary<int, SatInfo> others = new CloneableDictionary<int, SatInfo>();
                    foreach (int prn in new[] { 305, 145 })
                        others.Add(prn, new SatInfo(prn) { azimuth = 90, elevation = 40, Isazimuth = true, Iselevation = true });
                    WaitPastRefresh();
                    view.InvokeaddPointSkyChart(others.Count, others);
                    Assert.Equal("305", Assert.Single(Points(Chart(view), "SeriesGalileo")).Item1);
                    Assert.Equal("145", Assert.Single(Points(Chart(view), "SeriesCompass")).Item1);
                }
            });
        }

        /// <summary>
        /// Chart view: with no device it has no series, and a Y range ticked sets the axis limits;
        /// the replayed receiver's series gets the chosen value (its latitude) of each epoch
        /// published, and another value starts it empty.
        /// </summary>
        [Fact]
        public void ChartView_ReplayedReceiver_ChartsTheChosenValueOfEachEpoch()
        {
            AppSession.Factory(new TSession());
            Ui(() =>
            {
                using (FormChartView empty = new FormChartView(AppSession.GetApplicationSession()))
                {
                    Assert.Empty(Series(Chart(Field<TChartView>(empty, "_ChartView"))));

                    // a Y range ticked on the fresh area (both limits automatic) sets both limits
                    TGraphicCtrlYAxis yAxis = Field<TableLayoutPanel>(empty, "TLP_AXIS").Controls.OfType<TGraphicCtrlYAxis>().Single();
                    Field<TextBox>(yAxis, "tbYAxisStart").Text = "40";
                    Field<TextBox>(yAxis, "tbYAxisEnd").Text = "50";
                    Field<CheckBox>(yAxis, "cbYrange").Checked = true;
                    object chart = Chart(Field<TChartView>(empty, "_ChartView"));
                    object area = ((System.Collections.IList)chart.GetType().GetProperty("ChartAreas").GetValue(chart))[0];
                    object y = area.GetType().GetProperty("AxisY").GetValue(area);
                    Assert.Equal(40.0, (double)y.GetType().GetProperty("Minimum").GetValue(y));
                    Assert.Equal(50.0, (double)y.GetType().GetProperty("Maximum").GetValue(y));
                }

                using (Replay replay = new Replay())
                using (FormChartView form = new FormChartView(AppSession.GetApplicationSession()))
                {
                    TChartView chart = Field<TChartView>(form, "_ChartView");
                    form.SelectedSerie = "Latitude (deg)";
                    replay.Play();
                    // the last epoch is published when the next one would start: three of the four
                    Assert.True(WaitFor(() => Points(Chart(chart), replay.Rover).Count == 3, 2000));
                    Assert.All(Points(Chart(chart), replay.Rover), p => Assert.Equal(45.0, p.Item3, 6));

                    form.SelectedSerie = "Altitude (m)";
                    Assert.Empty(Points(Chart(chart), replay.Rover));
                }
            });
        }

        /// <summary>
        /// DR main panel: with no device it has no state column and no series; with the replayed
        /// receiver, the DR data of a sequence reaches its state table (fix, DR mode, speed) and
        /// the value chosen for each chart is added to the device's series.
        /// </summary>
        [Fact]
        public void DRMainPanel_DRDataOfTheReceiver_FillsItsStateAndCharts()
        {
            Ui(() =>
            {
                using (Replay replay = new Replay())
                using (FormDRmain form = new FormDRmain())
                {
                    DataTable table = Field<DataTable>(form, "_DT");
                    TChartView chart1 = Field<TChartView>(form, "_Chart1");
                    TChartView chart2 = Field<TChartView>(form, "_Chart2");

                    // no device: only the labels column, no series
                    form.UpdateDeviceList(new List<string>());
                    Assert.Single(table.Columns);
                    Assert.Empty(Series(Chart(chart1)));

                    // the rover's DR data as the test sets it: its log is not played, whose decoding would
                    // refresh the same data meanwhile
                    form.UpdateDeviceList(new List<string> { replay.Rover });
                    form.SelectedSerieChart1 = "speed (kph)";
                    form.SelectedSerieChart2 = "gyro rate (Volts)";

                    GNSSStationCore.TDRData.DRInfo info = new GNSSStationCore.TDRData.DRInfo();
                    info.FixMode = 3;
                    info.FixUsedNbSats = 3;
                    info.speed = 36.0;
                    info.heading = 90.5;
                    info.LGyroRate = new List<ushort> { 2500, 2510 };
                    info.Left_front_wheel_speed = new List<ushort> { 40 };
                    info.Right_front_wheel_speed = new List<ushort> { 41 };
                    info.Left_rear_wheel_speed = new List<ushort> { 42 };
                    info.Right_rear_wheel_speed = new List<ushort> { 43 };
                    GNSSStationCore.TDRData dr = new GNSSStationCore.TDRData();
                    dr.Refresh(info);
                    GSM.GetMD_DR(replay.Rover).SetDR(dr);

                    Assert.Equal("3D", table.Rows[0][replay.Rover]);
                    Assert.Equal("3", table.Rows[2][replay.Rover]);
                    Assert.Equal(36.0.ToString("F2"), table.Rows[4][replay.Rover]);
                    Assert.Equal(new[] { 36.0 }, Points(Chart(chart1), replay.Rover).Select(p => p.Item3));
                    Assert.Equal(new[] { 2500.0, 2510.0 }, Points(Chart(chart2), replay.Rover).Select(p => p.Item3));

                    // a new value for a chart starts it empty; the saved layout keeps both choices
                    form.SelectedSerieChart1 = "gyro_offset (Volts)";
                    Assert.Empty(Points(Chart(chart1), replay.Rover));
                    AlraLio.Serialization.TFormDRmainSer layout = (AlraLio.Serialization.TFormDRmainSer)form.Serialize();
                    Assert.Equal("gyro_offset (Volts)", layout.SelectedSerieChart1);
                    Assert.Equal("gyro rate (Volts)", layout.SelectedSerieChart2);

                    // each wheel's speed charted as that wheel's
                    string[] wheels = { "Left rear wheel speed", "Right rear wheel speed", "Left front wheel speed", "Right front wheel speed" };
                    double[] speeds = { 42.0, 43.0, 40.0, 41.0 };
                    for (int i = 0; i < wheels.Length; i++)
                    {
                        form.SelectedSerieChart1 = wheels[i];
                        GSM.GetMD_DR(replay.Rover).SetDR(dr);
                        Assert.Equal(new[] { speeds[i] }, Points(Chart(chart1), replay.Rover).Select(p => p.Item3));
                    }

                    // a device removed from the panel: its DR data is not shown any more
                    form.UpdateDeviceList(new List<string>());
                    GSM.GetMD_DR(replay.Rover).SetDR(dr);
                    Assert.Single(table.Columns);
                }
            });
        }

        /// <summary>
        /// Tool bar "View Sky View" in a session built by hand (the device added after start-up,
        /// when the start found no device and made no sky view): the sky view of the session's
        /// device opens; a second click hides it.
        /// </summary>
        [Fact]
        public void MainWindow_SkyViewButton_OpensTheSkyViewOfTheDevicesAddedByHand()
        {
            using (MainWindow main = new MainWindow())
            using (Replay replay = new Replay(true))
            {
                TSession session = AppSession.GetApplicationSession();
                Assert.Null(session.formMultipleSkyView);
                Ui(() => main.Get<ToolStripButton>("tsMainViewSkyView").PerformClick());
                Assert.True(Ui(() => session.formMultipleSkyView?.Visible == true));
                Assert.Equal(new[] { replay.Rover }, Field<Dictionary<string, TGraphSkyView>>(session.formMultipleSkyView, "_DDeviceSelected").Keys);
                Ui(() => main.Get<ToolStripButton>("tsMainViewSkyView").PerformClick());
                Assert.False(Ui(() => session.formMultipleSkyView.Visible));
            }
        }

        /// <summary>
        /// Right-click on the tool bar's positioning button (the button's mouse-up, then the tool
        /// bar's): its menu lists the connected device; the device picked gets its own positioning
        /// window.
        /// </summary>
        [Fact]
        public void MainWindow_RightClickOnAViewButton_OpensTheWindowOfTheDevicePicked()
        {
            using (MainWindow main = new MainWindow())
            using (Replay replay = new Replay(true))
            {
                Assert.True(((IGNSSStation)GSM.IRover(replay.Rover)).Start());
                ContextMenuStrip menu = main.Get<ContextMenuStrip>("cms_MainBar");
                MouseEventArgs right = new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0);
                Ui(() =>
                {
                    typeof(ToolStripItem).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main.Get<ToolStripItem>("tsMainViewPositioning"), new object[] { right });
                    typeof(ToolStrip).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main.Get<ToolStrip>("toolStripMain"), new object[] { right });
                    Application.DoEvents();
                });
                Assert.True(Ui(() => menu.Visible));
                ToolStripItem device = Assert.Single(menu.Items.Cast<ToolStripItem>());
                Assert.Equal(replay.Rover, device.Text);

                Ui(() => device.PerformClick());
                FormPVT pvt = AppSession.GetApplicationSession().formPVT;
                Assert.True(Ui(() => pvt.Visible));
                Assert.Equal(new[] { replay.Rover }, Field<List<string>>(pvt, "_LDevice"));
            }
        }

        /// <summary>
        /// DR > Main panel (TSession.DRMainPanelLoad, started behind the DR_PANEL gate) in a session
        /// with a device: the panel opens with the device's state column and chart series.
        /// </summary>
        [Fact]
        public void DRMainPanel_OpenedFromTheSession_ListsItsDevices()
        {
            using (MainWindow main = new MainWindow())
            using (Replay replay = new Replay(true))
            {
                TSession session = AppSession.GetApplicationSession();
                Ui(() => session.DRMainPanelLoad(true, main.Form));
                Assert.True(Ui(() => session.formDRmain.Visible));
                Assert.Equal(new[] { "DR", replay.Rover }, Field<DataTable>(session.formDRmain, "_DT").Columns.Cast<DataColumn>().Select(c => c.ColumnName));
                Assert.Single(Series(Chart(Field<TChartView>(session.formDRmain, "_Chart1"))));
                Assert.Single(Series(Chart(Field<TChartView>(session.formDRmain, "_Chart2"))));
            }
        }

        /// <summary>
        /// File > Load layout of a layout saved as File > Save layout saves it (the session, then
        /// the session panel's layout): the session comes back with its name and its stations, a
        /// detected rover with its ports as serial settings and an assistance with its network
        /// settings, its map reopened; the same comes back as the layout of an unattended run, and
        /// New Session then drops its assistance. A layout file that starts with a type no layout
        /// holds is refused as a damaged file is, and that type is not made.
        /// </summary>
        [Fact]
        public void MainWindow_LoadLayout_ReadsASavedLayoutAndRefusesOneHoldingAnotherType()
        {
            var closed = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            closed.Start();
            string port = ((System.Net.IPEndPoint)closed.LocalEndpoint).Port.ToString();
            closed.Stop();
            using (MainWindow main = new MainWindow())
            {
                string file = Path.Combine(Path.GetTempPath(), "layout-" + Guid.NewGuid().ToString("N"));
                try
                {
                    Ui(() =>
                    {
                        TSession saved = AppSession.GetApplicationSession();
                        saved.SessionName = "Saved layout";
                        Assert.True(saved.AddAssitance(AssistanceStationIdentity.Factory("caster",
                            new EthernetSettings { ServerAddress = "127.0.0.1", PortName = port }, new List<GNSSStationCore.Decoder.DECODER_TYPE> { GNSSStationCore.Decoder.DECODER_TYPE.RTCM_3_5 })));
                        GSM.Manager.GetAssistanceInterface("caster").Start(StreamRouter.TYPE.ASSISTANCE);
                        saved.LoadMap(main.Form);
                        saved.BeforeSerialize();
                        TPortDiscovery ctrl = new TPortDiscovery("/dev/ttyUSB11") { ProtocolsUsed = new List<TPortDiscovery.EProtocol> { TPortDiscovery.EProtocol.E_PROTOCOL_NMEA } };
                        saved.lstSerializedRovers = new List<RoverStationIdentity> { RoverStationIdentity.Factory("rover", new TeseoInfo(ST_Product.product.GENERIC, new VersionNumber()),
                            ctrl, new List<GNSSStationCore.Decoder.DECODER_TYPE> { GNSSStationCore.Decoder.DECODER_TYPE.NMEA_3_X }, new AlraLio.TPort("/dev/ttyUSB12"), new List<GNSSStationCore.Decoder.DECODER_TYPE> { GNSSStationCore.Decoder.DECODER_TYPE.DEBUG }) };
                        using (FileStream fs = File.Create(file + ".ser"))
                        {
                            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(fs, saved);
                            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(fs, main.Form.formSessionSetupLayout);
                        }
                        using (FileStream fs = File.Create(file + ".stray"))
                        {
                            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(fs, new StrayRecord());
                            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(fs, main.Form.formSessionSetupLayout);
                        }
                    });

                    MethodInfo load = typeof(FormMainAlraLioSuite).GetMethod("LoadLayoutFile", BindingFlags.Instance | BindingFlags.NonPublic);
                    Ui(() => load.Invoke(main.Form, new object[] { file + ".ser" }));
                    TSession loaded = AppSession.GetApplicationSession();
                    Assert.Equal("Saved layout", loaded.SessionName);
                    Assert.Equal(new List<TPortDiscovery.EProtocol> { TPortDiscovery.EProtocol.E_PROTOCOL_NMEA },
                        Assert.IsType<TPortDiscovery>(loaded.lstSerializedRovers.Single().MainSerial).ProtocolsUsed);
                    Assert.Equal(port, loaded.lstSerializeAssistance.Single().Eth_settings.PortName);
                    Assert.NotNull(GSM.Manager.GetAssistanceInterface("caster"));
                    Assert.NotNull(loaded.formMap);

                    // the layout given to an unattended run (--c): the same assistance, which New Session then releases
                    MethodInfo loadSetup = typeof(FormMainAlraLioSuite).GetMethod("LoadLayout", BindingFlags.Instance | BindingFlags.NonPublic);
                    Assert.True(Ui(() => (bool)loadSetup.Invoke(main.Form, new object[] { file + ".ser" })));
                    Assert.Equal(new[] { "caster" }, AppSession.GetApplicationSession().LstAssistances);
                    Assert.NotNull(GSM.Manager.GetAssistanceInterface("caster"));
                    Ui(() => typeof(FormMainAlraLioSuite).GetMethod("menuFileNewSession_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main.Form, new object[] { null, EventArgs.Empty }));
                    Assert.Null(GSM.Manager.GetAssistanceInterface("caster"));

                    int made = StrayRecord.Made;
                    Ui(() => load.Invoke(main.Form, new object[] { file + ".stray" }));
                    Assert.Equal(made, StrayRecord.Made);
                }
                finally
                {
                    GSM.Manager.RemoveAssistance("caster");
                    GSM.Manager.RemoveRover("rover");
                    File.Delete(file + ".ser");
                    File.Delete(file + ".stray");
                }
            }
        }

        #region Helpers
        /// <summary>
        /// A rover replaying a four-second NMEA log of the satellites above, the settings and GNSS
        /// setup loaded as at start-up, and the view pictures in the program's resources folder
        /// (a temporary local data folder).
        /// </summary>
        class Replay : IDisposable
        {
            public readonly string Rover;
            readonly string dir;
            readonly string xdg;
            readonly bool session;

            /// <param name="session">added as a device of the session (TSession.AddRover), as the
            /// user adds one, rather than to the station registry only</param>
            public Replay(bool session = false)
            {
                this.session = session;
                Rover = "views" + Guid.NewGuid().ToString("N").Substring(0, 8);
                dir = Path.Combine(Path.GetTempPath(), "views-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                xdg = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", dir);
                string resources = Tools.AppSettings.GetRessourcesFolder("");
                Directory.CreateDirectory(resources);
                foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources")))
                    File.Copy(file, Path.Combine(resources, Path.GetFileName(file)));

                if (Tools.AppSettings.Settings == null)
                    Tools.AppSettings.Settings = new Tools.Preferences();
                string payload = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NMEA_Payload");
                Tools.AppSettings.Settings.User.STA8090_NMEA_PayloadDirR8 = payload;
                Tools.AppSettings.Settings.User.STA8100_NMEA_PayloadDirR9 = payload;
                Tools.AppSettings.Settings.User.LogPath = dir;
                if (Tools.GNSS.GNSS.LBands == null || Tools.GNSS.GNSS.LBands.Count == 0)
                    new Tools.GNSS.GNSSCfgBuilder().LoadSetup(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GNSS", "GNSSSetup.ini"));

                string log = Path.Combine(dir, Rover + ".txt");
                File.WriteAllText(log, Log(), Encoding.ASCII);
                RoverStationIdentity device = RoverStationIdentity.Factory(log, new TeseoInfo(ST_Product.product.GENERIC, new VersionNumber()),
                    new List<GNSSStationCore.Decoder.DECODER_TYPE> { GNSSStationCore.Decoder.DECODER_TYPE.NMEA_3_X });
                Assert.True(session ? Ui(() => AppSession.GetApplicationSession().AddRover(device))
                    : GSM.Manager.AddReplay(device.FileReplay, device.Product, device.MainDecoders));
            }

            /// <summary>
            /// Plays the log to its end; the satellites of the last sequence
            /// </summary>
            public AllSatInfo Play()
            {
                IGNSSStationRover station = GSM.IRover(Rover);
                Assert.True(((IGNSSStation)station).Start());
                Assert.True(station.Play(StreamPort.Request.FactoryToEnd()));
                Assert.True(WaitFor(() => GSM.GetMD_GNSS(Rover).GetAllInfoSat()?.allSatInfo?.Count == Satellites.Length, 5000));
                return GSM.GetMD_GNSS(Rover).GetAllInfoSat();
            }

            public void Dispose()
            {
                try
                {
                    if (session)
                        Ui(() => AppSession.GetApplicationSession().RemoveDevice(Rover));
                    ((IGNSSStation)GSM.IRover(Rover))?.Stop();
                    GSM.Manager.RemoveRover(Rover);
                }
                finally
                {
                    Environment.SetEnvironmentVariable("XDG_DATA_HOME", xdg);
                    Directory.Delete(dir, true);
                }
            }
        }

        /// <summary>
        /// Four epochs a second apart: GGA, GSA, GSV, RMC and the $PSTMTG that closes each
        /// </summary>
        static string Log()
        {
            StringBuilder log = new StringBuilder();
            for (int epoch = 0; epoch < 4; epoch++)
            {
                string hms = string.Format("1200{0:00}.000", epoch);
                log.Append(Nmea(string.Format("GPGGA,{0},4500.0000,N,00700.0000,E,1,{1:00},0.9,250.0,M,47.0,M,,", hms, Satellites.Length)));
                // twelve satellite fields, then PDOP, HDOP, VDOP
                log.Append(Nmea("GPGSA,A,3," + string.Join(",", Satellites.Select(s => s[0].ToString("00")).Concat(Enumerable.Repeat("", 12 - Satellites.Length))) + ",1.6,0.9,1.3"));
                StringBuilder gsv = new StringBuilder(string.Format("GPGSV,1,1,{0:00}", Satellites.Length));
                foreach (int[] s in Satellites)
                    gsv.AppendFormat(",{0:00},{1:00},{2:000},{3:00}", s[0], s[1], s[2], s[3]);
                log.Append(Nmea(gsv.ToString()));
                log.Append(Nmea(string.Format("GPRMC,{0},A,4500.0000,N,00700.0000,E,0.0,0.0,131226,,,A", hms)));
                log.Append(Nmea(string.Format("PSTMTG,2400,{0}.0,{1:00},{2},1,0,1", 43200 + epoch, Satellites.Length, 1000 * epoch)));
            }
            return log.ToString();
        }

        static string Nmea(string body)
        {
            int sum = 0;
            foreach (char c in body)
                sum ^= c;
            return "$" + body + "*" + sum.ToString("X2") + "\r\n";
        }

        /// <summary>
        /// The views draw at most once a second (from their construction on)
        /// </summary>
        static void WaitPastRefresh()
        {
            Thread.Sleep(1050);
        }

        static void Ui(Action action)
        {
            WindowThread.Ui.Invoke((MethodInvoker)(() => action()));
        }

        static T Ui<T>(Func<T> function)
        {
            return (T)WindowThread.Ui.Invoke(function);
        }

        /// <summary>
        /// A view shown on the window thread, whose updates (BeginInvoke) that thread runs while
        /// the test waits; closed and disposed there
        /// </summary>
        class Shown<T> : IDisposable where T : Form
        {
            public readonly T Form;

            public Shown(Func<T> make)
            {
                Form = Ui(() =>
                {
                    T form = make();
                    form.Show();
                    Application.DoEvents();
                    return form;
                });
            }

            public void Dispose()
            {
                Ui(() =>
                {
                    Form.Close();
                    Form.Dispose();
                });
            }
        }

        /// <summary>
        /// The program's main window as Program.Main makes it, on the window thread, with the user
        /// settings of a folder of the test (no last layout, no detection at start-up: the session
        /// starts empty); the GNSS settings are saved first if missing, as the first start's
        /// question does. Its session, settings and user folder are given back after.
        /// </summary>
        class MainWindow : IDisposable
        {
            public readonly FormMainAlraLioSuite Form;
            readonly string dir = Path.Combine(Path.GetTempPath(), "main-" + Guid.NewGuid().ToString("N"));
            readonly string xdg = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            readonly TSession session = AppSession.GetApplicationSession();
            readonly Tools.Preferences settings = Tools.AppSettings.Settings;

            public MainWindow()
            {
                Directory.CreateDirectory(Path.Combine(dir, "DalbeRio", "Teseo_Suite"));
                File.WriteAllText(Path.Combine(dir, "DalbeRio", "Teseo_Suite", "ConfigUser.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<UserSettings>\n" +
                    "  <LastSessionLoad>false</LastSessionLoad>\n  <AutoDeviceDetection>false</AutoDeviceDetection>\n</UserSettings>\n");
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
                Tools.Preferences first = new Tools.Preferences();
                if (!first.GNSSSettingsStatus)
                    first.SaveGNSSSettings(first.GNSS);
                Form = Ui(() => new FormMainAlraLioSuite(new string[0]));
            }

            /// <summary>
            /// A control of the window (its designer field)
            /// </summary>
            public T Get<T>(string name)
            {
                return Field<T>(Form, name);
            }

            public void Dispose()
            {
                Ui(() =>
                {
                    AppSession.GetApplicationSession().releaseSession();
                    Form.Dispose();
                });
                if (session != null)
                    AppSession.Factory(session);
                Tools.AppSettings.Settings = settings;
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", xdg);
                Directory.Delete(dir, true);
            }
        }

        static bool WaitFor(Func<bool> condition, int ms)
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

        static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        /// <summary>
        /// The chart control of a view (TGraphSkyView.chartSky, TChartView.gChart)
        /// </summary>
        static object Chart(object view)
        {
            FieldInfo field = view.GetType().GetField("chartSky");
            return field != null ? field.GetValue(view) : view.GetType().GetProperty("gChart").GetValue(view);
        }

        static System.Collections.IList Series(object chart)
        {
            return (System.Collections.IList)chart.GetType().GetProperty("Series").GetValue(chart);
        }

        /// <summary>
        /// Label, X and Y of the points of a series of a chart (by index or name), read through
        /// reflection as the tests do not reference the chart assembly
        /// </summary>
        static List<Tuple<string, double, double>> Points(object chart, object serie)
        {
            object series = chart.GetType().GetProperty("Series").GetValue(chart);
            object one = series.GetType().GetProperty("Item", new[] { serie.GetType() }).GetValue(series, new[] { serie });
            List<Tuple<string, double, double>> points = new List<Tuple<string, double, double>>();
            foreach (object point in (System.Collections.IEnumerable)one.GetType().GetProperty("Points").GetValue(one))
            {
                Type type = point.GetType();
                points.Add(Tuple.Create((string)type.GetProperty("Label").GetValue(point), (double)type.GetProperty("XValue").GetValue(point),
                    ((double[])type.GetProperty("YValues").GetValue(point))[0]));
            }
            return points;
        }

        static System.Collections.IList Columns(TGraphSignalView view)
        {
            return Field<System.Collections.IList>(view, "CollectionColumns");
        }

        static Panel Bar(object column)
        {
            return ((TGraphSignalView.TColumn)column).SB.Panelbar;
        }

        static string Box(object column, int index)
        {
            return ((TGraphSignalView.TColumn)column).lstEditBox[index].Text;
        }

        /// <summary>
        /// Height in pixels of the bar painted in the column's panel (rows of the bar's colour in
        /// the middle of the panel, counted from the bottom)
        /// </summary>
        static int BarHeight(Panel bar)
        {
            using (Bitmap bitmap = Paint(bar))
            {
                Color fill = bitmap.GetPixel(12, bar.Height - 3);
                int top = bar.Height - 3;
                while (top > 0 && bitmap.GetPixel(12, top - 1) == fill)
                    top--;
                // the image is drawn from HeightMax - 1 - Level down, one row short of Level
                return bar.Height - 1 - top;
            }
        }

        static Color BarColor(Panel bar)
        {
            using (Bitmap bitmap = Paint(bar))
                return bitmap.GetPixel(12, bar.Height - 3);
        }

        static Bitmap Paint(Panel bar)
        {
            Bitmap bitmap = new Bitmap(bar.Width, bar.Height);
            bar.DrawToBitmap(bitmap, new Rectangle(0, 0, bar.Width, bar.Height));
            return bitmap;
        }
        #endregion
    }
}
