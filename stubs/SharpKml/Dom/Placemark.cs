// Stand-in for the SharpKml library (KML writer), which no package registry serves here.
// Only the members drarovel calls, written from those callers; it writes KML 2.2 XML.
using System.Xml;

namespace SharpKml.Dom
{
    public class Placemark : Feature
    {
        public Geometry Geometry { get; set; }

        internal override void Write(XmlWriter writer)
        {
            StartWithId(writer, "Placemark");
            WriteFeatureChildren(writer);
            if (Geometry != null) Geometry.Write(writer);
            writer.WriteEndElement();
        }
    }
}
