/*
 * Tests that drive the main program's NMEA-to-KML window, its NMEA-diagnosis window and its map
 * view on small NMEA logs the test writes into a fresh temporary folder. WriteLog builds the logs
 * and AssertTrack reads the fixes back from the KML. Drive runs a window on its own STA thread,
 * answers each Mono message box through a polling timer and collects the box texts for the
 * asserts. Private fields and handlers are reached by reflection. The map-provider tests also
 * start WebStandIn, a local Python web server, point the program's proxy settings at it, and
 * restore the settings and tile cache afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace AlraLio.Tests
{
    /// <summary>
    /// The NMEA-to-KML and NMEA-diagnosis windows of the main program, driven through their own
    /// handlers (the drop the main window passes on, the convert button) on logs the test writes.
    /// The test answers the message boxes as a user would and keeps their texts. The report maps
    /// come from the web stand-in set as proxy, hence the "Web stand-in" collection.
    /// </summary>
    [Collection("Web stand-in")]
    public class MapKmlDiagnosisTests : IDisposable
    {
        /// <summary>
        /// KML 2.2 namespace; every element lookup in AssertTrack must be qualified with it, or
        /// Descendants finds nothing.
        /// </summary>
        private static readonly XNamespace Kml = "http://www.opengis.net/kml/2.2";
        /// <summary>
        /// Per-test folder that holds the logs and every output the windows write, so the asserts
        /// can check it holds nothing else.
        /// </summary>
        private readonly string _dir;

        public MapKmlDiagnosisTests()
        {
            // The GUID in "N" form (32 hex digits, no dashes) keeps parallel or leftover runs from
            // sharing a folder.
            _dir = Path.Combine(Path.GetTempPath(), "MapKmlDiagnosisTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // Only IOException is swallowed, so a file still held open does not fail a test that
            // has already passed; other exceptions still surface.
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        #region Logs

        private static string Sentence(string body)
        {
            // Produces "$<body>*HH", with the checksum from the program's own NMEA message class
            // as two uppercase hex digits, so the windows' parser accepts each line.
            return string.Format(CultureInfo.InvariantCulture, "${0}*{1:X2}", body, drarovel.Nmea.Messages.Message.CalculateCRC(body));
        }

        /// <summary>Three one-second fixes (GGA, RMC, VTG, GSA, GSV) moving north from lat°07.038' lon°31.000'.</summary>
        private string WriteLog(string name, int latDeg, int lonDeg)
        {
            // Six sentences per fix and three fixes, so the log has 18 lines; the diagnosis test
            // expects a count of 3 for GGA.
            var lines = new List<string>();
            for (int i = 0; i < 3; i++)
            {
                // Times 120000.000, 120001.000 and 120002.000: two seconds from first to last fix,
                // the "Log duration" of 00:00:02 that the diagnosis report must show.
                string time = "12000" + i + ".000";
                // Latitude as ddmm.mmm: for latDeg 48 and i = 1, 4800 + 7.038 + 0.010 gives
                // "4807.048", so each fix moves 0.010 minutes north.
                string lat = (latDeg * 100 + 7.038 + i * 0.010).ToString("0000.000", CultureInfo.InvariantCulture);
                // Longitude as dddmm.mmm with a leading zero: for lonDeg 11, 1100 + 31.0 gives
                // "01131.000".
                string lon = (lonDeg * 100 + 31.0).ToString("00000.000", CultureInfo.InvariantCulture);
                lines.Add(Sentence("GPGGA," + time + "," + lat + ",N," + lon + ",E,1,05,0.9,545.4,M,46.9,M,,"));
                lines.Add(Sentence("GPRMC," + time + ",A," + lat + ",N," + lon + ",E,10.0,0.0,130626,,,A"));
                lines.Add(Sentence("GPVTG,0.0,T,,M,10.0,N,18.5,K,A"));
                lines.Add(Sentence("GPGSA,A,3,04,05,09,12,25,,,,,,,,2.5,1.3,2.1"));
                lines.Add(Sentence("GPGSV,2,1,05,04,45,120,40,05,30,200,38,09,60,050,42,12,20,300,35"));
                lines.Add(Sentence("GPGSV,2,2,05,25,10,100,30"));
            }
            string path = Path.Combine(_dir, name);
            // CRLF after every sentence, including the last, so the final fix is a complete line.
            File.WriteAllText(path, string.Join("\r\n", lines) + "\r\n", Encoding.ASCII);
            return path;
        }

        private static void AssertTrack(XDocument doc, int latDeg, int lonDeg)
        {
            // Single throws unless each Placemark holds exactly one Point; its coordinates text is
            // "lon,lat,alt", split into three doubles.
            List<double[]> points = doc.Descendants(Kml + "Placemark")
                .Select(p => p.Descendants(Kml + "Point").Single().Element(Kml + "coordinates").Value)
                .Select(c => c.Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray())
                .ToList();
            // One placemark per fix; the VTG test shows that a fix without its VTG yields none.
            Assert.Equal(3, points.Count);
            for (int i = 0; i < 3; i++)
            {
                // Minutes converted back to decimal degrees: 11 + 31/60 = 11.516667, compared to 6
                // decimals.
                Assert.Equal(lonDeg + 31.0 / 60.0, points[i][0], 6);
                // For latDeg 48 and i = 1: 48 + 7.048/60 = 48.117467, so the order of placemarks
                // must match the order of fixes.
                Assert.Equal(latDeg + (7.038 + i * 0.010) / 60.0, points[i][1], 6);
                // Altitude is the GGA antenna height of 545.4 m; the 46.9 geoid separation must
                // not be added.
                Assert.Equal(545.4, points[i][2], 6);
            }
        }

        #endregion

        #region Window driving

        // Mono's WinForms context posts to the first thread that ever made a control; the window
        // thread of a test posts to its own window.
        class WindowContext : SynchronizationContext
        {
            readonly Control _window;
            public WindowContext(Control window) { _window = window; }
            /// <summary>
            /// Post queues the callback on the window's thread without waiting; Send blocks until
            /// the window has run it.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) { _window.BeginInvoke(d, state); }
            public override void Send(SendOrPostCallback d, object state) { _window.Invoke(d, state); }
        }

        static T Field<T>(object form, string name)
        {
            // Reads a non-public instance field by exact name; a renamed field makes GetField
            // return null and the cast fails with an exception.
            return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        static void Click(Form form, string handler)
        {
            // Calls a private event handler directly with the form as sender and empty args, as a
            // button click would.
            form.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { form, EventArgs.Empty });
        }

        /// <summary>The text of a Mono message box (its only label-like text is kept in a field).</summary>
        static string MessageText(Form box)
        {
            // Mono keeps a message box's body in this field; where it is absent the box caption is
            // used instead.
            FieldInfo f = box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
            return f != null ? (string)f.GetValue(box) : box.Text;
        }

        /// <summary>
        /// Shows the window on its own thread, runs <paramref name="act"/> once it is shown, answers
        /// each message box with <paramref name="answer"/> (a button text) and closes the window after
        /// a box whose text starts with one of <paramref name="lastBoxes"/>. Returns the box texts.
        /// </summary>
        static List<string> Drive(Func<Form> make, Action<Form> act, string answer, params string[] lastBoxes)
        {
            // Written only on the UI thread and read after Join, so the list needs no lock.
            var texts = new List<string>();
            Exception error = null;
            Thread ui = new Thread(() =>
            {
                try
                {
                    Form window = make();
                    // A WinForms timer ticks on the window's own thread, so it can touch the boxes
                    // and the window without Invoke.
                    var timer = new System.Windows.Forms.Timer { Interval = 200 };
                    bool finish = false;
                    timer.Tick += (s, e) =>
                    {
                        // Message boxes are found by their Mono form type name, as they are open
                        // forms with no handle known to the test.
                        List<Form> open = Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList();
                        // The window is closed once the last box is answered and gone.
                        if (finish && open.Count == 0)
                        {
                            timer.Stop();
                            window.Close();
                        }
                        foreach (Form box in open)
                        {
                            string text = MessageText(box);
                            texts.Add(text);
                            // Button texts are compared with their '&' mnemonic markers removed;
                            // if no button matches the answer, the first button is pressed.
                            Button b = box.Controls.OfType<Button>().FirstOrDefault(x => x.Text.Replace("&", "") == answer)
                                ?? box.Controls.OfType<Button>().First();
                            b.PerformClick();
                            // A box only marks the end; the window is closed on a later tick, once
                            // no box is open, so a box raised right after the last one is still
                            // answered and recorded.
                            finish |= lastBoxes.Any(t => text.StartsWith(t));
                        }
                    };
                    window.Shown += (s, e) =>
                    {
                        // AutoInstall is switched off first, so creating further controls does not
                        // replace the WindowContext set on the next line.
                        WindowsFormsSynchronizationContext.AutoInstall = false;
                        SynchronizationContext.SetSynchronizationContext(new WindowContext(window));
                        timer.Start();
                        // The action runs after the timer starts, so a modal box it raises is
                        // answered by the ticks the modal loop keeps running.
                        act(window);
                    };
                    // Blocks this thread in the message loop until the window is closed.
                    Application.Run(window);
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                finally
                {
                    // AutoInstall is set back even when the window throws, so later code sees the
                    // default again.
                    WindowsFormsSynchronizationContext.AutoInstall = true;
                }
            });
            // WinForms controls and message boxes need a single-threaded apartment.
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            // A window that never reaches a final box fails after three minutes, and the message
            // lists the boxes seen so far.
            Assert.True(ui.Join(TimeSpan.FromMinutes(3)), "the window did not finish; boxes: " + string.Join(" | ", texts));
            // Exceptions from creating or running the window are carried out of the thread and
            // fail the test here.
            Assert.Null(error);
            return texts;
        }

        #endregion

        #region Map view devices

        [Fact]
        public void MapDevices_SelectionConnectsOnlyTheChosenAndALostDeviceIsDisconnected()
        {
            // Events are recorded as "+name"/"-name" for connects and disconnects and "select
            // …"/"list …" for list updates, so one list checks both kinds and their order.
            var cdh = new ConnectedDevicesHandlers();
            var events = new List<string>();
            cdh._ConnectionEvents += (s, e) => events.Add((e.connected ? "+" : "-") + e.DeviceName);
            cdh._DeviceUpdateEvents += (s, e) => events.Add(e.Selection ? "select " + e.DeviceNameSelection : "list " + string.Join(",", e.DeviceNames));

            // New devices start disconnected.
            cdh.UpdateDevices(new List<string> { "rover1", "rover2" });
            // Selecting all connects both devices before the "All devices" selection is reported.
            cdh.SelectAllDevices();
            // Choosing one closes the others; choosing it again sends no second connect.
            cdh.SelectOneDevice("rover2");
            // The repeat still reports the selection but sends no connect.
            cdh.SelectOneDevice("rover2");
            // rover1 (closed) goes without an event, rover2 (open) is reported closed.
            cdh.UpdateDevices(new List<string> { "rover3" });

            // The full sequence of events, one row per call made above.
            Assert.Equal(new[]
            {
                "list rover1,rover2",
                "+rover1", "+rover2", "select All devices",
                "-rover1", "select rover2",
                "select rover2",
                "-rover2", "list rover3",
            }, events);
            // Only the device of the last update is left for selection.
            Assert.Equal(new[] { "rover3" }, cdh.GetDevicesNameForSelection());
        }


        [Fact]
        public void Map_ShowsTheReceiverMarkerAtItsFix()
        {
            // Settings are created only if no earlier test has done so, so values already set
            // elsewhere are kept.
            if (Tools.AppSettings.Settings == null)
                Tools.AppSettings.Settings = new Tools.Preferences();
            // Both payload folders point at the NMEA_Payload folder copied beside the test
            // binaries, and logs go to the per-test folder.
            string payload = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NMEA_Payload");
            Tools.AppSettings.Settings.User.STA8100_NMEA_PayloadDirR9 = payload;
            Tools.AppSettings.Settings.User.STA8090_NMEA_PayloadDirR8 = payload;
            Tools.AppSettings.Settings.User.LogPath = _dir;
            // Loads the GNSS setup shipped with the test binaries before the replay rover is
            // added.
            new Tools.GNSS.GNSSCfgBuilder().LoadSetup(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GNSS", "GNSSSetup.ini"));
            var lines = new List<string>();
            // Five fixes one second apart (123510 to 123514), each 0.060 minutes further north:
            // 4807.038 up to 4807.278.
            for (int i = 0; i < 5; i++)
            {
                string t = "12351" + i + ".000";
                string lat = (4807.038 + i * 0.060).ToString("0000.000", CultureInfo.InvariantCulture);
                lines.Add(Sentence("GPRMC," + t + ",A," + lat + ",N,01131.000,E,0.5,54.7,230394,,,A"));
                lines.Add(Sentence("GPGGA," + t + "," + lat + ",N,01131.000,E,1,04,0.9,545.4,M,46.9,M,,"));
                lines.Add(Sentence("GPGSA,A,3,05,12,15,24,01,02,03,06,07,08,09,10,2.5,1.3,2.1"));
            }
            string file = Path.Combine(_dir, "maprover.txt");
            File.WriteAllText(file, string.Join("\r\n", lines) + "\r\n", Encoding.ASCII);
            // Registers the log as a replay rover named after the file, "maprover"; AddReplay
            // returning false fails the test here.
            Assert.True(GNSSStationCore.GSM.Manager.AddReplay(file, new GNSSStationCore.TeseoInfo(GNSSStationCore.ST_Product.product.GENERIC, new Tools.VersionNumber()),
                new List<GNSSStationCore.Decoder.DECODER_TYPE> { GNSSStationCore.Decoder.DECODER_TYPE.NMEA_3_X }));
            var markers = new List<GMap.NET.PointLatLng>();
            try
            {
                Exception error = null;
                Thread ui = new Thread(() =>
                {
                    try
                    {
                        // As the session does when its devices change: the map is given the rover.
                        var map = new FormMap(new TSession());
                        // The GMap control is read from the map's private field to poll its
                        // overlays for markers.
                        var gmap = Field<GMap.NET.WindowsForms.GMapControl>(map, "gmap");
                        var timer = new System.Windows.Forms.Timer { Interval = 200 };
                        int ticks = 0;
                        timer.Tick += (s, e) =>
                        {
                            // Collects every marker position of every overlay, on the UI thread at
                            // each tick.
                            markers = gmap.Overlays.SelectMany(o => o.Markers).Select(m => m.Position).ToList();
                            // Stops at the first marker or after 50 ticks, about ten seconds at
                            // 200 ms, so a map that draws nothing ends the run instead of hanging.
                            if (markers.Count > 0 || ++ticks > 50)
                            {
                                timer.Stop();
                                map.Hide();
                                // Ends this thread's message loop; the map is hidden rather than
                                // closed.
                                Application.ExitThread();
                            }
                        };
                        map.Shown += (s, e) =>
                        {
                            WindowsFormsSynchronizationContext.AutoInstall = false;
                            SynchronizationContext.SetSynchronizationContext(new WindowContext(map));
                            timer.Start();
                            try
                            {
                                // The map is given the rover's name before the rover is started
                                // and played from start to end.
                                map.UpdateDeviceList(new List<string> { "maprover" });
                                var rover = GNSSStationCore.GSM.IRover("maprover");
                                ((GNSSStationCore.IGNSSStation)rover).Start();
                                rover.Play(GNSSStationCore.StreamPort.Request.FactoryToEnd());
                            }
                            catch (Exception ex)
                            {
                                error = ex;
                            }
                        };
                        Application.Run(map);
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                    finally
                    {
                        WindowsFormsSynchronizationContext.AutoInstall = true;
                    }
                });
                ui.SetApartmentState(ApartmentState.STA);
                ui.Start();
                Assert.True(ui.Join(TimeSpan.FromMinutes(1)), "the map did not finish");
                Assert.Null(error);
            }
            finally
            {
                // The rover is removed even when the map fails, so later tests do not see
                // "maprover".
                GNSSStationCore.GSM.Manager.RemoveRover("maprover");
            }
            Assert.NotEmpty(markers);
            // The replay keeps a fixed longitude of 01131.000, so the last marker must lie at 11 +
            // 31/60 = 11.5167 to 4 decimals.
            Assert.Equal(11.0 + 31.0 / 60.0, markers.Last().Lng, 4);
            // The latitude only has to fall between the first and the last fix, 48.11730 to
            // 48.12130, with 1e-6 slack, as the map may show any fix reached.
            Assert.InRange(markers.Last().Lat, 48.0 + 7.038 / 60.0 - 1e-6, 48.0 + 7.278 / 60.0 + 1e-6);
        }
        #endregion

        #region NMEA to KML

        [Fact]
        public void Kml_DroppedLogsGiveOneKmlEachWithTheirFixes()
        {
            string a = WriteLog("north.nmea", 48, 11);
            string b = WriteLog("south.nmea", 43, 5);

            // The main window hands the files dropped on its KML button to InjectDragDrop.
            List<string> boxes = Drive(() => new FormKML(),
                w => ((FormKML)w).InjectDragDrop(new List<string> { a, b }),
                "OK", "Generation done", "Application");

            Assert.Equal(new[] { "Generation done" }, boxes);
            // Default prefix of the window; one KML per log, named after it.
            string folder = Path.Combine(_dir, "TESEO_SUITE_PRO");
            // Each log gives its own KML with its own three fixes, so the two tracks are not
            // mixed.
            AssertTrack(XDocument.Load(Path.Combine(folder, "north.kml")), 48, 11);
            AssertTrack(XDocument.Load(Path.Combine(folder, "south.kml")), 43, 5);
        }

        [Fact]
        public void Kmz_ConvertButtonOnAFolderUsesThePrefixWithDotsReplaced()
        {
            // Only the folder is given to the window, not the file; the log found in it is
            // converted.
            WriteLog("north.nmea", 48, 11);

            List<string> boxes = Drive(() => new FormKML(), w =>
            {
                Field<TextBox>(w, "TB_FILENAME").Text = _dir;
                Field<TextBox>(w, "TB_PREFIX").Text = "run.01";
                Field<CheckBox>(w, "CB_KMZ").Checked = true;
                Click(w, "BT_CONVERT_Click");
            }, "OK", "Generation done", "Application", "No file");

            Assert.Equal(new[] { "Generation done" }, boxes);
            // The prefix "run.01" gives the folder "run_01", and the KMZ keeps the log's base
            // name.
            string kmz = Path.Combine(_dir, "run_01", "north.kmz");
            // A KMZ is a zip archive whose track is in the entry doc.kml.
            using (ZipArchive zip = ZipFile.OpenRead(kmz))
            using (Stream s = zip.GetEntry("doc.kml").Open())
            {
                AssertTrack(XDocument.Load(s), 48, 11);
            }
        }

        [Fact]
        public void Kml_AFixNeedsItsVtgForSpeedAndHeading()
        {
            string a = WriteLog("north.nmea", 48, 11);
            // the same fixes without their VTG sentence
            File.WriteAllLines(a, File.ReadAllLines(a).Where(l => !l.StartsWith("$GPVTG")));

            List<string> boxes = Drive(() => new FormKML(),
                w => ((FormKML)w).InjectDragDrop(new List<string> { a }),
                "OK", "Generation done", "Application");

            // Conversion still ends with "Generation done", only without placemarks.
            Assert.Equal(new[] { "Generation done" }, boxes);
            XDocument doc = XDocument.Load(Path.Combine(_dir, "TESEO_SUITE_PRO", "north.kml"));
            Assert.Empty(doc.Descendants(Kml + "Placemark"));
        }

        [Fact]
        public void Kml_NonNmeaFileAndEmptyDropAreRefused()
        {
            string text = Path.Combine(_dir, "notes.txt");
            // The second line holds a comma and a '*', yet the file must still be refused as not
            // NMEA.
            File.WriteAllText(text, "a plain text file, not a log\r\nline two, with a comma*\r\n");

            List<string> boxes = Drive(() => new FormKML(), w =>
            {
                Field<TextBox>(w, "TB_FILENAME").Text = text;
                Click(w, "BT_CONVERT_Click");
                ((FormKML)w).InjectDragDrop(new List<string>());
            }, "OK", "No file found, or file are");

            Assert.Equal(new[] { "No file found, or files are not NMEA type", "No file found, or file are not NMEA type" }, boxes);
            // The folder holds only the text file, so neither refusal wrote any output.
            Assert.Equal(new[] { text }, Directory.GetFileSystemEntries(_dir));
        }

        #endregion

        #region NMEA diagnosis

        [Fact]
        public void Diagnosis_DroppedLogsGiveOneHtmlReportEach()
        {
            string a = WriteLog("north.nmea", 48, 11);
            string b = WriteLog("south.nmea", 43, 5);

            // Two reports: the window offers their folder; the user says No.
            List<string> boxes = Drive(() => new FormDIAGNOSIS(),
                w => ((FormDIAGNOSIS)w).InjectDragDrop(new List<string> { a, b }),
                "No", "Generation done", "Application");

            string reports = Path.Combine(_dir, "diagnosis");
            // With two reports the box offers the folder and names its full path.
            Assert.Equal(new[] { "Would you like to open directory report " + reports, "Generation done" }, boxes);
            foreach (string name in new[] { "north", "south" })
            {
                string page = File.ReadAllText(Path.Combine(reports, name + ".html"));
                // 00:00:02 is the span from the first fix time 120000 to the last, 120002.
                Assert.Contains("<td>Log duration</td><td>00:00:02</td>", page);
                Assert.Contains("<td>$GGA<td class=num>3", page);
                Assert.Contains(Path.GetFileName(name + ".nmea"), page);
                // Each report gets a folder of its own, named after the log, that holds its CSV
                // data.
                Assert.True(File.Exists(Path.Combine(reports, name, "gps_sat.csv")));
            }
        }

        [Fact]
        public void Diagnosis_OneLogThroughTheButtonOffersTheReportItself()
        {
            string log = WriteLog("north.nmea", 48, 11);

            List<string> boxes = Drive(() => new FormDIAGNOSIS(), w =>
            {
                Field<TextBox>(w, "TB_FILENAME").Text = log;
                Click(w, "BT_CONVERT_Click");
            }, "No", "Generation done", "Application", "No file");

            // With one report the box offers the report file by name, not the folder.
            Assert.Equal(new[] { "Would you like to open report north.html", "Generation done" }, boxes);
            string page = File.ReadAllText(Path.Combine(_dir, "diagnosis", "north.html"));
            Assert.Contains("<td>Sequences</td>", page);
            // the unknown-commands table (a dictionary) fills the list template as the lists do
            Assert.Contains("<table class=\"list\">\n\t<tr><th>Line<th colspan=2>Detail", page.Replace("\r\n", "\n"));
            // A leftover "{List" would be a template placeholder that was never filled.
            Assert.DoesNotContain("{List", page);
        }

        [Fact]
        public void Diagnosis_NonNmeaFileAndEmptyDropAreRefused()
        {
            string text = Path.Combine(_dir, "notes.txt");
            File.WriteAllText(text, "a plain text file, not a log\r\n");

            List<string> boxes = Drive(() => new FormDIAGNOSIS(), w =>
            {
                Field<TextBox>(w, "TB_FILENAME").Text = text;
                Click(w, "BT_CONVERT_Click");
                // An empty drop launches nothing and says nothing: the button stays idle.
                ((FormDIAGNOSIS)w).InjectDragDrop(new List<string>());
                Assert.Equal("START DIAGNOSIS", Field<Button>(w, "BT_CONVERT").Text);
                w.BeginInvoke((MethodInvoker)(() => w.Close()));
            }, "OK");

            Assert.Equal(new[] { "No file found, or files are not NMEA type" }, boxes);
            // Nothing was written next to the refused text file.
            Assert.Equal(new[] { text }, Directory.GetFileSystemEntries(_dir));
        }

        /// <summary>The web stand-in on a free loopback port, killed on Dispose.</summary>
        sealed class WebStandIn : IDisposable
        {
            readonly Process process;
            public readonly int Port;

            public WebStandIn()
            {
                // Port 0 lets the system choose a free loopback port; the listener is stopped at
                // once so the script can bind to it.
                var l = new TcpListener(IPAddress.Loopback, 0);
                l.Start();
                Port = ((IPEndPoint)l.LocalEndpoint).Port;
                l.Stop();
                string script = null;
                // Walks up from the test binaries' folder until stubs/webserver/webserver.py is
                // found, so the script can sit at the source tree root.
                for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null && script == null; dir = dir.Parent)
                    if (File.Exists(Path.Combine(dir.FullName, "stubs", "webserver", "webserver.py")))
                        script = Path.Combine(dir.FullName, "stubs", "webserver", "webserver.py");
                process = Process.Start(new ProcessStartInfo("python3", "\"" + script + "\" " + Port) { UseShellExecute = false, RedirectStandardError = true });
                // Standard error is redirected and read to no handler, so the script's messages
                // stay out of the test output.
                process.ErrorDataReceived += (s, e) => { };
                process.BeginErrorReadLine();
                // Waits for the script to accept connections: up to 100 tries 100 ms apart, about
                // ten seconds.
                for (int i = 0; i < 100; i++)
                {
                    try { using (new TcpClient("127.0.0.1", Port)) return; }
                    catch (SocketException) { Thread.Sleep(100); }
                }
                // A server that never answers is killed before the failure is thrown, so no
                // process is left running.
                Dispose();
                throw new Exception("web stand-in did not start");
            }

            public void Dispose()
            {
                if (!process.HasExited) process.Kill();
                // Waits until the process has really ended, so the next test can start its own
                // server.
                process.WaitForExit();
            }
        }

        /// <summary>Runs the window on one log with the map provider setting given, the proxy at the stand-in.</summary>
        private List<string> DiagnoseWithProvider(string log, string provider, string mapQuestKey)
        {
            var settings = AlraLio.Properties.Settings.Default;
            string oldProvider = settings.SETUP_DIAG_MAP_PROVIDER, oldKey = settings.SETUP_DIAG_KEY_MAP_PROVIDER_MAPQUEST;
            // Snapshot of the map tile cache in the user's documents folder, so only the tiles
            // added by this run are deleted afterwards.
            string tiles = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ValdaRo", "Maps");
            string[] cached = Directory.Exists(tiles) ? Directory.GetFiles(tiles) : new string[0];
            try
            {
                using (var web = new WebStandIn())
                {
                    Tools.ProxyConfig.Type = Tools.ProxyConfig.ProxyType.USER_DEFINED;
                    Tools.ProxyConfig.Address = "http://127.0.0.1:" + web.Port;
                    // Bypass is off so that requests go through the proxy at the local server and
                    // no request reaches the real map services.
                    Tools.ProxyConfig.BypassOnLocal = false;
                    settings.SETUP_DIAG_MAP_PROVIDER = provider;
                    settings.SETUP_DIAG_KEY_MAP_PROVIDER_MAPQUEST = mapQuestKey;
                    // The return inside the using disposes the server only after the window has
                    // finished.
                    return Drive(() => new FormDIAGNOSIS(),
                        w => ((FormDIAGNOSIS)w).InjectDragDrop(new List<string> { log }),
                        "No", "Generation done", "Application");
                }
            }
            finally
            {
                // The provider and key are restored even when the drive fails, as these settings
                // are shared by the whole program.
                settings.SETUP_DIAG_MAP_PROVIDER = oldProvider;
                settings.SETUP_DIAG_KEY_MAP_PROVIDER_MAPQUEST = oldKey;
                if (Directory.Exists(tiles))
                    foreach (string tile in Directory.GetFiles(tiles).Except(cached))
                        File.Delete(tile);
            }
        }

        [Fact]
        public void Diagnosis_OpenStreetMapSettingDrawsTheTrackOnServedTiles()
        {
            string log = WriteLog("north.nmea", 47, 8);

            List<string> boxes = DiagnoseWithProvider(log, "OSM", "");

            Assert.Equal(new[] { "Would you like to open report north.html", "Generation done" }, boxes);
            string maps = Path.Combine(_dir, "diagnosis", "north", "Map");
            using (var preview = new System.Drawing.Bitmap(Path.Combine(maps, "preview.jpg")))
                Assert.Equal(256, preview.Width);
            Assert.True(File.Exists(Path.Combine(maps, "map.jpg")));
            // the report shows both, by their paths from its own folder
            string page = File.ReadAllText(Path.Combine(_dir, "diagnosis", "north.html"));
            // Image paths are relative to the report, so the report and its folder can be moved
            // together.
            Assert.Contains("<img alt=\"track preview\" src=\"./north/Map/preview.jpg\" />", page);
            Assert.Contains("<img alt=\"track map\" src=\"./north/Map/map.jpg\" />", page);
        }

        [Fact]
        public void Diagnosis_MapQuestWithoutAKeyWarnsAndRunsWithoutMaps()
        {
            string log = WriteLog("north.nmea", 47, 8);

            // "short" is the MapQuest key given.
            List<string> boxes = DiagnoseWithProvider(log, "MapQuest", "short");

            // The key warning comes before the report box, and the run still completes.
            Assert.Equal(new[] { "Map services will not be processed due to key access lack. Please, generate a key on map provider site",
                "Would you like to open report north.html", "Generation done" }, boxes);
            Assert.DoesNotContain("track map", File.ReadAllText(Path.Combine(_dir, "diagnosis", "north.html")));
            // No Map folder is made when maps are skipped.
            Assert.False(Directory.Exists(Path.Combine(_dir, "diagnosis", "north", "Map")));
        }

        #endregion
    }
}
