// Stand-in for the SharpKml library (KML writer), which no package registry serves here.
// Only the members drarovel calls, written from those callers; it writes KML 2.2 XML.
using System.Globalization;
using System.Xml;

namespace SharpKml.Dom
{
    public class Snippet : Element
    {
        public Snippet()
        {
            MaximumLines = 2;
        }

        public string Text { get; set; }
        public int MaximumLines { get; set; }

        internal override void Write(XmlWriter writer)
        {
            Start(writer, "Snippet");
            writer.WriteAttributeString("maxLines", MaximumLines.ToString(CultureInfo.InvariantCulture));
            writer.WriteString(Text ?? "");
            writer.WriteEndElement();
        }
    }
}
