/*
 * Event data carrying a device name and an event kind; the factory methods build instances without
 * a device for update-all and connect-all notices.
 */
using System;

namespace AlraLio
{
    public class TSessionEventArgs : EventArgs
    {
        public string Device { get; set; }

        public enum evt
        {
            GENERIC, EDIT_DEVICE, UPDATE_DEVICES, CONNECT_ALL
        };
        public evt Event { get; set; }

        public TSessionEventArgs(string device, evt evts)
        {
            Device = device;
            Event = evts;
        }

        public TSessionEventArgs(string device)
        {
            Device = device;
            // With no kind given, the event is treated as GENERIC.
            Event = evt.GENERIC;;
        }

        /// <summary>
        /// Leaves Device null, and Event becomes GENERIC because it is the enum's first member and
        /// so its default value.
        /// </summary>
        public TSessionEventArgs()
        {
            
        }

        public static TSessionEventArgs UpdateDevice()
        {
            return new TSessionEventArgs()
            {
                Event = evt.UPDATE_DEVICES
            };
        }

        public static TSessionEventArgs ConnectAllDevice()
        {
            return new TSessionEventArgs()
            {
                Event = evt.CONNECT_ALL
            };
        }
    }
}
