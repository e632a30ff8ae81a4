/*
 * Holds network connection settings as public fields and saves them to, or loads them from, an XML
 * file with XmlSerializer; static dictionaries translate the protocol enum to display text and
 * back.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.IO.Ports;
using Tools;

namespace GNSSStationCore
{
  [Serializable()]
  public class EthernetSettings
  {
    public enum PROTOCOL { TCPIP = 0, UDP = 1 };

    public string ServerAddress = "";
    public string PortName = "";

    public bool ProxyUsed = false;
    public bool ServerCredential = false;

    public string Login = "";
    public string Password = "";

    public PROTOCOL Protocol = PROTOCOL.TCPIP;

    /// <summary>
    /// The two maps are inverses, so display text round-trips to the same PROTOCOL; text other than
    /// "TCP IP" or "UDP" is not a key, and the indexer throws KeyNotFoundException.
    /// </summary>
    [NonSerialized()]
    public static Dictionary<PROTOCOL, String> DProtocol2String = new Dictionary<PROTOCOL, String>
      {
        {
          PROTOCOL.TCPIP, "TCP IP"
        },
        {
          PROTOCOL.UDP, "UDP"
        }
      };
    [NonSerialized()]
    public static Dictionary<String, PROTOCOL> DString2Protocol = new Dictionary<String, PROTOCOL>
      {
        {
          "TCP IP", PROTOCOL.TCPIP
        },
        {
          "UDP", PROTOCOL.UDP
        }
      };

    /// <summary>
    /// Any failure, such as an unreadable file or XML that does not match this class, is swallowed
    /// and yields null, so callers must check for null.
    /// </summary>
    public static EthernetSettings EthernetSettingsFactory(string Record)
    {
      try
      {
        using (var fs = IOService.OpenReadOnly(Record, false))
        {
          System.Xml.Serialization.XmlSerializer bf = new System.Xml.Serialization.XmlSerializer(typeof(EthernetSettings));
          return (EthernetSettings)bf.Deserialize(fs);
        }
      }
      catch (Exception) { }
      return null;
    }

    /// <summary>
    /// Returns false instead of throwing when opening or serializing fails.
    /// </summary>
    public bool EthernetSettingsStore(string Location)
    {
      try
      {
        var fs = IOService.OpenCreateOnly(Location, false, false, false);

        System.Xml.Serialization.XmlSerializer bf = new System.Xml.Serialization.XmlSerializer(typeof(EthernetSettings));
        bf.Serialize(fs, this);
        fs.Flush();
        fs.Close();
      }
      catch (Exception) 
      {
        return false;
      }
      return true;
    }
  }
}
