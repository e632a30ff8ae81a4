/*
 * Turns a stream of ASCII text into checksummed NMEA-style sentences. Incoming chunks are appended
 * to a StringBuilder, and decodeData takes the span between the first start marker and the last
 * end marker. It cuts that span into sentences beginning with '$' and returns the text around them
 * as waste, while anything after the end marker stays buffered for the next call. buildMessageNmea
 * splits each sentence at '*' and ',' and keeps it only if its XOR checksum matches.
 * processMessage then gets a compound id from the rover's NMEA configuration, registering unknown
 * ids, raises EventRefreshNmeaDataBase and adds the message to the device's product data.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using Tools;
using Tools.Data;
using Tools.GNSS;

namespace GNSSStationCore
{
    public class TDecodeNmea
    {

        enum E_INDEX_MESSAGE
        {
            E_MES_NO_FIX = 0,
            E_MES_FIX_VALID = 1,
            E_MES_DIFF_ON = 2
        }

        static private string[] vecMessage = new string[] { "No Fix", "Fix Valid", "Diff On" };
        static private ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.DECODER, (int)ApplicationSystem.ID.NMEA, Vortex.Collect);

        public delegate void DelRefreshNmeaDataBaseEventHandler(TMessage objMessageIn);
        /// <summary>
        /// The constructor adds a no-op handler, so processMessage can invoke the event without a
        /// null check.
        /// </summary>
        private event DelRefreshNmeaDataBaseEventHandler eventRefreshNMEADataBase;

        private INMEASettings INmeaParser;
        private StringSplitter splitter;
        private StringBuilder strBBuffer;
        /// <summary>
        /// Last logged buffer capacity; a log line is written only when the builder grows past it.
        /// </summary>
        private int currentBuilderCapacity;
        private List<string> UnknownNMEAMessage;
        private string DeviceName { get; set; }

        public TDecodeNmea(string devicename, INMEASettings INmeaparser)
        {
            DeviceName = devicename;
            NbSeqDetected = 0;
            currentBuilderCapacity = 4000;
            strBBuffer = new System.Text.StringBuilder(currentBuilderCapacity);
            splitter = new Tools.StringSplitter(200);
            eventRefreshNMEADataBase += delegate { };
            INmeaParser = INmeaparser;
            UnknownNMEAMessage = new List<string>();
        }

        /// <summary>
        /// Assigning replaces the whole invocation list rather than adding a handler.
        /// </summary>
        public DelRefreshNmeaDataBaseEventHandler EventRefreshNmeaDataBase
        {
            get { return eventRefreshNMEADataBase; }
            set { eventRefreshNMEADataBase = value; }
        }

        /// <summary>
        /// Get data, put in buffer, if buffer is bigger than EventSize then send event. Rest of buffer is saves.
        /// </summary>
        /// <param name="bufferIn">Input byte array</param>
        /// <param name="nSizeIn">Input data size</param>
        /// <param name="WasteData">Unused data because message didn't start with '$'</param>
        public void addData(byte[] bufferIn, int nSizeIn, out string WasteData)
        {
            // Null input or a non-positive size returns empty waste and leaves the buffer
            // untouched.
            WasteData = "";

            if (null != bufferIn && 0 < nSizeIn)
            {
                // Only the first nSizeIn bytes are decoded; with ASCII decoding, bytes above 0x7F
                // become '?'.
                strBBuffer.Append(Encoding.ASCII.GetString(bufferIn, 0, nSizeIn));

                // Capacity is read through reflection. Growth is only logged, never limited.
                System.Reflection.PropertyInfo pCapacity = strBBuffer.GetType().GetProperty("Capacity");

                if ((int)pCapacity.GetValue(strBBuffer) > currentBuilderCapacity)
                {
                    currentBuilderCapacity = (int)pCapacity.GetValue(strBBuffer);
                    log.SetInfo("StrBBuffer capacity increased to {0}", (int)pCapacity.GetValue(strBBuffer));
                }

                WasteData = decodeData();
            }
        }

        /// <summary>
        /// Unlike the byte overload, this one runs decodeData even for null or empty input,
        /// re-scanning what is already buffered, and it discards the waste text.
        /// </summary>
        public void addData(string strBufferIn)
        {
            if (null != strBufferIn && 0 < strBufferIn.Length)
            {
                strBBuffer.Append(strBufferIn);

                System.Reflection.PropertyInfo pCapacity = strBBuffer.GetType().GetProperty("Capacity");
                if ((int)pCapacity.GetValue(strBBuffer) > currentBuilderCapacity)
                {
                    currentBuilderCapacity = (int)pCapacity.GetValue(strBBuffer);
                    log.SetInfo("stringbuilder strBBuffer capacity = {0}", (int)pCapacity.GetValue(strBBuffer));
                }
            }
            decodeData();
        }

        /// <summary>
        /// Decode buffer data
        /// </summary>
        /// <returns>skiped data</returns>
        private string decodeData()
        {
            StringBuilder sbWaste = new StringBuilder();

            int nStart = 0, nEnd = 0;

            try
            {
                // Detect beginning of transmission
                if (strBBuffer.ToString().IndexOf("PSTMVER") != -1)
                {
                    GSM.IRover(DeviceName).GetMetaDataTriggers().StartTTFF("$PSTMVER");
                }
                else if (strBBuffer.ToString().IndexOf("GPTXT") != -1)
                {
                    GSM.IRover(DeviceName).GetMetaDataTriggers().StartTTFF("$GPTXT");
                }

                // The span between the first start marker and the last end marker holds every
                // complete sentence currently buffered.
                nStart = strBBuffer.ToString().IndexOf(DataArray.vecData[(int)DataArray.E_MAGIC.E_MAGIC_MESSAGE_VALUABLE_START]);
                nEnd = strBBuffer.ToString().LastIndexOf(DataArray.vecData[(int)DataArray.E_MAGIC.E_MAGIC_MESSAGE_VALUABLE_END]);

                // Without a start marker before an end marker, nothing is removed and the buffer
                // keeps growing until such a pair arrives.
                if (-1 != nStart && -1 != nEnd && nEnd > nStart)
                {
                    // if something before $ save it (case on Port serie when plugging/unplugging)
                    if (0 < nStart)
                    {
                        sbWaste.Append(strBBuffer.ToString().Substring(0, nStart));
                    }

                    try
                    {
                        // Take all of good messages use for tests
                        string msg;
                        int nextpos = -1, pos = 0;
                        // msg stops just before the end marker itself.
                        msg = strBBuffer.ToString().Substring(nStart, nEnd - nStart);
                        // pos is the start of the current sentence; the loop ends when pos is set
                        // to -1 or no '$' remains at or after it.
                        while (pos != -1 && -1 < (nextpos = msg.IndexOf('$', pos)))
                        {
                            int sizeofnextmessage = -1;
                            int nextreturn = -1, nextcarriage = -1, nextnewline = -1;

                            nextreturn = msg.IndexOf('$', pos + 1);
                            nextcarriage = msg.IndexOf('\r', pos + 1);
                            nextnewline = msg.IndexOf('\n', pos + 1);

                            // These three checks leave sizeofnextmessage at the nearest line feed,
                            // carriage return or '$' after pos, as an index into msg rather than a
                            // length.
                            if ((-1 != nextnewline && -1 == sizeofnextmessage) || (-1 != nextnewline && sizeofnextmessage > nextnewline))
                            {
                                sizeofnextmessage = nextnewline;
                            }

                            if ((-1 != nextcarriage && -1 == sizeofnextmessage) || (-1 != nextcarriage && sizeofnextmessage > nextcarriage))
                            {
                                sizeofnextmessage = nextcarriage;
                            }

                            if ((-1 != nextreturn && -1 == sizeofnextmessage) || (-1 != nextreturn && sizeofnextmessage > nextreturn))
                            {
                                sizeofnextmessage = nextreturn;
                            }

                            if (-1 < sizeofnextmessage)
                            {
                                buildMessageNmea(msg.Substring(pos, sizeofnextmessage - pos));
                            }
                            else
                            {
                                // With no terminator left, the rest of msg is taken as one
                                // sentence.
                                buildMessageNmea(msg.Substring(pos, msg.Length - pos));
                            }

                            // Chop the end of message
                            if (sizeofnextmessage + 1 == nextnewline || sizeofnextmessage + 1 == nextcarriage || sizeofnextmessage + 1 == nextreturn)
                                sizeofnextmessage = sizeofnextmessage + 1;

                            // Together with the step above, this skips up to two characters. For
                            // "$A*00" followed by carriage return, line feed and "$B", the
                            // sentence ends at index 5 and moves to 6 and then to 7, where the
                            // next '$' starts.
                            if (sizeofnextmessage + 1 == nextnewline || sizeofnextmessage + 1 == nextcarriage || sizeofnextmessage + 1 == nextreturn)
                                sizeofnextmessage = sizeofnextmessage + 1;

                            pos = sizeofnextmessage;

                            //if noise data on board:
                            if (msg.ElementAt(pos) != '$')
                            {
                                // Text that is not a sentence start goes to waste, up to the next
                                // '$' or to the end of msg when none follows. For "$A*00" followed
                                // by a line feed and "xx$B", pos stops on the line feed, so the
                                // line feed plus "xx" become waste and parsing resumes at the '$'.
                                if (-1 == nextreturn)
                                {
                                    sbWaste.Append(msg.Substring(pos));
                                    pos = -1;
                                }
                                else
                                {
                                    sbWaste.Append(msg.Substring(pos, nextreturn - pos));
                                    pos = nextreturn;
                                }
                            }
                        }
                    }
                    catch (System.Exception e)
                    {
                        log.SetError(e.ToString());
                    }

                    // Remove decoded messages from the buffer
                    strBBuffer.Remove(0, nEnd + 1);
                }
            }
            catch (System.Exception e)
            {
                log.SetError("Error while decoding NMEA.", e);
            }
            return sbWaste.ToString();
        }

        /// <summary>
        /// Buil message intance
        /// </summary>
        /// <param name="strMessage">Raw message</param>
        private void buildMessageNmea(string strMessage)
        {
            // TrimEnd strips trailing whitespace, such as a leftover carriage return or line feed.
            strMessage = strMessage.TrimEnd();

            try
            {
                string[] strParts = new string[2];
                int nPos = strMessage.IndexOf('*');

                // if * not found exit we cannot continue
                if (-1 == nPos)
                {
                    // A sentence without '*' has no checksum field and is dropped without logging.
                    return;
                }

                try
                {
                    strParts[0] = strMessage.Substring(0, nPos);
                    // strParts[1] is everything after the '*', which is the checksum text.
                    strParts[1] = strMessage.Substring(nPos + 1, strMessage.Length - 1 - nPos);
                }
                catch (IndexOutOfRangeException e)
                {
                    log.SetError(e.ToString());
                }
                catch (ArgumentOutOfRangeException e)
                {
                    log.SetError(e.ToString());
                }

                TMessage objMessage = new TMessage();

                // Results[0] is the leading id including its '$', and the rest are the data
                // fields; nNbFields counts all of them.
                int nNbFields = splitter.Split(strParts[0], ',');

                if(splitter.Results[0].Equals("$PSTMDRSENMSG"))
                {
                    // For this id, the real message id comes from the configuration's table keyed
                    // by the numeric second field. An unknown number leaves MessageId empty, and a
                    // non-numeric field throws and drops the sentence through the outer catch.
                    UInt16 numMessage = UInt16.Parse(splitter.Results[1]);

                    if (GSM.IRover(DeviceName).GetProductInterface().GetNmeaConfiguration().DNMEAListofDRSENMSG().ContainsKey(numMessage))
                        objMessage.MessageId = GSM.IRover(DeviceName).GetProductInterface().GetNmeaConfiguration().DNMEAListofDRSENMSG()[numMessage];

                }
                else
                    objMessage.MessageId = splitter.Results[0];

                for (int cpt = 1; cpt < nNbFields; cpt++)
                {
                    objMessage.LstFields.Add(splitter.Results[cpt]);
                }

                // Test crc
                if (TDecodeNmea.calcCrc(strParts[0].Substring(1)) == strParts[1].ToUpper())
                {
                    // Only sentences whose checksum matches reach processMessage. The checksum
                    // covers the text after the first character up to the '*', and the received
                    // digits are compared upper-cased.
                    objMessage.Message = strMessage;
                    processMessage(objMessage);
                }
            }
            catch (System.Exception e)
            {
                log.SetError("Exception in buildMessageNmea.", e);
            }
        }

        /// <summary>
        /// Process NMEA message
        /// </summary>
        /// <param name="objMessage">Instance of message</param>
        private void processMessage(TMessage objMessage)
        {
            try
            {
                GNSS.Constellation nConstel = GNSS.Constellation.UNKNOWN;

                // A CompoundID of UInt16.MaxValue (65535) marks an unknown id; the id is then
                // registered from this message and looked up again.
                objMessage.CompoundID = GSM.IRover(DeviceName).GetProductInterface().GetNmeaConfiguration().GetCommandIdAndConst(objMessage.MessageId, out nConstel);

                objMessage.Constellation = nConstel;

                if (objMessage.CompoundID == UInt16.MaxValue)
                {
                    GSM.IRover(DeviceName).GetProductInterface().GetNmeaConfiguration().AddNewNmeaCommand(objMessage);
                    objMessage.CompoundID = GSM.IRover(DeviceName).GetProductInterface().GetNmeaConfiguration().GetCommandId(objMessage.MessageId);
                }
            }
            catch (System.Exception e)
            {
                log.SetError("Exception in processMessage.", e);
            }

            // This runs even if the lookup threw, so subscribers and the product data can receive
            // a message whose CompoundID was never assigned. Subscribers are notified before the
            // product data.
            eventRefreshNMEADataBase(objMessage);
            
            GSM.GetMD_Product(DeviceName).AddNmeaMsg(objMessage);
        }

        /// <summary>
        /// XOR of every ASCII byte, formatted as two uppercase hex digits: "AB" gives 0x41 ^ 0x42 =
        /// 0x03, which is "03". A null input gives "00" through the catch.
        /// </summary>
        public static string calcCrc(string strMessage)
        {
            byte bCrc = 0x00;

            try
            {
                foreach (byte bData in Encoding.ASCII.GetBytes(strMessage))
                {
                    bCrc ^= bData;
                }
            }
            catch (Exception)
            {
                bCrc = 0x00;
            }

            return string.Format("{0:X2}", bCrc);
        }

        public ulong NbSeqDetected { get; set; }
    }
}
