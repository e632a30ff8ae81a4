// Stand-in for the SharpKml library (KML writer), which no package registry serves here.
// Only the members drarovel calls, written from those callers; it writes KML 2.2 XML.
using System;
using System.Xml;

namespace SharpKml.Dom
{
    public abstract class Feature : KmlObject
    {
        public string Name { get; set; }
        public Snippet Snippet { get; set; }
        public Description Description { get; set; }
        public TimePrimitive Time { get; set; }
        public Uri StyleUrl { get; set; }

        /// <summary>The children every feature shares, in KML 2.2 order.</summary>
        internal void WriteFeatureChildren(XmlWriter writer)
        {
            Leaf(writer, "name", Name);
            if (Snippet != null) Snippet.Write(writer);
            if (Description != null) Description.Write(writer);
            if (Time != null) Time.Write(writer);
            if (StyleUrl != null) Leaf(writer, "styleUrl", StyleUrl.OriginalString);
        }
    }
}
