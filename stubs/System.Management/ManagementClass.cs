// Stand-in for System.Management (WMI), which Mono does not implement: called members only.
using System.Collections.Generic;

namespace System.Management
{
    /// <summary>
    /// A WMI class given by name. Only Win32_SerialPort has instances here (see Win32SerialPorts);
    /// any other class has none.
    /// </summary>
    public class ManagementClass : ManagementObject
    {
        private readonly string className;

        public ManagementClass(string path)
        {
            this.className = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            return new ManagementObjectCollection(Instances(this.className));
        }

        internal static List<ManagementObject> Instances(string className)
        {
            List<ManagementObject> instances = new List<ManagementObject>();
            if (string.Equals(className, "Win32_SerialPort", StringComparison.OrdinalIgnoreCase))
            {
                foreach (KeyValuePair<string, string> port in Win32SerialPorts.List())
                {
                    ManagementObject instance = new ManagementObject();
                    instance["DeviceID"] = port.Key;
                    instance["Description"] = port.Value;
                    instances.Add(instance);
                }
            }
            return instances;
        }
    }
}
