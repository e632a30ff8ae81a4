// Stand-in for the SharpKml library (KML writer), which no package registry serves here.
// Only the members drarovel calls, written from those callers; it writes KML 2.2 XML.
using System.Globalization;

namespace SharpKml.Base
{
    /// <summary>A KML colour: alpha, blue, green, red, written as the hex text aabbggrr.</summary>
    public struct Color32
    {
        public Color32(byte alpha, byte blue, byte green, byte red)
        {
            Alpha = alpha;
            Blue = blue;
            Green = green;
            Red = red;
        }

        public byte Alpha { get; }
        public byte Blue { get; }
        public byte Green { get; }
        public byte Red { get; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:x2}{1:x2}{2:x2}{3:x2}", Alpha, Blue, Green, Red);
        }
    }
}
