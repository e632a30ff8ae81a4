using System;

namespace AlraLio
{
    /// <summary>
    /// To pass message relative to counter information
    /// </summary>
    public class CounterEventArgs : EventArgs
    {
        /// <summary>
        /// The percentage of progress, set by whoever raises the event.
        /// </summary>
        public int PerCent;
        public CounterEventArgs()
        {
        }
    }
    /// <summary>
    /// To pass message relative to Auth seed generation
    /// </summary>
    public class CYRIVEL_SatSeedEventArgs : EventArgs
    {
        public bool success;
        public CYRIVEL_SatSeedEventArgs() { }
    }
    /// <summary>
    /// To pass message relative to Receiver password generation
    /// </summary>
    public class CYRIVEL_RcvPasswordGenEventArgs : EventArgs
    {
        public string password;
        public CYRIVEL_RcvPasswordGenEventArgs() { }
    }
    /// <summary>
    /// To pass message relative to arrived GPS element data to DBTable
    /// </summary>
    public class DeviceEventArgs : EventArgs
    {
        public string dev_name;
        public string CDBId;
        /// <summary>
        /// Holds the field labels for the data; it may be null if the sender does not fill it.
        /// </summary>
        public string[] label;
        public string data;
        public bool ack;
        public DeviceEventArgs() { }
    }
    /// <summary>
    /// To pass message relative to sys infos (device and sequence index)
    /// </summary>
    public class InfoEventArgs : EventArgs
    {
        public Data.TDevice Device;
        /// <summary>
        /// The position of the data in the captured sequence for this device.
        /// </summary>
        public ulong SeqIdx;
        public InfoEventArgs() { }
    }
}
