/*
 * Holds the settings for one assistance connection: a name, whether it connects at startup, the
 * link type, and both an Ethernet and a serial settings object. Two static dictionaries convert
 * the link type to and from its text name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GNSSStationCore;

namespace AlraLio.Assistance
{
    [Serializable]
    public class AssistanceSetup
    {
        public enum AssistanceType
        {
            UART, 
            ETHERNET
        };

        /// <summary>
        /// Keys are case-sensitive and match the enum names exactly, so the indexer throws
        /// KeyNotFoundException for "uart".
        /// </summary>
        public static Dictionary<string, AssistanceType> DString2AssistanceType = new Dictionary<string, AssistanceType>()
        {
            {"UART", AssistanceType.UART},
            {"ETHERNET", AssistanceType.ETHERNET}

        };


        public static Dictionary<AssistanceType, string> DAssistanceType2String = new Dictionary<AssistanceType, string>()
        {
            {AssistanceType.UART,"UART"},
            {AssistanceType.ETHERNET,"ETHERNET"}

        };

        public AssistanceType AssType;
        public EthernetSettings EthSetup;
        public TSerialSettings SerialSetup;   // from Teseo assistance

        public string AssistanceName;
        public bool ConnectAtStartup;

        /// <summary>
        /// Fields keep their defaults: AssType UART (value 0), settings null, ConnectAtStartup
        /// false.
        /// </summary>
        public AssistanceSetup()
        {

        }
    }
}
