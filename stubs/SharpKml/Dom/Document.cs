// Stand-in for the SharpKml library (KML writer), which no package registry serves here.
// Only the members drarovel calls, written from those callers; it writes KML 2.2 XML.
using System.Collections.Generic;
using System.Xml;

namespace SharpKml.Dom
{
    public class Document : Container
    {
        private readonly List<StyleSelector> _styles = new List<StyleSelector>();

        public IEnumerable<StyleSelector> Styles { get { return _styles; } }

        public void AddStyle(StyleSelector style)
        {
            _styles.Add(style);
        }

        public void ClearStyles()
        {
            _styles.Clear();
        }

        internal override void Write(XmlWriter writer)
        {
            StartWithId(writer, "Document");
            WriteFeatureChildren(writer);
            foreach (StyleSelector style in _styles)
            {
                style.Write(writer);
            }
            WriteFeatures(writer);
            writer.WriteEndElement();
        }
    }
}
