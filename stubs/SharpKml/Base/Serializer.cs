// Stand-in for the SharpKml library (KML writer), which no package registry serves here.
// Only the members drarovel calls, written from those callers; it writes KML 2.2 XML.
using System.IO;
using System.Text;
using System.Xml;
using SharpKml.Dom;

namespace SharpKml.Base
{
    /// <summary>Writes an element tree as KML 2.2 XML (UTF-8). The stream is left open.</summary>
    public class Serializer
    {
        public const string KmlNamespace = "http://www.opengis.net/kml/2.2";

        public void Serialize(Element root, Stream stream)
        {
            XmlWriterSettings settings = new XmlWriterSettings
            {
                Encoding = new UTF8Encoding(false),
                Indent = true,
                CloseOutput = false
            };
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                writer.WriteStartDocument();
                if (!(root is Kml))
                {
                    writer.WriteStartElement("kml", KmlNamespace);
                }
                root.Write(writer);
                if (!(root is Kml))
                {
                    writer.WriteEndElement();
                }
                writer.WriteEndDocument();
            }
        }
    }
}
