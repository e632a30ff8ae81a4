/*
 * Holds an assistance station's name, its decoder types and the settings for one connection,
 * either serial or Ethernet. Each factory overload fills exactly one of the two settings fields
 * and leaves the other at its default value.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;
using Tools;
using Tools.GNSS;

namespace GNSSStationCore
{
    [Serializable]
    public class AssistanceStationIdentity
    {
        public string AssistanceName;
        public TSerialSettings SerialSettings;
        public EthernetSettings Eth_settings;
        public List<Decoder.DECODER_TYPE> Decoders;


        /// <summary>
        /// Serial variant: Eth_settings keeps its default value. The list reference is stored as
        /// given, so later changes the caller makes to the list also show up here.
        /// </summary>
        public static AssistanceStationIdentity Factory(string assistanceName, TSerialSettings serialSettings, List<Decoder.DECODER_TYPE> lMainSerialdecoders)
        {

            return new AssistanceStationIdentity()
            {
                AssistanceName = assistanceName,
                SerialSettings = serialSettings,
                Decoders = lMainSerialdecoders
            };
        }

        /// <summary>
        /// Ethernet variant: SerialSettings keeps its default value. The decoder list reference is
        /// stored directly, as in the serial overload.
        /// </summary>
        public static AssistanceStationIdentity Factory(string assistanceName, EthernetSettings eth_settings, List<Decoder.DECODER_TYPE> lMainSerialdecoders)
        {

            return new AssistanceStationIdentity()
            {
                AssistanceName = assistanceName,
                Eth_settings = eth_settings,
                Decoders = lMainSerialdecoders
            };
        }
    }
}
