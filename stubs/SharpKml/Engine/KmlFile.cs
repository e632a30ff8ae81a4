// Stand-in for the SharpKml library (KML writer), which no package registry serves here.
// Only the members drarovel calls, written from those callers; it writes KML 2.2 XML.
using System.IO;
using SharpKml.Base;
using SharpKml.Dom;

namespace SharpKml.Engine
{
    /// <summary>A KML document ready to save: its root element.</summary>
    public class KmlFile
    {
        private KmlFile(Element root)
        {
            Root = root;
        }

        public Element Root { get; private set; }

        /// <summary>
        /// duplicates tells whether elements may share an id; this stand-in keeps the tree as
        /// given and does not index ids.
        /// </summary>
        public static KmlFile Create(Element root, bool duplicates)
        {
            return new KmlFile(root);
        }

        public void Save(Stream stream)
        {
            new Serializer().Serialize(Root, stream);
        }
    }
}
