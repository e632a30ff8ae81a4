// Stand-in for the SharpKml library (KML writer), which no package registry serves here.
// Only the members drarovel calls, written from those callers; it writes KML 2.2 XML.
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace SharpKml.Dom
{
    /// <summary>A StyleMap: pairs of a state and the style to use in it.</summary>
    public class StyleMapCollection : StyleSelector, IEnumerable<Pair>
    {
        private readonly List<Pair> _pairs = new List<Pair>();

        public void Add(Pair pair)
        {
            _pairs.Add(pair);
        }

        public IEnumerator<Pair> GetEnumerator()
        {
            return _pairs.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _pairs.GetEnumerator();
        }

        internal override void Write(XmlWriter writer)
        {
            StartWithId(writer, "StyleMap");
            foreach (Pair pair in _pairs)
            {
                pair.Write(writer);
            }
            writer.WriteEndElement();
        }
    }
}
