// Stand-in for the SharpKml library (KML writer), which no package registry serves here.
// Only the members drarovel calls, written from those callers; it writes KML 2.2 XML.
using System.Xml;

namespace SharpKml.Dom
{
    public class Folder : Container
    {
        internal override void Write(XmlWriter writer)
        {
            StartWithId(writer, "Folder");
            WriteFeatureChildren(writer);
            WriteFeatures(writer);
            writer.WriteEndElement();
        }
    }
}
