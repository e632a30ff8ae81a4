// Stand-in for System.Management (WMI), which Mono does not implement: called members only.
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;

namespace System.Management
{
    /// <summary>
    /// The Win32_SerialPort instances of this machine: DeviceID is the port name as SerialPort
    /// lists it, Description is the USB interface or product name the kernel gives the device
    /// (/sys/class/tty/NAME/device/interface, then .../product one level up), else
    /// "Communications Port".
    /// </summary>
    internal static class Win32SerialPorts
    {
        internal static List<KeyValuePair<string, string>> List()
        {
            List<KeyValuePair<string, string>> ports = new List<KeyValuePair<string, string>>();
            foreach (string name in SerialPort.GetPortNames())
            {
                ports.Add(new KeyValuePair<string, string>(name, Describe(name)));
            }
            return ports;
        }

        private static string Describe(string portName)
        {
            string device = Path.Combine("/sys/class/tty", Path.GetFileName(portName), "device");
            foreach (string file in new[] { Path.Combine(device, "interface"), Path.Combine(device, "..", "product") })
            {
                try
                {
                    if (File.Exists(file))
                    {
                        string text = File.ReadAllText(file).Trim();
                        if (text.Length > 0)
                        {
                            return text;
                        }
                    }
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
            return "Communications Port";
        }
    }
}
