using System;
using System.Collections.Generic;
using System.Management;

namespace Tools
{
    /// <summary>
    /// Reads identifiers of this computer for the licence's machine key. Each method adds its
    /// values to the list in a fixed order. Values that WMI cannot give (no WMI, no such class or
    /// property) are not added.
    /// </summary>
    public static class ComputerID
    {
        /// <summary>
        /// Adds the BIOS manufacturer, serial number and version.
        /// </summary>
        public static void GetBiosInfo(ref List<string> info)
        {
            AddWmiValues("Win32_BIOS", new string[] { "Manufacturer", "SerialNumber", "Version" }, info);
        }

        /// <summary>
        /// Adds the machine name, then the processor id and the motherboard serial number.
        /// </summary>
        public static void GetMachineInfo(ref List<string> info)
        {
            info.Add(Environment.MachineName);
            AddWmiValues("Win32_Processor", new string[] { "ProcessorId" }, info);
            AddWmiValues("Win32_BaseBoard", new string[] { "SerialNumber" }, info);
        }

        private static void AddWmiValues(string wmiClass, string[] properties, List<string> info)
        {
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM " + wmiClass))
                {
                    foreach (ManagementObject mo in searcher.Get())
                    {
                        foreach (string property in properties)
                        {
                            object value = mo[property];
                            if (value != null)
                                info.Add(value.ToString().Trim());
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
