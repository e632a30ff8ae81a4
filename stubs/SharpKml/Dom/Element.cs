// Stand-in for the SharpKml library (KML writer), which no package registry serves here.
// Only the members drarovel calls, written from those callers; it writes KML 2.2 XML.
using System.Globalization;
using System.Xml;
using SharpKml.Base;

namespace SharpKml.Dom
{
    /// <summary>Base of every KML node; each node writes its own XML.</summary>
    public abstract class Element
    {
        internal abstract void Write(XmlWriter writer);

        internal static void Start(XmlWriter writer, string name)
        {
            writer.WriteStartElement(name, Serializer.KmlNamespace);
        }

        internal static void Leaf(XmlWriter writer, string name, string value)
        {
            if (value != null)
            {
                writer.WriteElementString(name, Serializer.KmlNamespace, value);
            }
        }

        internal static void Leaf(XmlWriter writer, string name, double? value)
        {
            if (value.HasValue)
            {
                Leaf(writer, name, value.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        internal static void Leaf(XmlWriter writer, string name, bool? value)
        {
            if (value.HasValue)
            {
                Leaf(writer, name, value.Value ? "1" : "0");
            }
        }

        internal static void Leaf(XmlWriter writer, string name, AltitudeMode? value)
        {
            if (value.HasValue)
            {
                string text = value.Value.ToString();
                Leaf(writer, name, char.ToLowerInvariant(text[0]) + text.Substring(1));
            }
        }
    }
}
