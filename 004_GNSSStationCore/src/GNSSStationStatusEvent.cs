/*
 * Event arguments carrying a device name and a connection state, both fixed at construction; OFF
 * is 0 and ON is 1.
 */
using System;

namespace GNSSStationCore
{
    public class GNSSStationStatusEvent : EventArgs
    {
        public enum CONNECTED { OFF = 0, ON = 1 }

        public CONNECTED connection { get; private set; }
        public string DeviceName { get; private set; }

        public GNSSStationStatusEvent(string devicename, CONNECTED status)
        {
            this.connection = status;
            this.DeviceName = devicename;
        }
    }
}
