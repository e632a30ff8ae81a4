// Stand-in for the SharpKml library (KML writer), which no package registry serves here.
// Only the members drarovel calls, written from those callers; it writes KML 2.2 XML.
using System.Xml;

namespace SharpKml.Dom
{
    /// <summary>Balloon text; HTML is written escaped, which KML readers show as HTML.</summary>
    public class Description : Element
    {
        public string Text { get; set; }

        internal override void Write(XmlWriter writer)
        {
            Leaf(writer, "description", Text ?? "");
        }
    }
}
