/*
 * Builds the KML styles and the per-fix geometry shared by GNSS placemarks, and picks each
 * placemark's style through one static colour scheme index. A static constructor fills twelve
 * colour slots and turns each into normal styles, highlight styles and style maps that pair them,
 * all held in static arrays. AddStylesToKml writes these arrays into a Document so later style
 * references resolve. ColorSchemeIndex chooses which slot every style accessor returns: user
 * choices are wrapped into the first nine, while GetPlacemarkStyleUri can move it to one of the
 * last three by the slope between this fix and the next. Subclasses supply the positions, and this
 * class draws a point, a start-to-end line and arrow-tip lines.
 */
using System;
using System.Collections.Generic;
using drarovel.Gnss;
using drarovel.Nmea;
using drarovel.Nmea.Messages;
using drarovel.Nmea.Messages.GNSS;
using SharpKml.Base;
using SharpKml.Dom;

namespace drarovel.KML
{
    /// <summary>
    /// Abstract base for a placemark built from one NMEA sequence and the next one; all style state
    /// is static, so every instance in the process shares one scheme selection.
    /// </summary>
    internal abstract class PlacemarkGNSS : GenericPlacemark
    {
        /// <summary>
        /// Slope classes; each value plus COLOR_SCHEME_COLLECTION_CLASSIC gives its table slot, so
        /// SUPERIOR maps to 9, BETWEEN to 10 and INFERIOR to 11.
        /// </summary>
        private enum SLOPE_SKIN
        {
            SUPERIOR,
            BETWEEN,
            INFERIOR,
        }

        /// <summary>
        /// Written by the constructor only when slope colouring is requested; once any instance
        /// turns it on, later instances keep it on with the last trigger given, since nothing here
        /// sets it back to false.
        /// </summary>
        protected static bool _SlopeGNSS { get; set; }
        protected static double _SlopeTrigger { get; set; }
        /// <summary>
        /// Copied from each constructor call, so it holds the value of the most recently
        /// constructed placemark.
        /// </summary>
        public static bool _NoFixPrintOut { get; set; }

        /// <summary>
        /// Total number of colour slots; both colour tables and every style array must hold exactly
        /// this many entries, or the init loops index past their end.
        /// </summary>
        private const int COLOR_SCHEME_COLLECTION = 12;
        /// <summary>
        /// Number of slots a user can pick; ColorSchemeIndex wraps its value into 0 to 8, leaving 9
        /// to 11 for the slope classes.
        /// </summary>
        private const int COLOR_SCHEME_COLLECTION_CLASSIC = 9;

        /// <summary>
        /// Filled once by InitGnssIcons; the normal and highlight tables share one slot layout, so
        /// index i in each describes the same scheme.
        /// </summary>
        private static List<Color32> COLOR_SCHEME_COLLECTION_TABLE_NORMAL;
        private static List<Color32> COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT;

        #region Static methods

        /// <summary>
        /// Must run before the style builders, because they read the icon properties and both
        /// colour tables; it also resets the scheme index to 0.
        /// </summary>
        private static void InitGnssIcons()
        {
            GnssStartIcon = GenericPlacemark.SquareIcon;
            GnssEndIcon   = GenericPlacemark.CircleIcon;
            GnssPmIcon    = GenericPlacemark.CircleIcon;
            ColorSchemeIndex = 0;

            COLOR_SCHEME_COLLECTION_TABLE_NORMAL = new List<Color32>();
            COLOR_SCHEME_COLLECTION_TABLE_NORMAL.Add(new Color32(255, 255,   0, 0));        // Standard
            COLOR_SCHEME_COLLECTION_TABLE_NORMAL.Add(new Color32(255, 255,  80, 0));
            COLOR_SCHEME_COLLECTION_TABLE_NORMAL.Add(new Color32(255, 255, 100, 0));
            COLOR_SCHEME_COLLECTION_TABLE_NORMAL.Add(new Color32(255, 255, 120, 0));
            COLOR_SCHEME_COLLECTION_TABLE_NORMAL.Add(new Color32(255, 255, 140, 0));
            COLOR_SCHEME_COLLECTION_TABLE_NORMAL.Add(new Color32(255, 255, 160, 0));
            COLOR_SCHEME_COLLECTION_TABLE_NORMAL.Add(new Color32(255, 255, 180, 0));
            COLOR_SCHEME_COLLECTION_TABLE_NORMAL.Add(new Color32(255, 255, 200, 0));
            COLOR_SCHEME_COLLECTION_TABLE_NORMAL.Add(new Color32(255, 255, 255, 255));     // Rallye Colors
            COLOR_SCHEME_COLLECTION_TABLE_NORMAL.Add(new Color32(255,   0, 255, 0));
            COLOR_SCHEME_COLLECTION_TABLE_NORMAL.Add(new Color32(255, 255, 255, 0));
            COLOR_SCHEME_COLLECTION_TABLE_NORMAL.Add(new Color32(255, 0, 165, 255));

            COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT = new List<Color32>();
            COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT.Add(new Color32(255, 255,   0, 0));     // Standard
            COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT.Add(new Color32(255, 255,  80, 80));
            COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT.Add(new Color32(255, 255, 100, 100));
            COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT.Add(new Color32(255, 255, 120, 120));
            COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT.Add(new Color32(255, 255, 140, 140));
            COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT.Add(new Color32(255, 255, 160, 160));
            COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT.Add(new Color32(255, 255, 180, 180));
            COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT.Add(new Color32(255, 255, 200, 200));
            COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT.Add(new Color32(255, 255, 255, 255));   // Rallye Colors
            COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT.Add(new Color32(255, 0, 255, 0));
            COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT.Add(new Color32(255, 255, 255, 0));
            COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT.Add(new Color32(255, 0, 165, 255));
        }

        /// <summary>
        /// Builds one start, end and placemark style per slot from the normal colour table; the
        /// label and line style objects are created once per slot and shared by all three styles of
        /// that slot.
        /// </summary>
        private static void InitGnssNormalStyle()
        {
            _GnssNormalColor   = new Color32[COLOR_SCHEME_COLLECTION];
            _StartNormalStyle  = new Style[COLOR_SCHEME_COLLECTION];
            _EndNormalStyle    = new Style[COLOR_SCHEME_COLLECTION];
            _PmNormalStyle     = new Style[COLOR_SCHEME_COLLECTION];

            for (int i = 0; i < COLOR_SCHEME_COLLECTION; ++i)
            {
                _GnssNormalColor[i] = COLOR_SCHEME_COLLECTION_TABLE_NORMAL[i];

                // A label scale of 0 hides labels in the normal state; the highlight styles show
                // them at 0.8.
                var NormalStyleLabel = new LabelStyle
                {
                    Scale = 0,
                    Color = _GnssNormalColor[i],
                };
                var NormalStyleLine = new LineStyle
                {
                    Width = 4,
                    Color = _GnssNormalColor[i],
                };

                #region NormalStyle
                // STYLE_START_NORMAL
                _StartNormalStyle[i] = new Style
                {
                    Id    = "STYLE_GNSS_START_NORMAL_" + i,
                    Label = NormalStyleLabel,
                    Line  = NormalStyleLine,
                    Icon  = new IconStyle
                    {
                        Icon  = GnssStartIcon,
                        Scale = 0.5,
                        Color = _GnssNormalColor[i],
                    }
                };

                // STYLE_END_NORMAL
                _EndNormalStyle[i] = new Style
                {
                    Id    = "STYLE_GNSS_END_NORMAL_" + i,
                    Label = NormalStyleLabel,
                    Line  = NormalStyleLine,
                    Icon  = new IconStyle
                    {
                        Icon  = GnssEndIcon,
                        Scale = 0.2,
                        Color = new Color32(255, 255, 255, 255),
                    }
                };

                // STYLE_PM_NORMAL
                _PmNormalStyle[i] = new Style
                {
                    Id    = "STYLE_GNSS_PM_NORMAL_" + i,
                    Label = NormalStyleLabel,
                    Line  = NormalStyleLine,
                    Icon  = new IconStyle
                    {
                        Icon  = GnssPmIcon,
                        Scale = 0.2,
                        Color = _GnssNormalColor[i],
                    }
                };
                #endregion
            }
        }

        /// <summary>
        /// Mirrors InitGnssNormalStyle with the highlight table, wider lines (8 against 4) and
        /// larger icons, so the highlight state draws the same placemark bigger.
        /// </summary>
        private static void InitGnssHighlightStyle()
        {
            _GnssHighlightColor = new Color32[COLOR_SCHEME_COLLECTION];
            _StartHighlightStyle = new Style[COLOR_SCHEME_COLLECTION];
            _EndHighlightStyle = new Style[COLOR_SCHEME_COLLECTION];
            _PmHighlightStyle = new Style[COLOR_SCHEME_COLLECTION];

            for (int i = 0; i < COLOR_SCHEME_COLLECTION; ++i)
            {
                _GnssHighlightColor[i] = COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT[i];

                var HighlightStyleLabel = new LabelStyle
                {
                    Scale = 0.8,
                    Color = _GnssHighlightColor[i],
                };
                var HighlightStyleLine = new LineStyle
                {
                    Width = 8,
                    Color = _GnssHighlightColor[i],
                };

                #region HighlightStyle
                // STYLE_START_HIGHLIGHT
                _StartHighlightStyle[i] = new Style
                {
                    Id    = "STYLE_GNSS_START_HIGHLIGHT_" + i,
                    Label = HighlightStyleLabel,
                    Line  = HighlightStyleLine,
                    Icon  = new IconStyle
                    {
                        Icon  = GnssStartIcon,
                        Scale = 1,
                        Color = _GnssHighlightColor[i],
                    }
                };

                // STYLE_END_HIGHLIGHT
                _EndHighlightStyle[i] = new Style
                {
                    Id    = "STYLE_GNSS_END_HIGHLIGHT_" + i,
                    Label = HighlightStyleLabel,
                    Line  = HighlightStyleLine,
                    Icon  = new IconStyle
                    {
                        Icon  = GnssEndIcon,
                        Scale = 0.7,
                        Color = new Color32(255, 240, 248, 255),
                    }
                };

                // STYLE_PM_HIGHLIGHT
                _PmHighlightStyle[i] = new Style
                {
                    Id    = "STYLE_GNSS_PM_HIGHLIGHT_" + i,
                    Label = HighlightStyleLabel,
                    Line  = HighlightStyleLine,
                    Icon  = new IconStyle
                    {
                        Icon  = GnssPmIcon,
                        Scale = 0.7,
                        Color = _GnssHighlightColor[i],
                    }
                };
                #endregion
            }
        }

        /// <summary>
        /// Needs the normal and highlight styles to exist already, because each pair points at them
        /// through GetIdUri, their id as a URI; a style map for slot i only ever links styles of
        /// the same slot.
        /// </summary>
        private static void InitGnssStyleMap()
        {
            _StartStyleMap = new StyleMapCollection[COLOR_SCHEME_COLLECTION];
            _EndStyleMap   = new StyleMapCollection[COLOR_SCHEME_COLLECTION];
            _PmStyleMap    = new StyleMapCollection[COLOR_SCHEME_COLLECTION];

            for (int i = 0; i < COLOR_SCHEME_COLLECTION; ++i)
            {
                _StartStyleMap[i] = new StyleMapCollection();
                _StartStyleMap[i].Id = "STYLE_GNSS_START_" + i;
                _StartStyleMap[i].Add(new Pair
                {
                    State    = StyleState.Normal,
                    StyleUrl = _StartNormalStyle[i].GetIdUri(),
                });
                _StartStyleMap[i].Add(new Pair
                {
                    State    = StyleState.Highlight,
                    StyleUrl = _StartHighlightStyle[i].GetIdUri(),
                });

                _EndStyleMap[i] = new StyleMapCollection();
                _EndStyleMap[i].Id = "STYLE_GNSS_END_" + i;
                _EndStyleMap[i].Add(new Pair
                {
                    State    = StyleState.Normal,
                    StyleUrl = _EndNormalStyle[i].GetIdUri(),
                });
                _EndStyleMap[i].Add(new Pair
                {
                    State    = StyleState.Highlight,
                    StyleUrl = _EndHighlightStyle[i].GetIdUri(),
                });

                _PmStyleMap[i] = new StyleMapCollection();
                _PmStyleMap[i].Id = "STYLE_GNSS_PM_" + i;
                _PmStyleMap[i].Add(new Pair
                {
                    State    = StyleState.Normal,
                    StyleUrl = _PmNormalStyle[i].GetIdUri(),
                });
                _PmStyleMap[i].Add(new Pair
                {
                    State    = StyleState.Highlight,
                    StyleUrl = _PmHighlightStyle[i].GetIdUri(),
                });
            }
        }

        /// <summary>
        /// Icon links read by the style builders; setting them later does not change styles the
        /// static constructor has already built.
        /// </summary>
        public static IconStyle.IconLink GnssStartIcon { get; set; }
        public static IconStyle.IconLink GnssEndIcon { get; set; }
        public static IconStyle.IconLink GnssPmIcon { get; set; }

        /// <summary>
        /// Colours of the current slot; valid for any index from 0 to 11, including the slope
        /// slots.
        /// </summary>
        public static Color32 GnssNormalColor { get { return _GnssNormalColor[ColorSchemeIndex]; } }
        public static Color32 GnssHighlightColor { get { return _GnssHighlightColor[ColorSchemeIndex]; } }

        /// <summary>
        /// Wraps any value modulo 9, so for example 10 becomes 1 and callers of this setter can
        /// only reach the classic sets.
        /// </summary>
        static public int ColorSchemeIndex
        {
            get { return _ColorSchemeIndex; }
            set { _ColorSchemeIndex = value % COLOR_SCHEME_COLLECTION_CLASSIC; }
        }

        /// <summary>
        /// Stores the index without the modulo and is the only way to reach the slope slots 9 to
        /// 11; it changes the same static field, so every accessor below follows it until
        /// ColorSchemeIndex is set again.
        /// </summary>
        static private int SlopeColorSchemeIndex
        {
            set { _ColorSchemeIndex = value; }
        }

        /// <summary>
        /// Each accessor returns the entry at the current static index, so its result depends on
        /// the last scheme or slope choice made by any placemark.
        /// </summary>
        public static Style StartNormalStyle { get { return _StartNormalStyle[ColorSchemeIndex]; } }
        public static Style StartHighlightStyle { get { return _StartHighlightStyle[ColorSchemeIndex]; } }
        public static StyleMapCollection StartStyleMap { get { return _StartStyleMap[ColorSchemeIndex]; } }

        public static Style EndNormalStyle { get { return _EndNormalStyle[ColorSchemeIndex]; } }
        public static Style EndHighlightStyle { get { return _EndHighlightStyle[ColorSchemeIndex]; } }
        public static StyleMapCollection EndStyleMap { get { return _EndStyleMap[ColorSchemeIndex]; } }

        public static Style PmNormalStyle { get { return _PmNormalStyle[ColorSchemeIndex]; } }
        public static Style PmHighlightStyle { get { return _PmHighlightStyle[ColorSchemeIndex]; } }
        public static StyleMapCollection PmStyleMap { get { return _PmStyleMap[ColorSchemeIndex]; } }

        #endregion Static methods

        private static Color32[] _GnssNormalColor;
        private static Color32[] _GnssHighlightColor;

        private static int _ColorSchemeIndex;

        private static Style[] _StartNormalStyle;
        private static Style[] _StartHighlightStyle;
        private static StyleMapCollection[] _StartStyleMap;

        private static Style[] _EndNormalStyle;
        private static Style[] _EndHighlightStyle;
        private static StyleMapCollection[] _EndStyleMap;

        private static Style[] _PmNormalStyle;
        private static Style[] _PmHighlightStyle;
        private static StyleMapCollection[] _PmStyleMap;

        private GGA _gga;
        /// <summary>
        /// Parsed GGA message of this sequence, fetched on first use and cached; IsFixQualityOk and
        /// GetPlacemarkStyleUri read GGA again directly instead.
        /// </summary>
        protected GGA gga
        {
            get
            {
                if (_gga == null)
                {
                    _gga = Seq.Get(ESentenceID.GGA).As<GGA>();
                }
                return _gga;
            }
        }

        /// <summary>
        /// Slope angle in degrees as a boxed double, or null until GetPlacemarkStyleUri has
        /// computed it for this instance; the description code uses the null check to choose
        /// between a number and a placeholder.
        /// </summary>
        protected object SlopeGNSS
        {
            get
            {
                if (_SlopeGNSSAngle != null)
                {
                    return (double)_SlopeGNSSAngle;
                }
                else
                {
                    return null;
                }
            }

            private set
            {
                _SlopeGNSSAngle = (double)value;
            }
        }

        private object _SlopeGNSSAngle;

        /// <summary>
        /// Order matters: icons and colour tables first, then the two style sets, then the style
        /// maps that link them by id.
        /// </summary>
        static PlacemarkGNSS()
        {
            InitGnssIcons();
            InitGnssNormalStyle();
            InitGnssHighlightStyle();
            InitGnssStyleMap();
        }

        /// <summary>
        /// Writes all 108 style objects, nine per slot across twelve slots, so a placemark can
        /// reference any scheme, the slope ones included, whichever index was current when the
        /// document is written.
        /// </summary>
        public static void AddStylesToKml(Document kmlDoc)
        {
            for (int i = 0; i < COLOR_SCHEME_COLLECTION; ++i)
            {
                kmlDoc.AddStyle(_StartStyleMap[i]);
                kmlDoc.AddStyle(_StartNormalStyle[i]);
                kmlDoc.AddStyle(_StartHighlightStyle[i]);
                kmlDoc.AddStyle(_EndStyleMap[i]);
                kmlDoc.AddStyle(_EndNormalStyle[i]);
                kmlDoc.AddStyle(_EndHighlightStyle[i]);
                kmlDoc.AddStyle(_PmStyleMap[i]);
                kmlDoc.AddStyle(_PmNormalStyle[i]);
                kmlDoc.AddStyle(_PmHighlightStyle[i]);
            }
        }

        /// <summary>
        /// Stores the print-out flag and, only when slope colouring is requested, the trigger angle
        /// in degrees, both into the shared static fields.
        /// </summary>
        public PlacemarkGNSS(Sequence seq, Sequence nextseq, int fixId, bool NoFixPrintOut = false, bool SlopeGNSS = false, double Slope_Trigger = 0d)
                : base(seq, nextseq, fixId, NoFixPrintOut)
        {
            _NoFixPrintOut = NoFixPrintOut;
            if (SlopeGNSS)
            {
                _SlopeGNSS = true;
                _SlopeTrigger = Slope_Trigger;
            }
        }

        /// <summary>
        /// Returns the milliseconds between this sequence and the next, capping any gap over 1500
        /// to 1000, and -1 when either sequence is missing; for example 1200 stays 1200 while 3000
        /// becomes 1000.
        /// </summary>
        public double DeltaTime()
        {
            if (NextSeq != null && Seq != null)
            {
                var deltaTime = NextSeq.GetDateTime() - Seq.GetDateTime();
                if (deltaTime.TotalMilliseconds > 1500)
                    return 1000;
                else
                    return deltaTime.TotalMilliseconds;
            }
            return -1;
        }

        /// <summary>
        /// Combines three parts in order: a point at PStart, a line from PStart to PEnd, and the
        /// arrow-tip lines from GetArrowTipGeometry.
        /// </summary>
        protected override MultipleGeometry GetPlacemarkGeometry()
        {
            // ADD 1m POINT Geometry
            MultipleGeometry multi = new MultipleGeometry();
            Point pStart = new Point();
            pStart.AltitudeMode = PmAltitudeMode;
            pStart.Coordinate = PStart;
            multi.AddGeometry(pStart);

            // LINESTRING START–END
            LineString lsTrack = new LineString();
            lsTrack.Tessellate = Tessellate;
            lsTrack.AltitudeMode = PmAltitudeMode;
            lsTrack.Coordinates = new CoordinateCollection();
            lsTrack.Coordinates.Add(PStart);
            lsTrack.Coordinates.Add(PEnd);
            multi.AddGeometry(lsTrack);

            // ADD 1m ARROWTIP Geometry
            // List all LineString with arrow according to arrow look scale
            LineString[] lsArrowTip = GetArrowTipGeometry();
            foreach (var line in lsArrowTip)
            {
                multi.AddGeometry(line);
            }

            return multi;
        }
        /// <summary>
        /// Accepts only GPS, DGPS and PPS fixes; every other GGA fix quality counts as not OK.
        /// </summary>
        protected override bool IsFixQualityOk()
        {
            EFixQuality fixquality = Seq.Get(ESentenceID.GGA).As<GGA>().FixQuality;
            return fixquality == EFixQuality.GPS || fixquality == EFixQuality.DGPS || fixquality == EFixQuality.PPS;
        }

        protected override string GetDescriptionTemplate()
        {
            return Properties.Resources.PlacemarkGNSS_HTML_Description;
        }
        protected override Uri GetPlacemarkStyleUri()
        {
            // A fix at or below the stop speed threshold gets the start style map of the current
            // slot and computes no slope.
            if (Speed <= MAXIMUM_SPEED_FOR_STOPPED_STATE_MPS)
            {
                return StartStyleMap.GetIdUri();
            }
            // Slope colouring runs only when it is enabled with a non-zero trigger; otherwise the
            // placemark style map of whatever slot is current is returned.
            if (_SlopeGNSS && _SlopeTrigger != 0)
            {
                try
                {
                    // Needs GGA in both sequences for the two altitudes and VTG in this one for
                    // ground speed; without them the neutral BETWEEN slot is used.
                    if (NextSeq != null && Seq.ContainsMessageID(ESentenceID.GGA) && NextSeq.ContainsMessageID(ESentenceID.GGA) && Seq.ContainsMessageID(ESentenceID.VTG))
                    {
                        GGA gga1 = Seq.Get(ESentenceID.GGA).As<GGA>();
                        GGA gga2 = NextSeq.Get(ESentenceID.GGA).As<GGA>();
                        VTG vtg1 = Seq.Get(ESentenceID.VTG).As<VTG>();
                        // Time between the two fixes, converted to seconds below so that speed
                        // times time gives the horizontal run.
                        TimeSpan dGGA = NextSeq.GetDateTime() - Seq.GetDateTime();

                        // Equal altitudes give 0 directly without dividing, which also covers a
                        // zero time gap or zero speed when the altitude does not change.
                        if (gga2.Altitude - gga1.Altitude == 0)
                        {
                            _SlopeGNSSAngle = 0.0d;
                        }
                        else
                        {
                            // Angle in degrees of rise over horizontal run; for example a 1 m
                            // climb at 10 per second over 1000 ms gives atan(1/10) = 5.71 degrees.
                            // A zero run with a non-zero climb divides to an infinity in double
                            // arithmetic, which Atan turns into plus or minus 90.
                            _SlopeGNSSAngle = 180 * Math.Atan((gga2.Altitude - gga1.Altitude)/(vtg1.SoGMPS * (dGGA.TotalMilliseconds / 1000))) / Math.PI;
                        }

                        // The trigger is applied symmetrically: with a trigger of 3, 5.71 picks
                        // SUPERIOR (slot 9), -5 picks INFERIOR (slot 11), and anything from -3 to
                        // 3 inclusive picks BETWEEN (slot 10).
                        if ((double)_SlopeGNSSAngle < -_SlopeTrigger)
                        {
                            SlopeColorSchemeIndex = (int)SLOPE_SKIN.INFERIOR + COLOR_SCHEME_COLLECTION_CLASSIC;
                        }
                        else if ((double)_SlopeGNSSAngle > _SlopeTrigger)
                        {
                            SlopeColorSchemeIndex = (int)SLOPE_SKIN.SUPERIOR + COLOR_SCHEME_COLLECTION_CLASSIC;
                        }
                        else
                        {
                            SlopeColorSchemeIndex = (int)SLOPE_SKIN.BETWEEN + COLOR_SCHEME_COLLECTION_CLASSIC;
                        }
                    }
                    else
                    {
                        SlopeColorSchemeIndex = (int)SLOPE_SKIN.BETWEEN + COLOR_SCHEME_COLLECTION_CLASSIC;
                    }
                }
                catch (Exception)
                {
                    // Any failure while reading the messages or computing the angle falls back to
                    // the BETWEEN slot instead of propagating.
                    SlopeColorSchemeIndex = (int)SLOPE_SKIN.BETWEEN + COLOR_SCHEME_COLLECTION_CLASSIC;
                }
            }
            // Returns the placemark style map for the index now current, which the slope branch
            // may just have changed for all later lookups as well.
            return PmStyleMap.GetIdUri();
        }

        /// <summary>
        /// Goes through ColorSchemeIndex, so a requested scheme is wrapped into 0 to 8 and never
        /// reaches the slope slots.
        /// </summary>
        protected override void SetColorSchemeIndex(int ColorScheme)
        {
            ColorSchemeIndex = ColorScheme;
        }
    }
}
