using System;
using System.Collections.Generic;
using Tools;
using Tools.GNSS;

namespace GNSSStationCore
{
    /// <summary>
    /// Representing a GPS/GNSS message
    /// </summary>
    public class TMessage : ICloneable
    {
        /// <summary>
        /// Shared by every instance and incremented without a lock, so IDs are unique only while
        /// messages are created from one thread at a time.
        /// </summary>
        static private ulong nextId = 0;
        private string strMessageId;
        private List<string> lstFields;
        private string strMessage;
        private readonly ulong id;

        /// <summary>
        /// Message constructor
        /// </summary>
        public TMessage()
        {
            id = nextId++;
            strMessageId = "";
            lstFields = new List<string>();
        }

        /// <summary>
        /// Message message id (example $PSTMINFO)
        /// </summary>
        public string MessageId
        {
            get { return strMessageId; }
            set { strMessageId = value; }
        }

        /// <summary>
        /// Message fields
        /// </summary>
        public List<string> LstFields
        {
            get { return lstFields; }
            set { lstFields = value; }
        }

        /// <summary>
        /// Raw message
        /// </summary>
        public string Message
        {
            get { return strMessage; }
            set { strMessage = value; }
        }

        /// <summary>
        /// Message unique id (will find message id + satellite)
        /// </summary>
        public UInt32 CompoundID { get; set; }
        public GNSS.Constellation Constellation { get; set; }
        public UInt64 ID { get { return id; } }

        /// <summary>
        /// Clone object
        /// </summary>
        /// <returns>cloned object</returns>
        public object Clone()
        {
            // The clone gets a fresh ID from the constructor, so it compares as a different message
            // from the source.
            TMessage objMessage = new TMessage()
            {
                MessageId = (string)strMessageId.Clone(),
                Message = (string)strMessage?.Clone(),
                CompoundID = CompoundID,
                Constellation = Constellation,
                LstFields = new List<string>(LstFields)
            };

            return objMessage;
        }
    }
}
