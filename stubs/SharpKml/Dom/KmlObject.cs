// Stand-in for the SharpKml library (KML writer), which no package registry serves here.
// Only the members drarovel calls, written from those callers; it writes KML 2.2 XML.
using System.Xml;

namespace SharpKml.Dom
{
    /// <summary>A node that may carry an id attribute.</summary>
    public abstract class KmlObject : Element
    {
        public string Id { get; set; }

        internal void StartWithId(XmlWriter writer, string name)
        {
            Start(writer, name);
            if (Id != null)
            {
                writer.WriteAttributeString("id", Id);
            }
        }
    }
}
