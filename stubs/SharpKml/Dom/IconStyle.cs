// Stand-in for the SharpKml library (KML writer), which no package registry serves here.
// Only the members drarovel calls, written from those callers; it writes KML 2.2 XML.
using System;
using System.Xml;

namespace SharpKml.Dom
{
    public class IconStyle : ColorStyle
    {
        /// <summary>The icon image, given by its address.</summary>
        public class IconLink : Element
        {
            public IconLink(Uri href)
            {
                Href = href;
            }

            public Uri Href { get; set; }

            internal override void Write(XmlWriter writer)
            {
                Start(writer, "Icon");
                if (Href != null) Leaf(writer, "href", Href.OriginalString);
                writer.WriteEndElement();
            }
        }

        public double? Scale { get; set; }
        public IconLink Icon { get; set; }

        internal override void Write(XmlWriter writer)
        {
            StartWithId(writer, "IconStyle");
            WriteColor(writer);
            Leaf(writer, "scale", Scale);
            if (Icon != null) Icon.Write(writer);
            writer.WriteEndElement();
        }
    }
}
