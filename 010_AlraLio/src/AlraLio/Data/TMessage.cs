/*
 * Holds one message as an identifier string, a list of field strings, the message text and a
 * compound number. Each instance takes its ID from a static counter at construction, so IDs follow
 * creation order starting at 0. Clone builds a new instance with the same content but a new ID.
 */
namespace AlraLio.Data
{
    #region Using Directives

    using System;
    using System.Collections.Generic;


    using AlraLio.Serialization;

    #endregion

    public class TMessage : ICloneable
    {
        #region Fields and constructor

        private string strMessageId;
        private List<string> lstFields;





        private string strMessage;
        private readonly ulong id;
        /// <summary>
        /// Shared by all instances, this counter is incremented once per construction, including
        /// constructions made by Clone.
        /// </summary>
        private static ulong nextId;


        public TMessage()
        {
            id = nextId++;
            strMessageId = "";
            lstFields = new List<string>();

        }

        #endregion

        #region Public properties

        public string MessageId
        {
            get { return strMessageId; }
            set { strMessageId = value; }
        }

        public List<string> LstFields
        {
            get { return lstFields; }
            set { lstFields = value; }
        }

        public string Message
        {

            get { return strMessage; }
            set { strMessage = value; }
        }

        public UInt16 CompoundID { get; set; }

        public ulong ID { get { return id; } }
        #endregion
        #region ICloneable Members

        public object Clone()
        {
            // Going through the constructor gives the copy the next counter value, so a clone
            // never carries the original's ID.
            TMessage Copy = new TMessage();
            // MessageId must be non-null here; the constructor sets it to an empty string, but the
            // setter accepts any value.
            Copy.MessageId = (string)this.strMessageId.Clone();
            Copy.Message = this.strMessage == null ? null : (string)this.strMessage.Clone();
            Copy.CompoundID = this.CompoundID;
            // Copying into a new list means that adding or removing fields on the copy leaves the
            // original's list unchanged.
            Copy.LstFields = new List<string>(this.LstFields);

            return Copy;
        }

        #endregion
    }
}
