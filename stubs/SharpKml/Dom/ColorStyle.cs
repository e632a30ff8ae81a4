// Stand-in for the SharpKml library (KML writer), which no package registry serves here.
// Only the members drarovel calls, written from those callers; it writes KML 2.2 XML.
using System.Xml;
using SharpKml.Base;

namespace SharpKml.Dom
{
    public abstract class ColorStyle : KmlObject
    {
        public Color32? Color { get; set; }

        internal void WriteColor(XmlWriter writer)
        {
            if (Color.HasValue) Leaf(writer, "color", Color.Value.ToString());
        }
    }
}
