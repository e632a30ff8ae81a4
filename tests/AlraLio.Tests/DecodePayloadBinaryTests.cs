using System.Collections.Generic;
using System.IO;
using DecodePayloadBinary;
using Xunit;

namespace AlraLio.Tests
{
    public class DecodePayloadBinaryTests
    {
        class Log : IDecodePayloadLog
        {
            public readonly List<string> Errors = new List<string>();
            public void logDecodePayloadMessage(ERetType type, string message) { if (type == ERetType.E_RET_ERROR) Errors.Add(message); }
        }

        const string Xml = @"<?xml version=""1.0""?>
<ConfigFileBinaryProtocol>
  <ListPayloadStructInput>
    <PayloadStruct ClassId=""0A"" MsgId=""01"" NameCommand=""SET"">
      <Field><Label>Rate</Label><Type Name=""Number""><LenByte>2</LenByte><Endianess>Little</Endianess><Scaling>1</Scaling><Sign>Unsigned</Sign></Type></Field>
      <Field><Label>Offset</Label><Type Name=""Number""><LenByte>4</LenByte><Endianess>Big</Endianess><Scaling>1</Scaling><Sign>Signed</Sign></Type></Field>
    </PayloadStruct>
  </ListPayloadStructInput>
  <ListPayloadStructOutput>
    <PayloadStruct ClassId=""0A"" MsgId=""02"" NameCommand=""GET"" Multiplicity=""1"">
      <Field><Label>Rate</Label><Type Name=""Number""><LenByte>2</LenByte><Endianess>Little</Endianess><OffsetByte>0</OffsetByte><Scaling>0.5</Scaling><Sign>Unsigned</Sign></Type></Field>
      <Field><Label>Offset</Label><Type Name=""Number""><LenByte>4</LenByte><Endianess>Big</Endianess><OffsetByte>2</OffsetByte><Scaling>1</Scaling><Sign>Signed</Sign></Type></Field>
    </PayloadStruct>
  </ListPayloadStructOutput>
</ConfigFileBinaryProtocol>";

        static TDecodePayload Load(Log log)
        {
            string path = Path.Combine(Path.GetTempPath(), "payload-" + System.Guid.NewGuid() + ".xml");
            File.WriteAllText(path, Xml);
            var dec = new TDecodePayload();
            dec.setDecodeEvent(log);
            Assert.True(dec.setPathConfigXmlFile(path));
            File.Delete(path);
            return dec;
        }

        [Fact]
        public void PayloadIsEncodedAndDecodedAsTheXmlDescribes()
        {
            var log = new Log();
            var dec = Load(log);

            Assert.True(dec.encodePayload("0A", "01", new List<string> { "300", "-2" }, out byte[] encoded));
            Assert.Equal(new byte[] { 0x2C, 0x01, 0xFF, 0xFF, 0xFF, 0xFE }, encoded);

            var fields = new List<string>();
            Assert.True(dec.decodePayload("0A", "02", encoded, encoded.Length, ref fields));
            Assert.Equal(new List<string> { "150", "-2" }, fields);
            Assert.Empty(log.Errors);
        }

        [Fact]
        public void UnknownMessagesAndShortPayloadsAreRefused()
        {
            var log = new Log();
            var dec = Load(log);
            var fields = new List<string>();

            Assert.False(dec.IsMessageDefinedInXML("0A", "09"));
            Assert.False(dec.decodePayload("0A", "09", new byte[6], 6, ref fields));
            Assert.False(dec.encodePayload("0A", "09", new List<string> { "1" }, out _));
            Assert.False(dec.decodePayload("0A", "02", new byte[3], 3, ref fields));
            Assert.Equal(3, log.Errors.Count);
        }

        [Fact]
        public void MissingXmlFileIsRefused()
        {
            Assert.False(new TDecodePayload().setPathConfigXmlFile("/nonexistent/payload.xml"));
        }
    }
}
