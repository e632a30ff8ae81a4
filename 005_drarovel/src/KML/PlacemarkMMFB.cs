/*
 * Turns one PSTMDRMMFB message from a sentence sequence into a KML point placemark whose popup
 * reports that message's validity flags and error values. The message is looked up in the sequence
 * on first use and cached for the rest of the placemark's life. One set of styles is built when
 * the class is first used and shared by every instance. AddStylesToKml must add those styles to
 * the KML document so the style URI each placemark returns can resolve there.
 */
using System;
using drarovel.Nmea.Messages;
using drarovel.Nmea.Messages.ST;
using SharpKml.Dom;
using SharpKml.Base;
using drarovel.Nmea;
using drarovel.Properties;
namespace drarovel.KML
{
    internal class PlacemarkMMFB : GenericPlacemark
    {
        private static int ColorSchemeIndex = 0;

        public static SharpKml.Dom.Style NormalStyle { get; private set; }

        public static SharpKml.Dom.Style HighlightStyle { get; private set; }

        public static SharpKml.Dom.StyleMapCollection StyleMap { get; private set; }

        private PSTMDRMMFB _mmfb;
        /// <summary>
        /// The first access fetches and casts the sequence's PSTMDRMMFB entry, and later accesses
        /// reuse the cached instance.
        /// </summary>
        private PSTMDRMMFB mmfb
        {
            get
            {
                if (_mmfb == null)
                {
                    _mmfb = Seq.Get(ESentenceID.PSTMDRMMFB).As<PSTMDRMMFB>();
                }
                return _mmfb;
            }
        }

        /// <summary>
        /// Builds a normal and a highlight style that share the circle icon. The normal style has
        /// label scale 0 and a small icon, and the highlight style shows the label at 0.8 with a
        /// larger icon and a wider line.
        /// </summary>
        private static void InitStyle()
        {
            Color32 transparentColor = new Color32(0xFF, 0xFF, 0xFF, 0x00);
            Color32 semiTransparentColor = new Color32(0xFF, 0xFF, 0xFF, 0x7F);

            // Normal style
            NormalStyle = new Style();
            NormalStyle.Id = "STYLE_MMFB_NORMAL_0";
            NormalStyle.Label = new LabelStyle();
            NormalStyle.Label.Scale = 0;
            NormalStyle.Label.Color = transparentColor;
            NormalStyle.Line = new LineStyle();
            NormalStyle.Line.Width = 4;
            NormalStyle.Line.Color = transparentColor;
            NormalStyle.Icon = new IconStyle();
            NormalStyle.Icon.Icon = CircleIcon;
            NormalStyle.Icon.Scale = 0.2;
            NormalStyle.Icon.Color = transparentColor;

            // Highlight style
            HighlightStyle = new Style();
            HighlightStyle.Id = "STYLE_MMFB_HIGHLIGHT_0";
            HighlightStyle.Label = new LabelStyle();
            HighlightStyle.Label.Scale = 0.8;
            HighlightStyle.Label.Color = semiTransparentColor;
            HighlightStyle.Line = new LineStyle();
            HighlightStyle.Line.Width = 8;
            HighlightStyle.Line.Color = semiTransparentColor;
            HighlightStyle.Icon = new IconStyle();
            HighlightStyle.Icon.Icon = CircleIcon;
            HighlightStyle.Icon.Scale = 0.7;
            HighlightStyle.Icon.Color = semiTransparentColor;

            // Style Map
            StyleMap = new StyleMapCollection();
            // The placemarks point at this map's id, not at the two styles directly.
            StyleMap.Id = "STYLE_MMFB_0";
            // Each pair links a display state to a style by its id URI, so a viewer can swap the
            // normal style for the highlight style when a placemark is highlighted.
            StyleMap.Add(new Pair { State = StyleState.Normal, StyleUrl = NormalStyle.GetIdUri() });
            StyleMap.Add(new Pair { State = StyleState.Highlight, StyleUrl = HighlightStyle.GetIdUri() });
        }

        /// <summary>
        /// Runs once before the first use of the class, so the three static style properties are
        /// set before AddStylesToKml or GetPlacemarkStyleUri reads them.
        /// </summary>
        static PlacemarkMMFB()
        {
            InitStyle();
        }

        /// <summary>
        /// Adds the map and both styles it refers to, so the style URIs used by each placemark
        /// resolve within this document.
        /// </summary>
        public static void AddStylesToKml(Document kmlDoc)
        {
            kmlDoc.AddStyle(StyleMap);
            kmlDoc.AddStyle(NormalStyle);
            kmlDoc.AddStyle(HighlightStyle);
        }

        public PlacemarkMMFB(Sequence seq, int FixId)
            : base(seq, null, FixId, false)
        {
        }

        protected override void ComputeMToLon()
        {
            M_to_lon = M_TO_LAT;
        }

        protected override void ComputeStartPoint()
        {
            // Uses the message's latitude, longitude and altitude as the only point of this
            // placemark.
            PStart = new Vector(mmfb.Latitude.AsDecimalDegree().Value, mmfb.Longitude.AsDecimalDegree().Value, mmfb.Altitude);
        }

        /// <summary>
        /// Returns a single point at PStart, with no line or arrow.
        /// </summary>
        protected override MultipleGeometry GetPlacemarkGeometry()
        {
            MultipleGeometry retval = new MultipleGeometry();

            Point p = new Point();
            p.AltitudeMode = PmAltitudeMode;
            p.Coordinate = PStart;
            retval.AddGeometry(p);
            return retval;
        }

        /// <summary>
        /// Supplies the values that the HTML description template in the resources fills in.
        /// </summary>
        protected override object GetDescriptionTemplateScope()
        {
            return new
            {
                Timestamp = mmfb.Timestamp,
                LatitudeValidity = mmfb.LatitudeValidity, LongitudeValidity = mmfb.LongitudeValidity, HeightValidity = mmfb.HeightValidity, HeadingValidity = mmfb.HeadingValidity,
                LatitudeError = mmfb.LatitudeError, LongitudeError = mmfb.LongitudeError, HeightError = mmfb.HeightError, HeadingError = mmfb.HeadingError,
            };
        }

        protected override string GetDescriptionTemplate()
        {
            return Resources.PlacemarkMMFB_HTML_Description;
        }

        /// <summary>
        /// Accepts the fix when at least one of the five validity flags is set, and rejects it only
        /// when all five are false.
        /// </summary>
        protected override bool IsFixQualityOk()
        {
            return mmfb.AltitudeValidity || mmfb.LongitudeValidity || mmfb.LatitudeValidity || mmfb.HeadingValidity || mmfb.HeightValidity;
        }

        protected override Uri GetPlacemarkStyleUri()
        {
            return StyleMap.GetIdUri();
        }

        /// <summary>
        /// This placemark is a lone point, so it draws no arrow and has no end point, speed or
        /// heading.
        /// </summary>
        protected override bool IncludeArrow { get { return false; } }
        protected override void ComputeEndPoint() { }
        protected override void ComputeSpeedAndHeading() { }

        protected override bool SequenceContainsRequiredMessages()
        {
            // Checks for this class's own message first, then passes the check on to the base
            // class's requirements.
            if (Seq.ContainsMessageID(ESentenceID.PSTMDRMMFB) == false)
            {
                return false;
            }
            return base.SequenceContainsRequiredMessages();
        }

        protected override void SetColorSchemeIndex(int ColorScheme)
        {
            ColorSchemeIndex = ColorScheme;
        }
    }
}
