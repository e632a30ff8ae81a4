using System;

namespace AlraLio
{
    public delegate void NMEAMsg(object sender, NMEAMsgEventArgs e);
    public delegate void NodeEventCompound(object sender, NodeEventCompoundEventArgs e);

    /// <summary>
    /// msg is null until the raiser sets it.
    /// </summary>
    public class NMEAMsgEventArgs : EventArgs
    {
        public string msg { get; set; }
    }

    /// <summary>
    /// Plain holder with no validation: strings start null and Serialno starts at 0 when left
    /// unset. Propriety is kept as spelled, since callers use that name.
    /// </summary>
    public class NodeEventCompoundEventArgs : EventArgs
    {
        private string message_;
        private RootDevice.EnumConnectionState ncs_;
        private string port_;
        private string propriety_;
        private int serialno_;        
       
        public string Propriety
        {
            get
            {
                return propriety_;
            }

            set
            {
                propriety_ = value;
            }
        }

        public RootDevice.EnumConnectionState Ncs
        {
            get
            {
                return ncs_;
            }

            set
            {
                ncs_ = value;
            }
        }

        public string Message
        {
            get
            {
                return message_;
            }

            set
            {
                message_ = value;
            }
        }

        public int Serialno
        {
            get
            {
                return serialno_;
            }

            set
            {
                serialno_ = value;
            }
        }

        public string Port
        {
            get
            {
                return port_;
            }

            set
            {
                port_ = value;
            }
        }
    };  
}
