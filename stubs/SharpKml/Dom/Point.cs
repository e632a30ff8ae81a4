// Stand-in for the SharpKml library (KML writer), which no package registry serves here.
// Only the members drarovel calls, written from those callers; it writes KML 2.2 XML.
using System.Xml;
using SharpKml.Base;

namespace SharpKml.Dom
{
    public class Point : Geometry
    {
        public Vector Coordinate { get; set; }
        public AltitudeMode? AltitudeMode { get; set; }

        internal override void Write(XmlWriter writer)
        {
            StartWithId(writer, "Point");
            Leaf(writer, "altitudeMode", AltitudeMode);
            if (Coordinate != null) Leaf(writer, "coordinates", Coordinate.ToString());
            writer.WriteEndElement();
        }
    }
}
