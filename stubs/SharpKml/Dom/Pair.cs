// Stand-in for the SharpKml library (KML writer), which no package registry serves here.
// Only the members drarovel calls, written from those callers; it writes KML 2.2 XML.
using System;
using System.Xml;

namespace SharpKml.Dom
{
    public class Pair : KmlObject
    {
        public StyleState State { get; set; }
        public Uri StyleUrl { get; set; }

        internal override void Write(XmlWriter writer)
        {
            StartWithId(writer, "Pair");
            Leaf(writer, "key", State == StyleState.Highlight ? "highlight" : "normal");
            if (StyleUrl != null) Leaf(writer, "styleUrl", StyleUrl.OriginalString);
            writer.WriteEndElement();
        }
    }
}
