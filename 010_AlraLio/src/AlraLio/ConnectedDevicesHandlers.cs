using System;
using System.Collections.Generic;
using System.Linq;

namespace AlraLio
{
    /// <summary>
    /// This class manage all open port related to the device plugged on a COM port
    /// 
    /// </summary>
    public class ConnectedDevicesHandlers
    {
        /// <summary>
        /// Raised only when a device's connection state flips, with the new state; the invoke sites
        /// do not check for null, so a subscriber must be attached before any select or update
        /// call.
        /// </summary>
        public event ConnectionEvent _ConnectionEvents;
        public delegate void ConnectionEvent(object sender, InfoConnectionDevice e);
        /// <summary>
        /// Carries either the full list of known devices or a selection name, never both.
        /// </summary>
        public event DeviceUpdate _DeviceUpdateEvents;
        public delegate void DeviceUpdate(object sender, InfoDeviceUpdate e);

        // list of device names on selected ports and not on selected ports
        private Dictionary<string, string> DNameDevice = new Dictionary<string, string>();
        /// <summary>
        /// Shares its keys with DNameDevice; every method adds and removes from both together, so
        /// the indexer lookups never miss.
        /// </summary>
        private Dictionary<string, bool> DDeviceConnected = new Dictionary<string, bool>();
        // key device name, value connection open or not
        public ConnectedDevicesHandlers()
        {
        }
        public class InfoConnectionDevice : EventArgs
        {
            public string DeviceName = null;
            public bool connected = false;
            public string Device = null;
            public InfoConnectionDevice(string device, bool con)
            {
                DeviceName = device;
                connected = con;
                Device = device;
            }
        }
        public class InfoDeviceUpdate : EventArgs
        {
            public List<string> DeviceNames = null;
            public string DeviceNameSelection = "";
            /// <summary>
            /// new list of Device connected
            /// </summary>
            /// <param name="devicenames"></param>
            public InfoDeviceUpdate(List<string> devicenames)
            {
                DeviceNames = devicenames;
            }
            /// <summary>
            /// select one device in the list
            /// </summary>
            /// <param name="DeviceNameSelected"></param>
            public InfoDeviceUpdate(string DeviceNameSelected)
            {
                DeviceNameSelection = DeviceNameSelected;
            }
            public bool Empty
            {
                get {
                    // True for the selection constructor, since it leaves DeviceNames null.
                    return (DeviceNames == null || DeviceNames.Count() == 0) ?true:false;
                }
            }
            public bool Selection
            {
                get
                {
                    return (DeviceNameSelection != null && DeviceNameSelection.Count()>0) ? true : false;
                }
            }
        }
        /// <summary>
        /// allow randomly access to the management of connection with a device 
        /// </summary>
        /// <param name="DeviceName"></param>
        public void SelectOneDevice(string DeviceName)
        {
            // Walks every known device so that, after the call, at most the chosen one stays
            // connected; a name not in the list disconnects them all but raises no update.
            foreach (KeyValuePair<string, string> kvp in DNameDevice)
            {
                if (kvp.Key == DeviceName)
                {
                    if (!DDeviceConnected[DeviceName])
                    {
                        DDeviceConnected[DeviceName] = true;
                        // Only a state change raises the event, so selecting an already connected
                        // device sends no second connect.
                        _ConnectionEvents(this, new InfoConnectionDevice(DNameDevice[DeviceName], true));
                    }
                    _DeviceUpdateEvents(this, new InfoDeviceUpdate(DeviceName));
                }
                else if (DDeviceConnected[kvp.Key])
                {
                    DDeviceConnected[kvp.Key] = false;
                    _ConnectionEvents(this, new InfoConnectionDevice(DNameDevice[kvp.Key], false));
                }
            }
        }
        /// <summary>
        /// allow to connect all devices known 
        /// </summary>
        public void SelectAllDevices()
        {
            foreach (KeyValuePair<string, string> kvp in DNameDevice)
            {
                if (!DDeviceConnected[kvp.Key])
                {
                    DDeviceConnected[kvp.Key] = true;
                    _ConnectionEvents(this, new InfoConnectionDevice(DNameDevice[kvp.Key], true));
                }
            }
            // The update carries the fixed label "All devices" as its selection name, not a key.
            _DeviceUpdateEvents(this, new InfoDeviceUpdate("All devices"));
        }

        /// <summary>
        /// a list of connected device is send as argument "LDevices"
        /// it look what is new and what lost
        /// then it update the device list and the list of connected devices
        /// </summary>
        public void UpdateDevices(List<string> LDevices)
        {
            // Works on a copy so the comparison cannot alter the caller's list.
            List<string> LD = new List<string>();
            foreach (string l in LDevices)
            {
                LD.Add(l);
            }
            // L1 holds names new in LD and L2 names no longer present; the lists are applied only
            // when this returns true.
            if (Tools.ToolList.TL_CompareList(DNameDevice.Keys.ToList(), LD, out List<string> L1, out List<string> L2) == true)
            {
                // disconnect and remove devices that are not included
                foreach (string n in L2)
                {
                    // A closed device is removed without an event; only open connections are
                    // reported as closed.
                    if (DDeviceConnected[n])
                    {
                        _ConnectionEvents(this, new InfoConnectionDevice(DNameDevice[n], false));
                    }
                    DDeviceConnected.Remove(n);
                    DNameDevice.Remove(n);
                }
                foreach (string d in L1)
                {
                    // New devices start disconnected and need a select call to open.
                    DDeviceConnected.Add(d, false);
                    // Add throws on a repeated key, so a name given twice in LDevices fails here.
                    foreach (string s in LDevices)
                    {
                        if (s == d)
                        {
                            DNameDevice.Add(d, s);
                        }
                    }
                }
            }
          
            // Sent even when nothing changed, so listeners always get the current key list.
            _DeviceUpdateEvents(this, new InfoDeviceUpdate(DNameDevice.Keys.ToList()));

        }
        public List<string> GetDevicesNameForSelection()
        {
            return DDeviceConnected.Keys.ToList();
        }
    }
}
