/*
 * Holds one serial port's parameters in two linked forms: strings, as listed in the public arrays
 * and passed to the settings constructor, and typed values from System.IO.Ports. Each typed setter
 * rewrites the matching string with ToString, and each Str setter parses its string into the typed
 * field, so a pair stays in step whichever side is set. Both kinds of setter skip the work when
 * the new value equals the stored one. The read timeout exists only as a string, while write
 * timeout, handshake, received-bytes threshold and read buffer size exist only as typed values.
 */
using System;
using System.IO.Ports;


namespace AlraLio
{
    /// <summary>
    /// Marked serializable, so both the string and the typed copy of each paired setting are
    /// written out.
    /// </summary>
    [Serializable]
    public class TSerialSettings
    {
        /// <summary>
        /// Starting value for ReceivedByteThreshold.
        /// </summary>
        private const int RECEIVED_BYTES_THRESHOLD = 10;
        
        /// <summary>
        /// The string defaults agree with the typed defaults below, for example "115200" with
        /// 115200 and "None" with the default Parity value.
        /// </summary>
        string strNameCom = "";
        string strBaudRate = "115200";
        string strDataBits = "8";
        string strParity = "None";
        string strStopBits = "One";
        string strReadTimeout = "1000";

        /// <summary>
        /// Every entry of arrayParity and arrayStopBits is a member name of its enum, so StrParity
        /// and StrStopBits can parse them.
        /// </summary>
        public string[] arrayBaudRate = new string[] { "110", "300", "1200", "2400", "4800", "9600", 
                      "19200", "38400", "57600", "115200", "230400", "460800", "921600" };
        public string[] arrayDataBits = new string[] { "5", "6", "7", "8" };
        public string[] arrayParity = new string[] { "None", "Odd", "Even", "Mark", "Space" };
        public string[] arrayStopBits = new string[] { "None", "One", "Two", "OnePointFive" };

        int _baudRate = 115200;
        int _dataBits = 8;
        int[] _dataBitsCollection = new int[] { 5, 6, 7, 8 };
        /// <summary>
        /// Left at the enum default, Parity.None, which matches strParity.
        /// </summary>
        Parity _parity;
        StopBits _stopBits = StopBits.One;
        int _writeTimeout = 5000;
        Handshake _handshake;
        int _ReceivedBytesThreshold = RECEIVED_BYTES_THRESHOLD;
        int _ReadBufferSize;

        /// <summary>
        /// Sets only the port name; every other setting keeps its field default.
        /// </summary>
        public TSerialSettings(string strNameComIn)
        {
            strNameCom = strNameComIn;
        }

        /// <summary>
        /// Stores the strings through their Str properties, so BaudRate, DataBits, Parity and
        /// StopBits are parsed from them.
        /// </summary>
        public TSerialSettings(string strNameComIn, string strBaudRateIn, string strDataBitsIn,
            string strParityIn, string strStopBitsIn, string strReadTimeoutIn, bool DTRIn)
        {
            this.strNameCom = strNameComIn;
            this.StrBaudRate = strBaudRateIn;
            this.StrDataBits = strDataBitsIn;
            this.StrParity = strParityIn;
            this.StrStopBits = strStopBitsIn;
            // Stored as text only and never parsed.
            this.strReadTimeout = strReadTimeoutIn;
            this.bDTR = DTRIn;
        }

        public bool bDTR
        {
            get;
            set;
        }

        public string StrNameCom
        {
            get
            {
                return this.strNameCom;
            }
            set
            {
                // Compares before assigning; the value is stored as given.
                if (!this.strNameCom.Equals(value))
                {
                    this.strNameCom = value;
                }
            }
        }

        public int BaudRate
        {
            get
            {
                return _baudRate;
            }
            set
            {
                // Setting the same number again changes nothing, so strBaudRate keeps its current
                // text.
                if (_baudRate != value)
                {
                    _baudRate = value;
                    strBaudRate = _baudRate.ToString();
                }
            }
        }

        public String StrBaudRate
        {
            get
            {
                return strBaudRate;
            }
            set
            {
                // Equal strings skip parsing, so a constructor call passing "115200" leaves
                // _baudRate at its default of 115200 without calling int.Parse.
                if (!strBaudRate.Equals(value))
                {
                    strBaudRate = value;
                    // The string is assigned first, so if int.Parse throws FormatException on
                    // non-numeric text, strBaudRate holds that text while _baudRate keeps its old
                    // value.
                    _baudRate = int.Parse(strBaudRate);
                }
            }

        }

        public System.IO.Ports.Parity Parity
        {
            get
            {
                return _parity;
            }
            set
            {
                if (_parity != value)
                {
                    _parity = value;
                    strParity = _parity.ToString();
                }
            }
        }

        public string StrParity
        {
            get
            {
                return strParity;
            }

            set
            {
                if (!strParity.Equals(value))
                {
                    strParity = value;
                    // Enum.Parse here is case-sensitive and throws ArgumentException for a name
                    // that is not a Parity member; the string has already been stored by then.
                    _parity = (System.IO.Ports.Parity)Enum.Parse(typeof(System.IO.Ports.Parity), strParity);
                }
            }

        }

        public int DataBits
        {
            get
            {
                return _dataBits;
            }
            set
            {
                if (_dataBits != value)
                {
                    _dataBits = value;
                    strDataBits = _dataBits.ToString();
                }
            }
        }

        public String StrDataBits
        {
            get
            {
                return strDataBits;
            }
            set
            {
                if (!strDataBits.Equals(value))
                {
                    strDataBits = value;
                    // Any integer text is accepted, for example "7" sets DataBits to 7.
                    _dataBits = (int)int.Parse(strDataBits);
                }
            }

        }

        public System.IO.Ports.StopBits StopBits
        {
            get
            {
                return _stopBits;
            }
            set
            {
                if (_stopBits != value)
                {
                    _stopBits = value;
                    strStopBits = _stopBits.ToString();
                }
            }
        }

        public string StrStopBits
        {
            get
            {
                return strStopBits;
            }
            set
            {
                if (!strStopBits.Equals(value))
                {
                    strStopBits = value;
                    // "None" is accepted as well, since StopBits has that member and arrayStopBits
                    // lists it.
                    _stopBits = (System.IO.Ports.StopBits)Enum.Parse(typeof(System.IO.Ports.StopBits), strStopBits);
                }
            }
        }

        public string StrReadTimeout
        {
            get
            {
                return strReadTimeout;
            }
            set
            {
                strReadTimeout = value;
            }
        }

        /// <summary>
        /// This and the settings below have no string form, so neither the Str setters nor the
        /// constructors touch them.
        /// </summary>
        public int WriteTimeout
        {
            get
            {
                return _writeTimeout;
            }
            set
            {
                _writeTimeout = value;
            }
        }

        public System.IO.Ports.Handshake Handshake
        {
            get
            {
                return _handshake;
            }
            set
            {
                _handshake = value;
            }
        }

        public int ReceivedByteThreshold
        {
            get
            {
                return _ReceivedBytesThreshold;
            }
            set
            {
                _ReceivedBytesThreshold = value;
            }
        }

        public int ReadBufferSize
        {
            get
            {
                return _ReadBufferSize;
            }
            set
            {
                _ReadBufferSize = value;
            }
        }

    }
}
