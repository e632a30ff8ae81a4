/*
 * Wraps a System.IO.Ports.SerialPort for a GNSS receiver port and tags it with a port type and a
 * protocol label on top of the serial settings inherited from TSerialSettings. OpenPort and
 * closePort only open and close the port with the stored settings. StartReadPort subscribes a
 * DataReceived handler, opens the port through StartListeningForData and hands each batch of
 * received bytes to the caller's Streamout callback until StopReadPort. On Mono a background
 * thread polls the port and calls the same handler instead. Most failures are logged through
 * log4net and returned as false or -1 rather than thrown, and Dispose releases the SerialPort.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;

using log4net;

using AlraLio.Utils;
using VersionNumber = Tools.VersionNumber;


// Control Port
//	. NMEA if command lines
//	. Binary if binary protocol is on
//	. Unkown if not opened and if protocol not determined
// Debug Port: NMEA or unkown if not opened and if protocol not determined
namespace AlraLio
{
    [Serializable]//to be able to save this class via the property manager
    public class TPort : GNSSStationCore.TSerialSettings, IDisposable
    {
        /// <summary>
        /// Display name of _PortType, refreshed only by the PortType setter from arrayPortType, so
        /// it must not be assigned directly or the two drift apart.
        /// </summary>
        private string strPortType;
        private EPortType _PortType;
        /// <summary>
        /// Display name of _Protocol, kept in step by the ProtocolUsed setter from arrayProtocol.
        /// </summary>
        private string strProtocol;
        private EProtocol _Protocol;
        /// <summary>
        /// Lock object taken only by StopListeningForData.
        /// </summary>
        private object thislock;
        private bool disposed;
        [NonSerialized]
        private SerialPort _serialPort;
        /// <summary>
        /// Callback set by StartReadPort; it receives each buffer and the count of bytes actually
        /// read.
        /// </summary>
        [NonSerialized]
        private Action<byte[], ulong> Streamout;



        #region Constructor/Destructor

        /// <summary>
        /// Type and protocol start unknown; setting them through the properties fills their display
        /// strings too. The version strings and lists start empty, so readers never get null.
        /// </summary>
        public TPort(string strPortName)
            : base(strPortName)
        {
            thislock = new object();

            _serialPort = new SerialPort();
            PortType = EPortType.E_UNKNOWN_PORT_TYPE;
            ProtocolUsed = EProtocol.E_PROTOCOL_UNKNOWN;

            sGNSSLIB = "";
            sBINIMG = "";
            sHWVERSION = "";

            RawVersionInfo = new List<string>();
            VersionInfo = new List<VersionNumber>();
        }

        /// <summary>
        /// All settings go to the base class as strings; only the port type is given, and the
        /// protocol stays unknown until something sets ProtocolUsed.
        /// </summary>
        public TPort(EPortType PortTypeIn, string strNameComIn, string strBaudRateIn, string strDataBitsIn,
                            string strParityIn, string strStopBitsIn, string strReadTimeoutIn, bool DTRIn)
            : base(strNameComIn, strBaudRateIn, strDataBitsIn, strParityIn,
            strStopBitsIn, strReadTimeoutIn, DTRIn)
        {
            thislock = new object();

            _serialPort = new SerialPort();
            PortType = PortTypeIn;
            ProtocolUsed = EProtocol.E_PROTOCOL_UNKNOWN;

            sGNSSLIB = "";
            sBINIMG = "";
            sHWVERSION = "";

            RawVersionInfo = new List<string>();
            VersionInfo = new List<VersionNumber>();
        }
        #endregion

        #region Property

        /// <summary>
        /// Settings read back from the serial port, as the GNSS station core takes them.
        /// </summary>
        public GNSSStationCore.TSerialSettings GetSettings
        {
            get
            {
                // Reads the live SerialPort values, not the stored setting strings, so before any
                // open they are whatever was last assigned or the SerialPort defaults; Parity and
                // StopBits come out as enum names such as "None" or "One".
                return new GNSSStationCore.TSerialSettings(
                _serialPort.PortName,
                _serialPort.BaudRate.ToString(),
                _serialPort.DataBits.ToString(),
                _serialPort.Parity.ToString(),
                _serialPort.StopBits.ToString(),
                _serialPort.ReadTimeout.ToString(),
                _serialPort.DtrEnable);
            }
        }



        public string sGNSSLIB { get; set; }
        public string sBINIMG { get; set; }
        public string sHWVERSION { get; set; }

        public List<string> RawVersionInfo { get; set; }
        public List<VersionNumber> VersionInfo { get; set; }

        /// <summary>
        /// The member order must match arrayPortType, because the PortType setter indexes that
        /// array by the enum's integer value.
        /// </summary>
        public enum EPortType
        {
            E_CONTROL_PORT,
            E_DEBUG_PORT,
            E_UNKNOWN_PORT_TYPE
        }

        //    NMEA PEMI,ACK* CR LF  (NACK too)
        // or
        //    Bin  0xA0 0xA1 0x00 0x4C CLASS-ID DATA 0x0D 0x0A
        //    DATA: MID, SubID if defined, return code, data
        public enum EProtocol
        {
            E_PROTOCOL_BINARY,
            E_PROTOCOL_NMEA,
            E_PROTOCOL_UNKNOWN
        }

        public TPort.EPortType PortType
        {
            get
            {
                return _PortType;
            }
            set
            {
                _PortType = value;
                // Example: E_DEBUG_PORT is 1, so arrayPortType[1] gives "Debug".
                strPortType = arrayPortType[(int)_PortType];
            }
        }

        public TPort.EProtocol ProtocolUsed
        {
            get
            {
                return _Protocol;
            }
            set
            {
                _Protocol = value;
                // Example: E_PROTOCOL_NMEA is 1, so arrayProtocol[1] gives "NMEA"; arrayProtocol
                // must follow EProtocol's order.
                strProtocol = arrayProtocol[(int)_Protocol];
            }
        }

        /// <summary>
        /// Replacing the instance means the next open applies the settings to the new SerialPort;
        /// the old one is not closed or disposed here.
        /// </summary>
        public SerialPort SerialPortInstance
        {
            get
            {
                return _serialPort;
            }
            set
            {
                _serialPort = value;
            }
        }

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

        private static string[] arrayPortType = { "Control", "Debug", "Unknown" };
        private static string[] arrayProtocol = { "Binary", "NMEA", "Unknown" };

        /// <summary>
        /// Each member indexes vecData; E_OPEN_PORT_ERROR is 4 and selects "Exception on open port
        /// [{0}]: {1}", a format string taking two arguments.
        /// </summary>
        public enum EnumData
        {
            E_CTRL_PORT = 0,
            E_DEBUG_PORT,
            E_OPEN_PORT_INFO,
            E_CLOSE_PORT_INFO,
            E_OPEN_PORT_ERROR,
            E_CLOSE_PORT_ERROR
        };
        //---------------------------------------------------------------------
        public static string[] vecData = new string[] {"Control", "Debug", 
                                                       "Open Port:[{0}] ", "Close Port:[{0}] "	,
                                                       "Exception on open port [{0}]: {1}", "Exception on close port [{0}]: {1}"};
        #endregion

        #region Methods
        public int StartListeningForData()
        {
            int iRet = 0;

            // Copies the inherited settings onto the SerialPort; int.Parse throws FormatException
            // on a non-numeric baud rate or timeout, which this method does not catch.
            _serialPort.PortName = StrNameCom;
            _serialPort.BaudRate = int.Parse(StrBaudRate);
            _serialPort.Parity = Parity;
            _serialPort.DataBits = DataBits;
            _serialPort.StopBits = StopBits;
            _serialPort.ReadTimeout = int.Parse(StrReadTimeout);
            _serialPort.WriteTimeout = WriteTimeout;
            _serialPort.Handshake = Handshake;

            // DTR is enabled here whatever the settings say, whereas OpenPort uses bDTR.
            _serialPort.DtrEnable = true;

            // Zero means the threshold was not configured, so the SerialPort default is kept (Mono's setter throws).
            if (ReceivedByteThreshold != 0 && Type.GetType("Mono.Runtime") == null)
            {
                _serialPort.ReceivedBytesThreshold = ReceivedByteThreshold;
            }

            try
            {
                _serialPort.Open();
                // Mono's SerialPort never raises DataReceived: a thread polls the port instead
                if (Type.GetType("Mono.Runtime") != null)
                    new System.Threading.Thread(pollDataReceived) { IsBackground = true }.Start();
            }
            catch (System.IO.IOException ex)
            {
                // Only IOException is caught here; other exceptions reach the caller, and
                // StartReadPort catches them.
                log.Error(ex.ToString());
                iRet = -1;
            }

            return iRet;
        }


        public void StopListeningForData()
        {
            // The lock keeps two stops from closing at once; pending input is discarded before
            // Close, and an IOException is logged and swallowed.
            lock (thislock)
            {
                if (_serialPort.IsOpen)
                {
                    try
                    {
                        _serialPort.DiscardInBuffer();
                        _serialPort.Close();
                    }
                    catch (System.IO.IOException ex)
                    {
                        log.Error(ex.ToString());
                    }
                }//end of is open
            }// lock
        }

        /// <summary>
        /// Opens the port and hands every batch of bytes received to streamout (from the GNSS
        /// station core's TPort)
        /// </summary>
        public bool StartReadPort(Action<byte[], ulong> streamout)
        {
            try
            {
                Streamout = streamout;
                // Subscribing before opening lets the first bytes after Open reach the handler;
                // each call adds one more subscription.
                _serialPort.DataReceived += new SerialDataReceivedEventHandler(objSerialPortRead_DataReceived);
                // True only when StartListeningForData returns 0; parse or argument exceptions it
                // throws land in the catch below and give false.
                return StartListeningForData() == 0;
            }
            catch (Exception ex)
            {
                log.Error(ex.ToString());
                return false;
            }
        }

        public bool StopReadPort()
        {
            try
            {
                // A new delegate instance still unsubscribes because delegate equality compares
                // target and method; the result is true even if the port was not open.
                _serialPort.DataReceived -= new SerialDataReceivedEventHandler(objSerialPortRead_DataReceived);
                StopListeningForData();
                return true;
            }
            catch (Exception ex)
            {
                log.Error(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Calls objSerialPortRead_DataReceived while bytes wait in the port, until the port is closed.
        /// </summary>
        private void pollDataReceived()
        {
            try
            {
                // The loop ends once the port is closed; any exception, such as one from a read
                // while the port is closing, ends the thread silently.
                while (_serialPort.IsOpen)
                {
                    // The thread sleeps 10 ms only when nothing is waiting, so queued data is read
                    // back to back; the handler ignores its null event args.
                    if (_serialPort.BytesToRead > 0)
                        objSerialPortRead_DataReceived(_serialPort, null);
                    else
                        System.Threading.Thread.Sleep(10);
                }
            }
            catch (Exception)
            {
            }
        }

        private void objSerialPortRead_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Example: with 12 bytes waiting, a 12-byte buffer is allocated and Read returns at
            // most 12. The callback gets read, which can be smaller than the buffer length, so it
            // must rely on the count. Nothing waiting means another call already drained the port,
            // so it returns.
            int size = _serialPort.BytesToRead;
            if (size <= 0)
                return;
            byte[] buffer = new byte[size];
            int read = _serialPort.Read(buffer, 0, size);
            if (Streamout != null)
                Streamout(buffer, (ulong)read);
        }

        public bool OpenPort()
        {
            bool bRet = true;

            // do not reopen port with the same settings!
            if (_serialPort.IsOpen)
            {
                // False here is the same result as a failed open, so a caller cannot tell "already
                // open" from an error.
                return false;
            }

            _serialPort.PortName = StrNameCom;
            _serialPort.BaudRate = int.Parse(StrBaudRate);
            _serialPort.Parity = Parity;
            _serialPort.DataBits = DataBits;
            _serialPort.StopBits = StopBits;
            _serialPort.ReadTimeout = int.Parse(StrReadTimeout);
            _serialPort.WriteTimeout = WriteTimeout;
            _serialPort.Handshake = Handshake;
            _serialPort.DtrEnable = bDTR;

            if (ReceivedByteThreshold != 0 && Type.GetType("Mono.Runtime") == null)
            {
                _serialPort.ReceivedBytesThreshold = ReceivedByteThreshold;
            }

            // SerialPort accepts ReadBufferSize only while closed, so it is set before Open; zero
            // keeps the default size.
            if (ReadBufferSize != 0)
            {
                _serialPort.ReadBufferSize = ReadBufferSize;
            }

            log.DebugFormat("Serial port {0} input buffer size: {1} bytes", _serialPort.PortName, _serialPort.ReadBufferSize);

            try
            {
                // Only these three exceptions become false; others, such as ArgumentException for
                // an invalid setting, reach the caller.
                _serialPort.Open();
            }
            catch (System.UnauthorizedAccessException ex)
            {
                log.Error(ex.ToString());
                bRet = false;
            }
            catch (System.IO.IOException ex)
            {
                log.Error(ex.ToString());
                bRet = false;
            }
            catch (System.InvalidOperationException ex)
            {
                log.Error(ex.ToString());
                bRet = false;
            }

            return bRet;
        }

        public bool closePort()
        {
            bool bRet = true;


            try
            {
                // A closed port gives true with nothing done; output is discarded before input,
                // and any exception during the close is logged and gives false.
                if (_serialPort.IsOpen)
                {
                    _serialPort.DiscardOutBuffer();
                    _serialPort.DiscardInBuffer();
                    _serialPort.ReadTimeout = 20000;
                    _serialPort.Close();
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.ToString());
                bRet = false;
            }
            return bRet;
        }

        /// <summary>
        /// One logger named "TPort" is shared by every instance.
        /// </summary>
        private static log4net.ILog log = LogManager.GetLogger("TPort");
        #endregion
        #region IDispoable
        /// <summary>
        /// The disposed flag makes repeated calls harmless; the SerialPort is released only when
        /// called with true, and afterwards _serialPort is null, so the port methods cannot be used
        /// any more.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (_serialPort != null)
                    {
                        _serialPort.Dispose();
                        _serialPort = null;
                    }
                }
                disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
