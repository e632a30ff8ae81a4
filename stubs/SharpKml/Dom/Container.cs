// Stand-in for the SharpKml library (KML writer), which no package registry serves here.
// Only the members drarovel calls, written from those callers; it writes KML 2.2 XML.
using System.Collections.Generic;
using System.Xml;

namespace SharpKml.Dom
{
    public abstract class Container : Feature
    {
        private readonly List<Feature> _features = new List<Feature>();

        public IEnumerable<Feature> Features { get { return _features; } }

        public void AddFeature(Feature feature)
        {
            _features.Add(feature);
        }

        /// <summary>Removes the first child feature with this id; false when none has it.</summary>
        public bool RemoveFeature(string id)
        {
            int index = _features.FindIndex(f => f.Id == id);
            if (index < 0)
            {
                return false;
            }
            _features.RemoveAt(index);
            return true;
        }

        internal void WriteFeatures(XmlWriter writer)
        {
            foreach (Feature feature in _features)
            {
                feature.Write(writer);
            }
        }
    }
}
