/*
 * Plain data types for describing and holding decoded payload content, plus a severity enum and a
 * logging interface. TPayloadXmlStruct describes a message layout, TFieldPaylDecode holds one
 * decoded label/value pair, and IDecodePayloadLog receives messages tagged with an ERetType. None
 * of these types decode anything themselves.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;


namespace DecodePayloadBinary
{
    /// <summary>
    /// Holds one decoded field as label and value text; both start as empty strings rather than
    /// null, but the setters store whatever is assigned, null included.
    /// </summary>
    public class TFieldPaylDecode
    {
        private String strLabelField;
        private String strValueField;

        public TFieldPaylDecode()
        {
            strLabelField = "";
            strValueField  = "";
        }
        public String LabelField
        {
            get
            {
                return strLabelField;
            }
            set
            {
                strLabelField = value;
            }
        }
        public String ValueField
        {
            get
            {
                return strValueField;
            }
            set
            {
                strValueField = value;
            }
        }
    }






    /// <summary>
    /// The string fields start empty and the counters start at zero; the setters store any value
    /// without range or null checks.
    /// </summary>
    public class TPayloadXmlStruct
    {
        private String strClassId;
        private String strMsgId;
        private String strNameCommand;
        private int nMultiplicity;
        private int nIndexFieldMultiplicity;
        /// <summary>
        /// The label and type lists have getters only, so callers fill the lists built in the
        /// constructor in place. Nothing here keeps the two lists the same length, so pairing a
        /// label with its type by index depends on callers adding to both.
        /// </summary>
        private List<String> lstLabelField;
        private List<String> lstTypeField;

        public TPayloadXmlStruct() 
        {
            strClassId = "" ;
            strMsgId = "";
            strNameCommand = "";
            nMultiplicity = 0;
            nIndexFieldMultiplicity = 0;
            lstLabelField = new List<string>();
            lstTypeField = new List<string>();
        }
        public String ClassId 
        {
            get 
            {
                return strClassId;
            }
            set 
            {
                strClassId = value;
            }
        }
        public String MsgId 
        {
            get 
            {
                return strMsgId;
            }
            set 
            {
                strMsgId = value;
            }
        }
        public String NameCommand 
        {
            get 
            {
                return strNameCommand;
            }
            set 
            {
                strNameCommand = value;
            }
        }
        public int Multiplicity 
        {
            get 
            {
                return nMultiplicity;
            }
            set 
            {
                nMultiplicity = value;
            }
        }
        public int IndexFieldMultiplicity 
        {
            get 
            {
                return nIndexFieldMultiplicity;
            }
            set 
            {
                nIndexFieldMultiplicity = value;
            }
        }
        public List<String> LstLabelField 
        {
            get 
            {
                return lstLabelField;
            }
        }
        public List<String> LstTypeField 
        {
            get 
            {
                return lstTypeField;
            }
        }

    }

   



    /// <summary>
    /// Severity passed with each log message, in increasing order.
    /// </summary>
    public enum ERetType 
    {
        E_RET_INFO,
        E_RET_WARNING,
        E_RET_ERROR
    };
    
    /// <summary>
    /// Callers implement this to receive log text together with its severity.
    /// </summary>
    public interface  IDecodePayloadLog
    {
        void logDecodePayloadMessage( ERetType eTypeLogIn,String sreMessageLogIn);
    }
}
