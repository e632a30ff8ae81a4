// Stand-in for the SharpKml library (KML writer), which no package registry serves here.
// Only the members drarovel calls, written from those callers; it writes KML 2.2 XML.
using System.Xml;

namespace SharpKml.Dom
{
    public class LineString : Geometry
    {
        public CoordinateCollection Coordinates { get; set; }
        public bool? Tessellate { get; set; }
        public AltitudeMode? AltitudeMode { get; set; }

        internal override void Write(XmlWriter writer)
        {
            StartWithId(writer, "LineString");
            Leaf(writer, "tessellate", Tessellate);
            Leaf(writer, "altitudeMode", AltitudeMode);
            if (Coordinates != null) Coordinates.Write(writer);
            writer.WriteEndElement();
        }
    }
}
