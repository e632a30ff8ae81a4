/*
 * Event argument types that carry results of device operations to subscribers. Most hold only a
 * success flag, while others add a percentage, a generated password and product identifier, device
 * data with labels and an acknowledgement, or a device name with a sequence index.
 */
using System;

namespace GNSSStationCore
{
    public class CounterEventArgs : EventArgs
    {
        /// <summary>
        /// No range is enforced here, so a value outside 0 to 100 passes through unchanged.
        /// </summary>
        public int PerCent;
    }
    public class LoadEphemEventArgs : EventArgs
    {
        public bool success;
    }
    public class LoadAlmanacEventArgs : EventArgs
    {
        public bool success;
    }
    public class InitTimeEventArgs : EventArgs
    {
        public bool success;
    }
    public class CYRIVEL_SatSeedEventArgs : EventArgs
    {
        public bool success;
    }
    public class CYRIVEL_RcvPasswordGenEventArgs : EventArgs
    {
        public string password;
        public bool success;
    }
    public class CYRIVEL_RcvPasswordGen8EventArgs : EventArgs
    {
        public string password;
        public string productID;
        public bool success;
    }
    /// <summary>
    /// Ответ устройства на запрос параметров.\Меняющихся параметров
    /// </summary>
    public class DeviceEventArgs : EventArgs
    {
        public string dev_name;
        /// <summary>
        /// Nothing here keeps CDBId and cdbid in step; whoever raises the event sets each one.
        /// </summary>
        public string CDBId;
        public UInt16 cdbid;
        public string[] label;
        public string data;
        public bool ack;
        /// <summary>
        /// Имя устройства из которого пришли данные
        /// </summary>
        public string device;
    }

    public class InfoEventArgs : EventArgs
    {
        public string Device;
        public UInt64 SeqIdx;
    }
}
