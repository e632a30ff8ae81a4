/*
 * Defines the base decoder, which records a device name, decoder name, mode and trigger, and a
 * static factory that turns a decoder type into a concrete decoder. For the two NMEA types the
 * factory also reads the product ID and, for TESEO2_STA8088, the binary image version. It uses
 * them to choose an input and an output payload file under directories taken from the user's
 * application settings. Binary, debug and RTCM decoders get no payload files, and SetMode and
 * SetTrigger override base members to update the stored mode and trigger.
 */
using System;
using System.IO.Ports;
using System.IO;
using System.Collections.Generic;
using Tools;

namespace GNSSStationCore
{
  public class Decoder : StreamPort, IDecoderSource
  {
    /// <summary>
    /// Each value selects one branch in FactoryDecoder; NMEA_3_X and NMEA_4_10 differ there only in
    /// the class created and the input payload file name.
    /// </summary>
    public enum DECODER_TYPE { NMEA_3_X, NMEA_4_10, BINARY, DEBUG, RTCM_3_5 };
    /// <summary>
    /// Both NMEA types map to the same prefix, so the prefix alone cannot tell NMEA_3_X from
    /// NMEA_4_10.
    /// </summary>
    public static Dictionary<DECODER_TYPE, String> DDECODER_PREFIX = new Dictionary<DECODER_TYPE, string>()
      {
        { DECODER_TYPE.NMEA_3_X, "NMEA" },
        { DECODER_TYPE.NMEA_4_10, "NMEA" },
        { DECODER_TYPE.BINARY, "BINARY" },
        { DECODER_TYPE.DEBUG, "DEBUG" },
        { DECODER_TYPE.RTCM_3_5, "RTCM" }
      };
    // Class members
    public String DeviceName
    {
      get;
      private set;
    }
    public String DecoderName
    {
      get;
      private set;
    }
    /// <summary>
    /// Returned by GetNMEAProxy; this class never assigns it, so it holds whatever a derived
    /// decoder sets.
    /// </summary>
    protected DataProxy<TMessage> _DataProxy
    {
      get;
      set;
    }
    public MODE Mode
    {
      get;
      private set;
    }
    public int Trigger
    {
      get;
      set;
    }
    public enum MODE { NORMAL, LIGHT, CLEAR_CACHE, TRIGGER, REQUEST };
    //Methods
    public Decoder(String devicename, String decodername, MODE mode = MODE.NORMAL) : base ("")
    {
      // The base port is always given an empty string; Mode is NORMAL when the caller passes none.
      DeviceName = devicename;
      DecoderName = decodername;
      Mode = mode;
    }
    /// <summary>
    /// Returns null for a decoder type not handled below. For the NMEA types a null teseoinfo (an
    /// assistance source) takes the default files; the other types do not use it.
    /// </summary>
    public static StreamPort FactoryDecoder(String devicename, DECODER_TYPE decoder_type, IMetaData imd, TeseoInfo teseoinfo = null)
    {
      // Every named DECODER_TYPE has a returning case, so the final null is reached only for a
      // value outside the enum, such as a cast int.
      switch (decoder_type)
      {
        case DECODER_TYPE.BINARY:
          return new DecoderBinary(devicename);
        case DECODER_TYPE.DEBUG:
          return new DecoderDebug(devicename, imd);
        case DECODER_TYPE.NMEA_3_X:
          // With a null teseoinfo the switch value is null, matches no product case and falls to
          // default, giving the STA8090 R8 input and output files.
          switch (teseoinfo?.GetProductID)
          {
            case ST_Product.product.GENERIC:
              return new DecoderNMEA(devicename, decoder_type, imd,
                Path.Combine(AppSettings.Settings.User.STA8100_NMEA_PayloadDirR9, "ConfigPayloadNMEA.xml"),
                Path.Combine(AppSettings.Settings.User.STA8090_NMEA_PayloadDirR8, "ConfigPayloadOutputNMEA.xml"));
            case ST_Product.product.TESEO2_STA8088:
              // The input directory depends on the binary image version: major 3 with minor above
              // 2 (for example 3.4) uses STA8088 R8, major 3 with minor 0 to 2 (for example 3.1)
              // uses R7, and any other major (for example 4.0) uses R8. The output file is the
              // STA8090 R8 one in all three. VersionNumbers needs two entries when the major is 3.
              if (teseoinfo.GetBinaryImageVersion.VersionNumbers[0] == 3)
              {
                if (teseoinfo.GetBinaryImageVersion.VersionNumbers[1] > 2)
                {
                  return new DecoderNMEA(devicename, decoder_type, imd,
                        Path.Combine(AppSettings.Settings.User.STA8088_NMEA_PayloadDirR8, "ConfigPayloadNMEA.xml"),
                        Path.Combine(AppSettings.Settings.User.STA8090_NMEA_PayloadDirR8, "ConfigPayloadOutputNMEA.xml"));
                }
                return new DecoderNMEA(devicename, decoder_type, imd,
                        Path.Combine(AppSettings.Settings.User.STA8088_NMEA_PayloadDirR7, "ConfigPayloadNMEA.xml"),
                        Path.Combine(AppSettings.Settings.User.STA8090_NMEA_PayloadDirR8, "ConfigPayloadOutputNMEA.xml"));
              }
              return new DecoderNMEA(devicename, decoder_type, imd,
                        Path.Combine(AppSettings.Settings.User.STA8088_NMEA_PayloadDirR8, "ConfigPayloadNMEA.xml"),
                        Path.Combine(AppSettings.Settings.User.STA8090_NMEA_PayloadDirR8, "ConfigPayloadOutputNMEA.xml"));
            case ST_Product.product.TESEO3_STA8089:
            case ST_Product.product.TESEO3_STA8090:
              return new DecoderNMEA(devicename, decoder_type, imd,
                        Path.Combine(AppSettings.Settings.User.STA8090_NMEA_PayloadDirR8, "ConfigPayloadNMEA.xml"),
                        Path.Combine(AppSettings.Settings.User.STA8090_NMEA_PayloadDirR8, "ConfigPayloadOutputNMEA.xml"));
            // Only this product takes both files from the STA8100 R9 directory; GENERIC shares its
            // input directory but keeps the STA8090 R8 output file.
            case ST_Product.product.TESEO5:
              return new DecoderNMEA(devicename, decoder_type, imd,
                Path.Combine(AppSettings.Settings.User.STA8100_NMEA_PayloadDirR9, "ConfigPayloadNMEA.xml"),
                Path.Combine(AppSettings.Settings.User.STA8100_NMEA_PayloadDirR9, "ConfigPayloadOutputNMEA.xml"));

            default:
              return new DecoderNMEA(devicename, decoder_type, imd,
                        Path.Combine(AppSettings.Settings.User.STA8090_NMEA_PayloadDirR8, "ConfigPayloadNMEA.xml"),
                        Path.Combine(AppSettings.Settings.User.STA8090_NMEA_PayloadDirR8, "ConfigPayloadOutputNMEA.xml"));
          }
        // Mirrors the NMEA_3_X choice case by case, but creates DecoderNMEA_410 and reads
        // ConfigPayloadNMEA_V410.xml as input; the output file choice is unchanged.
        case DECODER_TYPE.NMEA_4_10:
          switch (teseoinfo?.GetProductID)
          {
            case ST_Product.product.GENERIC:
              return new DecoderNMEA_410(devicename, decoder_type, imd,
                Path.Combine(AppSettings.Settings.User.STA8100_NMEA_PayloadDirR9, "ConfigPayloadNMEA_V410.xml"),
                Path.Combine(AppSettings.Settings.User.STA8090_NMEA_PayloadDirR8, "ConfigPayloadOutputNMEA.xml"));
            case ST_Product.product.TESEO2_STA8088:
              if (teseoinfo.GetBinaryImageVersion.VersionNumbers[0] == 3)
              {
                if (teseoinfo.GetBinaryImageVersion.VersionNumbers[1] > 2)
                {
                  return new DecoderNMEA_410(devicename, decoder_type, imd,
                        Path.Combine(AppSettings.Settings.User.STA8088_NMEA_PayloadDirR8, "ConfigPayloadNMEA_V410.xml"),
                        Path.Combine(AppSettings.Settings.User.STA8090_NMEA_PayloadDirR8, "ConfigPayloadOutputNMEA.xml"));
                }
                return new DecoderNMEA_410(devicename, decoder_type, imd,
                        Path.Combine(AppSettings.Settings.User.STA8088_NMEA_PayloadDirR7, "ConfigPayloadNMEA_V410.xml"),
                        Path.Combine(AppSettings.Settings.User.STA8090_NMEA_PayloadDirR8, "ConfigPayloadOutputNMEA.xml"));
              }
              return new DecoderNMEA_410(devicename, decoder_type, imd,
                        Path.Combine(AppSettings.Settings.User.STA8088_NMEA_PayloadDirR8, "ConfigPayloadNMEA_V410.xml"),
                        Path.Combine(AppSettings.Settings.User.STA8090_NMEA_PayloadDirR8, "ConfigPayloadOutputNMEA.xml"));
            case ST_Product.product.TESEO3_STA8089:
            case ST_Product.product.TESEO3_STA8090:
              return new DecoderNMEA_410(devicename, decoder_type, imd,
                        Path.Combine(AppSettings.Settings.User.STA8090_NMEA_PayloadDirR8, "ConfigPayloadNMEA_V410.xml"),
                        Path.Combine(AppSettings.Settings.User.STA8090_NMEA_PayloadDirR8, "ConfigPayloadOutputNMEA.xml"));
            case ST_Product.product.TESEO5:
              return new DecoderNMEA_410(devicename, decoder_type, imd,
                Path.Combine(AppSettings.Settings.User.STA8100_NMEA_PayloadDirR9, "ConfigPayloadNMEA_V410.xml"),
                Path.Combine(AppSettings.Settings.User.STA8100_NMEA_PayloadDirR9, "ConfigPayloadOutputNMEA.xml"));
            default:
              return new DecoderNMEA_410(devicename, decoder_type, imd,
                        Path.Combine(AppSettings.Settings.User.STA8090_NMEA_PayloadDirR8, "ConfigPayloadNMEA_V410.xml"),
                        Path.Combine(AppSettings.Settings.User.STA8090_NMEA_PayloadDirR8, "ConfigPayloadOutputNMEA.xml"));
          }
        case DECODER_TYPE.RTCM_3_5:
          return new DecoderRTCM(devicename);
      }
      return null;
    }
    public DataProxy<TMessage> GetNMEAProxy()
    {
      return _DataProxy;
    }
    /// <summary>
    /// REQUEST leaves the stored Mode untouched, yet the argument is still returned, so with Mode
    /// NORMAL, SetMode(REQUEST) returns REQUEST while Mode stays NORMAL.
    /// </summary>
    public override MODE SetMode(MODE mode)
    {
      if (mode != MODE.REQUEST)
      {
        Mode = mode;
      }
      return mode;
    }
    /// <summary>
    /// Null acts as a query and returns the current Trigger unchanged; any other argument must be a
    /// boxed int, since the unboxing cast throws InvalidCastException otherwise, even for a boxed
    /// long.
    /// </summary>
    public override Object SetTrigger(Object trigger)
    {
      if (trigger == null)
      {
        return Trigger;
      }
      Trigger = (int)trigger; 
      return Trigger;
    }
  }
  /// <summary>
  /// A decoder with the fixed name Binary in NORMAL mode, adding nothing to the base class.
  /// </summary>
  internal class DecoderBinary : Decoder
  {
    public DecoderBinary(String DeviceName)
      : base(DeviceName, "Binary", MODE.NORMAL)
    { 
    }
  }
}
