/*
 * Holds one decoded binary message: its class and message identifiers as hexadecimal strings, the
 * decoded payload fields, an acknowledge state and an optional raw byte block. The parametered
 * constructors parse both hex strings and combine them through BinMessageKey.BuildKey into a
 * 16-bit key. They also stamp the object with the local time at construction. The default
 * constructor leaves the identifiers empty, the key 0 and the state E_UNDEFINED. Setting ClassId
 * or MessageId afterwards does not recompute Key.
 */
using System;
using System.Globalization;
using System.Collections.Generic;

namespace AlraLio
{
    static class BinMessageKey
    {
        public static UInt16 BuildKey(UInt16 ClId, UInt16 MsgId)
        {
            // Puts the class id in the high byte and ORs the message id into the low byte; ClId
            // 0x01 with MsgId 0x22 gives 0x0100 | 0x22 = 0x0122. A ClId above 0xFF makes the
            // shifted int exceed 65535, so Convert.ToUInt16 throws OverflowException. A MsgId
            // above 0xFF overlaps the class bits.
            return (UInt16)(Convert.ToUInt16(ClId << 8) | MsgId);
        }
    }
    /// <summary>
    /// Structure of Regular Binary Message
    /// </summary>
    public class TBinaryMessage
    {
        public enum EAckNack
        {
            E_ACK,
            E_NACK,
            /// <summary>
            /// This is the value the default constructor assigns.
            /// </summary>
            E_UNDEFINED
        }

        #region Attributes --------------------------------------------------------------------

        private string                      strClassId;
        private string                      strMessageId;
        /// <summary>
        /// Holds the caller's list reference; DecodedPayload has no setter, but the list itself
        /// stays mutable.
        /// </summary>
        private List<string>                lstDecodedPayload;
        private EAckNack                    eAckNack;
        private string                      strCommandName;
        /// <summary>
        /// Set only in the constructors; later changes to the id strings leave it unchanged.
        /// </summary>
        private UInt16                      usKey;
        private DateTime                    timestamp;
        /// <summary>
        /// Stays null unless the constructor taking a byte array is used.
        /// </summary>
        private Byte[]                      bArrBinData;

        #endregion ----------------------------------------------------------------------------

        #region Properties --------------------------------------------------------------------

        public string ClassId
        {
            get { return strClassId; }
            set { strClassId = value; }
        }

        public string MessageId
        {
            get { return strMessageId; }
            set { strMessageId = value; }
        }

        public List<string> DecodedPayload
        {
            get { return lstDecodedPayload; }
        }

        public EAckNack AckNack
        {
            get { return eAckNack; }
            set { eAckNack = value; }
        }

        public string CommandName
        {
            get { return strCommandName; }
            set { strCommandName = value; }
        }

        public UInt16 Key
        {
            get { return usKey; }
        }

        public DateTime MessageTime
        {
            get { return timestamp; }
        }
        #endregion ----------------------------------------------------------------------------

        /// <summary>
        /// Returns the binary section of the messge
        /// PSTM0x only for the moment
        /// </summary>
        public Byte[] GetBinaryData
        {
            get {return bArrBinData; }
        }


        /// <summary>
        /// Non parametered constructor
        /// </summary>
        public TBinaryMessage()
        {
            strClassId          = "";
            strMessageId        = "";
            lstDecodedPayload   = new List<string>();
            eAckNack            = EAckNack.E_UNDEFINED;
            usKey               = 0;
            strCommandName      = "";
            // Local machine time at construction, not a time carried in the message.
            timestamp           = DateTime.Now;
            bArrBinData         = null;
        }

        /// <summary>
        /// Parametered constructor
        /// </summary>
        /// <param name="sClassIdIn">ClId (in hexa)</param>
        /// <param name="sMessageIdIn">MsgId (in hexa)</param>
        /// <param name="lstPayloadIn">list of decoded payload</param>
        /// <param name="eAckNackIn">AckNack</param>
        public TBinaryMessage(   string             sClassIdIn, 
                                 string             sMessageIdIn, 
                                 List<string>       lstPayloadIn, 
                                 EAckNack           eAckNackIn)
        {
            timestamp           = DateTime.Now;
            strClassId          = sClassIdIn;
            strMessageId        = sMessageIdIn;
            // The list is stored as given, so later changes the caller makes to it show through
            // DecodedPayload.
            lstDecodedPayload   = lstPayloadIn;
            eAckNack            = eAckNackIn;
            // UInt16.Parse with NumberStyles.HexNumber reads plain hex digits without a "0x"
            // prefix ("1A" gives 26). It throws on null, on non-hex text and on values above FFFF,
            // and that exception leaves the constructor.
            usKey               = BinMessageKey.BuildKey(UInt16.Parse(sClassIdIn, NumberStyles.HexNumber),
                                           UInt16.Parse(sMessageIdIn, NumberStyles.HexNumber));
            strCommandName      = "";
            bArrBinData         = null;
        }

        /// <summary>
        /// Parametered constructor when cmd is PSTM0x only for the moment
        /// </summary>
        /// <param name="sClassIdIn">ClId (in hexa)</param>
        /// <param name="sMessageIdIn">MsgId (in hexa)</param>
        /// <param name="lstPayloadIn">list of decoded payload</param>
        /// <param name="eAckNackIn">AckNack</param>
        /// <param name="bDataIn">binary data</param>
        public TBinaryMessage(string sClassIdIn, 
                              string sMessageIdIn,
                              byte[] bDataIn, 
                              List<string> lstPayloadIn, 
                              EAckNack  eAckNackIn)
        {
            timestamp           = DateTime.Now;
            strClassId          = sClassIdIn;
            strMessageId        = sMessageIdIn;
            lstDecodedPayload   = lstPayloadIn;
            eAckNack            = eAckNackIn;
            usKey               = BinMessageKey.BuildKey(UInt16.Parse(sClassIdIn, NumberStyles.HexNumber),
                                                         UInt16.Parse(sMessageIdIn, NumberStyles.HexNumber));
            strCommandName      = "";
            // The array reference is kept as passed and returned by GetBinaryData.
            bArrBinData         = bDataIn;
        }
    }
}
