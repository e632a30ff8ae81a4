/*
 * Tests THandlerBinary's frame parser by feeding it built frames and recording what it passes to
 * an IHandlerRcvDataBinary sink. Frame lays out two 0xAA sync bytes, class and message id, and a
 * 10-bit length split over a low byte and the two low bits of the flags byte. The payload and two
 * running-sum checksums over all preceding bytes follow. The cases are a whole frame, byte-by-byte
 * feeding after noise, several frames in one call, and a spoiled checksum.
 */
using System.Collections.Generic;
using ProtocolBinary;
using Xunit;

namespace AlraLio.Tests
{
    public class ProtocolBinaryTests
    {
        class Sink : IHandlerRcvDataBinary
        {
            /// <summary>
            /// One entry per callback, so indexes 0 to 7 in the tests are cls, msg, first, last,
            /// ack, err, payload and raw.
            /// </summary>
            public readonly List<object[]> Frames = new List<object[]>();
            public void onRcvData(string cls, string msg, bool first, bool last, bool ack, bool err, byte[] payload, byte[] raw)
            {
                Frames.Add(new object[] { cls, msg, first, last, ack, err, payload, raw });
            }
        }

        // AA AA class msg lenLow lenHigh|flags payload, then the running sum and the sum of sums.
        static byte[] Frame(byte cls, byte msg, byte flags, byte[] payload, bool spoilChecksum = false)
        {
            // Length 300 = 0x12C gives low byte 0x2C and 0x01 in the flags byte; length bits above
            // the tenth are dropped.
            var f = new List<byte> { 0xAA, 0xAA, cls, msg, (byte)(payload.Length & 0xFF), (byte)(flags | ((payload.Length >> 8) & 0x03)) };
            f.AddRange(payload);
            byte c1 = 0, c2 = 0;
            // Byte sums wrap mod 256; c2 adds up every running c1, so it also depends on byte
            // order.
            foreach (byte b in f) { c1 += b; c2 += c1; }
            // Adding 1 breaks only the first sum; the second stays as computed.
            f.Add(spoilChecksum ? (byte)(c1 + 1) : c1);
            f.Add(c2);
            return f.ToArray();
        }

        static THandlerBinary NewHandler(Sink sink)
        {
            var handler = new THandlerBinary();
            handler.setHandlerRcvData(sink);
            return handler;
        }

        [Fact]
        public void FrameFedThroughSendDataReachesTheHandler()
        {
            var sink = new Sink();
            // Flags 0xE0 set the top three bits, which the asserts below read as first, last and
            // ack; class and message come back as two-digit hex text.
            NewHandler(sink).sendData(Frame(0x0A, 0x2B, 0xE0, new byte[] { 1, 2, 3 }));

            var f = Assert.Single(sink.Frames);
            Assert.Equal("0A", f[0]);
            Assert.Equal("2B", f[1]);
            Assert.True((bool)f[2]); Assert.True((bool)f[3]); Assert.True((bool)f[4]);
            Assert.False((bool)f[5]);
            Assert.Equal(new byte[] { 1, 2, 3 }, (byte[])f[6]);
            // Raw is the whole frame: 2 sync + 4 header + 3 payload + 2 sums = 11 bytes.
            Assert.Equal(11, ((byte[])f[7]).Length);
        }

        [Fact]
        public void FramesSplitAcrossCallsAndPrecededByNoiseAreAllDelivered()
        {
            var sink = new Sink();
            var handler = NewHandler(sink);
            var stream = new List<byte> { 0x00, 0x13 };
            stream.AddRange(Frame(1, 1, 0x80, new byte[0]));
            // Flags 0x40 set only the last bit, as the asserts on this second frame show (first
            // false, last true).
            stream.AddRange(Frame(1, 2, 0x40, new byte[300]));
            foreach (byte b in stream) handler.sendData(b);

            Assert.Equal(2, sink.Frames.Count);
            Assert.Equal(300, ((byte[])sink.Frames[1][6]).Length);
            Assert.False((bool)sink.Frames[1][2]);
            Assert.True((bool)sink.Frames[1][3]);

            // in one call: a noise byte, a frame with a payload, then one without
            var whole = new List<byte> { 0x13 };
            whole.AddRange(Frame(2, 1, 0, new byte[] { 5, 6 }));
            whole.AddRange(Frame(2, 2, 0, new byte[0]));
            handler.sendData(whole.ToArray());

            Assert.Equal(4, sink.Frames.Count);
            Assert.Equal(new byte[] { 5, 6 }, (byte[])sink.Frames[2][6]);
            Assert.Empty((byte[])sink.Frames[3][6]);
        }

        [Fact]
        public void BadChecksumIsReportedWithNoPayloadButTheRawBytes()
        {
            var sink = new Sink();
            NewHandler(sink).sendData(Frame(1, 2, 0, new byte[] { 9, 9 }, spoilChecksum: true));

            var f = Assert.Single(sink.Frames);
            Assert.True((bool)f[5]);
            Assert.Null(f[6]);
            // Raw is still returned whole: 2 + 4 + 2 payload + 2 = 10 bytes.
            Assert.Equal(10, ((byte[])f[7]).Length);
        }
    }
}
