// Stand-in for the SharpKml library (KML writer), which no package registry serves here.
// Only the members drarovel calls, written from those callers; it writes KML 2.2 XML.
using System.Xml;

namespace SharpKml.Dom
{
    public class LineStyle : ColorStyle
    {
        public double? Width { get; set; }

        internal override void Write(XmlWriter writer)
        {
            StartWithId(writer, "LineStyle");
            WriteColor(writer);
            Leaf(writer, "width", Width);
            writer.WriteEndElement();
        }
    }
}
