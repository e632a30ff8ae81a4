using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using GNSSStationCore;
using Tools;
using Xunit;
using Decoder = GNSSStationCore.Decoder;

namespace AlraLio.Tests
{
    /// <summary>
    /// GNSSStationCore as 010 drives it: a rover replaying a file port decoded into its metadata,
    /// a command sent through a router to a port, the RTCM parser on framed messages.
    /// </summary>
    public class GNSSStationCoreTests : IDisposable
    {
        private readonly string dir;

        public GNSSStationCoreTests()
        {
            dir = Path.Combine(Path.GetTempPath(), "gnsscore_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            if (AppSettings.Settings == null)
                AppSettings.Settings = new Preferences();
            string payload = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NMEA_Payload");
            AppSettings.Settings.User.STA8100_NMEA_PayloadDirR9 = payload;
            AppSettings.Settings.User.STA8090_NMEA_PayloadDirR8 = payload;
            AppSettings.Settings.User.LogPath = dir;
            lock (SetupLock)
            {
                // as the main program does at start-up: constellations, bands and talker ids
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
            "GPRMC,123519.000,A,4807.038,N,01131.000,E,0.5,54.7,230394,,,A",
            "GPGGA,123519.000,4807.038,N,01131.000,E,1,04,0.9,545.4,M,46.9,M,,",
            "GPGSV,1,1,04,05,40,083,46,12,17,308,41,15,55,130,44,24,70,200,38",
        };

        private string WriteLog(string name, IEnumerable<string> sentences)
        {
            string file = Path.Combine(dir, name + ".txt");
            File.WriteAllText(file, string.Concat(sentences), Encoding.ASCII);
            return file;
        }

        private static TeseoInfo Generic()
        {
            return new TeseoInfo(ST_Product.product.GENERIC, new VersionNumber());
        }

        private static bool WaitFor(Func<bool> cond)
        {
            for (int i = 0; i < 100 && !cond(); i++)
                Thread.Sleep(50);
            return cond();
        }

        [Fact]
        public void RoverReplaysAFileIntoPositionAndSatellites()
        {
            // two epochs: the second RMC closes the first sequence
            var log = Epoch.Select(Nmea).Concat(new[] { Nmea("GPRMC,123520.000,A,4807.038,N,01131.000,E,0.5,54.7,230394,,,A") });
            string file = WriteLog("replay1", log);
            string rover = Path.GetFileNameWithoutExtension(file);
            Assert.True(GSM.Manager.AddReplay(file, Generic(), new List<Decoder.DECODER_TYPE> { Decoder.DECODER_TYPE.NMEA_3_X }));
            try
            {
                IGNSSStationRover station = GSM.IRover(rover);
                Assert.True(((IGNSSStation)station).Start());
                Assert.True(station.Play(StreamPort.Request.FactoryToEnd()));

                IMD_GNSS md = GSM.GetMD_GNSS(rover);
                Assert.True(WaitFor(() => md.GetAllInfoSat() != null && md.GetAllInfoSat().allSatInfo != null));
                TPVT pvt = md.GetPVT();
                Assert.Equal(48.1173, pvt.ValueDecLatitudeIs, 4);
                Assert.Equal(11.5167, pvt.ValueDecLongitudeIs, 4);
                Assert.Equal(545.4, pvt.ValueAltitudeIs, 1);
                Assert.Equal(4, pvt.GetFixUsedNbSats);
                var sats = md.GetAllInfoSat().allSatInfo;
                Assert.Equal(new[] { 5, 12, 15, 24 }, sats.Keys.OrderBy(k => k).ToArray());
                Assert.Equal(46, sats[5].Cno);
                Assert.Equal(70, sats[24].elevation);
            }
            finally
            {
                GSM.Manager.RemoveRover(rover);
            }
        }
    }
}
