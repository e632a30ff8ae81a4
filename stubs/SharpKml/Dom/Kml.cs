// Stand-in for the SharpKml library (KML writer), which no package registry serves here.
// Only the members drarovel calls, written from those callers; it writes KML 2.2 XML.
using System.Xml;
using SharpKml.Base;

namespace SharpKml.Dom
{
    /// <summary>The root kml element, holding one feature.</summary>
    public class Kml : Element
    {
        public Feature Feature { get; set; }

        internal override void Write(XmlWriter writer)
        {
            writer.WriteStartElement("kml", Serializer.KmlNamespace);
            if (Feature != null) Feature.Write(writer);
            writer.WriteEndElement();
        }
    }
}
