/*
 * Keeps serial port settings, holding baud rate, data bits, parity and stop bits both as a typed
 * value and as text. Each setter refreshes the other form, so text bound to a UI and values used
 * for a port stay in step. Static string arrays list the choices offered for each setting. Text
 * forms are parsed when set, so unparsable text throws.
 */
using System;
using System.IO.Ports;

namespace GNSSStationCore
{
  [Serializable()]
  public class TSerialSettings
  {
    const int RECEIVED_BYTES_THRESHOLD = 10;

    public TSerialSettings()
    {
    }

    public TSerialSettings(string strNameComIn)
    {
      strNameCom = strNameComIn;
    }

    /// <summary>
    /// Assigns through the Str properties, so each string is parsed at once and bad text throws
    /// here; the port name and read timeout are stored as given.
    /// </summary>
    public TSerialSettings(string strNameComIn,
                           string strBaudRateIn,
                           string strDataBitsIn,
                           string strParityIn,
                           string strStopBitsIn,
                           string strReadTimeoutIn,
                           bool DTRIn)
    {
      strNameCom = strNameComIn;
      StrBaudRate = strBaudRateIn;
      StrDataBits = strDataBitsIn;
      StrParity = strParityIn;
      StrStopBits = strStopBitsIn;
      strReadTimeout = strReadTimeoutIn;

      bDTR = DTRIn;
    }

    public bool bDTR { get; set; }
    #region "TPort Class"
    string strNameCom = "";
    /// <summary>
    /// Serial port com name.
    /// </summary>
    public string StrNameCom
    {
      get { return strNameCom; }
      set
      {
        if (strNameCom.Equals(value) == false)
        {
          strNameCom = value;
        }
      }
    }

    [NonSerialized()]
    public static readonly string[] arrayBaudRate = new String[]
      {
        "110",
        "300",
        "1200",
        "2400",
        "4800",
        "9600",
        "19200",
        "38400",
        "57600",
        "115200",
        "230400",
        "460800",
        "921600"
      };

    /// <summary>
    /// Goes through the BaudRate setter, so strBaudRate also becomes "115200".
    /// </summary>
    public void SetDefaultBaudRate()
    {
      BaudRate = 115200;
    }

    string strBaudRate = "115200";
    int _baudRate = 115200;
    /// <summary>
    /// Setting 9600 stores 9600 and the text "9600"; setting the current value does nothing.
    /// </summary>
    public int BaudRate
    {
      get { return _baudRate; }
      set
      {
        if (_baudRate != value)
        {
          _baudRate = value;
          strBaudRate = _baudRate.ToString();
        }
      }
    }

    /// <summary>
    /// The text is parsed with int.Parse, so "9600" gives 9600, while non-numeric text throws
    /// FormatException.
    /// </summary>
    public string StrBaudRate
    {
      get { return strBaudRate; }
      set
      {
        if (strBaudRate.Equals(value) == false)
        {
          strBaudRate = value;
          _baudRate = int.Parse(strBaudRate);
        }
      }
    }

    [NonSerialized()]
    public static readonly string[] arrayDataBits = new String[]
      {
        "5",
        "6",
        "7",
        "8"
      };

    /// <summary>
    /// Numeric twin of arrayDataBits, in the same order.
    /// </summary>
    [NonSerialized()]
    public static readonly int[] _dataBitsCollection = new int[]
      {
        5,
        6,
        7,
        8
      };

    int _parity = (int)Parity.None;
    public Parity Parity
    {
      get { return (Parity)_parity; }
      set
      {
        if (_parity != (int)value)
        {
          _parity = (int)(value);
          strParity = value.ToString();
        }
      }
    }
    [NonSerialized()]
    public static readonly String[] arrayParity = new String[]
      {
        "None",
        "Odd",
        "Even",
        "Mark",
        "Space"
      };

    string strParity = "None";
    /// <summary>
    /// Enum.Parse turns a name into the value, so "Even" stores Parity.Even (2); matching is
    /// case-sensitive and unknown names throw ArgumentException, and arrayParity holds exactly the
    /// enum names.
    /// </summary>
    public string StrParity
    {
      get { return strParity; }
      set
      {
        if (strParity.Equals(value) == false)
        {
          strParity = value;
          _parity = (int)Parity.Parse(typeof(Parity), strParity);
        }
      }
    }

    string strDataBits = "8";
    int _dataBits = 8;
    public int DataBits
    {
      get { return _dataBits; }
      set
      {
        if (_dataBits != value)
        {
          _dataBits = value;
          strDataBits = _dataBits.ToString();
        }
      }
    }

    public string StrDataBits
    {
      get { return strDataBits; }
      set
      {
        if (strDataBits.Equals(value) == false)
        {
          strDataBits = value;
          _dataBits = int.Parse(strDataBits);
        }
      }
    }

    /// <summary>
    /// 1 is StopBits.One, matching the default text "One".
    /// </summary>
    int _stopBits = 1;
    public StopBits StopBits
    {
      get { return (StopBits)_stopBits; }
      set
      {
        if (_stopBits != (int)value)
        {
          _stopBits = (int)value;
          strStopBits = value.ToString();
        }
      }
    }
    [NonSerialized()]
    public static readonly String[] arrayStopBits = new String[]
      {
        "None",
        "One",
        "Two",
        "OnePointFive"
      };
    string strStopBits = "One";
    public string StrStopBits
    {
      get { return strStopBits; }
      set
      {
        if (strStopBits.Equals(value) == false)
        {
          strStopBits = value;
          // Parsed the same way as StrParity, so "Two" gives 2 and "OnePointFive" gives 3.
          _stopBits = (int)StopBits.Parse(typeof(StopBits), strStopBits);
        }
      }
    }

    /// <summary>
    /// Kept only as text, with no parsed form, unlike the settings above.
    /// </summary>
    string strReadTimeout = "1000";
    public string StrReadTimeout
    {
      get { return strReadTimeout;  }
      set { strReadTimeout = value; }
    }

    int _writeTimeout = 5000;
    public int WriteTimeout
    {
      get { return _writeTimeout; }
      set { _writeTimeout = value; }
    }

    int _handshake = (int)Handshake.None;
    public Handshake Handshake
    {
      get { return (Handshake)_handshake; }
      set { _handshake = (int)value; }
    }

    /// <summary>
    /// Starts at RECEIVED_BYTES_THRESHOLD, 10; the setter takes any value without checks.
    /// </summary>
    int _ReceivedBytesThreshold = RECEIVED_BYTES_THRESHOLD;
    public int ReceivedByteThreshold
    {
      get { return _ReceivedBytesThreshold; }
      set { _ReceivedBytesThreshold = value; }
    }

    /// <summary>
    /// Stays 0 unless set.
    /// </summary>
    int _ReadBufferSize;
    public int ReadBufferSize
    {
      get { return _ReadBufferSize; }
      set { _ReadBufferSize = value; }
    }
    #endregion
  }
}
