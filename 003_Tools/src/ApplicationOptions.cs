/*
 * Holds one static integer option, separate from the AppSettings property of the same name.
 */
using System.Xml.Serialization;

namespace Tools
{
    public static class ApplicationOptions
    {
        public static int OffsetDBIndexMultiplicity { get; set; }
    }
}
