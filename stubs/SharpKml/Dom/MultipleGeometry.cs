// Stand-in for the SharpKml library (KML writer), which no package registry serves here.
// Only the members drarovel calls, written from those callers; it writes KML 2.2 XML.
using System.Collections.Generic;
using System.Xml;

namespace SharpKml.Dom
{
    /// <summary>Written as MultiGeometry.</summary>
    public class MultipleGeometry : Geometry
    {
        private readonly List<Geometry> _geometries = new List<Geometry>();

        public IEnumerable<Geometry> Geometry { get { return _geometries; } }

        public void AddGeometry(Geometry geometry)
        {
            _geometries.Add(geometry);
        }

        internal override void Write(XmlWriter writer)
        {
            StartWithId(writer, "MultiGeometry");
            foreach (Geometry geometry in _geometries)
            {
                geometry.Write(writer);
            }
            writer.WriteEndElement();
        }
    }
}
