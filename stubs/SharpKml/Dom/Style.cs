// Stand-in for the SharpKml library (KML writer), which no package registry serves here.
// Only the members drarovel calls, written from those callers; it writes KML 2.2 XML.
using System.Xml;

namespace SharpKml.Dom
{
    public class Style : StyleSelector
    {
        public IconStyle Icon { get; set; }
        public LabelStyle Label { get; set; }
        public LineStyle Line { get; set; }

        internal override void Write(XmlWriter writer)
        {
            StartWithId(writer, "Style");
            if (Icon != null) Icon.Write(writer);
            if (Label != null) Label.Write(writer);
            if (Line != null) Line.Write(writer);
            writer.WriteEndElement();
        }
    }
}
