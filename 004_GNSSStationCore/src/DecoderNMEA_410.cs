/*
 * Defines an NMEA 4.10 decoder type that passes every constructor argument unchanged to
 * DecoderNMEA and changes no behaviour.
 */
using System;
using System.Text;

namespace GNSSStationCore
{
  public class DecoderNMEA_410 : DecoderNMEA
  {
    public DecoderNMEA_410(
      String DeviceName,
      GNSSStationCore.Decoder.DECODER_TYPE dectype,
      IMetaData imd,
      String NMEAFileDescriptorIn,
      String NMEAFileDescriptorOut)
        : base(DeviceName, dectype, imd, NMEAFileDescriptorIn, NMEAFileDescriptorOut)
    {

    }
  }
}
