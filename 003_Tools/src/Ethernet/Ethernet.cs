/*
 * Connection vocabulary for Ethernet links: the CnxSte states, a display label for each state, and
 * Settings, which holds a host name and a port.
 */
using System;
using System.Collections.Generic;

namespace Tools.Ethernet
{
    public static class Ethernet
    {
        /// <summary>
        /// Display label for each connection state.
        /// </summary>
        public static Dictionary<CnxSte, String> CnxSteLabel = new Dictionary<CnxSte, String>()
            {
                {CnxSte.CONNECTED,"CONNECTED"},
                {CnxSte.CONNECTING,"CONNECTING"},
                {CnxSte.DISCONNECTING,"DISCONNECTING"},
                {CnxSte.DISCONNECTED,"DISCONNECTED"},
                {CnxSte.ERROR,"ERROR"},
                {CnxSte.IDLE,"IDLE"}
            };

        public enum CnxSte { IDLE, CONNECTING, CONNECTED,ERROR, DISCONNECTING, DISCONNECTED };
        public class Settings
        {
            public String HostName { get; set; }
            /// <summary>
            /// Int16 holds at most 32767, so port numbers above that cannot be stored here.
            /// </summary>
            public Int16 PortNumber { get; set; }
        }
    }
}
