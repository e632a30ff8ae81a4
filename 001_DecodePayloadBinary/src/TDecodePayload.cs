/*
 * Reads an XML description of binary messages keyed by class id and message id, then decodes
 * received byte arrays into field strings and encodes field strings into byte arrays.
 * setPathConfigXmlFile must run first; XmlParser then parses the input section and the output
 * section with one shared XPathNavigator that the nested parsing classes move down and back up.
 * decodePayload walks an output definition, each field reading at its offset and drawing down a
 * byte budget kept in XmlParser; encodePayload concatenates the bytes of an input definition's
 * fields. Errors thrown below are caught and logged by the public methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Text;
using System.Reflection;
using System.Xml;
using System.Xml.XPath;
using System.IO;

namespace DecodePayloadBinary
{
    /** In this case the decoding of a payload is not done with a 0/1 string but with an array of bytes.
        The attributes Offset and Len are measured in bytes.
    */
    public class TDecodePayload
    {
        /// <summary>
        /// Element, attribute and value names are compared literally and case-sensitively against
        /// the XML. 'Big', 'Little', 'Signed', 'Unsigned', 'Ascii', 'Unicode' and 'Hexa' are the
        /// only values accepted for their tags.
        /// </summary>
        const string CONFIGFILEBINARYPROTOCOL = "ConfigFileBinaryProtocol";
        const string LISTPAYLOADSTRUCTINPUT = "ListPayloadStructInput";
        const string LISTPAYLOADSTRUCTOUTPUT = "ListPayloadStructOutput";
        const string PAYLOADSTRUCT = "PayloadStruct";
        const string FIELD = "Field";
        const string MULTFIELDINDEX = "MultiplicityFieldIndex";
        const string LABEL = "Label";
        const string TYPE = "Type";
        const string MSGID = "MsgId";
        const string CLASSID = "ClassId";
        const string NAME = "Name";
        const string NAMECOMMAND = "NameCommand";
        const string MULTIPLICITY = "Multiplicity";
        const string LENBYTE = "LenByte";
        const string ENDIANESS = "Endianess";
        const string OFFSETBYTE = "OffsetByte";
        const string SCALING = "Scaling";
        const string SIGN = "Sign";
        const string ENCODING = "Encoding";
        const string NUMBER = "Number";
        const string DOUBLE = "Double";
        const string STRING = "String";
        const string BOOLEAN = "Boolean";
        const string BIGENDIAN = "Big";
        const string LITTLEENDIAN = "Little";
        const string SIGNED = "Signed";
        const string UNSIGNED = "Unsigned";
        const string ASCII = "Ascii";
        const string UNICODE = "Unicode";
        const string HEXA = "Hexa";
        const string ARRAY = "Array";
        const string FORMAT = "Format";

        //-----------------------------------------------------------------------------------------

        private IDecodePayloadLog objDecEvent;           // Management of a decoding log
        /// <summary>
        /// Set by decodeXml on every load attempt with an existing file. It stays null before that,
        /// and after a failed parse it keeps whatever sections were filled before the exception.
        /// </summary>
        private XmlParser xmlParser;                                            // Parsed info from the xml contained in xmlPath

        /// <summary>
        /// When false, logMessage drops every message that is not an error, so per-field values and
        /// the 'Encoded:' byte dump appear only in debug mode.
        /// </summary>
        public bool debug;

        /// <summary>
        /// Message templates are read by casting an EnumMessage value to int, so their order must
        /// match the enum exactly. Callers fill the {0} to {2} placeholders with String.Format, and
        /// extra arguments passed to a template with fewer placeholders are ignored.
        /// </summary>
        private static string[] vecMessages = {
            "Field: {0}, {1}.",					                    // E_MES_XML_FIELD,0
            "Payload decoding failure.",				              // E_MES_PAYL_FAILURE, 1
            "Payload decoding end.",					                // E_MES_PAYL_DEC_END, 2
            "Duplicated key.",					                      // E_MES_DUPLICATED_KEY, 3
            "Unhandled payload.",					                    // E_MES_PAYL_UNHANDLED, 4
            "xml file not parsed or parsed unsuccessfully.",	// E_MES_XML_NOT_PARSED, 5
            "xml file parsed successfully.",			            // E_MES_XML_DEC_END, 6
            "Unrecognized endianess {0}, near label {1}.",		// E_MES_WRONG_ENDIANESS, 7
            "Offset {0} out of range, near label {1}.",		      // E_MES_WRONG_OFFSET_RANGE, 8
            "Inconsistent offset value {0}, near label {1}.",	  // E_MES_WRONG_OFFSET_VALUE, 9
            "Len {0} out of range, near label {1}.",		        // E_MES_WRONG_LEN_VALUE, 10
            "Field expected [{0}] instead of [{1}].",	          // E_MES_WRONG_FIELD_TAG, 11
            "{0} expected instead of {1}, near label {2}.",		  // E_MES_WRONG_TYPE_TAG, 12
            "Could not find tag {0}, near label {1}.",		      // E_MES_WRONG_TYPE_TAG2, 13
            "Could not find tag {0}.",				                // E_MES_WRONG_TYPE_TAG3, 14
            "Start of xml file analysis: {0}",			            // E_MES_START_XML_PARSE, 15
            "Too short payload.",				                      // E_MES_TOO_SHORT_PAYL, 16
            "The length of a double must be 8, near label {0}.",  // E_MES_WRONG_DOUBLE_LEN, 17
            "The length of a number must be 1, 2, 4, or 8, near label {0}.",  // E_MES_WRONG_NUMBER_LEN, 18
            "The number sign must be one of Signed or Unsigned, near label {0}.",  // E_MES_WRONG_NUMBER_SIGN, 19
            "Encoding must be one of Ascii or Unicode, near label {0}.",  //E_MES_WRONG_ENCODING, 20
            "Encoding terminated abnormally.",  // E_MES_ENCODING_FAILURE, 21
            "You can't encode without having decoded an xml file before.", // E_MES_ENCODING_WITHOUT_XML
            "You are trying to encode with a wrong message id or class id.",  //E_MES_ENCODE_WITH_WRONG_KEY, 23
            "The scaling value must be >= 0",   // E_MES_WRONG_SCALING, 24
            "Offset field is not allowed in the Payload input section, near label {0}",  //E_MES_OFFSET_NOT_ALLOWED,25
            "[DecodePayloadBinary.dll]: ",   // E_MES_LIBRARY_NAME, 26
            "The value of the attribute [Multiplicity] must be greater than 0",  //E_MES_ATTRIBUTE_MULTIPLICITY, 27
            "The value of the tag [MultiplicityFieldIndex] must be positive",  // E_MES_TAG_MULT_FIELD_INDEX, 28
            "Tag value MultiplicityFieldIndex wrong",  // E_MES_TAG_MULT_FIELD_INDEX_WRONG, 29
            "Unrecognized format {0}, near label {1}.", // E_MES_WRONG_FORMAT, 30
            "The array length {0} exceeds the payload length.",  //E_MES_WRONG_BYTE_ARRAY_LEN, 31
            "The XPathNavigator {0} didn't succeed to move to the Element child node.",  //E_MES_NO_CHILD_ELEMENT, 32
        };

        /// <summary>
        /// Each value's position is its index into vecMessages. Inserting a value anywhere but the
        /// end shifts every later message unless the string array is changed the same way.
        /// </summary>
        enum EnumMessage { E_MES_XML_FIELD,         // Field: {0}, {1}.
            E_MES_PAYL_FAILURE,                     // Payload decoding failure.
            E_MES_PAYL_DEC_END,                     // Payload decoding end.
            E_MES_DUPLICATED_KEY,                   // Duplicated key.
            E_MES_PAYL_UNHANDLED,                   // Unhandled payload.
            E_MES_XML_NOT_PARSED,                   // xml file not parsed or parsed unsuccessfully.
            E_MES_XML_DEC_END,                      // xml file parsed successfully.
            E_MES_WRONG_ENDIANESS,                  // Unrecognized endianess {0}, near label {1}.
            E_MES_WRONG_OFFSET_RANGE,               // Offset {0} out of range, near label {1}.
            E_MES_WRONG_OFFSET_VALUE,               // Inconsistent offset value {0}, near label {1}.
            E_MES_WRONG_LEN_VALUE,                  // Len {0} out of range, near label {1}.
            E_MES_WRONG_FIELD_TAG,                  // Field expected [{0}] instead of [{1}].
            E_MES_WRONG_TYPE_TAG,                   // {0} expected instead of {1}, near label {2}.
            E_MES_WRONG_TYPE_TAG2,                  // Could not find tag {0}, near label {1}.
            E_MES_WRONG_TYPE_TAG3,                  // Could not find tag {0}.
            E_MES_START_XML_PARSE,                  // Start of xml file analysis: {0}
            E_MES_TOO_SHORT_PAYL,                   // Too short payload.
            E_MES_WRONG_DOUBLE_LEN,                 // The length of a double must be 8, near label {0}.
            E_MES_WRONG_NUMBER_LEN,                 // The length of a number must be 1, 2, 4, or 8, near label {0}.
            E_MES_WRONG_NUMBER_SIGN,                // The number sign must be one of Signed or Unsigned, near label {0}.
            E_MES_WRONG_ENCODING,                   // Encoding must be one of Ascii or Unicode, near label {0}.
            E_MES_ENCODING_FAILURE,                 // Encoding terminated abnormally.
            E_MES_ENCODING_WITHOUT_XML,             // You can't encode without having decoded an xml file before.
            E_MES_ENCODE_WITH_WRONG_KEY,            // You are trying to encode with a wrong message id or class id.
            E_MES_WRONG_SCALING,                    // The scaling value must be >= 0
            E_MES_OFFSET_NOT_ALLOWED,               // Offset field is not allowed in the Payload input section, near label {0}
            E_MES_LIBRARY_NAME,                     // [DecodePayloadBinary.dll] 
            E_MES_ATTRIBUTE_MULTIPLICITY,           // The value of the attribute [Multiplicity] must be greater than 0
            E_MES_TAG_MULT_FIELD_INDEX,             // The value of the tag [MultiplicityFieldIndex] must be positive
            E_MES_TAG_MULT_FIELD_INDEX_WRONG,       // Tag value MultiplicityFieldIndex wrong
            E_MES_WRONG_FORMAT,                     // Unrecognized format {0}, near label {1}.
            E_MES_WRONG_BYTE_ARRAY_LEN,             // The array length {0} exceeds the payload length.
            E_MES_NO_CHILD_ELEMENT,                 // The XPathNavigator {0} didn't succeed to move to the Element child node.
        } ;

        //-----------------------------------------------------------------------------------------------
        
        public TDecodePayload()
        {
            // Starts with nothing loaded and no log sink. Until setPathConfigXmlFile succeeds, the
            // decode and encode calls fail, and nothing is logged until setDecodeEvent supplies a
            // sink.
            objDecEvent = null;
            xmlParser = null;
            debug = false;
        }

        public void setDecodeEvent(IDecodePayloadLog objDecodeEventIn)
        {
            // A null sink is allowed; logMessage then discards every message.
            objDecEvent = objDecodeEventIn;
        }

        //-----------------------------------------------------------------------------------------------

        public bool IsMessageDefinedInXML(string strClassIdIn, string stMsgIdIn)
        {
            // Only the output section is searched, so a message defined only in the input section
            // reports false. The key is the 'classId|msgId' string built by Key.
            bool bRes = true;
            string key = new Key(strClassIdIn, stMsgIdIn).key;
            if (!xmlParser.PayloadsOut.ContainsKey(key))
                bRes = false;
            return bRes;
        }

        public bool setPathConfigXmlFile(string strPathIn)
        {
            bool bRes = true;
            // debug is forced on around this one call so the start message is logged in any mode,
            // and then restored.
            bool old_debug = debug;
            debug = true;
            logMessage(ERetType.E_RET_INFO, string.Format(vecMessages[(int)EnumMessage.E_MES_START_XML_PARSE], strPathIn));
            debug = old_debug;
            // A missing file returns false without a log entry and leaves any earlier
            // configuration in place, since xmlParser is replaced only inside decodeXml.
            if (!File.Exists(strPathIn))
                return false;
            // decodeXml installs a new parser before parsing, so a failed parse discards the
            // earlier configuration rather than keeping it.
            bRes = decodeXml(strPathIn);
            return bRes;
        }

        /// <summary>
        /// Decodes the fields of the output definition for the key in their XML order and appends
        /// one string per field. nLenBytePaylIn is a byte budget kept apart from the array length:
        /// each field subtracts its length from it. With a budget of 6 and fields of 2 and 4 bytes,
        /// the budget ends at 0; a further 1-byte field drives it to -1 and fails. Each field reads
        /// at its own offset, so the XML order need not match the byte order.
        /// </summary>
        public bool decodePayload(string strClassIdIn, string stMsgIdIn, byte[] vecPayloadIn, int nLenBytePaylIn, ref List<string> lstFieldDecodeOut)
        {
            string key = new Key(strClassIdIn, stMsgIdIn).key;
            // The budget and the current ids go into the parser before the error checks, so any
            // message built by composeErrorMessage names this class id and message id.
            if (xmlParser != null)
            {
                xmlParser.LenPayload = nLenBytePaylIn;
                xmlParser.CurrentClassId = strClassIdIn;
                xmlParser.CurrentMessageId = stMsgIdIn;
            }
            // Cleared up front; after a failure the list keeps the strings decoded before the
            // failing field.
            lstFieldDecodeOut.Clear();
            if (anyPayloadError(key, stMsgIdIn, strClassIdIn)) return false;
            // anyPayloadError has confirmed the parser, both sections and this key, so this lookup
            // finds the definition.
            PayloadStruct paylStruct = xmlParser.PayloadsOut[key];
            foreach (Field fld in paylStruct.flds)
            {
                string sLabel = fld.Label;
                string res;
                try
                {
                    // The type object reads its bytes and lowers the budget. An exhausted budget,
                    // or too few bytes for a Double or a single Number, ends in an exception
                    // caught below.
                    res = fld.decodePayload(vecPayloadIn);
                }
                catch (Exception e)
                {
                    string sMessage = composeErrorMessage(e.Message);
                    logMessage(ERetType.E_RET_ERROR, sMessage);
                    return false;
                }
                // Stops decoding once the remaining budget has gone negative.
                if (xmlParser.LenPayload < 0)
                {
                    string sMessage = composeErrorMessage(vecMessages[(int)EnumMessage.E_MES_TOO_SHORT_PAYL]);
                    logMessage(ERetType.E_RET_ERROR, sMessage);
                    return false;
                }
                // The logged label is the field label, which for hexadecimal numbers carries the '
                // [HEX]' suffix added while parsing.
                lstFieldDecodeOut.Add(res);
                string s = string.Format(vecMessages[(int)EnumMessage.E_MES_XML_FIELD], sLabel, res);
                logMessage(ERetType.E_RET_INFO, s);
            }
            logMessage(ERetType.E_RET_INFO, vecMessages[(int)EnumMessage.E_MES_PAYL_DEC_END]);
            return true;
        }

        //-----------------------------------------------------------------------------------------------

        public TPayloadXmlStruct getPayloadXmlStructOutput(string strClassIdIn, string stMsgIdIn)
        {
            // Reports the definition of one output message: its name, Multiplicity, multiplicity
            // field index, and each field's label and type name in order. Returns null when no
            // output section exists or the key is unknown.
            TPayloadXmlStruct objRetPaylStruct = new TPayloadXmlStruct();
            string key = new Key(strClassIdIn, stMsgIdIn).key;
            if (xmlParser.PayloadsOut == null)
                return null;
            if (!xmlParser.PayloadsOut.ContainsKey(key))
                return null;
            objRetPaylStruct.ClassId = strClassIdIn;
            objRetPaylStruct.MsgId = stMsgIdIn;
            objRetPaylStruct.NameCommand = xmlParser.PayloadsOut[key].NameCommand;
            objRetPaylStruct.Multiplicity = xmlParser.PayloadsOut[key].Multiplicity;
            objRetPaylStruct.IndexFieldMultiplicity = xmlParser.PayloadsOut[key].IndexFieldMultiplicity;
            // Labels and type names are appended in step, so entry n of LstLabelField and entry n
            // of LstTypeField describe the same field.
            foreach (Field fld in xmlParser.PayloadsOut[key].flds)
            {
                objRetPaylStruct.LstLabelField.Add(fld.Label);
                objRetPaylStruct.LstTypeField.Add(fld.TypeName);
            }            
            return objRetPaylStruct;
        }

        /// <summary>
        /// Same report for the input section. Multiplicity and IndexFieldMultiplicity are always 0
        /// here, because PayloadStruct.decodeXml reads them only while parsing the output section.
        /// </summary>
        public TPayloadXmlStruct getPayloadXmlStructInput(string strClassIdIn, string stMsgIdIn)
        {
            TPayloadXmlStruct objRetPaylStruct = new TPayloadXmlStruct();
            string key = new Key(strClassIdIn, stMsgIdIn).key;
            if (xmlParser.PayloadsIn == null)
                return null;
            if (!xmlParser.PayloadsIn.ContainsKey(key))
                return null;
            objRetPaylStruct.ClassId = strClassIdIn;
            objRetPaylStruct.MsgId = stMsgIdIn;
            foreach (Field fld in xmlParser.PayloadsIn[key].flds)
            {
                objRetPaylStruct.LstLabelField.Add(fld.Label);
                objRetPaylStruct.LstTypeField.Add(fld.TypeName);
            }
            objRetPaylStruct.NameCommand = xmlParser.PayloadsIn[key].NameCommand;
            objRetPaylStruct.Multiplicity = xmlParser.PayloadsIn[key].Multiplicity;
            objRetPaylStruct.IndexFieldMultiplicity = xmlParser.PayloadsIn[key].IndexFieldMultiplicity;
            return objRetPaylStruct;
        }

        /// <summary>
        /// Replaces the list contents with one summary per output message, without field lists. The
        /// class id and message id are recovered by splitting the dictionary key. A null list is
        /// left untouched, and a missing output section leaves the list empty.
        /// </summary>
        public void getLstPayloadStructInXmlOutput(ref List<TPayloadXmlStruct> lstPayloadStruct)
        {
            if (lstPayloadStruct == null)
                return;
            lstPayloadStruct.Clear();
            if (xmlParser.PayloadsOut == null)
                return;
            TPayloadXmlStruct tPaylXmlStruct;            
            Dictionary<string, PayloadStruct>.KeyCollection keys = xmlParser.PayloadsOut.Keys;
            foreach (string key in keys)
            {
                // Key(string) fills only classId and msgId. They match the original ids as long as
                // neither id contains '|'.
                Key k = new Key(key);
                tPaylXmlStruct = new TPayloadXmlStruct();
                tPaylXmlStruct.ClassId = k.classId;
                tPaylXmlStruct.MsgId = k.msgId;
                tPaylXmlStruct.NameCommand = xmlParser.PayloadsOut[key].NameCommand;
                tPaylXmlStruct.Multiplicity = xmlParser.PayloadsOut[key].Multiplicity;
                tPaylXmlStruct.IndexFieldMultiplicity = xmlParser.PayloadsOut[key].IndexFieldMultiplicity;
                lstPayloadStruct.Add(tPaylXmlStruct);
            }            
        }

        /// <summary>
        /// Input-section counterpart of getLstPayloadStructInXmlOutput; the Multiplicity values it
        /// copies are 0 for every input message.
        /// </summary>
        public void getLstPayloadStructInXmlInput(ref List<TPayloadXmlStruct> lstPayloadStruct)
        {
            if (lstPayloadStruct == null)
                return;
            lstPayloadStruct.Clear();
            if (xmlParser.PayloadsIn == null)
                return;
            TPayloadXmlStruct tPaylXmlStruct;
            Dictionary<string, PayloadStruct>.KeyCollection keys = xmlParser.PayloadsIn.Keys;
            foreach (string key in keys)
            {
                Key k = new Key(key);
                tPaylXmlStruct = new TPayloadXmlStruct();
                tPaylXmlStruct.ClassId = k.classId;
                tPaylXmlStruct.MsgId = k.msgId;
                tPaylXmlStruct.NameCommand = xmlParser.PayloadsIn[key].NameCommand;
                tPaylXmlStruct.Multiplicity = xmlParser.PayloadsIn[key].Multiplicity;
                tPaylXmlStruct.IndexFieldMultiplicity = xmlParser.PayloadsIn[key].IndexFieldMultiplicity;
                lstPayloadStruct.Add(tPaylXmlStruct);
            }            
        }

        //-----------------------------------------------------------------------------------------------

        private bool decodeXml(string xmlPath)
        {
            // The new parser is installed before parsing. After an exception, xmlParser holds a
            // partly filled parser: a failure in the input section leaves PayloadsOut null, which
            // anyPayloadError then reports as not parsed.
            xmlParser = new XmlParser(xmlPath);
            try
            {
                // Structural and value errors found while parsing arrive as exceptions. Their
                // messages come from vecMessages or from the XML reader and the value conversions.
                xmlParser.decodeXml();
            }
            catch (Exception e)
            {
                string sMessage = composeErrorMessage(e.Message);
                logMessage(ERetType.E_RET_ERROR, sMessage);
                return false;
            }
            logMessage(ERetType.E_RET_INFO, vecMessages[(int)EnumMessage.E_MES_XML_DEC_END]);
            return true;
        }

        //-----------------------------------------------------------------------------------------------------------------

        public bool encodePayload(string strClassIdIn, string stMsgIdIn, List<string> lstValueEncodeIn, out byte[] vecPayloadEncoded)
        {
            // Builds the byte payload for one input-section message: value n of lstValueEncodeIn
            // is encoded by field n, and the resulting arrays are joined in field order. On any
            // failure it returns false with vecPayloadEncoded null. Values beyond the field count
            // are ignored; too few values make the list indexer throw, which is caught and logged.
            byte[] vecBool = null;
            byte[] retPayload = new byte[0];
            int i = 0;
            vecPayloadEncoded = null;

            // An empty value rejects the whole call before the configuration is checked, and this
            // rejection is not logged.
            foreach (string str in lstValueEncodeIn)
            {
                if (str == "")
                    return false;
            }

            // Three separate checks give the same 'encode without xml' error: no parser, no input
            // section, or an input section with no messages.
            if (xmlParser == null)
            {
                string sError = composeErrorMessage(vecMessages[(int)EnumMessage.E_MES_ENCODING_WITHOUT_XML]);
                logMessage(ERetType.E_RET_ERROR, sError);
                return false;
            }
            // Fun names this method in error text until a type encoder overwrites it with its own
            // name.
            xmlParser.Fun = MethodBase.GetCurrentMethod().Name; // Save the current function name to generate an ad-hoc error message
            if (xmlParser.PayloadsIn == null)
            {
                string sError = composeErrorMessage(vecMessages[(int)EnumMessage.E_MES_ENCODING_WITHOUT_XML]);
                logMessage(ERetType.E_RET_ERROR, sError);
                return false;
            }
            if (xmlParser.PayloadsIn.Count == 0)
            {
                string sError = composeErrorMessage(vecMessages[(int)EnumMessage.E_MES_ENCODING_WITHOUT_XML]);
                logMessage(ERetType.E_RET_ERROR, sError);
                return false;
            }
            // Unknown class id and message id pairs get the wrong-key message. Only the input
            // section is consulted here, whereas decodePayload uses the output section.
            string key = new Key(strClassIdIn, stMsgIdIn).key;
            if (!xmlParser.PayloadsIn.ContainsKey(key))
            {
                string sError = composeErrorMessage(vecMessages[(int)EnumMessage.E_MES_ENCODE_WITH_WRONG_KEY]);
                logMessage(ERetType.E_RET_ERROR, sError);
                return false;
            }
            foreach (Field fld in xmlParser.PayloadsIn[key].flds)
            {
                // A false return from a type encoder is logged as a generic encoding failure.
                // Exceptions, such as a missing value or unparsable hex, double or boolean text,
                // are logged with their own message.
                try
                {
                    // construit la trame et controle
                    if (!(fld.Type.encodePayload(lstValueEncodeIn[i++], out vecBool)))
                    {
                        string sError = composeErrorMessage(vecMessages[(int)EnumMessage.E_MES_ENCODING_FAILURE]);
                        logMessage(ERetType.E_RET_ERROR, sError);
                        return false;
                    }
                }
                catch (Exception e)
                {
                    string sMessage = composeErrorMessage(e.Message);
                    logMessage(ERetType.E_RET_ERROR, sMessage);
                    return false;
                }
                // A new array is built per field, so the payload length is the sum of the field
                // lengths in XML order. Input fields carry no offset, and bytes are placed purely
                // by position.
                retPayload = retPayload.Concat(vecBool).ToArray();
            }
            vecPayloadEncoded = retPayload;

            // The dump uses format 'X' without padding, so a byte 0x0A appears as 'A'.
            if (this.debug)
            {
                // debug : listing de la trame
                string bytes_cr = "Encoded: ";
                foreach (byte byt in vecPayloadEncoded)
                {
                    bytes_cr += byt.ToString("X") + " ";
                }
                logMessage(ERetType.E_RET_INFO, bytes_cr);
            }
            return true;
        }

        //-----------------------------------------------------------------------------------------------------------------
        //  Message utilities


        private string composeErrorMessage(string message)
        {
            // Without a parser, only the module name and the message are shown. Otherwise Fun, the
            // section and any current ids are added, for example '[module - Function:
            // [decodePayload]]: [ListPayloadStructOutput( ClassId = 3, MsgId = 7)]: [Too short
            // payload.]'.
            if (xmlParser == null)
                return "[" + GetType().Module.ToString() + "]: [" + message + "]";
            // The ids are whatever was last stored: decodePayload sets them per call,
            // PayloadStruct.decodeXml sets them while parsing, and encodePayload leaves them as
            // they were.
            string message_class = (xmlParser.CurrentClassId == null) ? "" : " ClassId = " + xmlParser.CurrentClassId;
            string message_id = (xmlParser.CurrentMessageId == null) ? "" : ", MsgId = " + xmlParser.CurrentMessageId;
            string sMessage = "[" + GetType().Module.ToString() + " - Function: [" + xmlParser.Fun + "]]: ";
            // State 0 is labelled as the input section. Every other state is labelled as the
            // output section, including state 2, which remains after a completed parse.
            string str = (xmlParser.State == 0) ? "[ListPayloadStructInput(" + message_class + message_id + ")]: " : "[ListPayloadStructOutput(" + message_class + message_id + ")]: ";
            sMessage += str;
            sMessage += "[" + message + "]";
            return sMessage;
        }

        //----------------------------------------------------------------------------------------

        private bool anyPayloadError(string key, string stMsgIdIn, string strClassIdIn)
        {
            // Returns true after logging one error for a missing parser, a missing section, or a
            // key absent from the output section. A false result means decodePayload may index
            // PayloadsOut directly.
            if (xmlParser == null)
            {
                string sMessage_error = String.Format(vecMessages[
                          (int)EnumMessage.E_MES_XML_NOT_PARSED]);
                string sMessageError = composeErrorMessage(sMessage_error);
                logMessage(ERetType.E_RET_ERROR, sMessageError);
                return true;
            }
            if ((xmlParser.PayloadsOut == null) || (xmlParser.PayloadsIn == null))
            {
                string sMessage_error = String.Format(vecMessages[
                          (int)EnumMessage.E_MES_XML_NOT_PARSED]);
                string sMessageError = composeErrorMessage(sMessage_error);
                logMessage(ERetType.E_RET_ERROR, sMessageError);
                return true;
            }
            if (!xmlParser.PayloadsOut.ContainsKey(key))
            {
                string sMessage_error = String.Format(vecMessages[
                       (int)EnumMessage.E_MES_PAYL_UNHANDLED]);
                string sMessageError = composeErrorMessage(sMessage_error);
                logMessage(ERetType.E_RET_ERROR, sMessageError);
                return true;
            }
            return false;
        }
        //--------------------------------------------------------------------


        private void logMessage(ERetType eTypeLogIn,
            string strMessageLogIn)

        {
            // Errors always pass this filter; informational messages pass only in debug mode.
            if ((this.debug == false) && (eTypeLogIn != ERetType.E_RET_ERROR))
                return;
            if (objDecEvent != null)
            {
                objDecEvent.logDecodePayloadMessage(eTypeLogIn, strMessageLogIn);
            }
        }

        //-----------------------------------------------------------------------------------------------
        //  KEY
        //-----------------------------------------------------------------------------------------------

        //  This class is used to retrieve fast the XML info given the couple classId-msgId 
        private class Key
        {
            /// <summary>
            /// Joined as classId + '|' + msgId, so class '3' with message '12' gives '3|12'.
            /// </summary>
            public string key;              // the composite key given as concatenation of fields classId and msgId
            public string classId;
            public string msgId;
            /// <summary>
            /// Fills only key; classId and msgId stay null on instances built this way.
            /// </summary>
            public Key(string classId, string msgId)
            {
                this.key = classId + '|' + msgId;
            }
            /// <summary>
            /// Reverses the join by splitting on '|': '3|12' gives classId '3' and msgId '12'. key
            /// stays null, and if either id contains '|' the two pieces no longer match the
            /// original ids.
            /// </summary>
            public Key(string key)
            {
                string[] ids = key.Split('|');
                classId = ids[0];
                msgId = ids[1];
            }
        }

        //-----------------------------------------------------------------------------------------------
        //  XML PARSER
        //-----------------------------------------------------------------------------------------------

        //  This class parses the XML file and reads the info related in the ConfigFileBinaryProtocol tag
        //  This class is preparatory to the following decodings.
        private class XmlParser
        {
            private string xmlPath;
            /// <summary>
            /// Parsed output section, read by decodePayload and the output reports. It stays null
            /// until the input section has parsed without an exception.
            /// </summary>
            private ListPayloadStruct lpstrOut;
            /// <summary>
            /// Parsed input section, used by encodePayload and the input reports.
            /// </summary>
            private ListPayloadStruct lpstrIn;
            /// <summary>
            /// The single navigator every parsing object moves. Because all of them share it, each
            /// step that descends must climb back so the caller finds the cursor where it left it.
            /// </summary>
            private XPathNavigator xmlNav;
            private byte state;         // 0, 1 or 2
                                        //  0: this instance of the class is dealing with ListPayloadStructInput section
                                        //  1: this instance of the class is dealing with ListPayloadStructOutput section
                                        //  2: End of job
            private string currentClassId;
            /// <summary>
            /// currentClassId and this id feed composeErrorMessage; both are written during parsing
            /// and by decodePayload.
            /// </summary>
            private string currentMessageId;
            /// <summary>
            /// Name of the method most recently entered, stored through reflection by the methods
            /// themselves and shown in error messages.
            /// </summary>
            private string fun;
            /// <summary>
            /// Label of the most recently handled field, inserted into 'near label' messages. It is
            /// set by Field's constructor, Field.decodeXml and PayloadStruct.decodeXml.
            /// </summary>
            private string lastLabel;
            private string lastTypeName;            
            /// <summary>
            /// Remaining byte budget during decodePayload. It starts at the caller's payload length
            /// and is reduced by each field's length through checkLenPayload and
            /// checkArrayLenPayload.
            /// </summary>
            private int lenPayload;

            //-----------------------------------------------------------------------------------------

            public string Fun
            {
                get { return fun; }
                set { fun = value; }
            }

            /// <summary>
            /// Null until the output section's ListPayloadStruct exists, which is why callers test
            /// it for null before use.
            /// </summary>
            public Dictionary<string, PayloadStruct> PayloadsOut
            {
                get
                {
                    if (lpstrOut != null)
                        return lpstrOut.payloads;
                    else return null;
                }
            }

            public Dictionary<string, PayloadStruct> PayloadsIn
            {
                get
                {
                    if (lpstrIn != null)
                        return lpstrIn.payloads;
                    else return null;
                }
            }

            /// <summary>
            /// Read by BaseType and PayloadStruct to apply the rules that differ between the input
            /// (0) and output (1) sections, and by composeErrorMessage.
            /// </summary>
            public byte State
            {
                get { return state; }
            }

            public string LastLabel
            {
                get { return lastLabel; }
                set { lastLabel = value; }
            }

            public string LastTypeName
            {
                get { return lastTypeName; }
                set { lastTypeName = value; }
            }                       

            public int LenPayload
            {
                get { return lenPayload; }
                set { lenPayload = value; }
            }

            public string CurrentClassId
            {
                get { return currentClassId; }
                set { currentClassId = value; }
            }

            public string CurrentMessageId
            {
                get { return currentMessageId; }
                set { currentMessageId = value; }
            }

            public XPathNavigator XmlNav
            {
                get { return xmlNav; }
            }

            //------------------------------------------

            public XmlParser(string path)
            {
                // Starts in state 0 with no navigator. decodeXml must run before any
                // ListPayloadStruct, PayloadStruct, Field or type object is built, since each
                // copies XmlNav in its constructor.
                currentClassId = currentMessageId = lastLabel = null;
                lenPayload = 0;
                fun = "";

                xmlPath = path;
                state = 0;
            }

            /// <summary>
            /// Loads the whole file into an XPathDocument, parses the input section in state 0 and
            /// the output section in state 1, and ends in state 2. An exception in either section
            /// stops here with the state left at that section's value.
            /// </summary>
            public void decodeXml()
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                // DTDs are skipped and no resolver is set, so the reader fetches no external
                // entities or schemas.
                settings.DtdProcessing = DtdProcessing.Ignore;
                settings.XmlResolver = null;
                // The reader can be disposed once the XPathDocument is built, because the document
                // holds the whole tree in memory.
                using (XmlReader reader = XmlReader.Create(xmlPath, settings))
                {
                    XPathDocument doc = new XPathDocument(reader);
                    xmlNav = doc.CreateNavigator();
                }
                state = 0;
                // State 0 must be in force here so that BaseType rejects OffsetByte and
                // PayloadStruct skips Multiplicity.
                lpstrIn = new ListPayloadStruct(this, LISTPAYLOADSTRUCTINPUT);
                lpstrIn.decodeXml();
                state = 1;
                // State 1 makes OffsetByte required and Multiplicity read for every output
                // message.
                lpstrOut = new ListPayloadStruct(this, LISTPAYLOADSTRUCTOUTPUT);
                lpstrOut.decodeXml();
                state = 2;
            }

            /// <summary>
            /// Throws when the navigator's current name differs from the expected tag. Callers use
            /// it right after MoveToChild, which leaves the navigator in place when the child is
            /// missing, so a missing tag shows up as the parent's name not matching.
            /// </summary>
            public void checkName(string tagExp, string currTag, int enumMsg)
            {                
                string sMessage = "";
                if (tagExp != currTag)
                {
                    // Only the field-tag message takes the actual name as its second argument. The
                    // others get the last label, giving for example 'Could not find tag LenByte,
                    // near label Temp.'
                    if ((int)EnumMessage.E_MES_WRONG_FIELD_TAG == enumMsg)
                        sMessage = String.Format(vecMessages[enumMsg],
                            tagExp, currTag);
                    else
                        sMessage = String.Format(vecMessages[enumMsg],
                            tagExp, lastLabel);
                    throw new Exception(sMessage);
                }
            }
        }

        //-----------------------------------------------------------------------------------------------
        //  LIST PAYLOAD STRUCT
        //-----------------------------------------------------------------------------------------------

        private class ListPayloadStruct
        {
            /// <summary>
            /// Definitions keyed by 'classId|msgId'; a duplicate key in one section is rejected
            /// while parsing.
            /// </summary>
            public Dictionary<string, PayloadStruct> payloads;
            /// <summary>
            /// The same object as parser.XmlNav, not a copy, so moving it moves the cursor that
            /// every other parsing object uses.
            /// </summary>
            private XPathNavigator xmlNavDoc;
            private XmlParser parser;
            /// <summary>
            /// Name of the section element to parse, either ListPayloadStructInput or
            /// ListPayloadStructOutput.
            /// </summary>
            private string inOut;

            public ListPayloadStruct(XmlParser parser, string inOut)
            {
                payloads = new Dictionary<string, PayloadStruct>();
                this.parser = parser;
                this.xmlNavDoc = parser.XmlNav;
                this.inOut = inOut;
            }

            public void decodeXml()
            {
                parser.Fun = MethodBase.GetCurrentMethod().Name; // Save the current function name to generate an ad-hoc error message

                var xmlNavLPS = xmlNavDoc;
                // For the input section, the navigator starts at the document root and this step
                // enters ConfigFileBinaryProtocol. For the output section, it already sits on
                // ConfigFileBinaryProtocol, left there by the two MoveToParent calls below;
                // MoveToChild finds no such child and stays put, so checkName still passes.
                xmlNavLPS.MoveToChild(CONFIGFILEBINARYPROTOCOL, "");                
                parser.checkName(CONFIGFILEBINARYPROTOCOL, xmlNavLPS.Name, (int)EnumMessage.E_MES_WRONG_TYPE_TAG3);

                // A missing section leaves the navigator on ConfigFileBinaryProtocol, and
                // checkName throws 'Could not find tag' with the section name.
                xmlNavLPS.MoveToChild(inOut, "");
                parser.checkName(inOut, xmlNavLPS.Name, (int)EnumMessage.E_MES_WRONG_TYPE_TAG3);

                // A section with no element child is an error rather than an empty dictionary.
                bool bRes = xmlNavLPS.MoveToChild(XPathNodeType.Element);

                if (bRes == false)                
                {
                    string sMessage = String.Format(vecMessages[
                      (int)EnumMessage.E_MES_NO_CHILD_ELEMENT], xmlNavLPS.Name);
                    throw new Exception(sMessage);
                }
                                
                // Each element visited must be a PayloadStruct. PayloadStruct.decodeXml returns
                // the cursor to its own element so that MoveToNext can continue from it.
                do
                {
                    parser.checkName(PAYLOADSTRUCT, xmlNavLPS.Name, (int)EnumMessage.E_MES_WRONG_TYPE_TAG3);
                    var struct_ = new PayloadStruct(parser);
                    struct_.decodeXml();
                    // A second definition with the same class id and message id in one section
                    // aborts the whole parse.
                    if (payloads.ContainsKey(struct_.Key))
                    {
                        throw new Exception(vecMessages[(int)EnumMessage.E_MES_DUPLICATED_KEY]);
                    }
                    payloads.Add(struct_.Key, struct_);
                } while (xmlNavLPS.MoveToNext(PAYLOADSTRUCT, ""));
                // Two steps up leave the navigator on ConfigFileBinaryProtocol, the position the
                // next section's parse relies on.
                xmlNavLPS.MoveToParent();
                xmlNavLPS.MoveToParent();
            }
        }

        //-----------------------------------------------------------------------------------------------
        //  PAYLOAD STRUCT
        //-----------------------------------------------------------------------------------------------

        private class PayloadStruct
        {
            private string msgId;
            private string classId;
            private string nameCommand;
            /// <summary>
            /// Fields in XML order. This order drives both the decoded list and the order in which
            /// encodePayload consumes values.
            /// </summary>
            public List<Field> flds;
            /// <summary>
            /// Read from the Multiplicity attribute for output messages only, and 0 for input
            /// messages. decodePayload does not repeat fields by it; it is only reported.
            /// </summary>
            private int nMultiplicity;
            /// <summary>
            /// Value of MultiplicityFieldIndex, read only when Multiplicity is above 1. It is
            /// accepted when it lies between 0 and the field count.
            /// </summary>
            private int nIndexFieldMultiplicity;
            /// <summary>
            /// The 'classId|msgId' string used as the dictionary key in ListPayloadStruct.
            /// </summary>
            private string key;
            private XmlParser parser;            
            private XPathNavigator xmlNav;

            public PayloadStruct(string msgId, string classId, XmlParser p)
            {
                this.msgId = parser.CurrentMessageId = msgId;
                this.classId = parser.CurrentClassId = classId;
                this.nameCommand = "";
                this.nMultiplicity = 0;
                this.nIndexFieldMultiplicity = 0;
                this.key = new Key(classId, msgId).key;
                flds = new List<Field>();
                parser = p;
                parser.LastLabel = "";
                xmlNav = parser.XmlNav;
            }

            public string Key
            {
                get { return key; }                
            }

            /// <summary>
            /// Used while parsing; everything except the parser and the navigator is then filled by
            /// decodeXml from the current PayloadStruct element.
            /// </summary>
            public PayloadStruct(XmlParser p) // Empty message
            {
                msgId = "";
                classId = "";
                nMultiplicity = 0;
                nIndexFieldMultiplicity = 0;
                flds = new List<Field>();
                parser = p;
                parser.LastLabel = "";
                xmlNav = parser.XmlNav;
            }

            //---------------------------------------------------------------

            public string MsgId
            {
                get { return msgId; }
                set { msgId = value; }
            }

            public string ClassId
            {
                get { return classId; }
                set { classId = value; }
            }

            public string NameCommand
            {
                get { return nameCommand; }
            }

            public int Multiplicity
            {
                get { return nMultiplicity; }
            }

            public int IndexFieldMultiplicity
            {
                get { return nIndexFieldMultiplicity; }
            }

            /// <summary>
            /// Stores a new Field built from the parsed values. Field's constructor also writes the
            /// label and type name back into the parser.
            /// </summary>
            public void addField(string label, string typename, BaseType tp)
            {
                flds.Add(new Field(label, typename, tp, parser));
            }

            /// <summary>
            /// Throws InvalidOperationException when no field has been added, as Enumerable.Last
            /// does on an empty list.
            /// </summary>
            public Field LastField
            {
                get
                {
                    return flds.Last();
                }
            }

            /// <summary>
            /// Expects the navigator on a PayloadStruct element and returns it there. It reads the
            /// MsgId, ClassId and NameCommand attributes (empty strings when absent), then every
            /// child element as a Field, with an optional leading MultiplicityFieldIndex for output
            /// messages.
            /// </summary>
            public void decodeXml()
            {
                parser.Fun = MethodBase.GetCurrentMethod().Name; // Save the current function name to generate an ad-hoc error message
                // Parse PayloadStruct elements
                msgId = parser.CurrentMessageId = parser.XmlNav.GetAttribute(MSGID, "");
                // The ids are also stored as the current ids, so errors in this message's fields
                // name it.
                classId = parser.CurrentClassId = parser.XmlNav.GetAttribute(CLASSID, "");
                nameCommand = parser.XmlNav.GetAttribute(NAMECOMMAND, "");
                // Multiplicity is required in the output section. An absent attribute gives an
                // empty string, which Convert.ToUInt32 rejects, as it does negative or non-numeric
                // text; '0' is accepted.
                if (parser.State == 1)
                {
                    // This type of attribute is allowed only in the ListPayloadStructOutput section
                    string str;                    
                    str = parser.XmlNav.GetAttribute(MULTIPLICITY, "");
                    try
                    {
                        nMultiplicity = (int)Convert.ToUInt32(str);
                    }
                    catch (Exception)
                    {
                        throw new Exception(vecMessages[(int)EnumMessage.E_MES_ATTRIBUTE_MULTIPLICITY]);
                    }
                }                                        
                // The key is built after the attributes are read, so it reflects this element's
                // ids.
                key = new Key(classId, msgId).key;                
                // A PayloadStruct with no child elements is kept with an empty field list, and the
                // navigator never leaves it.
                if (xmlNav.MoveToChild(XPathNodeType.Element))
                {                    
                    // This tag is allowed only in the ListPayloadStructOutput section
                    if (parser.State == 1 && nMultiplicity > 1)
                    {
                        // This tag is mandatory when nMultiplicity > 1
                        parser.checkName(MULTFIELDINDEX, xmlNav.Name, (int)EnumMessage.E_MES_WRONG_FIELD_TAG);
                        // With Multiplicity above 1, the first child must be
                        // MultiplicityFieldIndex. Its text is parsed as an unsigned integer, and
                        // the cursor moves on to the first field.
                        try
                        {
                            nIndexFieldMultiplicity = (int)Convert.ToUInt32(xmlNav.Value);
                            // If no sibling follows, the cursor stays on MultiplicityFieldIndex
                            // and the Field check below throws.
                            xmlNav.MoveToNext(XPathNodeType.Element);
                        }
                        catch(Exception) 
                        {
                            throw new Exception(vecMessages[(int)EnumMessage.E_MES_TAG_MULT_FIELD_INDEX_WRONG]);
                        }                        
                    }
                    // Every remaining child element must be a Field; any other name stops the
                    // parse with 'Field expected [Field] instead of [name]'.
                    do
                    {
                        parser.checkName(FIELD, xmlNav.Name, (int)EnumMessage.E_MES_WRONG_FIELD_TAG);
                        //   we cannot access directly the parent payload, we just store the field info
                        Field fld = new Field("", "", null, parser);
                        // Field.decodeXml moves into Label and Type and back, leaving the cursor
                        // on the Field element for MoveToNext.
                        fld.decodeXml();
                        // LastLabel now holds the label as stored, including any ' [HEX]' suffix.
                        parser.LastLabel = fld.Label;
                        parser.LastTypeName = fld.TypeName;
                        // addField builds a new Field holding the same label, type name and type
                        // object, so the Field built above only carries the parsed values.
                        addField(fld.Label, fld.TypeName, fld.Type);
                    } while (xmlNav.MoveToNext(XPathNodeType.Element));
                    // Checked after all fields are counted: with 3 fields, an index of 3 passes
                    // and 4 throws.
                    if (parser.State == 1 && nMultiplicity > 1)
                    {
                        // MultiplicityFieldIndex value prudential check
                        if (nIndexFieldMultiplicity > flds.Count)
                        {
                            throw new Exception(vecMessages[(int)EnumMessage.E_MES_TAG_MULT_FIELD_INDEX_WRONG]);
                        }
                    }
                    // Returns the cursor from the last child to the PayloadStruct element for the
                    // caller's MoveToNext.
                    xmlNav.MoveToParent();
                }
            }
        }

        //-----------------------------------------------------------------------------------------------
        //  FIELD
        //-----------------------------------------------------------------------------------------------

        private class Field
        {
            private string label;
            /// <summary>
            /// Type object that does the reading and writing. It stays null when the Type Name
            /// attribute matches none of Number, Double, String or Boolean.
            /// </summary>
            private BaseType tp;
            private string typename;               // Number, Double, Boolean, String, no subclass included            
            private XPathNavigator xmlNav;
            private XmlParser parser;

            /// <summary>
            /// As a side effect, writes the label and type name into the parser, so creating a
            /// Field changes what later 'near label' messages show.
            /// </summary>
            public Field(string label, string typename, BaseType tp, XmlParser p)
            {
                parser = p;
                xmlNav = parser.XmlNav;
                this.Label = parser.LastLabel = label;
                this.Type = tp;
                this.TypeName = parser.LastTypeName = typename;
            }

            public string Label
            {
                get { return label; }
                set { label = value; }
            }

            public string TypeName
            {
                get { return typename; }
                set { typename = value; }
            }

            public BaseType Type
            {
                get { return tp; }
                set { tp = value; }
            }


            /// <summary>
            /// Fun is set here and then overwritten by the type's own decodePayload.
            /// </summary>
            public string decodePayload(byte[] stream)
            {
                parser.Fun = MethodBase.GetCurrentMethod().Name; // Save the current function name to generate an ad-hoc error message
                return tp.decodePayload(stream);
            }

            /// <summary>
            /// Expects the navigator on a Field element. It reads the Label child's text, then
            /// moves to the Type child, reads its Name attribute, and hands the cursor on Type to
            /// the matching type class, which reads the remaining tags below Type.
            /// </summary>
            public void decodeXml()
            {
                parser.Fun = MethodBase.GetCurrentMethod().Name; // Save the current function name to generate an ad-hoc error message
                // Parse Label               
                xmlNav.MoveToChild(LABEL, "");
                // A missing Label leaves the cursor on Field, and checkName reports 'Could not
                // find tag Label.'
                parser.checkName(LABEL, xmlNav.Name, (int)EnumMessage.E_MES_WRONG_TYPE_TAG3);
                // Storing LastLabel before the type is parsed makes every later error in this
                // field name it.
                this.Label = parser.LastLabel = xmlNav.Value;
                xmlNav.MoveToParent();
                // Parse type, also parse name attribute            
                xmlNav.MoveToChild(TYPE, "");
                // A missing Type is reported together with the label read above.
                parser.checkName(TYPE, xmlNav.Name, (int)EnumMessage.E_MES_WRONG_TYPE_TAG2);
                // An absent Name attribute gives an empty string, which matches no branch below.
                string sType = xmlNav.GetAttribute(NAME, "");
                // Each branch builds the type with length 0 (8 for Double) and lets its decodeXml
                // fill the rest from the tags under Type.
                if (sType == NUMBER)
                {
                    Number num = new Number(parser);
                    num.decodeXmlNum();
                    // Hexadecimal numbers get ' [HEX]' appended to the label, and the suffix stays
                    // on the label that decodePayload logs and the report methods return.
                    if (num.Format == HEXA)
                        Label = Label + " [HEX]";
                    this.Type = num;
                }
                else if (sType == DOUBLE)
                {
                    Double doub = new Double(parser);
                    doub.decodeXmlDouble();
                    this.Type = doub;
                }
                else if (sType == STRING)
                {
                    Str str = new Str(parser);
                    str.decodeXmlStr();
                    this.Type = str;
                }
                else if (sType == BOOLEAN)
                {
                    Boolean boolean = new Boolean(parser);
                    boolean.decodeXmlBool();
                    this.Type = boolean;
                }
                // Moves back from Type to Field so PayloadStruct can step to the next sibling.
                // TypeName records the raw Name attribute even when no branch matched.
                xmlNav.MoveToParent();
                this.Label = label; // Restore
                this.TypeName = sType;
            }

        }

        //-----------------------------------------------------------------------------------------------
        //  BASETYPE
        //-----------------------------------------------------------------------------------------------

        private class BaseType
        {
            //---------------------------fields and properties-------------------

            private int len;                                        // The length in bytes
            private string endianess;                               // = "Big" | "Little" 
            /// <summary>
            /// Only 'Big' and 'Little' pass checkEndianessXml. Numbers, doubles and booleans
            /// reverse their bytes for Big, while strings reverse theirs for Little.
            /// </summary>
            private string[] allowedEndianess = { BIGENDIAN, LITTLEENDIAN };
            /// <summary>
            /// Byte position of the field inside a received payload. It is read only for output
            /// fields, so input fields keep 0.
            /// </summary>
            private int offset;
            private string format; // Decimal or Hexadecimal
            /// <summary>
            /// 'Hexa' is the only value an explicit Format tag may have. Without the tag, Format
            /// stays empty and values are handled as decimal.
            /// </summary>
            private string[] allowedFormat = { HEXA };
            private XmlParser parser;                               //  ** the parser of the xml file 
            private XPathNavigator xmlNav;
                       
            //- - - - - - - - - - - - -

            public BaseType(int len, string endianess, int offset, XmlParser p, string format)
            {
                parser = p;
                xmlNav = parser.XmlNav;
                this.len = len;
                this.endianess = endianess;
                this.offset = offset;
                this.format = format;
            }

            public BaseType(int len, string endianess, int offset, XmlParser p)
            {
                parser = p;
                xmlNav = parser.XmlNav;
                this.len = len;
                this.endianess = endianess;
                this.offset = offset;
                this.Format = "";
            }

            /// <summary>
            /// Sets no parser or navigator, so decodeXml and checkLenPayload cannot be used on an
            /// instance built this way.
            /// </summary>
            public BaseType() // Empty type
            {
                len = 0;
                endianess = "";
                offset = 0;
                this.Format = "";
            }

            public int Len
            {
                get { return len; }
                set { len = value; }
            }
            public int Offset
            {
                get { return offset; }
                set { offset = value; }
            }
            public string Endianess
            {
                get { return endianess; }
                set { endianess = value; }
            }

            public string Format
            {
                get { return format; }
                set { format = value; }
            }
            //---------------------Methods ---------------------------------------------	


            //---------------------------------------------------------------

            public virtual string decodePayload(byte[] stream)
            {               
                // Base behaviour: nothing is read and no budget is consumed.
                return "";
            }

            //---------------------------------------------------------------

            public virtual bool encodePayload(string value, out byte[] encodedValue)
            {
                // Base behaviour reports success with a null array.
                encodedValue = null;                
                return true;
            }

            //---------------------------------------------------------------

            private void checkEndianessXml()
            {
                // The comparison is case-sensitive, so 'big' is rejected with 'Unrecognized
                // endianess big, near label ...'.
                if (!allowedEndianess.Contains<string>(Endianess))
                {
                    string sMessage = String.Format(vecMessages[
                        (int)EnumMessage.E_MES_WRONG_ENDIANESS],
                        Endianess,
                        parser.LastLabel);
                    throw new Exception(sMessage);
                }
            }

            private void checkFormatXml()
            {
                // Runs only when a Format tag exists, so an absent tag leaves Format empty and
                // never reaches this check.
                if (!allowedFormat.Contains<string>(Format))
                {
                    string sMessage = String.Format(vecMessages[
                        (int)EnumMessage.E_MES_WRONG_FORMAT],
                        Format,
                        parser.LastLabel);
                    throw new Exception(sMessage);
                }
            }

            private void checkOffsetXml()
            {
                // OffsetByte belongs to output fields only; state 0 means the input section is
                // being parsed.
                if (parser.State == 0)
                {
                    string sMessage = String.Format(vecMessages[
                        (int)EnumMessage.E_MES_OFFSET_NOT_ALLOWED],
                      parser.LastLabel);
                    throw new Exception(sMessage);
                }
                // Negative offsets are rejected. An offset past the payload end is not detected
                // here and shows up only when decoding reads the bytes.
                if (Offset < 0)
                {
                    string sMessage = String.Format(vecMessages[
                        (int)EnumMessage.E_MES_WRONG_OFFSET_RANGE],
                        Offset,
                        parser.LastLabel);
                    throw new Exception(sMessage);
                }
            }

            private void checkLenXml()
            {
                // Zero passes this check. Number and Boolean later reject it through their allowed
                // lengths, while Str accepts it.
                if (Len < 0)
                {
                    string sMessage = String.Format(vecMessages[
                        (int)EnumMessage.E_MES_WRONG_LEN_VALUE],
                        Len,
                        parser.LastLabel);
                    throw new Exception(sMessage);
                }
            }

            /// <summary>
            /// Spends this field's Len from the payload budget and throws once the budget goes
            /// below zero. With 5 bytes left and Len 8, the budget becomes -3 and 'Len 8 out of
            /// range' is thrown. Offset plays no part, so the check counts bytes consumed, not
            /// where they lie.
            /// </summary>
            public void checkLenPayload()
            {
                parser.LenPayload = parser.LenPayload - Len;
                if (parser.LenPayload < 0)
                {
                    string sMessage = String.Format(vecMessages[
                        (int)EnumMessage.E_MES_WRONG_LEN_VALUE],
                        Len,
                        parser.LastLabel);
                    throw new Exception(sMessage);
                }
            }

            //---------------------------------------------------------------            

            private void getXmlTagValue(string tagName)
            {
                // A missing tag leaves the navigator on Type, whose name then fails checkName, so
                // every tag read through here is required.
                xmlNav.MoveToChild(tagName, "");
                parser.checkName(tagName, xmlNav.Name, (int)EnumMessage.E_MES_WRONG_TYPE_TAG2);
                // ValueAsInt throws FormatException on non-integer text; decodeXml catches and
                // logs it as a failed parse.
                if (tagName == LENBYTE)
                {
                    this.Len = xmlNav.ValueAsInt;
                    checkLenXml();
                }
                if (tagName == ENDIANESS)
                {
                    this.Endianess = xmlNav.Value;
                    checkEndianessXml();
                }
                if (tagName == OFFSETBYTE)
                {
                    this.Offset = xmlNav.ValueAsInt;
                    checkOffsetXml();
                }
                if (tagName == FORMAT)
                {
                    this.Format = xmlNav.Value;
                    checkFormatXml();
                }
                // Returns from the tag to Type for the next lookup.
                xmlNav.MoveToParent();
            }

            /// <summary>
            /// Throws when the tag is present. When it is absent, MoveToChild has not moved, so no
            /// MoveToParent is needed.
            /// </summary>
            private void isThereXmlTag(string tagName, int message)
            {
                xmlNav.MoveToChild(tagName, "");
                if (tagName == xmlNav.Name)
                { // message = E_MES_OFFSET_NOT_ALLOWED
                    string sMessage = vecMessages[message];
                    throw new Exception(sMessage);
                }
            }

            /// <summary>
            /// Moves back only when it moved, so the navigator is on Type on return whatever the
            /// result.
            /// </summary>
            public bool CheckTagExist(string tagName)
            {
                bool res = xmlNav.MoveToChild(tagName, "");
                if (res)
                    xmlNav.MoveToParent();
                return res;
            }

            /// <summary>
            /// Reads the tags shared by all types from the Type element: LenByte (only when no
            /// length is preset), Endianess, OffsetByte (required for output fields, forbidden for
            /// input fields) and an optional Format.
            /// </summary>
            public void decodeXml()
            {
                xmlNav.GetAttribute(NAME, "");
                // Double presets 8, so its LenByte tag is never read; the other types start at 0
                // and require the tag.
                if (len == 0)
                    getXmlTagValue(LENBYTE);
                getXmlTagValue(ENDIANESS);
                if (parser.State == 0)
                {
                    // An OffsetByte tag in the input section aborts parsing.
                    isThereXmlTag(OFFSETBYTE, (int)EnumMessage.E_MES_OFFSET_NOT_ALLOWED);
                }
                else
                {                    
                    getXmlTagValue(OFFSETBYTE); // For State == 1, i.e. ListPayloadStruct
                }
                // Format is optional; when present it must be 'Hexa'.
                if (CheckTagExist(FORMAT))
                    getXmlTagValue(FORMAT);
            }
        }
        //-----------------------------------------------------------------------------------------------
        //  NUMBER
        //-----------------------------------------------------------------------------------------------

        private class Number : BaseType
        {
            /// <summary>
            /// Applied only to single non-hex values when decoding; encoding divides every decimal
            /// value by it, array items included.
            /// </summary>
            private double scaling; // Multiply the coded value by this value to get the physical value
            /// <summary>
            /// 'Signed' or 'Unsigned'; chooses between a two's-complement and an unsigned reading.
            /// </summary>
            private string sign;
            private string[] allowedSign = { SIGNED, UNSIGNED };
            /// <summary>
            /// Integer widths BitConverter can read, so a LenByte of 3 is rejected while parsing.
            /// </summary>
            private int[] allowedLengths = {1,2,4,8};
            /// <summary>
            /// Item count from the optional Array tag. 0 means a single value; otherwise the field
            /// holds Len_array items of Len bytes each.
            /// </summary>
            private int len_array;
            /// <summary>
            /// Same parser and navigator references as the base class keeps in its own private
            /// fields.
            /// </summary>
            private XmlParser parser;                               //  ** the parser of the xml file 
            private XPathNavigator xmlNav;

            public Number(int len, string endianess, int offset, double scaling, XmlParser p, string format, int lenArr)
                : base(len, endianess, offset, p, format)
            { parser = p; xmlNav = parser.XmlNav; Scaling = scaling; len_array = lenArr; }

            public Number(int len, string endianess, int offset, double scaling, XmlParser p, string format)
                : base(len, endianess, offset, p, format)
            { parser = p; xmlNav = parser.XmlNav; Scaling = scaling; Len_array = 0; }

            public Number(int len, string endianess, int offset, double scaling, XmlParser p)
                : base(len, endianess, offset, p)
            { parser = p; xmlNav = parser.XmlNav; Scaling = scaling; Len_array = 0; }

            /// <summary>
            /// Length 0 makes the base decodeXml read LenByte; Scaling and Sign are then filled by
            /// decodeXmlNum.
            /// </summary>
            public Number(XmlParser p) : base(0, "", 0, p) // Empty value
                { parser = p; xmlNav = parser.XmlNav; Scaling = 0.0; Len_array = 0; }

            //-----------------------------------------------------------------------------------------

            public double Scaling
            {
                get { return scaling; }
                set { scaling = value; }
            }

            public string Sign
            {
                get { return sign; }
                set { sign = value; }
            }

            public int Len_array
            {
                get { return len_array; }
                set { len_array = value; }
            }

            //----------------------------------------------------------------

            private void getXmlTagValue(string tagName)
            {
                parser.Fun = MethodBase.GetCurrentMethod().Name; // Save the current function name to generate an ad-hoc error message
                // Same required-tag pattern as BaseType.getXmlTagValue: a missing tag fails
                // checkName on the Type element.
                xmlNav.MoveToChild(tagName, "");
                parser.checkName(tagName, xmlNav.Name, (int)EnumMessage.E_MES_WRONG_TYPE_TAG2);
                if (tagName == SCALING)
                {
                    // world CASE!!
                    string sVal = xmlNav.Value.Replace(",", ".");
                    // Commas become dots before parsing with the en-US culture, so '0,5' and '0.5'
                    // both give 0.5. A value with a thousands separator such as '1,000.5' becomes
                    // '1.000.5' and fails.
                    this.scaling = double.Parse(sVal, CultureInfo.CreateSpecificCulture("en-US"));
                }
                if (tagName == SIGN)
                {
                    this.sign = xmlNav.Value;
                }
                // ValueAsInt requires an integer here; 0 means no array.
                if (tagName == ARRAY)
                {
                    Len_array = xmlNav.ValueAsInt;
                }
                xmlNav.MoveToParent();
            }

            /// <summary>
            /// Reads and checks in a fixed order: the shared tags, a length of 1, 2, 4 or 8,
            /// Scaling (required, not negative), Sign (required, Signed or Unsigned), and finally
            /// the optional Array count.
            /// </summary>
            public void decodeXmlNum()
            {
                parser.Fun = MethodBase.GetCurrentMethod().Name; // Save the current function name to generate an ad-hoc error message
                decodeXml();
                if (!allowedLengths.Contains(Len))
                {
                    string sMessage = String.Format(vecMessages[
                        (int)EnumMessage.E_MES_WRONG_NUMBER_LEN],
                        parser.LastLabel);
                    throw new Exception(sMessage);
                }
                getXmlTagValue(SCALING);
                // Zero scaling passes this check, so every single decimal value is then multiplied
                // by zero when decoding.
                if (scaling < 0.0)
                {
                    string sMessage = String.Format(vecMessages[
                        (int)EnumMessage.E_MES_WRONG_SCALING],
                        parser.LastLabel);
                    throw new Exception(sMessage);
                }
                // Sign is stored as raw text; the check below is case-sensitive.
                getXmlTagValue(SIGN);
                if (!allowedSign.Contains<string>(sign))
                {
                    string sMessage = String.Format(vecMessages[
                        (int)EnumMessage.E_MES_WRONG_NUMBER_SIGN],
                        parser.LastLabel);
                    throw new Exception(sMessage);
                }
                // Array is optional; without it Len_array stays 0 and the field is a single value.
                if (CheckTagExist(ARRAY))
                    getXmlTagValue(ARRAY);
            }

            public void checkArrayLenPayload()
            {
                // Spends the whole array at once: an Array of 3 with Len 2 takes 6 bytes from the
                // budget.
                parser.LenPayload -= Len_array * Len;
                if (parser.LenPayload < 0)
                {
                    string sMessage = String.Format(vecMessages[
                        (int)EnumMessage.E_MES_WRONG_BYTE_ARRAY_LEN], 
                        Len_array * Len);
                    throw new Exception(sMessage);
                }
            }

            /// <summary>
            /// Returns either the items of an array or one value as text. Array items are separated
            /// by spaces, each followed by a space, and are never scaled. A single value comes back
            /// as hex text when Format is Hexa, otherwise as the raw integer times Scaling in en-US
            /// format.
            /// </summary>
            public override string decodePayload(byte[] stream)
            {
                byte bvec;
                sbyte svec;
                short s2vec;
                int s4vec;
                long s8vec;
                ushort u2vec;
                uint u4vec;
                ulong u8vec;

                string strbyte = "";
                parser.Fun = MethodBase.GetCurrentMethod().Name; // Save the current function name to generate an ad-hoc error message

                // Array path: it reads Len_array × Len bytes from Offset, so Len 2 with Array 3
                // reads six bytes as three 16-bit items.
                if (Len_array != 0)
                {
                    var bytes_array_ = stream.Skip(Offset).Take(Len_array * Len);
                    // The budget is spent here, but Skip and Take are lazy, so no bytes are read
                    // until ToArray below.
                    checkArrayLenPayload();

                    // BitConverter reads in the machine's byte order, so Little data is read as is
                    // on a little-endian host, and only Big items are reversed.
                    var bytes_cr = bytes_array_.ToArray();
                    // Each big-endian item is reversed on its own, as a single value is, so the
                    // items keep their order.
                    if (Endianess == BIGENDIAN)
                        for (int item_idx = 0; item_idx < bytes_cr.Length; item_idx += Len)
                            Array.Reverse(bytes_cr, item_idx, Len);

                    // Sign picks the integer type; any Sign other than 'Signed' reads unsigned,
                    // and parsing lets only Signed or Unsigned through.
                    if (Sign == SIGNED)
                    {
                        switch (Len)
                        {
                            case 1:
                                for (int byte_idx = 0; byte_idx < bytes_cr.Length; byte_idx++)
                                {
                                    // Signed bytes print as two's complement in hex, so 0xFF gives
                                    // 'FF' in hex and '-1' in decimal.
                                    svec = (sbyte)(bytes_cr[byte_idx]);
                                    if (Format == HEXA)
                                        strbyte += svec.ToString("X2");
                                    else
                                        strbyte += svec.ToString();
                                    strbyte += " ";
                                }
                                break;
                            // Each pass reads one item at barray_idx and steps by Len to the next.
                            case 2:
                                for (int barray_idx = 0; barray_idx < bytes_cr.Length; barray_idx += Len)
                                {
                                    s2vec = BitConverter.ToInt16(bytes_cr, barray_idx);
                                    if (Format == HEXA)
                                        strbyte += s2vec.ToString("X4");
                                    else
                                        strbyte += s2vec.ToString();
                                    strbyte += " ";
                                }
                                break;
                            case 4:
                                for (int barray_idx = 0; barray_idx < bytes_cr.Length; barray_idx += Len)
                                {
                                    s4vec = BitConverter.ToInt32(bytes_cr, barray_idx);
                                    if (Format == HEXA)
                                        strbyte += s4vec.ToString("X8");
                                    else
                                        strbyte += s4vec.ToString();
                                    strbyte += " ";
                                }
                                break;
                            case 8:
                                for (int barray_idx = 0; barray_idx < bytes_cr.Length; barray_idx += Len)
                                {
                                    s8vec = BitConverter.ToInt64(bytes_cr, barray_idx);
                                    if (Format == HEXA)
                                        strbyte += s8vec.ToString("X16");
                                    else
                                        strbyte += s8vec.ToString();
                                    strbyte += " ";
                                }
                                break;
                            default:
                                throw new Exception("Array signed, decodePayload: impossible case.");
                        }
                    }
                    else
                    {
                        switch (Len)
                        {
                            case 1:
                                for (int byte_idx = 0; byte_idx < bytes_cr.Length; byte_idx++)
                                {
                                    bvec = Convert.ToByte(bytes_cr[byte_idx]);
                                    if (Format == HEXA)
                                        strbyte += bvec.ToString("X2");
                                    else
                                        strbyte += bvec.ToString();
                                    strbyte += " ";
                                }
                                break;
                            case 2:
                                for (int barray_idx = 0; barray_idx < bytes_cr.Length; barray_idx += Len)
                                {
                                    u2vec = BitConverter.ToUInt16(bytes_cr, barray_idx);
                                    if (Format == HEXA)
                                        strbyte += u2vec.ToString("X4");
                                    else
                                        strbyte += u2vec.ToString();
                                    strbyte += " ";
                                }
                                break;
                            case 4:
                                for (int barray_idx = 0; barray_idx < bytes_cr.Length; barray_idx += Len)
                                {
                                    u4vec = BitConverter.ToUInt32(bytes_cr, barray_idx);
                                    if (Format == HEXA)
                                        strbyte += u4vec.ToString("X8");
                                    else
                                        strbyte += u4vec.ToString();
                                    strbyte += " ";
                                }
                                break;
                            case 8:
                                for (int barray_idx = 0; barray_idx < bytes_cr.Length; barray_idx += Len)
                                {
                                    u8vec = BitConverter.ToUInt64(bytes_cr, barray_idx);
                                    if (Format == HEXA)
                                        strbyte += u8vec.ToString("X16");
                                    else
                                        strbyte += u8vec.ToString();
                                    strbyte += " ";
                                }
                                break;
                            default:
                                throw new Exception("Array unsigned, decodePayload: impossible case.");
                        }
                    }
                    // Example: unsigned Len 1 bytes 0x0A 0x14 give '10 20 ', or '0A 14 ' in hex.
                    return strbyte;
                }

                // Single value: Len bytes starting at Offset. If fewer than Len bytes remain in
                // the array, the read below throws and decodePayload reports it.
                var bytes_prov = stream.Skip(Offset).Take(Len);  // extraction of the relevant bytes from the whole payload

                long scaledInt = 0;
                ulong scaledUInt = 0;
                double res = 0.0;

                // The budget is checked before any byte is read, so an exhausted budget fails even
                // when the array itself is long enough.
                checkLenPayload();

                // Reversal puts big-endian data into the order BitConverter reads on a
                // little-endian host.
                if (Endianess == BIGENDIAN)
                    bytes_prov = bytes_prov.Reverse();

                var bytes = bytes_prov.ToArray();

                // Both the hex text and the integer are computed; Format decides which one is
                // returned.
                if (Sign == SIGNED)
                {

                    switch (Len)
                    {
                        case 1:
                            svec = (sbyte)bytes[0];
                            scaledInt = svec;
                            strbyte = svec.ToString("X2");
                            break;
                        case 2:
                            s2vec = BitConverter.ToInt16(bytes, 0);
                            scaledInt = s2vec;
                            strbyte = s2vec.ToString("X4");
                            break;
                        case 4:
                            s4vec = BitConverter.ToInt32(bytes, 0);
                            scaledInt = s4vec;
                            strbyte = s4vec.ToString("X8");
                            break;
                        case 8:
                            scaledInt = BitConverter.ToInt64(bytes, 0);
                            strbyte = scaledInt.ToString("X16");
                            break;
                        default:
                            throw new Exception("Number, decodePayload: impossible case.");
                    }
                    
                    // Hex results are never scaled: signed 2-byte 0xFF38 returns 'FF38', not -200.
                    if (Format == HEXA)
                    {
                        return strbyte;
                    }
                    else
                    {
                        // Example: big-endian bytes FF 38, signed, Len 2 and Scaling 0.5 are
                        // reversed to 38 FF, read as -200 and returned as '-100'.
                        res = (double)scaledInt * scaling;
                        return res.ToString(CultureInfo.CreateSpecificCulture("en-US"));
                    }
                }
                else
                {                    
                    // Unsigned reading of the same bytes FF 38 gives 65336, so with Scaling 0.5
                    // the text is '32668'.
                    switch (Len)
                    {
                        case 1:
                            bvec = Convert.ToByte(bytes[0]);
                            scaledUInt = bvec;
                            strbyte = bvec.ToString("X2");
                            break;
                        case 2:
                            u2vec = BitConverter.ToUInt16(bytes, 0);
                            scaledUInt = u2vec;
                            strbyte = u2vec.ToString("X4");
                            break;
                        case 4:
                            u4vec = BitConverter.ToUInt32(bytes, 0);
                            scaledUInt = u4vec;
                            strbyte = u4vec.ToString("X8");
                            break;
                        case 8:
                            scaledUInt = BitConverter.ToUInt64(bytes, 0);
                            strbyte = scaledUInt.ToString("X16");
                            break;
                        default:
                            throw new Exception("Number, decodePayload: impossible case.");
                    }
                    
                    if (Format == HEXA)
                    {
                        return strbyte;
                    }
                    else
                    {
                        res = (double)scaledUInt * scaling;                        
                        return res.ToString(CultureInfo.CreateSpecificCulture("en-US"));
                    }
                }                
            }

            /// <summary>
            /// Converts text into Len bytes, or Len × Len_array bytes for arrays. Decimal text is
            /// parsed with the invariant culture, divided by Scaling and truncated toward zero:
            /// with Scaling 0.5, '25' encodes 50, and with Scaling 1, '3.7' encodes 3 and '-3.7'
            /// encodes -3. Hex text is parsed in base 16 without scaling. Big-endian output is
            /// byte-reversed at the end.
            /// </summary>
            public override bool encodePayload(string value, out byte[] encodedValue)
            {
                double d = 0;
                parser.Fun = MethodBase.GetCurrentMethod().Name; // Save the current function name to generate an ad-hoc error message
                double vecScal;
                encodedValue = null;

                if (Len_array != 0)
                {
                    string[] svec;
                    // Items separated by spaces are split on each space; otherwise the text is cut
                    // into runs of 2 × Len characters.
                    if (value.Contains(' '))
                    {
                        svec = value.Split(' ');
                    }
                    else
                    {
                        // The item count is (length / 2) / Len with integer division: '00FF1234'
                        // with Len 2 gives the items '00FF' and '1234', while '00FF12' gives one
                        // item and drops the tail.
                        svec = new string[(value.Length >> 1) / Len];
                        for (int i = 0; i < svec.Length; i++)
                        {
                            svec[i] = value.Substring(i * 2 * Len, 2 * Len);
                        }
                    }

                    // Sized for the full array, so supplying fewer items than Len_array leaves
                    // zero-valued items at the end.
                    encodedValue = new byte[Len * Len_array];

                    // Too many items throws before the try, so the exception reaches
                    // encodePayload's handler rather than the console.
                    if ((Len * svec.Length) > (Len * Len_array))
                        throw new Exception("Number, encodePayload: number of items in array exceeds array size.");

                    for (int i = 0; i < encodedValue.Length; i++)
                    {
                        encodedValue[i] = 0;
                    }

                    try
                    {
                        // Hex items are parsed as unsigned values of the item width whatever Sign
                        // says, so 'FFFF' with Len 2 stores 0xFFFF.
                        if (Format == HEXA)
                        {
                            switch (Len)
                            {
                                case 1:
                                    for (int barray_idx = 0; barray_idx < svec.Length; barray_idx++)
                                        encodedValue[barray_idx] = Convert.ToByte(svec[barray_idx], 16);
                                    break;
                                case 2:
                                    for (int barray_idx = 0; barray_idx < svec.Length; barray_idx++)
                                    {
                                        ushort u2vec = Convert.ToUInt16(svec[barray_idx], 16);
                                        BitConverter.GetBytes(u2vec).CopyTo(encodedValue, barray_idx * Len);
                                    }
                                    break;
                                case 4:
                                    for (int barray_idx = 0; barray_idx < svec.Length; barray_idx++)
                                    {
                                        uint u4vec = Convert.ToUInt32(svec[barray_idx], 16);
                                        BitConverter.GetBytes(u4vec).CopyTo(encodedValue, barray_idx * Len);
                                    }
                                    break;
                                case 8:
                                    for (int barray_idx = 0; barray_idx < svec.Length; barray_idx++)
                                    {
                                        ulong u8vec = Convert.ToUInt64(svec[barray_idx], 16);
                                        BitConverter.GetBytes(u8vec).CopyTo(encodedValue, barray_idx * Len);
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            // Decimal items follow the same scale-and-truncate rule as single
                            // values, item by item.
                            switch (Len)
                            {
                                case 1:
                                    if (Sign == SIGNED)
                                    {
                                        for (int barray_idx = 0; barray_idx < svec.Length; barray_idx++)
                                        {
                                            d = double.Parse(svec[barray_idx], CultureInfo.InvariantCulture);
                                            d = d * (1.0 / scaling);
                                            // Truncate drops the fraction toward zero before the
                                            // narrowing cast.
                                            vecScal = Math.Truncate(d);
                                            sbyte bvec = (sbyte)vecScal;
                                            encodedValue[barray_idx * Len] = (byte)bvec;
                                        }
                                    }
                                    else
                                    {
                                        for(int byte_idx = 0; byte_idx < svec.Length; byte_idx++)
                                        {
                                            d = double.Parse(svec[byte_idx], CultureInfo.InvariantCulture);
                                            d = d * (1.0 / scaling);
                                            vecScal = Math.Truncate(d);
                                            byte bvec = (byte)vecScal;
                                            encodedValue[byte_idx * Len] = (byte)bvec;
                                        }
                                    }
                                    break;
                                case 2:
                                    if (Sign == SIGNED)
                                    {
                                        for (int halfword_idx = 0; halfword_idx < svec.Length; halfword_idx++)
                                        {
                                            d = double.Parse(svec[halfword_idx], CultureInfo.InvariantCulture);
                                            d = d * (1.0 / scaling);
                                            vecScal = Math.Truncate(d);
                                            short s2vec = (short)vecScal;
                                            BitConverter.GetBytes(s2vec).CopyTo(encodedValue, halfword_idx * Len);
                                        }
                                    }
                                    else
                                    {
                                        for (int halfword_idx = 0; halfword_idx < svec.Length; halfword_idx++)
                                        {
                                            d = double.Parse(svec[halfword_idx], CultureInfo.InvariantCulture);
                                            d = d * (1.0 / scaling);
                                            vecScal = Math.Truncate(d);
                                            ushort u2vec = (ushort)vecScal;
                                            BitConverter.GetBytes(u2vec).CopyTo(encodedValue, halfword_idx * Len);
                                        }
                                    }
                                    break;
                                case 4:
                                    if (Sign == SIGNED)
                                    {
                                        for (int word_idx = 0; word_idx < svec.Length; word_idx++)
                                        {
                                            d = double.Parse(svec[word_idx], CultureInfo.InvariantCulture);
                                            d = d * (1.0 / scaling);
                                            vecScal = Math.Truncate(d);
                                            int s4vec = (int)vecScal;
                                            BitConverter.GetBytes(s4vec).CopyTo(encodedValue, word_idx * Len);
                                        }
                                    }
                                    else
                                    {
                                        for (int word_idx = 0; word_idx < svec.Length; word_idx++)
                                        {
                                            d = double.Parse(svec[word_idx], CultureInfo.InvariantCulture);
                                            d = d * (1.0 / scaling);
                                            vecScal = Math.Truncate(d);
                                            uint u4vec = (uint)vecScal;
                                            BitConverter.GetBytes(u4vec).CopyTo(encodedValue, word_idx * Len);
                                        }
                                    }
                                    break;
                                case 8:
                                    if (Sign == SIGNED)
                                    {
                                        for (int doubleword_idx = 0; doubleword_idx < svec.Length; doubleword_idx++)
                                        {
                                            d = double.Parse(svec[doubleword_idx], CultureInfo.InvariantCulture);
                                            d = d * (1.0 / scaling);
                                            vecScal = Math.Truncate(d);
                                            long s8vec = (long)vecScal;
                                            BitConverter.GetBytes(s8vec).CopyTo(encodedValue, doubleword_idx * Len);
                                        }
                                    }
                                    else
                                    {
                                        for (int doubleword_idx = 0; doubleword_idx < svec.Length; doubleword_idx++)
                                        {
                                            d = double.Parse(svec[doubleword_idx], CultureInfo.InvariantCulture);
                                            d = d * (1.0 / scaling);
                                            vecScal = Math.Truncate(d);
                                            ulong u8vec = (ulong)vecScal;
                                            BitConverter.GetBytes(u8vec).CopyTo(encodedValue, doubleword_idx * Len);
                                        }
                                    }
                                    break;
                                default:
                                    throw new Exception("Number, encodePayload: impossible case.");
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Parse errors inside the array are written to the console and returned as
                        // false, which encodePayload logs as an encoding failure.
                        System.Console.WriteLine("TDecodeBinary encoding error : " + e.ToString());
                        return false;
                    }
                    // Each item of the array buffer is reversed on its own for big-endian, just as
                    // decodePayload reverses each item before reading it.
                    if (Endianess == BIGENDIAN)
                        for (int item_idx = 0; item_idx < encodedValue.Length; item_idx += Len)
                            Array.Reverse(encodedValue, item_idx, Len);
                    // Returns before the single-value code, so the whole-buffer reversal at the
                    // end is not applied on top of the per-item reversal.
                    return true;
                }

                // Single hex value, parsed as unsigned of the field width. A value too wide for
                // the width, such as '1FF' with Len 1, throws OverflowException to encodePayload's
                // handler.
                if (Format == HEXA)
                {
                    switch (Len)
                    {
                        case 3:
                            break;
                        case 1:
                            byte[] res = { Convert.ToByte(value , 16) };
                            encodedValue = res;
                            break;
                        case 2:
                            ushort u2vec = Convert.ToUInt16(value, 16);
                            encodedValue = BitConverter.GetBytes(u2vec);
                            break;
                        case 4:
                            uint u4vec = Convert.ToUInt32(value, 16);
                            encodedValue = BitConverter.GetBytes(u4vec);
                            break;
                        case 8:
                            ulong u8vec = Convert.ToUInt64(value, 16);
                            encodedValue = BitConverter.GetBytes(u8vec);
                            break;
                    }
                }
                else
                {
                    // A parse failure here is only written to the console; d then stays 0, so the
                    // field is encoded as zero and the method still returns true.
                    try
                    {
                        d = double.Parse(value, CultureInfo.InvariantCulture);
                        d = d * (1.0 / scaling);
                    }
                    catch (Exception e)
                    {
                        System.Console.WriteLine("TDecodeBinary encoding error : " + e.ToString());
                    }
                    // Sign picks the cast: with Len 1, -1 becomes 0xFF through sbyte.
                    switch (Len)
                    {
                        case 1:
                            if (Sign == SIGNED)
                            {
                                vecScal = Math.Truncate(d);
                                sbyte bvec = (sbyte)vecScal;
                                encodedValue = new byte[1] { (byte)bvec };
                            }
                            else
                            {
                                vecScal = Math.Truncate(d);
                                byte bvec = (byte)vecScal;
                                encodedValue = new byte[1] { (byte)bvec };
                            }
                            break;
                        case 2:
                            if (Sign == SIGNED)
                            {
                                vecScal = Math.Truncate(d);
                                short s2vec = (short)vecScal;
                                encodedValue = BitConverter.GetBytes(s2vec);
                            }
                            else
                            {
                                vecScal = Math.Truncate(d);
                                ushort u2vec = (ushort)vecScal;
                                encodedValue = BitConverter.GetBytes(u2vec);
                            }
                            break;
                        case 4:
                            if (Sign == SIGNED)
                            {
                                vecScal = Math.Truncate(d);
                                int s4vec = (int)vecScal;
                                encodedValue = BitConverter.GetBytes(s4vec);
                            }
                            else
                            {
                                vecScal = Math.Truncate(d);
                                uint u4vec = (uint)vecScal;
                                encodedValue = BitConverter.GetBytes(u4vec);
                            }
                            break;
                        case 8:
                            if (Sign == SIGNED)
                            {
                                vecScal = Math.Truncate(d);
                                long s8vec = (long)vecScal;
                                encodedValue = BitConverter.GetBytes(s8vec);
                            }
                            else
                            {
                                vecScal = Math.Truncate(d); 
                                ulong u8vec = (ulong)vecScal;
                                encodedValue = BitConverter.GetBytes(u8vec);
                            }
                            break;
                        default:
                            throw new Exception("Number, encodePayload: impossible case.");
                    }
                }

                // Whole-value reversal: GetBytes gives machine order, so 0x0102 with Len 2 is 02
                // 01 on a little-endian host and 01 02 after this step for Big.
                if (Endianess == BIGENDIAN)
                    encodedValue = encodedValue.Reverse().ToArray();

                return true;
            }
        }

        //-----------------------------------------------------------------------------------------------
        //  DOUBLE
        //-----------------------------------------------------------------------------------------------

        private class Double : BaseType
        {
            /// <summary>
            /// Same parser and navigator references as the base class keeps.
            /// </summary>
            private XmlParser parser;                               //  ** the parser of the xml file 
            private XPathNavigator xmlNav;          

            public Double(int len, string endianess, int offset, XmlParser p) :
                base(len, endianess, offset, p)
            { parser = p; xmlNav = parser.XmlNav; }            

            /// <summary>
            /// Length is preset to 8, so BaseType.decodeXml never reads a LenByte tag for doubles.
            /// </summary>
            public Double(XmlParser p) :
                base(8, "", 0, p)
            { parser = p; xmlNav = parser.XmlNav; } // An empty message

            public void decodeXmlDouble()
            {
                parser.Fun = MethodBase.GetCurrentMethod().Name; // Save the current function name to generate an ad-hoc error message
                // Reads the shared tags; the length check that follows compares against the preset
                // 8.
                decodeXml();
                if (Len != 8)
                {
                    string sMessage = String.Format(vecMessages[
                        (int)EnumMessage.E_MES_WRONG_DOUBLE_LEN],
                        parser.LastLabel);
                    throw new Exception(sMessage);
                }
            }

            public override string decodePayload(byte[] stream)
            {
                parser.Fun = MethodBase.GetCurrentMethod().Name; // Save the current function name to generate an ad-hoc error message
                // Eight bytes from Offset, read as an IEEE 754 double.
                var bytes_ = stream.Skip(Offset).Take(Len); // extraction of the relevant bytes from the whole payload
                var bytes = bytes_;
                // The budget is spent before reading; Skip and Take are lazy, so nothing is read
                // until ToArray.
                checkLenPayload();
                // Example: on a little-endian host, big-endian bytes 3F F0 00 00 00 00 00 00 are
                // reversed and read as 1, which is returned as '1'.
                if (Endianess == BIGENDIAN)
                    bytes = bytes_.Reverse();
                double dres = BitConverter.ToDouble(bytes.ToArray(), 0);
                // en-US formatting always uses '.' as the decimal separator.
                return dres.ToString(CultureInfo.CreateSpecificCulture("en-US"));
            }

            public override bool encodePayload(string value, out byte[] encodedValue)
            {
                parser.Fun = MethodBase.GetCurrentMethod().Name; // Save the current function name to generate an ad-hoc error message
                // Commas are turned into dots first, so '2,5' and '2.5' both encode 2.5.
                value = value.Replace(",", ".");
                // GetBytes always yields 8 bytes, regardless of Len.
                encodedValue = BitConverter.GetBytes(double.Parse(value, CultureInfo.CreateSpecificCulture("en-US")));
                if (Endianess == BIGENDIAN)
                    encodedValue = encodedValue.Reverse().ToArray();
                return true;
            }
        }

        //-----------------------------------------------------------------------------------------------
        //  STR 
        //-----------------------------------------------------------------------------------------------

        private class Str : BaseType
        {
            private string encoding;                                //  = "Ascii" | "Unicode"
            /// <summary>
            /// Case-sensitive; only 'Ascii' and 'Unicode' pass decodeXmlStr.
            /// </summary>
            private string[] allowedEncoding = { ASCII, UNICODE };
            private XmlParser parser;                               //  ** the parser of the xml file 
            private XPathNavigator xmlNav;

            public Str(int len, string endianess, int offset, string encoding, XmlParser p) :
                base(len, endianess, offset, p)
            { Encoding = encoding; }

            /// <summary>
            /// Length 0 makes BaseType.decodeXml read LenByte; a LenByte of 0 is accepted for
            /// strings.
            /// </summary>
            public Str(XmlParser p) : // Empty object 
                base(0, "", 0, p)
            { parser = p; xmlNav = parser.XmlNav; Encoding = ""; }

            public string Encoding
            {
                get { return encoding; }
                set { encoding = value; }
            }

            /// <summary>
            /// Reads the shared tags, then the required Encoding tag under Type, leaving the cursor
            /// back on Type.
            /// </summary>
            public void decodeXmlStr()
            {
                parser.Fun = MethodBase.GetCurrentMethod().Name; // Save the current function name to generate an ad-hoc error message
                decodeXml();
                xmlNav.MoveToChild(ENCODING, "");
                parser.checkName(ENCODING, xmlNav.Name, (int)EnumMessage.E_MES_WRONG_TYPE_TAG2);
                this.encoding = xmlNav.Value;
                // Anything other than 'Ascii' or 'Unicode' aborts the parse, naming the last
                // label.
                if (!allowedEncoding.Contains<string>(encoding))
                {
                    string sMessage = String.Format(vecMessages[
                        (int)EnumMessage.E_MES_WRONG_ENCODING],
                        parser.LastLabel);
                    throw new Exception(sMessage);
                }
                xmlNav.MoveToParent();
            }

            /// <summary>
            /// Decodes Len bytes from Offset as ASCII or as UTF-16 little-endian text, then trims
            /// NUL characters from both ends.
            /// </summary>
            public override string decodePayload(byte[] stream)
            {
                parser.Fun = MethodBase.GetCurrentMethod().Name; // Save the current function name to generate an ad-hoc error message
                string res = "";
                var bytes_ = stream.Skip(Offset).Take(Len); // extraction of the relevant bytes from the whole payload
                var bytes = bytes_;
                // Only NUL is trimmed; spaces and other padding stay in the result.
                char[] charsToTrim = new char[1];
                char chartoken = '\0';
                charsToTrim[0] = chartoken;
                checkLenPayload();
                // For strings, Little reverses the whole byte run, not each character: ASCII bytes
                // 'C' 'B' 'A' 00 become 00 'A' 'B' 'C' and decode to 'ABC'.
                if (Endianess == LITTLEENDIAN)
                    bytes = bytes_.Reverse();
                // Any Encoding other than Ascii decodes as UTF-16 little-endian; parsing allows
                // only Ascii or Unicode.
                if (Encoding == ASCII)
                    res = System.Text.Encoding.ASCII.GetString(bytes.ToArray());
                else
                    res = System.Text.Encoding.Unicode.GetString(bytes.ToArray());
                return res.Trim(charsToTrim);
            }

            /// <summary>
            /// Encodes to exactly Len bytes: the text is cut to fit, encoded, reversed as a whole
            /// for Little, then padded with zero bytes at the end. 'AB' with Len 6 and Big gives 41
            /// 42 00 00 00 00; with Little it gives 42 41 00 00 00 00, which decodePayload reverses
            /// back and trims to 'AB'.
            /// </summary>
            public override bool encodePayload(string value, out byte[] encodedValue)
            {
                parser.Fun = MethodBase.GetCurrentMethod().Name; // Save the current function name to generate an ad-hoc error message
                // Values longer than Len bytes are cut to the characters that fit in Len bytes before encoding.
                int nMaxChars = (Encoding == UNICODE) ? Len / 2 : Len;
                // Unicode uses two bytes per character, so Len 6 allows three characters.
                if (nMaxChars < value.Length)
                {
                    value = value.Substring(0, nMaxChars);
                }
                // ASCII encoding replaces characters outside the ASCII range with '?'.
                if (Encoding == ASCII)
                    encodedValue = System.Text.Encoding.ASCII.GetBytes(value);
                else
                    encodedValue = System.Text.Encoding.Unicode.GetBytes(value);
                if (Endianess == LITTLEENDIAN)
                    encodedValue = encodedValue.Reverse().ToArray();
                // la cha?ne comprend 1 octet de substitution pour chaque caract?re : 'az' donne 'a/0z/0'
                if (Len > encodedValue.Length)
                {
                    // Compléter
                    byte[] complement = Enumerable.Repeat<byte>(0x00, Len - encodedValue.Length).ToArray();
                    // Padding is added after the reversal, so the zeros are always at the end of
                    // the field.
                    encodedValue = encodedValue.Concat<byte>(complement).ToArray();
                }
                return true;
            }
        }

        //-----------------------------------------------------------------------------------------------
        //  BOOLEAN 
        //-----------------------------------------------------------------------------------------------

        private class Boolean : BaseType
        {            
            /// <summary>
            /// Same widths as Number; any other LenByte aborts parsing with the number-length
            /// message.
            /// </summary>
            private int[] allowedLengths = {1,2,4,8};
            private XmlParser parser;                               //  ** the parser of the xml file 
            private XPathNavigator xmlNav;

            public Boolean(int len, string endianess, int offset, XmlParser p) :
                base(len, endianess, offset, p) { parser = p; xmlNav = parser.XmlNav; }

            public Boolean(XmlParser p) : // Empty object            
                base(0, "", 0, p) { parser = p; xmlNav = parser.XmlNav; }

            /// <summary>
            /// Reads the shared tags and rejects lengths other than 1, 2, 4 or 8.
            /// </summary>
            public void decodeXmlBool()
            {
                parser.Fun = MethodBase.GetCurrentMethod().Name; // Save the current function name to generate an ad-hoc error message
                decodeXml();
                if (!allowedLengths.Contains(Len))
                {
                    string sMessage = String.Format(vecMessages[
                        (int)EnumMessage.E_MES_WRONG_NUMBER_LEN],
                        parser.LastLabel);
                    throw new Exception(sMessage);
                }                
            }

            /// <summary>
            /// Any non-zero byte in the field gives 'true', so byte order does not matter; all
            /// zeros give 'false'.
            /// </summary>
            public override string decodePayload(byte[] stream)
            {
                parser.Fun = MethodBase.GetCurrentMethod().Name; // Save the current function name to generate an ad-hoc error message
                var bytes = stream.Skip(Offset).Take(Len); // extraction of the relevant bytes from the whole payload
                // The budget is spent before the lazy byte sequence is enumerated.
                checkLenPayload();
                foreach (byte byt in bytes)
                {
                    if (byt != 0)
                        return "true";
                }
                return "false";
            }
            /// <summary>
            /// Writes 1 or 0 across Len bytes.
            /// </summary>
            public override bool encodePayload(string value, out byte[] encodedValue)
            {
                parser.Fun = MethodBase.GetCurrentMethod().Name; // Save the current function name to generate an ad-hoc error message
                // The text must be an unsigned integer: '0' gives false and '5' gives true, while
                // 'true', 'false' or '-1' throw and reach encodePayload's handler.
                bool bvec = Convert.ToUInt64(value) == 0 ? false : true;
                // With Len 4, true becomes 01 00 00 00 from GetBytes on a little-endian host, and
                // 00 00 00 01 after the Big reversal below.
                switch (Len)
                {
                    case 1:
                        byte[] res = new byte[1] { (byte)Convert.ToByte(bvec) };
                        encodedValue = res;
                        break;
                    case 2:
                        encodedValue = BitConverter.GetBytes(Convert.ToUInt16(bvec));
                        break;
                    case 4:
                        encodedValue = BitConverter.GetBytes(Convert.ToUInt32(bvec));
                        break;
                    case 8:
                        encodedValue = BitConverter.GetBytes(Convert.ToUInt64(bvec));
                        break;                    
                    default:
                        throw new Exception("Number, encodePayload: impossible case.");
                }

                if (Endianess == BIGENDIAN)
                    encodedValue = encodedValue.Reverse().ToArray();

                return true;                
            }
        }
    }
}
