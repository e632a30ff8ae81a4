/*
 * Tests a binary payload codec that reads its message layouts from an XML file and turns lists of
 * field strings into bytes and bytes back into strings. Each test builds a decoder through Load.
 * Load writes the shared XML to a temporary file, points the decoder at it and attaches a Log. The
 * tests then call encodePayload and decodePayload with a class id and a message id. Errors reach
 * the test only through the attached log, so each test checks the returned flag and then counts
 * the collected errors.
 */
using System.Collections.Generic;
using System.IO;
using DecodePayloadBinary;
using Xunit;

namespace AlraLio.Tests
{
    public class DecodePayloadBinaryTests
    {
        /// <summary>
        /// Keeps only messages of type E_RET_ERROR, so each test can count refusals while other
        /// message types are dropped.
        /// </summary>
        class Log : IDecodePayloadLog
        {
            public readonly List<string> Errors = new List<string>();
            public void logDecodePayloadMessage(ERetType type, string message) { if (type == ERetType.E_RET_ERROR) Errors.Add(message); }
        }

        /// <summary>
        /// Input structs list their fields in order with no OffsetByte, and encodePayload uses them
        /// here. Output structs place each field at an OffsetByte, and decodePayload uses them. SET
        /// (01) and GET (02) share a layout, so bytes encoded for 01 can be decoded as 02;
        /// SETLEVELS (04) and GETLEVELS (05) pair up in the same way.
        /// </summary>
        const string Xml = @"<?xml version=""1.0""?>
<ConfigFileBinaryProtocol>
  <ListPayloadStructInput>
    <PayloadStruct ClassId=""0A"" MsgId=""01"" NameCommand=""SET"">
      <Field><Label>Rate</Label><Type Name=""Number""><LenByte>2</LenByte><Endianess>Little</Endianess><Scaling>1</Scaling><Sign>Unsigned</Sign></Type></Field>
      <Field><Label>Offset</Label><Type Name=""Number""><LenByte>4</LenByte><Endianess>Big</Endianess><Scaling>1</Scaling><Sign>Signed</Sign></Type></Field>
    </PayloadStruct>
    <PayloadStruct ClassId=""0A"" MsgId=""03"" NameCommand=""NAME"">
      <Field><Label>On</Label><Type Name=""Boolean""><LenByte>1</LenByte><Endianess>Little</Endianess></Type></Field>
      <Field><Label>Name</Label><Type Name=""String""><LenByte>6</LenByte><Endianess>Big</Endianess><Encoding>Unicode</Encoding></Type></Field>
      <Field><Label>Rate</Label><Type Name=""Number""><LenByte>1</LenByte><Endianess>Little</Endianess><Scaling>1</Scaling><Sign>Unsigned</Sign></Type></Field>
    </PayloadStruct>
    <PayloadStruct ClassId=""0A"" MsgId=""04"" NameCommand=""SETLEVELS"">
      <Field><Label>Levels</Label><Type Name=""Number""><LenByte>2</LenByte><Endianess>Big</Endianess><Scaling>1</Scaling><Sign>Unsigned</Sign><Array>3</Array></Type></Field>
    </PayloadStruct>
  </ListPayloadStructInput>
  <ListPayloadStructOutput>
    <PayloadStruct ClassId=""0A"" MsgId=""02"" NameCommand=""GET"" Multiplicity=""1"">
      <Field><Label>Rate</Label><Type Name=""Number""><LenByte>2</LenByte><Endianess>Little</Endianess><OffsetByte>0</OffsetByte><Scaling>0.5</Scaling><Sign>Unsigned</Sign></Type></Field>
      <Field><Label>Offset</Label><Type Name=""Number""><LenByte>4</LenByte><Endianess>Big</Endianess><OffsetByte>2</OffsetByte><Scaling>1</Scaling><Sign>Signed</Sign></Type></Field>
    </PayloadStruct>
    <PayloadStruct ClassId=""0A"" MsgId=""05"" NameCommand=""GETLEVELS"" Multiplicity=""1"">
      <Field><Label>Levels</Label><Type Name=""Number""><LenByte>2</LenByte><Endianess>Big</Endianess><OffsetByte>0</OffsetByte><Scaling>1</Scaling><Sign>Unsigned</Sign><Array>3</Array></Type></Field>
    </PayloadStruct>
  </ListPayloadStructOutput>
</ConfigFileBinaryProtocol>";

        /// <summary>
        /// The file gets a GUID name, so tests running in parallel never share one.
        /// </summary>
        static TDecodePayload Load(Log log)
        {
            string path = Path.Combine(Path.GetTempPath(), "payload-" + System.Guid.NewGuid() + ".xml");
            File.WriteAllText(path, Xml);
            var dec = new TDecodePayload();
            dec.setDecodeEvent(log);
            Assert.True(dec.setPathConfigXmlFile(path));
            // The file is gone before any encode or decode call, so those calls work only if
            // setPathConfigXmlFile has already read the whole definition.
            File.Delete(path);
            return dec;
        }

        [Fact]
        public void PayloadIsEncodedAndDecodedAsTheXmlDescribes()
        {
            var log = new Log();
            var dec = Load(log);

            // 300 is 0x012C, which gives 2C 01 when written little-endian in two bytes; -2 as a
            // four-byte signed big-endian value is FF FF FF FE in two's complement.
            Assert.True(dec.encodePayload("0A", "01", new List<string> { "300", "-2" }, out byte[] encoded));
            Assert.Equal(new byte[] { 0x2C, 0x01, 0xFF, 0xFF, 0xFF, 0xFE }, encoded);

            var fields = new List<string>();
            // GET reads Rate at offset 0 with scaling 0.5, so 300 × 0.5 = 150; Offset is read at
            // offset 2 with scaling 1 and stays -2.
            Assert.True(dec.decodePayload("0A", "02", encoded, encoded.Length, ref fields));
            Assert.Equal(new List<string> { "150", "-2" }, fields);

            // a big-endian array keeps its items in order, each one most significant byte first
            Assert.True(dec.encodePayload("0A", "04", new List<string> { "1 2 300" }, out encoded));
            Assert.Equal(new byte[] { 0x00, 0x01, 0x00, 0x02, 0x01, 0x2C }, encoded);
            Assert.True(dec.decodePayload("0A", "05", encoded, encoded.Length, ref fields));
            // Decoded array items come back joined, with a space after each item, the last one
            // included.
            Assert.Equal(new List<string> { "1 2 300 " }, fields);
            Assert.Empty(log.Errors);
        }

        [Fact]
        public void BooleanAndUnicodeFieldsKeepTheFieldsAfterThemInPlace()
        {
            var log = new Log();
            var dec = Load(log);

            // a Unicode string takes two bytes a character within its LenByte: "abcd" is cut to "abc"
            Assert.True(dec.encodePayload("0A", "03", new List<string> { "1", "abcd", "7" }, out byte[] encoded));
            // The layout is byte 0 for the boolean, bytes 1 to 6 for the string and byte 7 for
            // Rate. Each character lands low byte first (0x61, 0) even though the field says Big.
            Assert.Equal(new byte[] { 1, 0x61, 0, 0x62, 0, 0x63, 0, 7 }, encoded);
            Assert.True(dec.encodePayload("0A", "03", new List<string> { "0", "a", "7" }, out encoded));
            // "a" fills only two of the string's six bytes, the rest are zero, so Rate still lands
            // at byte 7.
            Assert.Equal(new byte[] { 0, 0x61, 0, 0, 0, 0, 0, 7 }, encoded);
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
            // GET needs six bytes (Offset at byte 2 plus four bytes), so a three-byte payload is
            // too short.
            Assert.False(dec.decodePayload("0A", "02", new byte[3], 3, ref fields));
            // Four calls refuse here, but only three errors are expected in the log.
            Assert.Equal(3, log.Errors.Count);
        }

        [Fact]
        public void MissingXmlFileIsRefused()
        {
            var log = new Log();
            var dec = new TDecodePayload();
            dec.setDecodeEvent(log);
            // The path does not exist, so loading fails and the decoder is left with no message
            // definitions.
            Assert.False(dec.setPathConfigXmlFile("/nonexistent/payload.xml"));

            // without an xml, decoding and encoding are refused with an error, not an exception
            var fields = new List<string>();
            Assert.False(dec.decodePayload("0A", "02", new byte[6], 6, ref fields));
            Assert.False(dec.encodePayload("0A", "01", new List<string> { "1", "2" }, out _));
            // This count takes in the failed load as well as both refused calls.
            Assert.Equal(2, log.Errors.Count);
        }
    }
}
