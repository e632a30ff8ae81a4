// Stand-in for the SharpKml library (KML writer), which no package registry serves here.
// Only the members drarovel calls, written from those callers; it writes KML 2.2 XML.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using SharpKml.Base;

namespace SharpKml.Dom
{
    /// <summary>The coordinates element: tuples lon,lat[,alt] separated by blanks.</summary>
    public class CoordinateCollection : Element, IEnumerable<Vector>
    {
        private readonly List<Vector> _points = new List<Vector>();

        public int Count { get { return _points.Count; } }

        public void Add(Vector point)
        {
            _points.Add(point);
        }

        public IEnumerator<Vector> GetEnumerator()
        {
            return _points.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _points.GetEnumerator();
        }

        internal override void Write(XmlWriter writer)
        {
            Leaf(writer, "coordinates", string.Join("\n", _points.Select(p => p.ToString())));
        }
    }
}
