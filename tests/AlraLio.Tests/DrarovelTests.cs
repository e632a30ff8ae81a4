/*
 * Runs the drarovel library's diagnosis and KML/KMZ jobs on small NMEA logs written into a
 * per-test temporary folder, then checks the parser's error reporting. Each sentence's checksum is
 * computed with the parser's own rule, so the logs are valid unless a test spoils them on purpose.
 * The jobs run asynchronously after Start. Each test waits on a ManualResetEventSlim, which is set
 * when the job raises ALL_PROCEED, with a two-minute limit, and then reads the files the job lists
 * in LProducedFiles. Parser tests run NmeaParser synchronously, and their Error handler sets Pause
 * to false so parsing goes on past each bad line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Xunit;
using drarovel;
using drarovel.Diagnosis;
using drarovel.KML;
using drarovel.Nmea;
using drarovel.Nmea.Messages;

namespace AlraLio.Tests
{
    /// <summary>
    /// drarovel's jobs as 010 calls them (diagnosis report, KML/KMZ export) on a small NMEA log the
    /// test writes, then the parser's error paths.
    /// </summary>
    public class DrarovelTests : IDisposable
    {
        /// <summary>
        /// Every KML element the tests look up is qualified with this namespace; a bare name would
        /// match nothing.
        /// </summary>
        private static readonly XNamespace Kml = "http://www.opengis.net/kml/2.2";
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder, which
        /// Dispose removes.
        /// </summary>
        private readonly string _dir;

        public DrarovelTests()
        {
            _dir = Path.Combine(Path.GetTempPath(), "DrarovelTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            // An IOException during cleanup is swallowed, so leftover files never turn a passing
            // test into a failure.
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        /// <summary>"$" + body + "*" + checksum, the checksum computed by the parser's own rule.</summary>
        private static string Sentence(string body)
        {
            // The checksum is written as two uppercase hex digits.
            return string.Format(CultureInfo.InvariantCulture, "${0}*{1:X2}", body, Message.CalculateCRC(body));
        }

        /// <summary>
        /// Three one-second epochs (GGA, RMC, VTG, GSA, two GSV; a version line after the first GGA)
        /// moving north from 48°07.038'N 11°31.000'E.
        /// </summary>
        private string WriteLog(string name, params string[] extraLines)
        {
            var lines = new List<string>();
            for (int i = 0; i < 3; i++)
            {
                // For i = 0, 1, 2 the times are 120000.000, 120001.000 and 120002.000, one second
                // apart.
                string time = "12000" + i + ".000";
                // For i = 1 the latitude is 4807.038 + 0.010 = 4807.048, formatted invariantly to
                // three decimals.
                string lat = (4807.038 + i * 0.010).ToString("0000.000", CultureInfo.InvariantCulture);
                lines.Add(Sentence("GPGGA," + time + "," + lat + ",N,01131.000,E,1,05,0.9,545.4,M,46.9,M,,"));
                if (i == 0)
                    lines.Add(Sentence("PSTMVER,GNSSLIB_8.4.18.25_ARM"));
                lines.Add(Sentence("GPRMC," + time + ",A," + lat + ",N,01131.000,E,10.0,0.0,130626,,,A"));
                lines.Add(Sentence("GPVTG,0.0,T,,M,10.0,N,18.5,K,A"));
                lines.Add(Sentence("GPGSA,A,3,04,05,09,12,25,,,,,,,,2.5,1.3,2.1"));
                lines.Add(Sentence("GPGSV,2,1,05,04,45,120,40,05,30,200,38,09,60,050,42,12,20,300,35"));
                lines.Add(Sentence("GPGSV,2,2,05,25,10,100,30"));
            }
            lines.AddRange(extraLines);
            string path = Path.Combine(_dir, name);
            File.WriteAllText(path, string.Join("\r\n", lines) + "\r\n", Encoding.ASCII);
            return path;
        }

        [Fact]
        public void Diagnosis_WritesHtmlAndCsvReportsOfTheLog()
        {
            // After the three epochs: an epoch without a fix (empty position, RMC status V), then one with a fix again.
            string log = WriteLog("drive.nmea", Sentence("PSTMCPU,23.92,-1,98"), Sentence("PSTMTG,2423,302402.0,05,3000,1,26000.5,1"),
                Sentence("GPGGA,120003.000,,,,,0,00,99.0,,M,,M,,"), Sentence("GPRMC,120003.000,V,,,,,,,130626,,,N"),
                Sentence("PSTMTG,2423,302403.0,00,4000,1,26001.25,0"), Sentence("GPGGA,120004.000,4807.068,N,01131.000,E,1,05,0.9,545.4,M,46.9,M,,"));
            var done = new ManualResetEventSlim();
            var events = new List<DiagnosisGenerator.DiagnosisDashBoard>();
            var job = new diagnosis(new List<string> { log });
            // The lock is needed because the handler can run off the test thread: Start returns
            // before the job ends.
            job.progress += e => { lock (events) events.Add(e.type); if (e.type == DiagnosisGenerator.DiagnosisDashBoard.ALL_PROCEED) done.Set(); };

            job.Start(CancellationToken.None);

            Assert.True(done.Wait(TimeSpan.FromMinutes(2)), "the diagnosis did not finish");
            Assert.DoesNotContain(DiagnosisGenerator.DiagnosisDashBoard.ERROR, events);
            string html = Path.Combine(_dir, "diagnosis", "drive.html");
            Assert.Equal(new[] { html }, job.LProducedFiles);
            string page = File.ReadAllText(html);
            // The parser's log opens with an empty sequence, then one per epoch.
            Assert.Contains("<td>Sequences</td><td>6</td>", page);
            Assert.Contains("<td>Log duration</td><td>00:00:03</td>", page);
            // The fix quality's name is not pinned down, so the regex accepts any uppercase word
            // followed by (1).
            Assert.Matches("<td>13/6/2026</td><td>12:00:00</td><td>[A-Z]+ \\(1\\)</td>", page);
            Assert.Contains("<td>13/6/2026</td><td>12:00:03</td><td>Invalid (0)</td>", page);
            Assert.Contains("<td>GNSSLIB</td><td>8.4.18.25_ARM</td><td>2</td>", page);
            Assert.Contains("<td>$GGA<td class=num>5", page);
            // Checks that no unfilled template placeholder is left in the page.
            Assert.DoesNotContain("{Reports.", page);
            // The speed chart's rows: the VTG's 18.5 km/h of the epochs (sequences 1 and 2) in m/s.
            Assert.Contains("drawChart(\"speedChart\", \"0,\\n1,5.13888888888889\\n2,5.13888888888889\\n\"", page);
            // The CPU chart's rows, as the speed rows, end in a backslash-n inside the script's string.
            Assert.Contains("drawChart(\"cpuChart\", \"SequenceID,\\\"CPU Load\\\"\\n0,23.92\\n\", \"CPU load\")", page);
            // The fix chart's rows: the GPS fix (level 2) from sequence 1, no fix (level 0) from sequence 4, held to the log's end, and its levels' labels.
            Assert.Contains("drawChart(\"fixChart\", \"1,2\\n4,2\\n4,0\\n6,0\\n\", { labels: [ \"Sequence ID\", \"Fix type\" ]", page);
            // The NCO chart's rows: one a $PSTMTG, in order.
            Assert.Contains("drawChart(\"ncoChart\", \"Time,NCO\\n0,26000.5\\n1,26001.25\\n\", \"NCO\")", page);

            string csvDir = Path.Combine(_dir, "diagnosis", "drive");
            string[] csv = Directory.GetFiles(csvDir, "*.csv").Select(Path.GetFileName).OrderBy(f => f).ToArray();
            Assert.Equal(new[] { "cpu-usage.csv", "gps_sat.csv", "nco-values.csv", "temperatures.csv" }, csv);
            Assert.StartsWith("SequenceID,\"CPU Load\"", File.ReadAllText(Path.Combine(csvDir, "cpu-usage.csv")));
            Assert.Equal("Time,NCO\n0,26000.5\n1,26001.25\n", File.ReadAllText(Path.Combine(csvDir, "nco-values.csv")).Replace("\r", ""));
            // Per epoch: 5 GPS satellites in view, all 5 used by GSA, mean CN0 (40+38+42+35+30)/5.
            Assert.Contains("\n1,5,5,37,37,5,5,37,37,", File.ReadAllText(Path.Combine(csvDir, "gps_sat.csv")).Replace("\r", ""));
        }

        [Fact]
        public void Diagnosis_ReportsAnErrorWhenItCannotWriteTheReport()
        {
            string log = WriteLog("drive.nmea");
            // A folder stands where the HTML page goes.
            Directory.CreateDirectory(Path.Combine(_dir, "diagnosis", "drive.html"));
            var done = new ManualResetEventSlim();
            var events = new List<DiagnosisGenerator.DiagEvent>();
            var job = new diagnosis(new List<string> { log });
            job.progress += e => { lock (events) events.Add(e); if (e.type == DiagnosisGenerator.DiagnosisDashBoard.ALL_PROCEED) done.Set(); };

            job.Start(CancellationToken.None);

            Assert.True(done.Wait(TimeSpan.FromMinutes(2)), "the diagnosis did not finish");
            // The job must report an ERROR with a false status, still raise ALL_PROCEED, and never
            // send a successful INFO.
            Assert.Contains(events, e => e.type == DiagnosisGenerator.DiagnosisDashBoard.ERROR && !e.status);
            Assert.DoesNotContain(events, e => e.type == DiagnosisGenerator.DiagnosisDashBoard.INFO && e.status);
        }

        private static List<string> RunKml(string log, bool kmz)
        {
            var done = new ManualResetEventSlim();
            // The output name "track" becomes the folder that holds the exported file.
            var job = new kml(new List<string> { log }, true, true, "track", false, false, false, false, 1, false, null, kmz);
            job.progress += e => { if (e.type == KmlGenerator.KmlGeneratorDashBoard.ALL_PROCEED) done.Set(); };
            job.Start(CancellationToken.None);
            Assert.True(done.Wait(TimeSpan.FromMinutes(2)), "the KML export did not finish");
            return job.LProducedFiles;
        }

        /// <summary>
        /// Checks the export of the three-epoch log, whether it was read from a KML file or from a
        /// KMZ entry.
        /// </summary>
        private static void AssertTrack(XDocument doc)
        {
            List<string> points = doc.Descendants(Kml + "Placemark")
                .Select(p => p.Descendants(Kml + "Point").Single().Element(Kml + "coordinates").Value)
                .ToList();
            // 48°07.038' = 48.1173°, 11°31.000' = 11.516667°; each epoch is 0.010' further north.
            Assert.Equal(3, points.Count);
            for (int i = 0; i < 3; i++)
            {
                // KML coordinates are ordered longitude, latitude, altitude; each one is compared
                // to six decimals.
                double[] lonLatAlt = points[i].Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                Assert.Equal(11.0 + 31.0 / 60.0, lonLatAlt[0], 6);
                // For i = 2: 48 + 7.058 / 60 ≈ 48.117633°.
                Assert.Equal(48.0 + (7.038 + i * 0.010) / 60.0, lonLatAlt[1], 6);
                // The altitude comes from the GGA's 545.4 m.
                Assert.Equal(545.4, lonLatAlt[2], 6);
            }
            Assert.Equal("Fix 1 - 12:00:00", doc.Descendants(Kml + "Placemark").First().Element(Kml + "name").Value);
            // The balloon is the GNSS description template filled for that fix.
            string balloon = doc.Descendants(Kml + "Placemark").First().Element(Kml + "description").Value;
            Assert.Contains("<div class=\"cell\">Altitude</div>\n\t\t\t<div class=\"cell\">545.4</div>", balloon.Replace("\r", ""));
            Assert.DoesNotContain("{", balloon);
        }

        [Fact]
        public void Kml_WritesOnePlacemarkPerFixAtTheLogCoordinates()
        {
            string log = WriteLog("drive.nmea");
            // an earlier, longer export under the same name is replaced whole
            string expected = Path.Combine(_dir, "track", "drive.kml");
            Directory.CreateDirectory(Path.GetDirectoryName(expected));
            // If the old 100000-byte file were only overwritten in part, its trailing bytes would
            // stay and XDocument.Load would fail.
            File.WriteAllText(expected, new string('x', 100000));

            List<string> files = RunKml(log, false);

            Assert.Equal(new[] { expected }, files);
            XDocument doc = XDocument.Load(expected);
            Assert.Equal(Kml + "kml", doc.Root.Name);
            AssertTrack(doc);
        }

        [Fact]
        public void Kml_GivesTheFileOfEachFolderTheStylesItsPlacemarksUse()
        {
            // The same log in two folders: one file a folder (split off, the second folder going on with
            // the next colour) and one file a capture (split on). An absolute output name gives the same
            // files, each in a folder named after the captures' folder.
            Directory.CreateDirectory(Path.Combine(_dir, "a"));
            Directory.CreateDirectory(Path.Combine(_dir, "b"));
            var logs = new List<string> { WriteLog(Path.Combine("a", "drive.nmea")), WriteLog(Path.Combine("b", "drive.nmea")) };
            string absolute = Path.Combine(_dir, "out", "all");
            // The four runs cover the folder split off and on, each with a relative output name
            // and with an absolute one.
            foreach (var run in new[] { Tuple.Create(false, "combined"), Tuple.Create(true, "split"), Tuple.Create(false, absolute), Tuple.Create(true, absolute) })
            {
                bool split = run.Item1;
                var done = new ManualResetEventSlim();
                var job = new kml(logs, true, split, run.Item2);
                job.progress += e => { if (e.type == KmlGenerator.KmlGeneratorDashBoard.ALL_PROCEED) done.Set(); };
                job.Start(CancellationToken.None);
                Assert.True(done.Wait(TimeSpan.FromMinutes(2)), "the KML export did not finish");

                Assert.Equal(2, job.LProducedFiles.Count);
                // With an absolute name, the files go under out/a and out/b: all.kml when not
                // split, all/drive.kml when split.
                if (run.Item2 == absolute)
                    Assert.Equal(new[] { "a", "b" }.Select(f => Path.Combine(_dir, "out", f, split ? Path.Combine("all", "drive.kml") : "all.kml")), job.LProducedFiles);
                foreach (string file in job.LProducedFiles)
                {
                    XDocument doc = XDocument.Load(file);
                    var ids = new HashSet<string>(doc.Root.Element(Kml + "Document").Elements().Select(e => (string)e.Attribute("id")));
                    List<string> urls = doc.Descendants(Kml + "Placemark").Select(p => p.Element(Kml + "styleUrl").Value).ToList();
                    Assert.Equal(3, urls.Count);
                    // Every styleUrl, with its '#' removed, must name the id of a direct child of
                    // Document in the same file, so no file points at a style it lacks.
                    Assert.All(urls, u => Assert.Contains(u.TrimStart('#'), ids));
                }
            }
        }

        [Fact]
        public void Kmz_IsAZipHoldingDocKml()
        {
            string log = WriteLog("drive.nmea");

            List<string> files = RunKml(log, true);

            string expected = Path.Combine(_dir, "track", "drive.kmz");
            Assert.Equal(new[] { expected }, files);
            using (ZipArchive zip = ZipFile.OpenRead(expected))
            {
                // The archive must hold exactly one entry, doc.kml.
                Assert.Equal(new[] { "doc.kml" }, zip.Entries.Select(e => e.FullName).ToArray());
                using (Stream s = zip.Entries[0].Open())
                {
                    AssertTrack(XDocument.Load(s));
                }
            }
        }

        [Fact]
        public void Parser_ReportsBadLinesWithTheirLineAndGoesOn()
        {
            string good = Sentence("GPGGA,120003.000,4807.068,N,01131.000,E,1,05,0.9,545.4,M,46.9,M,,");
            // Replaces the two checksum digits with a different value, so only the checksum is
            // wrong.
            string badChecksum = good.Substring(0, good.Length - 2) + (good.EndsWith("00") ? "01" : "00");
            // The cut sentence has no '*' at all, which gives MISSING_CHECKSUM rather than a
            // checksum mismatch.
            string truncated = "$GPGGA,120004.000,4807.0";
            string path = WriteLog("errors.nmea", badChecksum, truncated, good);
            var errors = new List<Tuple<uint, NmeaException.ErrorCode>>();
            NmeaLog result = null;
            using (var parser = new NmeaParser())
            {
                // Setting Pause to false lets parsing go on after each error, so every bad line is
                // reported.
                parser.Error += (s, e) => { e.Pause = false; errors.Add(Tuple.Create(e.CurrentLine, ((NmeaException)e.Ex).Code)); };
                parser.Finished += (s, e) => result = e.Log;
                parser.InitParser(path);
                parser.StartSync(CancellationToken.None);
            }

            // 19 log lines, then the bad checksum (20), the cut sentence (21) and a good fix (22), which
            // opens a sequence after the leading empty one and the three epochs.
            Assert.Equal(new[] { Tuple.Create(20u, NmeaException.ErrorCode.CHECKSUM_MISMATCH), Tuple.Create(21u, NmeaException.ErrorCode.MISSING_CHECKSUM) }, errors);
            // Five sequences: the empty one, the three epochs and the good fix; the two bad lines
            // open none.
            Assert.Equal(5, result.CountSequence);
        }

        [Fact]
        public void Parser_KeepsAnUnknownSentenceAsUnknownMessage()
        {
            IMessage msg = Message.Parse(7, Sentence("GPXYZ,1,2"));

            Assert.Equal(ESentenceID.UNKNOWN, msg.SentenceId);
            Assert.Equal(7u, msg.Line);
            // An unknown sentence keeps its line number and prints back exactly as it was read.
            Assert.Equal(Sentence("GPXYZ,1,2"), msg.ToString());
        }

        [Fact]
        public void Parser_TakesGsaConstellationFromTheSystemIdInNmea410AndFromThePrnBefore()
        {
            // The trailing field 3 is the system id, which is present only in the NMEA 4.10 form.
            var v410 = Message.Parse(1, Sentence("GNGSA,A,3,01,03,,,,,,,,,,,1.5,0.9,1.2,3")).As<drarovel.Nmea.Messages.GNSS.GSA>();
            // Without a system id, the constellation is taken from the PRN range, and PRNs 1 and 3
            // count as GPS.
            var v3 = Message.Parse(2, Sentence("GPGSA,A,3,01,03,,,,,,,,,,,1.5,0.9,1.2")).As<drarovel.Nmea.Messages.GNSS.GSA>();

            Assert.Equal(Tools.GNSS.NMEAStandard.VERSION.VER_410, v410.NMEA_version);
            Assert.Equal(new[] { 1, 3 }, v410.SatPRNs);
            Assert.All(v410.SatInfos, si => Assert.Equal(Tools.GNSS.GNSS.Constellation.GALILEO, si.Band.Constellation));
            Assert.Equal(Tools.GNSS.NMEAStandard.VERSION.VER_3X, v3.NMEA_version);
            Assert.All(v3.SatInfos, si => Assert.Equal(Tools.GNSS.GNSS.Constellation.GPS, si.Band.Constellation));
            // Mode field 3 maps to Fix3D.
            Assert.Equal(drarovel.Gnss.EGSAMode.Fix3D, v3.Mode);
        }

        [Fact]
        public void DrSensorTemperature_WrittenIsReadBackFromTheSentence()
        {
            foreach (double t in new[] { 25.5, 0.5, 26.0, -10.0 })
            {
                // Each pass parses the same template again, so every value starts from an
                // unchanged sentence.
                var msg = Message.Parse(1, Sentence("PSTMDRSENMSG,24,1000,25,1")).As<drarovel.Nmea.Messages.ST.PSTMDRSENMSG>();
                msg.As<drarovel.Nmea.Messages.ST.PSTMDRSENMSG_24>().Temperature = t;

                // The value is written, printed, parsed back and compared to six decimals; the
                // values cover halves, a whole number and a negative.
                var back = Message.Parse(2, msg.ToString()).As<drarovel.Nmea.Messages.ST.PSTMDRSENMSG>();
                Assert.Equal(t, back.As<drarovel.Nmea.Messages.ST.PSTMDRSENMSG_24>().Temperature, 6);
            }
        }

        [Fact]
        public void Parser_RejectsGsvSentencesOutOfTheirCycle()
        {
            // After the log's complete cycles, the extra lines are 2 of 1, 2 of 1 again, 2 of 2, 2
            // of 2 again, and 3 of 2.
            string path = WriteLog("gsv.nmea",
                Sentence("GPGGA,120003.000,4807.068,N,01131.000,E,1,05,0.9,545.4,M,46.9,M,,"),
                Sentence("GPGSV,2,1,05,04,45,120,40,05,30,200,38,09,60,050,42,12,20,300,35"),
                Sentence("GPGSV,2,1,05,04,45,120,40,05,30,200,38,09,60,050,42,12,20,300,35"),
                Sentence("GPGSV,2,2,05,25,10,100,30"),
                Sentence("GPGSV,2,2,05,25,10,100,30"),
                Sentence("GPGSV,2,3,05,25,10,100,30"));
            var errors = new List<NmeaException>();
            using (var parser = new NmeaParser())
            {
                parser.Error += (s, e) => { e.Pause = false; errors.Add((NmeaException)e.Ex); };
                parser.InitParser(path);
                parser.StartSync(CancellationToken.None);
            }

            // A repeated sentence 1 opens a new cycle; a repeated 2 and a 3 of 2 are refused.
            Assert.Equal(new[] { NmeaException.ErrorCode.DUPLICATED_GSV_SENTENCE_ID, NmeaException.ErrorCode.BAD_GSV_SENTENCE_ID },
                errors.Select(e => e.Code).ToArray());
            // The first error's message names the duplicated sentence number.
            Assert.Contains("GPGSV Identifier 2 already present in group.", errors[0].Message);
        }
    }
}
