using System;
using System.IO.Ports;
using System.Collections.Generic;
using Tools;
using Tools.GNSS;
using GNSSStationCore;

namespace AlraLio
{
    /// <summary>
    /// Represent all PORT information about a Device
    /// Add management about discovery (identify debug and control port, also Protocol used)
    /// </summary>
    [Serializable]
    public class TPortDiscovery : TPort, IDisposable      
    {
        /// <summary>
        /// COM_ATTRIBUTE_USED port
        /// </summary>     
        public enum EnumData
        {
            /// <summary>
            /// These values index vecData, so the order must match it. For example,
            /// E_OPEN_PORT_ERROR = 4 selects the open-port exception format, which needs two
            /// arguments.
            /// </summary>
            E_CTRL_PORT = 0,
            E_DEBUG_PORT,
            E_OPEN_PORT_INFO,
            E_CLOSE_PORT_INFO,
            E_OPEN_PORT_ERROR,
            E_CLOSE_PORT_ERROR
        };
        
        /// <summary>
        /// This is the default until discovery sets another version.
        /// </summary>
        public NMEAStandard.VERSION NMEAversion = NMEAStandard.VERSION.VER_3X;
        

        TPortDiscovery.EPortType _PortType;
        /// <summary>
        /// The setter keeps strPortType in step with the enum. arrayPortType must hold every
        /// EPortType, or the dictionary indexer throws KeyNotFoundException.
        /// </summary>
        public TPortDiscovery.EPortType PortType
        {
            set 
            { 
                _PortType = value;
                strPortType = arrayPortType[_PortType]; 
            }
            get { return _PortType; }
        }

        TPortDiscovery.EProtocol _Protocol;

        public List<TPortDiscovery.EProtocol> ProtocolsUsed
        {
            set;
            get;
        }

        private TPortDiscovery.EProtocol _SecondaryProtocol;

        public string StrProtocol
        {
            get 
            { 
                return strProtocol; 
            }
        }

        public string StrPortType
        {
            get
            {
                return strPortType;
            }
        }

        private string strPortType;
        private string strProtocol;
        private object thislock;
        /// <summary>
        /// There must be one entry per EPortType. It is static, so it is filled before any
        /// constructor runs the PortType setter.
        /// </summary>
        private static Dictionary<EPortType, string> arrayPortType = new Dictionary<EPortType, string>()
        {
            { EPortType.E_UNKNOWN_PORT_TYPE, "Unknown" },
            { EPortType.E_CONTROL_PORT, "Ctrl" },
            { EPortType.E_DEBUG_PORT, "Debug" }
        };
        /// <summary>
        /// This is the display text for each EProtocol value.
        /// </summary>
        private static Dictionary<EProtocol, string> arrayProtocol = new Dictionary<EProtocol, string>()
        {
            { EProtocol.E_PROTOCOL_RTCM, "RTCM" },
            { EProtocol.E_PROTOCOL_NMEA, "NMEA" },
            { EProtocol.E_PROTOCOL_UNKNOWN, "Unknown" }
        };

        private static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.MANAGER, (int)ApplicationSystem.ID.SERIAL_PORT, new Action<ApplicationSystem.Information>(Vortex.Collect));

        /// <summary>
        /// The order follows EnumData. The placeholders are filled with string.Format, and the two
        /// exception lines take a second argument.
        /// </summary>
        public static string[] vecData = 
	    {
            "Control",
		    "Debug",
            "Open Port:[{0}] ",
            "Close Port:[{0}] ",
            "Exception on open port [{0}]: {1}",
		    "Exception on close port [{0}]: {1}"
         };

        /// <summary>
        /// Define the current serial port usage
        /// </summary>
        public enum EPortType
        {
            E_UNKNOWN_PORT_TYPE = 0,
            E_CONTROL_PORT,
            E_DEBUG_PORT
        }

        /// <summary>
        /// Define the different protocols accepted by the current decoded
        /// </summary>
        public enum EProtocol
        {
            E_PROTOCOL_UNKNOWN = 0,
            E_PROTOCOL_RTCM,
            E_PROTOCOL_NMEA
        }

        /// <summary>
        /// set the port characteristics, and initialize necessary member codes
        /// All configurable parameter will be setted with their respective default value
        /// </summary>
        /// <param name="strPortName">COM Number</param>
        public TPortDiscovery(string strPortName) 
            : base(strPortName)                         
        {
            // init
            thislock = new object();  // Ball lock object
            // code complaind: Uninitialized class member. Nevertheless no problem with function setter
            this.PortType = EPortType.E_UNKNOWN_PORT_TYPE;
            // Version fields start empty rather than null, so callers can append to and compare
            // them without a null check.
            this.ProtocolsUsed = new List<EProtocol>();
            this.sGNSSLIB = "";
            this.sBINIMG = "";
            this.sHWVERSION = "";
            this.RawVersionInfo = new List<string>();
            this.VersionInfo = new List<VersionNumber>();
        }

        /// <summary>
        /// set the port characteristics
        /// </summary>
        public TPortDiscovery(TPortDiscovery.EPortType PortTypeIn,
                              string strNameComIn,
                              string strBaudRateIn,
                              string strDataBitsIn,
                              string strParityIn,
                              string strStopBitsIn,
                              string strReadTimeoutIn,
                              bool DTRIn)
            : base(TPort.EPortType.E_UNKNOWN_PORT_TYPE, strNameComIn, strBaudRateIn, strDataBitsIn, strParityIn, strStopBitsIn, strReadTimeoutIn, DTRIn)
        {
            // init
            thislock = new object();  // Ball lock object
            // code complaind: Uninitialized class member. Nevertheless no problem with function setter
            this.PortType   = PortTypeIn;
            // PortType is set through the property rather than the field, so StrPortType matches
            // the given type.
            this.ProtocolsUsed = new List<EProtocol>() ;
            this.sGNSSLIB = "";
            this.sBINIMG = "";
            this.sHWVERSION = "";
            this.RawVersionInfo = new List<string>();
            this.VersionInfo = new List<VersionNumber>();
        }

        /// <summary>
        /// These version strings stay empty until discovery fills them.
        /// </summary>
        public string sGNSSLIB { get; set; }

        public string sBINIMG { get; set; }

        public string sHWVERSION { get; set; }

        public List<string> RawVersionInfo { get; set; }

        public List<VersionNumber> VersionInfo { get; set; }

    }
}
