/*
 * Gives the running assembly's version, read by reflection, as dotted text.
 */
using System.Reflection;

namespace DecodePayloadBinary
{
    public static class Info
    {
        // Version
        public static string AssemblyVersion
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }
    }
}
