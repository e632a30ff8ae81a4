/*
 * Exercises GNSSStationCore through its process-wide station manager GSM. Replay rovers are added
 * from NMEA or RTCM files written to a per-test folder, then started and played to the end, and
 * their decoded position, satellites and message statistics are read back; an assistance station
 * is fed RTCM by a TCP listener on loopback. Other tests send product commands through a control
 * router to a port bridge, check the TCP and UDP clients connecting, reconnecting and noticing a
 * lost server, clone a message, and read a recorded data-base file. NMEA sentences are built with
 * their checksum and RTCM 3 frames bit by bit with a CRC-24Q, so the decoders get input whose
 * framing the tests control. Every station added is removed in a finally block, since the registry
 * outlives each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Runtime.Serialization.Formatters.Binary;
using GNSSStationCore;
using Tools;
using Xunit;
using Decoder = GNSSStationCore.Decoder;

namespace AlraLio.Tests
{
    using AppSettings = Tools.AppSettings;
    using Preferences = Tools.Preferences;
    using NMEASettings = GNSSStationCore.NMEASettings;

    /// <summary>
    /// The GSM registry, the GNSS setup and AppSettings are process-wide: these tests run on their
    /// own, after the parallel ones.
    /// </summary>
    [CollectionDefinition("GNSSStationCore", DisableParallelization = true)]
    public class GNSSStationCoreCollection
    {
    }

    /// <summary>
    /// GNSSStationCore as 010 drives it: a rover replaying a file port decoded into its metadata,
    /// a command sent through a router to a port, the RTCM parser on framed messages (replayed, and
    /// from a caster over TCP).
    /// </summary>
    [Collection("GNSSStationCore")]
    public class GNSSStationCoreTests : IDisposable
    {
        /// <summary>
        /// Per-test folder for logs and written files: xUnit builds a new instance for each test,
        /// so each test gets its own, removed in Dispose.
        /// </summary>
        private readonly string dir;

        public GNSSStationCoreTests()
        {
            dir = Path.Combine(Path.GetTempPath(), "gnsscore_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // AppSettings.Settings is shared by the process: only the first test to run creates
            // it, and later ones reuse it and overwrite the paths below.
            if (AppSettings.Settings == null)
                AppSettings.Settings = new Preferences();
            // Both payload folders point at NMEA_Payload in the output folder, and the log path
            // points at this test's folder.
            string payload = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NMEA_Payload");
            AppSettings.Settings.User.STA8100_NMEA_PayloadDirR9 = payload;
            AppSettings.Settings.User.STA8090_NMEA_PayloadDirR8 = payload;
            AppSettings.Settings.User.LogPath = dir;
            // SetupLoaded is static and set from LoadSetup's result, so the setup file is read
            // once per process when loading succeeds and tried again by the next test when it does
            // not; the lock keeps two constructors from loading it together.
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
            // An IOException, such as from a file a station still holds open, leaves the folder
            // behind rather than failing a test that passed.
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        /// <summary>
        /// Wraps a body as $ body * checksum CR LF, the checksum from TDecodeNmea.calcCrc over the
        /// body, so replayed sentences pass the decoder's check unless a test breaks one on
        /// purpose.
        /// </summary>
        private static string Nmea(string body)
        {
            return "$" + body + "*" + TDecodeNmea.calcCrc(body) + "\r\n";
        }

        /// <summary>
        /// One epoch: the RMC gives 4807.038 N 01131.000 E, the GGA the same with 4 satellites used
        /// and altitude 545.4, and the GSV four satellites, each as id, elevation, azimuth and
        /// C/N0.
        /// </summary>
        private static readonly string[] Epoch =
        {
            "GPRMC,123519.000,A,4807.038,N,01131.000,E,0.5,54.7,230394,,,A",
            "GPGGA,123519.000,4807.038,N,01131.000,E,1,04,0.9,545.4,M,46.9,M,,",
            "GPGSV,1,1,04,05,40,083,46,12,17,308,41,15,55,130,44,24,70,200,38",
        };

        /// <summary>
        /// The rover name a replay gets is the file name without .txt, which the tests recover with
        /// GetFileNameWithoutExtension.
        /// </summary>
        private string WriteLog(string name, IEnumerable<string> sentences)
        {
            string file = Path.Combine(dir, name + ".txt");
            File.WriteAllText(file, string.Concat(sentences), Encoding.ASCII);
            return file;
        }

        /// <summary>
        /// A GENERIC product with a default-constructed version, given to every station added here.
        /// </summary>
        private static TeseoInfo Generic()
        {
            return new TeseoInfo(ST_Product.product.GENERIC, new VersionNumber());
        }

        /// <summary>
        /// Polls up to 100 times 50 ms apart, about 5 s, then evaluates the condition once more so
        /// a condition met during the last sleep still counts.
        /// </summary>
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
            // Added with the NMEA 3.x decoder only; nothing is read until Start and Play.
            Assert.True(GSM.Manager.AddReplay(file, Generic(), new List<Decoder.DECODER_TYPE> { Decoder.DECODER_TYPE.NMEA_3_X }));
            try
            {
                IGNSSStationRover station = GSM.IRover(rover);
                // Start opens the file port; Play with FactoryToEnd then replays the whole file.
                Assert.True(((IGNSSStation)station).Start());
                Assert.True(station.Play(StreamPort.Request.FactoryToEnd()));

                IMD_GNSS md = GSM.GetMD_GNSS(rover);
                // Satellite info is filled when a sequence closes, here by the second RMC; the
                // wait allows for decoding that is not done when Play returns.
                Assert.True(WaitFor(() => md.GetAllInfoSat() != null && md.GetAllInfoSat().allSatInfo != null));
                TPVT pvt = md.GetPVT();
                // 4807.038 is degrees and minutes: 48 + 7.038 / 60 = 48.1173; the longitude
                // 01131.000 gives 11 + 31 / 60 = 11.5167, both compared to 4 decimals.
                Assert.Equal(48.1173, pvt.ValueDecLatitudeIs, 4);
                Assert.Equal(11.5167, pvt.ValueDecLongitudeIs, 4);
                Assert.Equal(545.4, pvt.ValueAltitudeIs, 1);
                // 4 is the used-satellites field of the GGA.
                Assert.Equal(4, pvt.GetFixUsedNbSats);
                var sats = md.GetAllInfoSat().allSatInfo;
                // Keyed by the GSV satellite ids, 05 12 15 24 read as numbers.
                Assert.Equal(new[] { 5, 12, 15, 24 }, sats.Keys.OrderBy(k => k).ToArray());
                // Each GSV group is id, elevation, azimuth, C/N0: satellite 5 has C/N0 46 and
                // satellite 24 elevation 70.
                Assert.Equal(46, sats[5].Cno);
                Assert.Equal(70, sats[24].elevation);
            }
            finally
            {
                // GSM outlives the test, so the rover is removed even after a failed assertion;
                // otherwise its name stays taken for later tests.
                GSM.Manager.RemoveRover(rover);
            }
        }

        /// <summary>
        /// A replay rover's identity, as a session keeps it, added again through the manager is a
        /// replay of its file.
        /// </summary>
        [Fact]
        public void SavedReplayIdentityIsAddedAgainAsAReplay()
        {
            string file = WriteLog("replay2", Epoch.Select(Nmea));
            string rover = Path.GetFileNameWithoutExtension(file);
            // AddRover is given the identity instead of the file; the rover it makes must report
            // Replay and keep the same file path.
            Assert.True(GSM.Manager.AddRover(RoverStationIdentity.Factory(file, Generic(), new List<Decoder.DECODER_TYPE> { Decoder.DECODER_TYPE.NMEA_3_X })));
            try
            {
                Assert.True(GSM.IRover(rover).GetInformation().Replay);
                Assert.Equal(file, GSM.Manager.GetRoverID(rover).FileReplay);
            }
            finally
            {
                GSM.Manager.RemoveRover(rover);
            }
        }

        [Fact]
        public void CommandIsBuiltAndSentThroughARouterToAPort()
        {
            // The rover serves here only as the holder of a product; its file is never played.
            string rover = Path.GetFileNameWithoutExtension(WriteLog("cmd", Epoch.Select(Nmea)));
            Assert.True(GSM.Manager.AddReplay(Path.Combine(dir, rover + ".txt"), Generic(), new List<Decoder.DECODER_TYPE> { Decoder.DECODER_TYPE.NMEA_3_X }));
            try
            {
                // the rover's control port feeds a control router whose output is the receiver side
                var control = new PortBridge("control");
                var receiver = new PortBridge("receiver");
                var received = new StringBuilder();
                // Collects as ASCII what reaches the receiver side, so the checks below compare
                // exact text.
                receiver.RegisterReadEvent((data, length) => received.Append(Encoding.ASCII.GetString(data, 0, (int)length)));
                // The control router takes what is written to control and passes it to its one
                // output, receiver.
                var router = StreamRouter.Factory(StreamRouter.TYPE.CONTROL, control, new List<IStreamPort> { receiver });
                IProduct product = GSM.GetProduct(rover);
                // From here on the product writes its commands to control.
                product.LoadControleInterface(control);

                // closed port: nothing is built or sent
                Assert.False(product.SendNMEAWriteCommand(201, 255u));
                // Before router.Start nothing reaches receiver, and the send returned false.
                Assert.Equal("", received.ToString());

                // Start opens the router's ports; from here on, writes pass through.
                Assert.True(router.Start());
                // parameter 201 of the current configuration set to 0xFF, checksum appended
                Assert.True(product.SendNMEAWriteCommand(201, 255u));
                // Worked example: parameter 201 is sent as 1201 and the value 255 as hex FF,
                // giving PSTMSETPAR,1201,FF followed by its checksum and CR LF.
                Assert.Equal(Nmea("PSTMSETPAR,1201,FF"), received.ToString());
                // a restart, given with its line end, gets its checksum before that line end
                received.Clear();
                Assert.True(product.ColdStart("F"));
                // The expected text is built by Nmea, so exactly one checksum and one CR LF must
                // end it.
                Assert.Equal(Nmea("PSTMCOLD,F"), received.ToString());
            }
            finally
            {
                GSM.Manager.RemoveRover(rover);
            }
        }

        [Fact]
        public void BadChecksumIsDroppedAndUnknownSentenceIsLearned()
        {
            // Four lines: a good RMC, a GGA whose checksum 00 does not match, a sentence the
            // descriptor lacks, and a second RMC that closes the sequence.
            var log = new[]
            {
                Nmea(Epoch[0]),
                "$" + Epoch[1] + "*00\r\n",                 // checksum does not match
                Nmea("GPXYZ,1,2,3"),                          // not in the descriptor
                Nmea("GPRMC,123520.000,A,4807.038,N,01131.000,E,0.5,54.7,230394,,,A"),
            };
            string rover = Path.GetFileNameWithoutExtension(WriteLog("errors", log));
            Assert.True(GSM.Manager.AddReplay(Path.Combine(dir, rover + ".txt"), Generic(), new List<Decoder.DECODER_TYPE> { Decoder.DECODER_TYPE.NMEA_3_X }));
            try
            {
                IGNSSStationRover station = GSM.IRover(rover);
                // closed file port: nothing is replayed before Start
                Assert.False(station.Play(StreamPort.Request.FactoryToEnd()));
                // Play on the closed port returned false, and no message was stored.
                Assert.Empty(GSM.GetMD_Product(rover).GetAllNMEAmsg());

                Assert.True(((IGNSSStation)station).Start());
                Assert.True(station.Play(StreamPort.Request.FactoryToEnd()));
                List<TMessage> msgs = GSM.GetMD_Product(rover).GetAllNMEAmsg();
                // The GGA with the bad checksum is dropped and the unknown GPXYZ is kept; ids keep
                // their leading $.
                Assert.Equal(new[] { "$GPRMC", "$GPXYZ", "$GPRMC" }, msgs.Select(m => m.MessageId).ToArray());

                // the unknown sentence is registered as a discovered frame with its fields
                NMEASettings nmea = GSM.GetProduct(rover).GetNmeaConfiguration();
                Assert.True(nmea.NMEACmdExists("$GPXYZ"));
                // A learned sentence gets an id with the top bit, 0x80000000, set.
                uint id = nmea.GetCommandId("$GPXYZ");
                Assert.Equal(0x80000000u, id & 0x80000000u);
                // Three labels, one per field of GPXYZ,1,2,3.
                Assert.Equal(3, nmea.DNMEAListofNMEAIdAndParameterLabel()[id].Count);

                // the first sequence closes without the GGA: no altitude, no satellites used
                Assert.True(WaitFor(() => GSM.GetMD_GNSS(rover).GetAllInfoSat() != null));
                TPVT pvt = GSM.GetMD_GNSS(rover).GetPVT();
                Assert.Equal(48.1173, pvt.ValueDecLatitudeIs, 4);
                // Latitude still comes from the RMC; 0 used satellites because the dropped GGA
                // never gave its count.
                Assert.Equal(0, pvt.GetFixUsedNbSats);
            }
            finally
            {
                GSM.Manager.RemoveRover(rover);
            }
        }

        [Fact]
        public void ClonedMessageKeepsItsContentAndConstellation()
        {
            var msg = new TMessage
            {
                MessageId = "$GAGSV",
                Message = Nmea("GAGSV,1,1,01,11,40,083,46"),
                CompoundID = 7,
                Constellation = Tools.GNSS.GNSS.Constellation.GALILEO,
            };
            // LstFields holds the seven fields that follow the id.
            msg.LstFields.AddRange(new[] { "1", "1", "01", "11", "40", "083", "46" });

            // Clone returns object; every field set above, list included, must come through equal.
            var copy = (TMessage)msg.Clone();
            Assert.Equal("$GAGSV", copy.MessageId);
            Assert.Equal(msg.Message, copy.Message);
            Assert.Equal(7u, copy.CompoundID);
            Assert.Equal(Tools.GNSS.GNSS.Constellation.GALILEO, copy.Constellation);
            // xUnit compares the two lists element by element.
            Assert.Equal(msg.LstFields, copy.LstFields);
        }

        #region RTCM 3 frames
        /// <summary>
        /// Collects field values as bits, most significant bit first, the order RTCM 3 fields are
        /// packed in.
        /// </summary>
        private sealed class Bits
        {
            private readonly List<bool> bits = new List<bool>();
            /// <summary>
            /// Appends the low count bits of value, highest first: Put(5, 3) adds 1, 0, 1; bits of
            /// value above count are left out.
            /// </summary>
            public Bits Put(ulong value, int count)
            {
                for (int i = count - 1; i >= 0; i--)
                    bits.Add(((value >> i) & 1) != 0);
                return this;
            }
            public byte[] ToBytes()
            {
                // Bit i goes to byte i / 8 under mask 0x80 >> (i % 8), and the last byte is padded
                // with zero bits, so 12 bits make 2 bytes.
                var bytes = new byte[(bits.Count + 7) / 8];
                for (int i = 0; i < bits.Count; i++)
                    if (bits[i])
                        bytes[i / 8] |= (byte)(0x80 >> (i % 8));
                return bytes;
            }
        }

        /// <summary>
        /// Bitwise CRC-24Q, most significant bit first, starting at 0: each byte enters at bits 23
        /// to 16, and after each shift a carry into bit 24 is XORed with the 25-bit generator,
        /// which also clears it; the final mask keeps 24 bits.
        /// </summary>
        private static uint Crc24q(byte[] buf, int length)
        {
            uint crc = 0;
            for (int i = 0; i < length; i++)
            {
                crc ^= (uint)buf[i] << 16;
                for (int b = 0; b < 8; b++)
                {
                    crc <<= 1;
                    if ((crc & 0x1000000) != 0)
                        crc ^= 0x1864CFB;
                }
            }
            return crc & 0xFFFFFF;
        }

        /// <summary> Preamble 0xD3, 10-bit length, payload, CRC-24Q. </summary>
        private static byte[] Frame(byte[] payload)
        {
            // 3 header bytes, then the payload, then 3 CRC bytes.
            var frame = new byte[3 + payload.Length + 3];
            frame[0] = 0xD3;
            // The length's high bits go in byte 1 and its low eight in byte 2; below 1024 bytes
            // the rest of byte 1 stays zero. A 19-byte payload gives 00 13.
            frame[1] = (byte)(payload.Length >> 8);
            frame[2] = (byte)payload.Length;
            Array.Copy(payload, 0, frame, 3, payload.Length);
            // The CRC covers preamble, length and payload, and is stored most significant byte
            // first.
            uint crc = Crc24q(frame, 3 + payload.Length);
            frame[frame.Length - 3] = (byte)(crc >> 16);
            frame[frame.Length - 2] = (byte)(crc >> 8);
            frame[frame.Length - 1] = (byte)crc;
            return frame;
        }

        /// <summary> 1005: station reference point (content left at zero). </summary>
        private static byte[] Msg1005()
        {
            // The 12-bit message number 1005 and 140 zero bits: 152 bits, 19 bytes, 25 with
            // framing.
            return Frame(new Bits().Put(1005, 12).Put(0, 140).ToBytes());
        }

        /// <summary> 1074: GPS MSM4, one L1 C/A signal (id 2) per satellite, with its C/N0. </summary>
        private static byte[] Msg1074(uint epochMs, params int[][] satCno)
        {
            // Message number 1074, then 61 more header bits, all zero except the 30-bit epoch
            // time, 73 bits in all.
            var b = new Bits().Put(1074, 12).Put(0, 12).Put(epochMs, 30).Put(0, 1).Put(0, 3).Put(0, 7).Put(0, 2).Put(0, 2).Put(0, 1).Put(0, 3);
            ulong satMask = 0;
            foreach (var sc in satCno)
                satMask |= 1UL << (64 - sc[0]);
            // The 32-bit signal mask has only bit 30 set, second from the top, for signal id 2.
            b.Put(satMask, 64).Put(1UL << (32 - 2), 32);
            // One signal, so one cell per satellite, each marked present; the per-satellite fields
            // and then the per-cell fields each run over the satellites in the order given.
            foreach (var sc in satCno) b.Put(1, 1);                 // cell mask
            foreach (var sc in satCno) b.Put(70, 8);                // rough range, ms
            foreach (var sc in satCno) b.Put(0, 10);                // rough range, mod 1 ms
            foreach (var sc in satCno) b.Put(0, 15);                // fine pseudorange
            foreach (var sc in satCno) b.Put(0, 22);                // fine phase range
            foreach (var sc in satCno) b.Put(0, 4);                 // lock time
            foreach (var sc in satCno) b.Put(0, 1);                 // half cycle
            // Put keeps 6 bits here, so C/N0 values run from 0 to 63.
            foreach (var sc in satCno) b.Put((ulong)sc[1], 6);      // C/N0
            // Worked size for three satellites: 73 header bits, 96 mask bits, 3 cell bits, 3 × 18
            // satellite bits and 3 × 48 cell bits make 370 bits, 47 bytes.
            return Frame(b.ToBytes());
        }
        #endregion

        [Fact]
        public void RtcmReplayIsFramedCountedAndGivesSatellites()
        {
            byte[] bad = Msg1005();
            bad[bad.Length - 1] ^= 0xFF;                            // CRC broken: not a message
            var stream = new List<byte>();
            // The noise and the broken frame come first, and the parser must get past both to the
            // four good frames after them.
            stream.AddRange(Encoding.ASCII.GetBytes("noise"));
            stream.AddRange(bad);
            stream.AddRange(Msg1005());
            stream.AddRange(Msg1074(345600000, new[] { 3, 45 }, new[] { 7, 38 }, new[] { 12, 50 }));
            stream.AddRange(Msg1005());
            stream.AddRange(Msg1074(345601000, new[] { 3, 46 }, new[] { 7, 39 }, new[] { 12, 51 }));
            string file = Path.Combine(dir, "rtcm1.rtcm");
            File.WriteAllBytes(file, stream.ToArray());
            string rover = "rtcm1";
            Assert.True(GSM.Manager.AddReplay(file, Generic(), new List<Decoder.DECODER_TYPE> { Decoder.DECODER_TYPE.RTCM_3_5 }));
            try
            {
                IGNSSStationRover station = GSM.IRover(rover);
                Assert.True(((IGNSSStation)station).Start());
                // Play's result is not checked; the statistics below show whether the file went
                // through.
                station.Play(StreamPort.Request.FactoryToEnd(16));

                Dictionary<int, MD_Product.RTCMStatistics> msgs = GSM.GetMD_Product(rover).GetRtcmMsg();
                Assert.Equal(new[] { 1005, 1074 }, msgs.Keys.OrderBy(k => k).ToArray());
                // Each message number is counted twice: neither the noise nor the broken 1005 is
                // counted.
                Assert.Equal(2ul, msgs[1005].FreeCounter);
                Assert.Equal(2ul, msgs[1074].FreeCounter);

                var sats = GSM.GetMD_GNSS(rover).GetAllInfoSat().allSatInfo;
                // Taken from the 1074 satellite masks: the same three satellites in both epochs.
                Assert.Equal(new[] { 3, 7, 12 }, sats.Keys.OrderBy(k => k).ToArray());
                // 51 is the second epoch's C/N0 for satellite 12, so the later message's value is
                // the one kept.
                Assert.Equal(51, sats[12].Cno);
            }
            finally
            {
                GSM.Manager.RemoveRover(rover);
            }
        }

        [Fact]
        public void AssistanceStationDecodesRtcmFromACasterOverTcp()
        {
            // the caster: a TCP server on this machine that sends a few RTCM frames to whoever connects
            var caster = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            caster.Start();
            // Port 0 lets the system choose a free port, read back from the bound endpoint.
            int port = ((System.Net.IPEndPoint)caster.LocalEndpoint).Port;
            // Serves one connection only: writes a 1005 and a 1074 for satellites 5 and 9, then
            // keeps the connection open.
            var serve = System.Threading.Tasks.Task.Run(() =>
            {
                using (var client = caster.AcceptTcpClient())
                {
                    var stream = client.GetStream();
                    foreach (byte[] frame in new[] { Msg1005(), Msg1074(345600000, new[] { 5, 44 }, new[] { 9, 40 }) })
                        stream.Write(frame, 0, frame.Length);
                    stream.Read(new byte[1], 0, 1);                 // until the station hangs up
                }
            });
            // The port number travels as text in PortName.
            var eth = new EthernetSettings { ServerAddress = "127.0.0.1", PortName = port.ToString(), Protocol = EthernetSettings.PROTOCOL.TCPIP };
            Assert.True(GSM.Manager.AddAssistance(AssistanceStationIdentity.Factory("caster1", eth, new List<Decoder.DECODER_TYPE> { Decoder.DECODER_TYPE.RTCM_3_5 })));
            try
            {
                // Start connects to the caster, and the connection must be up once it returns.
                Assert.True(((IGNSSStation)GSM.IAssistance("caster1")).Start());
                Assert.True(GSM.Manager.GetAssistanceInformation("caster1").Connected);
                // the station's thread adds to the statistics while they are copied: a copy that meets it is made again
                Assert.True(WaitFor(() => { try { return GSM.GetMD_Product("caster1").GetRtcmMsg().Count == 2; } catch (InvalidOperationException) { return false; } }));
                Assert.Equal(new[] { 1005, 1074 }, GSM.GetMD_Product("caster1").GetRtcmMsg().Keys.OrderBy(k => k).ToArray());
                // The satellites come from the 1074 mask: 5 and 9.
                Assert.Equal(new[] { 5, 9 }, GSM.GetMD_GNSS("caster1").GetAllInfoSat().allSatInfo.Keys.OrderBy(k => k).ToArray());
            }
            finally
            {
                // Removing the station closes its connection, which ends the caster's Read; the
                // task gets up to 5 s to finish before the listener stops.
                GSM.Manager.RemoveAssistance("caster1");
                serve.Wait(5000);
                caster.Stop();
            }
        }

        [Fact]
        public void UdpClientSendsToTheServerItConnectedTo()
        {
            using (var server = new System.Net.Sockets.UdpClient(new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 0)))
            {
                // Receive throws after 5 s instead of hanging when nothing arrives.
                server.Client.ReceiveTimeout = 5000;
                int port = ((System.Net.IPEndPoint)server.Client.LocalEndPoint).Port;
                var client = new GNSSStationCore.Communication.ETHERNET.Eth_UDPClient();
                var states = new List<Tools.Ethernet.Ethernet.CnxSte>();
                // Connection states the client reports, in order; locked because the client's
                // reader may add while this thread reads.
                client._CnxChanged += (sender, state) => { lock (states) states.Add(state); };
                var eth = new EthernetSettings { ServerAddress = "127.0.0.1", PortName = port.ToString(), Protocol = EthernetSettings.PROTOCOL.UDP };
                // on a window thread, as the assistance form connects: the reader reports its end there
                Action<Action> ui = a => RecordReplayTests.WindowThread.Ui.Invoke((System.Windows.Forms.MethodInvoker)(() => a()));
                ui(() => Assert.True(client.SocketConnect(eth)));
                try
                {
                    var from = new System.Net.IPEndPoint(System.Net.IPAddress.Any, 0);
                    // Assert.Single: the connect datagram is exactly one byte long.
                    Assert.Single(server.Receive(ref from));            // the datagram that makes the client known
                    // 16 is the length of PSTMGETPAR,1200 with its $; the server must get exactly
                    // that text.
                    client.SendData("$PSTMGETPAR,1200", 16);
                    Assert.Equal("$PSTMGETPAR,1200", Encoding.ASCII.GetString(server.Receive(ref from)));

                    // closed and connected again, to the server named by its host name: the same
                    // client reaches it, and the end of the first connection's reader leaves the
                    // second one connected
                    eth.ServerAddress = "localhost";
                    // Close and reconnect both run on the window thread, as the first connect did.
                    ui(() => { client.SocketClose(); Assert.True(client.SocketConnect(eth)); });
                    Assert.Single(server.Receive(ref from));
                    client.SendData("$PSTMGETPAR,1201", 16);
                    Assert.Equal("$PSTMGETPAR,1201", Encoding.ASCII.GetString(server.Receive(ref from)));
                    // The half-second lets the first connection's reader end; the empty Invoke
                    // then runs after anything that reader queued on the window thread, so the
                    // state checked is settled.
                    Thread.Sleep(500);
                    ui(() => { });
                    Assert.True(client.GetCnxSteCnx);
                    lock (states) Assert.Equal(Tools.Ethernet.Ethernet.CnxSte.CONNECTED, states.Last());

                    // the server goes: the reader fails on the refusal, and the client is disconnected
                    server.Close();
                    // This datagram goes to a closed port on loopback; that refusal is what makes
                    // the reader fail.
                    client.SendData("$PSTMGETPAR,1202", 16);
                    // DISCONNECTED must become the last reported state within about 5 s.
                    Assert.True(WaitFor(() => { lock (states) return states.Last() == Tools.Ethernet.Ethernet.CnxSte.DISCONNECTED; }));
                    Assert.False(client.GetCnxSteCnx);
                    Assert.True(client.GetCnxSteDis);
                }
                finally
                {
                    client.SocketClose();
                }
            }
        }

        [Fact]
        public void TcpClientConnectsAgainAfterClosingAndIsDisconnectedWhenTheServerHangsUp()
        {
            var server = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            server.Start();
            int port = ((System.Net.IPEndPoint)server.LocalEndpoint).Port;
            var client = new GNSSStationCore.Communication.ETHERNET.Eth_TCPClient();
            var states = new List<Tools.Ethernet.Ethernet.CnxSte>();
            client._CnxChanged += (sender, state) => { lock (states) states.Add(state); };
            var eth = new EthernetSettings { ServerAddress = "127.0.0.1", PortName = port.ToString(), Protocol = EthernetSettings.PROTOCOL.TCPIP };
            // on a window thread, as the assistance form connects: the reader reports its end there
            Action<Action> ui = a => RecordReplayTests.WindowThread.Ui.Invoke((System.Windows.Forms.MethodInvoker)(() => a()));
            // Reads once, up to 16 bytes, with a 5 s timeout; each command sent is 16 characters.
            Func<System.Net.Sockets.TcpClient, string> read = c =>
            {
                byte[] buffer = new byte[16];
                c.ReceiveTimeout = 5000;
                return Encoding.ASCII.GetString(buffer, 0, c.GetStream().Read(buffer, 0, buffer.Length));
            };
            try
            {
                ui(() => Assert.True(client.SocketConnect(eth)));
                // This first connection is disposed at the end of the block, after the client has
                // already reconnected.
                using (var first = server.AcceptTcpClient())
                {
                    client.SimulatorSendData("$PSTMGETPAR,1200", 16);
                    Assert.Equal("$PSTMGETPAR,1200", read(first));

                    // closed and connected again: the same client reaches the server, and the end of
                    // the first connection's reader leaves the second one connected
                    ui(() => { client.SocketClose(); Assert.True(client.SocketConnect(eth)); });
                }
                // The reconnect arrives as a second accepted connection.
                using (var second = server.AcceptTcpClient())
                {
                    client.SimulatorSendData("$PSTMGETPAR,1201", 16);
                    Assert.Equal("$PSTMGETPAR,1201", read(second));
                    // As in the UDP test, the sleep and the empty Invoke let the first reader's
                    // end be reported before the state is checked.
                    Thread.Sleep(500);
                    ui(() => { });
                    Assert.True(client.GetCnxSteCnx);
                    lock (states) Assert.Equal(Tools.Ethernet.Ethernet.CnxSte.CONNECTED, states.Last());
                }
                // the server hangs up: the reader ends, and the client is disconnected
                Assert.True(WaitFor(() => { lock (states) return states.Last() == Tools.Ethernet.Ethernet.CnxSte.DISCONNECTED; }));
                // Both state flags must agree with the last reported state.
                Assert.False(client.GetCnxSteCnx);
                Assert.True(client.GetCnxSteDis);
            }
            finally
            {
                // The client is closed and the listener stopped even after a failed assertion.
                client.SocketClose();
                server.Stop();
            }
        }

        /// <summary>
        /// A data-base file as the recorder writes it (a header, then one sequence a record) is
        /// read back; a file that starts with a type such files never hold gives no record, as
        /// a damaged file does, and that type is not made.
        /// </summary>
        [Fact]
        public void DataBaseFileIsReadBackAndOneHoldingAnotherTypeIsRefused()
        {
            // One element of compound 7 with one key, Latitude, holding one value.
            var element = new GNSSStationCore.DBElementSerializable { Compound = 7 };
            element.Keys.Add("Latitude");
            element.Values.Add(new List<string> { "48.1173" });
            var sequence = new GNSSStationCore.DBSequenceSerializable();
            sequence.Add(element);
            string file = Path.Combine(dir, "Record.db");
            string stray = Path.Combine(dir, "Stray.db");
            // The layout the reader takes: a DBFileHeader, then one serialized sequence per
            // record.
            using (FileStream fs = File.Create(file))
            {
                new BinaryFormatter().Serialize(fs, new GNSSStationCore.DBFileHeader { DeviceName = "rover", DateTime = DateTime.Now });
                new BinaryFormatter().Serialize(fs, sequence);
            }
            // The same layout, but with a StrayRecord where the header belongs.
            using (FileStream fs = File.Create(stray))
            {
                new BinaryFormatter().Serialize(fs, new StrayRecord());
                new BinaryFormatter().Serialize(fs, sequence);
            }
            // Compound 7 appears once in each sequence.
            var multiplicity = new Dictionary<uint, int> { { 7, 1 } };

            // GetRecord(0) is the first sequence after the header; its compound 7 values give back
            // the Latitude list.
            using (var db = new GNSSStationCore.TDataBaseLowLayer(file, "rover", false, multiplicity))
                Assert.Equal(new List<string> { "48.1173" }, db.GetRecord(0).GetRecordValues(7)["Latitude"]);

            // Made is read before and after: an unchanged count means reading the stray file
            // created no StrayRecord.
            int made = StrayRecord.Made;
            using (var db = new GNSSStationCore.TDataBaseLowLayer(stray, "rover", false, multiplicity))
                Assert.Null(db.GetRecord(0));
            Assert.Equal(made, StrayRecord.Made);
        }
    }
}
