/*
 * Builds one KML placemark for each NMEA fix sequence of a dead-reckoning track. Each placemark is
 * a point at the GGA position and, when a VTG message is present, a short segment with an arrow
 * toward where the reported speed and track lead. A static constructor builds, once, eleven color
 * schemes of start, end and track-point styles with their style maps. AddStylesToKml writes all of
 * them into the KML document, and each placemark selects one by URI through the shared static
 * ColorSchemeIndex. That index is set by SetColorSchemeIndex or, when slope coloring is on, by
 * GetPlacemarkStyleUri from the AHRS or barometer slope, and it stays in effect for placemarks
 * built later. Description data for the HTML template is gathered from GGA, VTG and the PSTMDR
 * messages, using placeholder text for each message the sequence lacks.
 */
using System;
using System.Collections.Generic;
using drarovel.Gnss;
using drarovel.Nmea;
using drarovel.Nmea.Messages;
using drarovel.Nmea.Messages.GNSS;
using drarovel.Nmea.Messages.ST;
using drarovel.Utils;
using Properties = drarovel.Properties.Resources;
using SharpKml.Base;
using SharpKml.Dom;
using Color = SharpKml.Base.Color32;

namespace drarovel.KML
{
  /// <summary>
  /// Placemark for dead-reckoning fixes that overrides the base placemark's hooks to supply
  /// position, geometry, styling and description data from the sequence's messages; the DR message
  /// fields and slope settings are static, so all instances share them and each call or constructor
  /// overwrites them.
  /// </summary>
  class PlacemarkDR : GenericPlacemark
  {
    #region Constants

    // number of different color schemes defined, i.e. the length of
    // per-color scheme (table) collections
    private const int COLOR_SCHEME_COLLECTION = 11;

    /// <summary>
    /// Count of the regular schemes; indices 8 to 10 are the slope schemes, reached by adding a
    /// SLOPE_SKIN value to this count.
    /// </summary>
    private const int COLOR_SCHEME_COLLECTION_CLASSIC = 8;

    // table of normal colors
    private static List<Color> COLOR_SCHEME_COLLECTION_TABLE_NORMAL;

    // table of highlight colors
    private static List<Color> COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT;

    #endregion

    #region Public fields - Colors, Styles and Icons

    //
    // Colors (normal state, highlight state and endpoint)

    /// <summary>
    /// Normal color
    /// </summary>
    private static Color[] _NormalColor;

    /// <summary>
    /// Highlight color
    /// </summary>
    private static Color[] _HighlightColor;

    /// <summary>
    /// Endpoint color
    /// </summary>
    private static Color[] _EndColor;

    //
    // Color scheme state

    /// <summary>
    /// Current color scheme
    /// </summary>
    private static int _ColorSchemeIndex;

    //
    // Styles (normal, highlight and arrow) and common style map

    /// <summary>
    /// Starting point, normal Style
    /// </summary>
    private static Style[] _StartNormalStyle;

    /// <summary>
    /// Starting point, highlight Style
    /// </summary>
    private static Style[] _StartHighlightStyle;

    /// <summary>
    /// Starting point, StyleMap
    /// </summary>
    private static StyleMapCollection[] _StartStyleMap;

    /// <summary>
    /// Endpoint, normal Style
    /// </summary>
    private static Style[] _EndNormalStyle;

    /// <summary>
    /// Endpoint, highlight Style
    /// </summary>
    private static Style[] _EndHighlightStyle;

    /// <summary>
    /// Endpoint, StyleMap
    /// </summary>
    private static StyleMapCollection[] _EndStyleMap;

    /// <summary>
    /// Track point, normal Style
    /// </summary>
    private static Style[] _PmNormalStyle;

    /// <summary>
    /// Track point, highlight Style
    /// </summary>
    private static Style[] _PmHighlightStyle;

    /// <summary>
    /// Track point, StyleMap
    /// </summary>
    private static StyleMapCollection[] _PmStyleMap;

    #endregion

    #region Public fields - Icon Links

    /// <summary>
    /// Icon link for starting point
    /// </summary>
    public static IconStyle.IconLink StartIcon { get; private set; }

    /// <summary>
    /// Icon link for Current point
    /// </summary>
    public static IconStyle.IconLink EndIcon { get; private set; }

    /// <summary>
    /// Icon link for point
    /// </summary>
    public static IconStyle.IconLink PmIcon { get; private set; }

    #endregion

    #region Instance variables

    /// <summary>
    /// The mandatory GPGGA NMEA message
    /// </summary>
    private GGA _gga;
        
    /// <summary>
    /// The optional GNVTG NMEA message. Might be null
    /// </summary>
    private VTG _vtg;

    /// <summary>
    /// The mandatory PSTMDRSTATE NMEA message
    /// </summary>
    private static PSTMDRSTATE _drstate;

    /// <summary>
    /// The mandatory PSTMDRSTEP NMEA message
    /// </summary>
    private static PSTMDRSTEP _drstep;

    /// <summary>
    /// The mandatory PSTMDRCAL NMEA message
    /// </summary>
    private static PSTMDRCAL _drcal;

    /// <summary>
    /// Indicates if a slope is computed on AHRS results?
    /// </summary>
    private static bool _SlopeAHRS;

    /// <summary>
    /// Indicates if a slope is computed on barometer results?
    /// </summary>
    private static bool _SlopeBarometer;

    /// <summary>
    /// Value that triggers changes in color scheme.
    /// </summary>
    private static double _SlopeTrigger;

    #endregion

    /// <summary>
    /// Runs once before first use, and the call order matters: InitIcons fills the icon links and
    /// color tables that the style builders read.
    /// </summary>
    static PlacemarkDR()
    {
      // Style & StyleMap initialization
      InitIcons();

      InitNormalStyle();

      // Must follow InitNormalStyle, because it reads _EndColor, which is filled there.
      InitHighlightStyle();

      // Runs last, since each style map references the ids of both the normal and the highlight
      // styles.
      InitStyleMap();
    }

    // Inits the a priori known icons
    private static void InitIcons()
    {
      // Start points get a square icon; end and track points share the circle icon and the same
      // scales, so they differ only in color.
      StartIcon = SquareIcon;

      EndIcon = CircleIcon;

      PmIcon = CircleIcon;

      // New colors
      COLOR_SCHEME_COLLECTION_TABLE_NORMAL = new List<Color>
      {
        new Color(255, 0, 0, 255),
        new Color(255, 80, 0, 255),
        new Color(255, 100, 0, 255),
        new Color(255, 120, 0, 255),
        new Color(255, 140, 0, 255),
        new Color(255, 160, 0, 255),
        new Color(255, 170, 0, 255),
        new Color(255, 180, 0, 255),
        new Color(255, 50, 255, 50),
        new Color(255, 0, 255, 255),
        new Color(255, 0, 215, 255),
      };

      // Both tables must keep exactly COLOR_SCHEME_COLLECTION entries, because the style builders
      // index them from 0 to 10; entries 0 and 8 to 10 are the same in both tables.
      COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT = new List<Color>
      {
        new Color(255, 0, 0, 255),
        new Color(255, 80, 80, 255),
        new Color(255, 100, 100, 255),
        new Color(255, 120, 120, 255),
        new Color(255, 140, 140, 255),
        new Color(255, 160, 160, 255),
        new Color(255, 180, 180, 255),
        new Color(255, 200, 200, 255),
        new Color(255, 50, 255, 50),
        new Color(255, 0, 255, 255),
        new Color(255, 0, 215, 255),
      };

      // Goes through the property, so the modulo applies; scheme 0 stays the default until a
      // caller or the slope logic changes it.
      ColorSchemeIndex = 0;
    }

    // Inits the common normal styles an icon links
    // One style for each color scheme
    private static void InitNormalStyle()
    {
      // Every per-scheme array is sized by COLOR_SCHEME_COLLECTION and filled by index, so all
      // styles of scheme i sit at index i across the arrays.
      _NormalColor = new Color[COLOR_SCHEME_COLLECTION];

      _EndColor = new Color[COLOR_SCHEME_COLLECTION];

      _StartNormalStyle = new Style[COLOR_SCHEME_COLLECTION];

      _EndNormalStyle = new Style[COLOR_SCHEME_COLLECTION];

      _PmNormalStyle = new Style[COLOR_SCHEME_COLLECTION];

      for (int i=0; i < COLOR_SCHEME_COLLECTION; i++)
      {
        _NormalColor[i] = COLOR_SCHEME_COLLECTION_TABLE_NORMAL[i];

        // The end color is the same for every scheme, so end points look alike whichever scheme is
        // active.
        _EndColor[i] = new Color(255, 255, 255, 255);

        // Label scale 0 keeps labels hidden in the normal state; the highlight styles raise it to
        // 0.8.
        var normalLabelStyle = new LabelStyle
        {
          Scale = 0,
          Color = _NormalColor[i]
        };

        var endLabelStyle = new LabelStyle
        {
          Scale = 0,
          Color = _EndColor[i]
        };

        // Normal lines are 4 wide, and the highlight lines are 8 wide.
        var normalLineStyle = new LineStyle
        {
          Width = 4,
          Color = _NormalColor[i]
        };

        var endLineStyle = new LineStyle
        {
          Width = 4,
          Color = _EndColor[i]
        };

        // Ids carry the scheme index as a suffix, so each of the eleven copies is unique in the
        // document; for example, scheme 3 gives STYLE_DR_START_NORMAL_3.
        _StartNormalStyle[i] = new Style
        {
          Id = "STYLE_DR_START_NORMAL_" + i.ToString(),
          Label = normalLabelStyle,
          Line = normalLineStyle,
          Icon =
          new IconStyle
          {
            Icon = StartIcon,
            Scale = 0.5,
            Color = _NormalColor[i]
          }
        };

        _EndNormalStyle[i] = new Style
        {
          Id = "STYLE_DR_END_NORMAL_" + i.ToString(),
          Label = endLabelStyle,
          Line = endLineStyle,
          Icon =
          new IconStyle
          {
            Icon = EndIcon,
            Scale = 0.2,
            Color = _EndColor[i]
          }
        };

        // Shares the label and line style objects with the start style of the same scheme; only
        // the icon and its scale differ.
        _PmNormalStyle[i] = new Style
        {
          Id = "STYLE_DR_PM_NORMAL_" + i.ToString(),
          Label = normalLabelStyle,
          Line = normalLineStyle,
          Icon =
          new IconStyle
          {
            Icon = PmIcon,
            Scale = 0.2,
            Color = _NormalColor[i]
          }
        };
      }
    }

    // Inits the common highlight styles an icon links
    // One style for each color scheme
    private static void InitHighlightStyle()
    {
      _HighlightColor = new Color[COLOR_SCHEME_COLLECTION];

      _StartHighlightStyle = new Style[COLOR_SCHEME_COLLECTION];

      _EndHighlightStyle = new Style[COLOR_SCHEME_COLLECTION];

      _PmHighlightStyle = new Style[COLOR_SCHEME_COLLECTION];

      for (int i=0; i < COLOR_SCHEME_COLLECTION; i++)
      {
        // Highlight colors come from the second table at the same index as the normal colors,
        // which keeps the pairs aligned per scheme.
        _HighlightColor[i] = COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT[i];

        var highlightLabelStyle = new LabelStyle
        {
          Scale = 0.8,
          Color = _HighlightColor[i]
        };

        // Reads _EndColor, which exists only after InitNormalStyle has run.
        var endLabelStyle = new LabelStyle
        {
          Scale = 0.8,
          Color = _EndColor[i]
        };

        var highlightLineStyle = new LineStyle
        {
          Width = 8,
          Color = _HighlightColor[i]
        };

        var endLineStyle = new LineStyle
        {
          Width = 8,
          Color = _EndColor[i]
        };

        // Start highlight icons scale to 1, while end and track-point highlight icons scale to
        // 0.7.
        _StartHighlightStyle[i] = new Style
        {
          Id = "STYLE_DR_START_HIGHLIGHT_" + i.ToString(),
          Label = highlightLabelStyle,
          Line = highlightLineStyle,
          Icon =
          new IconStyle
          {
            Icon = StartIcon,
            Scale = 1,
            Color = _HighlightColor[i]
          }
        };

        _EndHighlightStyle[i] = new Style
        {
          Id = "STYLE_DR_END_HIGHLIGHT_" + i.ToString(),
          Label = endLabelStyle,
          Line = endLineStyle,
          Icon =
          new IconStyle
          {
            Icon = EndIcon,
            Scale = 0.7,
            Color = _EndColor[i]
          }
        };

        _PmHighlightStyle[i] = new Style
        {
          Id = "STYLE_DR_PM_HIGHLIGHT_" + i.ToString(),
          Label = highlightLabelStyle,
          Line = highlightLineStyle,
          Icon =
          new IconStyle
          {
            Icon = PmIcon,
            Scale = 0.7,
            Color = _HighlightColor[i]
          }
        };
      }
    }

    /// <summary>
    /// Pairs the normal and highlight styles of each scheme under one StyleMap, so a placemark
    /// needs only the map's URI to get both states.
    /// </summary>
    private static void InitStyleMap()
    {
      _StartStyleMap = new StyleMapCollection[COLOR_SCHEME_COLLECTION];

      _EndStyleMap = new StyleMapCollection[COLOR_SCHEME_COLLECTION];

      _PmStyleMap = new StyleMapCollection[COLOR_SCHEME_COLLECTION];

      for (int i=0; i < COLOR_SCHEME_COLLECTION; i++)
      {
        // Map ids follow the same suffix rule as the styles; for example, scheme 5 gives
        // STYLE_DR_START_5.
        _StartStyleMap[i] = new StyleMapCollection
        {
          Id = "STYLE_DR_START_" + i.ToString()
        };

        _StartStyleMap[i].Add(new Pair
        {
          State = StyleState.Normal,
          StyleUrl = _StartNormalStyle[i].GetIdUri()
        });

        _StartStyleMap[i].Add(new Pair
        {
          State = StyleState.Highlight,
          StyleUrl = _StartHighlightStyle[i].GetIdUri()
        });

        _EndStyleMap[i] = new StyleMapCollection
        {
          Id = "STYLE_DR_END_" + i.ToString()
        };

        _EndStyleMap[i].Add(new Pair
        {
          State = StyleState.Normal,
          StyleUrl = _EndNormalStyle[i].GetIdUri()
        });

        _EndStyleMap[i].Add(new Pair
        {
          State = StyleState.Highlight,
          StyleUrl = _EndHighlightStyle[i].GetIdUri()
        });

        _PmStyleMap[i] = new StyleMapCollection
        {
          Id = "STYLE_DR_PM_" + i.ToString()
        };

        _PmStyleMap[i].Add(new Pair
        {
          State = StyleState.Normal,
          StyleUrl = _PmNormalStyle[i].GetIdUri()
        });

        _PmStyleMap[i].Add(new Pair
        {
          State = StyleState.Highlight,
          StyleUrl = _PmHighlightStyle[i].GetIdUri()
        });
      }
    }

    #region Constructors

    /// <summary>
    /// Stores the slope options in static fields, so the values given to the most recently built
    /// instance apply to every PlacemarkDR when its style is chosen.
    /// </summary>
    public PlacemarkDR(Sequence seq, Sequence nextseq, int fixId,
                       bool SlopeBarometer = false, bool SlopeAHRS = false,
                       double SlopeTrigger = 0.0)
      : base(seq, nextseq, fixId, false)
    {
      _SlopeAHRS = SlopeAHRS;

      _SlopeBarometer = SlopeBarometer;

      _SlopeTrigger = SlopeTrigger;
    }

    #endregion

    #region Properties - Styling in KML

    /// <summary>
    /// These color getters read the active scheme's slot, so they change whenever the shared index
    /// changes.
    /// </summary>
    public static SharpKml.Base.Color32 NormalColor { get { return _NormalColor[ColorSchemeIndex]; } }

    public static Color HighlightColor { get { return _HighlightColor[ColorSchemeIndex]; } }

    public static Color EndColor { get { return _HighlightColor[ColorSchemeIndex]; } }

    public static int ColorSchemeIndex { get { return _ColorSchemeIndex; }

      set
      {
        // Wraps the value into range; for example, 13 becomes 2 and 11 becomes 0.
        _ColorSchemeIndex = value % COLOR_SCHEME_COLLECTION;
      }
    }

    // slope scheme index is used normal to reverse order of coloring in color scheme
    private static int SlopeColorSchemeIndex
    {
      // Writes the field directly without the modulo; its only callers pass 8, 9 or 10, which
      // already lie in range.
      set { _ColorSchemeIndex = value; }
    }

    #endregion

    #region Properties - A priori known styles

    /// <summary>
    /// Offsets added to COLOR_SCHEME_COLLECTION_CLASSIC: SUPERIOR gives scheme 8, BETWEEN gives 9
    /// and INFERIOR gives 10.
    /// </summary>
    private enum SLOPE_SKIN : int
                            {
                              SUPERIOR,  // for high values
                              BETWEEN,   // for "normal" values
                              INFERIOR  //  for low values
                            }

    /// <summary>
    /// Each style getter reads the current shared index, so its result depends on the index last
    /// set by any instance.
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

    #endregion

    #region Properties - Sequence IDs of interest

    /// <summary>
    /// Access to mandatory GPGGA message.
    /// </summary>
    private GGA gga
    {
      // Fetched once and cached for this instance; no presence check is made, since GGA is treated
      // as required.
      get
      {
        if (_gga == null)
        {
          IMessage msg = Seq.Get(ESentenceID.GGA);

          _gga = msg.As<GGA>();
        }
        return _gga;
      }
    }

    /// <summary>
    /// Access to optional GPVTG message.
    /// </summary>
    protected VTG vtg
    {
      get
      {
        // Presence is checked on every access before the cache, so an absent VTG always yields
        // null and is never cached.
        if (!Seq.ContainsMessageID(ESentenceID.VTG))
          return null;

        if (_vtg == null)
        {
          IMessage msg = Seq.Get(ESentenceID.VTG);

          _vtg = msg.As<VTG>();
        }
        return _vtg;
      }
    }

    /// <summary>
    /// Access to mandatory PSTMDRCAL message
    /// </summary>
    private PSTMDRCAL drcal()
    {
      // Unlike gga and vtg, there is no per-instance cache: the message is looked up again on each
      // call and written into the shared static field.
      if (!Seq.ContainsMessageID(ESentenceID.PSTMDRCAL))
        return null;

      IMessage msg = Seq.Get(ESentenceID.PSTMDRCAL);

      _drcal = msg.As<PSTMDRCAL>();

      return _drcal;
    }

    /// <summary>
    /// Access to mandatory PSTMDRSTATE message
    /// </summary>
    private PSTMDRSTATE drstate()
    {
      if (!Seq.ContainsMessageID(ESentenceID.PSTMDRSTATE))
        return null;

      IMessage msg = Seq.Get(ESentenceID.PSTMDRSTATE);

      _drstate = msg.As<PSTMDRSTATE>();

      return _drstate;
    }

    /// <summary>
    /// Access to mandatory PSTMDRSTEP message
    /// </summary>
    private PSTMDRSTEP drstep()
    {
      if (!Seq.ContainsMessageID(ESentenceID.PSTMDRSTEP))
        return null;

      IMessage msg = Seq.Get(ESentenceID.PSTMDRSTEP);

      _drstep = msg.As<PSTMDRSTEP>();

      return _drstep;
    }

    /// <summary>
    /// Access to optional DRAHRS message.
    /// set to null if no DRARHS message
    /// </summary>
    private PSTMDRAHRS drahrs
    {
      // Not cached: every read looks the message up again, so the several reads in
      // GetDescriptionTemplateScope each repeat the lookup.
      get
      {
        if (!Seq.ContainsMessageID(ESentenceID.PSTMDRAHRS))
          return null;

        IMessage msg = Seq.Get(ESentenceID.PSTMDRAHRS);

        return msg.As<PSTMDRAHRS>();
      }
    }

    /// <summary>
    /// Slope based on barometer
    /// Redurned as object, so value is null if not computable
    /// </summary>
    private object Barometer
    {
      // Recomputed on each read, so code that tests it for null and then casts it runs the slope
      // computation twice.
      get
      {
        return Barometer2slope();
      }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Arrow is included when a VTG message is present
    /// </summary>
    protected override bool IncludeArrow
    {
      get
      {
        // The arrow is drawn only when VTG exists, the same condition under which ComputeEndPoint
        // sets PEnd.
        if (vtg == null)
          return false;
        else
          return true;
      }
    }

    #endregion

    /// <summary>
    /// Adds the styles defined above to a Google Earth document
    /// </summary>
    /// <param name="kmlDoc"></param>
    public static void AddStylesToKml(SharpKml.Dom.Document kmlDoc)
    {
      // Add unique styles to the document
      for (int i=0; i < COLOR_SCHEME_COLLECTION; i++)
      {
        // All nine style objects of every scheme are added, so any URI returned by
        // GetPlacemarkStyleUri resolves whichever scheme index is active.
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
    /// Returns Yaw rate, taking into account gyro gain, gyro offset and yaw rate sampling
    /// </summary>
    public Object YawRate()
    {
      // Both messages are re-read from this sequence first, so values left in the shared fields by
      // another placemark are not used.
      _drstep = drstep();

      _drstate = drstate();

      if (_drstate == null || _drstep == null)
        return "not avaialble";

      // 57.295794513082320876798154814105 is 180/PI
      double YawRate = ((180 / Math.PI) * _drstate.GyroGain * (_drstep.AverageGyroVolts - _drstate.GyroOffset));

      // For example, gain 0.5, average 1.2 V and offset 1.0 V give 57.2958 × 0.5 × 0.2 ≈ 5.73,
      // returned as the string "5.73" with the current culture's decimal separator.
      return string.Format("{0:0.00}", YawRate);
    }

    /// <summary>
    /// Returns odometer speed, taking into account odometer count & odoscale
    /// </summary>
    public Object OdoSpeed()
    {
      _drstep = drstep();

      _drstate = drstate();

      if (_drstate == null || _drstep == null)
        return "not available";

      // Speed is computed only when the step message flags the odometer as valid; otherwise a
      // message string is returned.
      if (!_drstep.ValidOdo)
        return "odometer not valid";

      // For example, DeltaOdoCount 40 with OdoScale 0.025 gives 1.0, formatted as "1.00".
      double value = (double)_drstep.DeltaOdoCount * _drstate.OdoScale;

      return string.Format("{0:0.00}", value);
    }

    /// <summary>
    /// Returns whether odometer value is valid or not
    /// </summary>
    public Object OdoValidity()
    {
      _drstep = drstep();

      if (_drstep == null)
        return null;

      // Returns a three-state boxed value: null when there is no step message, otherwise the
      // validity flag.
      if (!_drstep.ValidOdo)
        return false;
      else
        return true;
    }

    /// <summary>
    /// Returns to how many gyro samples was yaw computed
    /// </summary>
    public Object SampleRate()
    {
      _drstep = drstep();

      if (_drstep == null)
        return "not available";

      // Returned as text, matching the "not available" string of the missing-message case.
      return _drstep.SampleCount.ToString();
    }

    /// <summary>
    /// Returns drift Compensation angle
    /// </summary>
    public Object Drc()
    {
      // This getter and the calibration getters after it share one pattern: re-read PSTMDRCAL from
      // the sequence and return one field boxed, or null when the message is absent, leaving
      // formatting to the template.
      _drcal = drcal();

      if (_drcal != null)
        return _drcal.DRCalib;
      else
        return null;
    }

    /// <summary>
    /// Returns odometer Scale factor
    /// </summary>
    public Object OdoScale()
    {
      _drcal = drcal();

      if (_drcal != null)
        return _drcal.OdoCalib;
      else
        return null;
    }

    /// <summary>
    /// Returns gyro gain
    /// </summary>
    public Object GyroGain()
    {
      _drcal = drcal();

      if (_drcal != null)
        return _drcal.GyroGainCalib;
      else
        return null;
    }

    /// <summary>
    /// Returns gyro offset
    /// </summary>
    public Object GyroOffset()
    {
      _drcal = drcal();

      if (_drcal != null)
        return _drcal.GyroOffsetCalib;
      else
        return null;
    }

    /// <summary>
    /// Returns z gyro raw value
    /// </summary>
    public Object GyroZ()
    {
      // Raw gyro axis readings are passed through from PSTMDRCAL unscaled.
      _drcal = drcal();

      if (_drcal != null)
        return _drcal.Gyro_z_axis;
      else
        return null;
    }

    /// <summary>
    /// Returns y gyro raw value
    /// </summary>
    public Object GyroY()
    {
      _drcal = drcal();

      if (_drcal != null)
        return _drcal.Gyro_y_axis;
      else
        return null;
    }

    /// <summary>
    /// Returns x gyro raw value
    /// </summary>
    public Object GyroX()
    {
      _drcal = drcal();

      if (_drcal != null)
        return _drcal.Gyro_x_axis;
      else
        return null;
    }

    /// <summary>
    /// Returns z accelerometer raw value
    /// </summary>
    public Object AccZ()
    {
      // Raw accelerometer axis readings are passed through from PSTMDRCAL unscaled.
      _drcal = drcal();

      if (_drcal != null)
        return _drcal.Acc_z_axis;
      else
        return null;
    }

    /// <summary>
    /// Returns y accelerometer raw value
    /// </summary>
    public Object AccY()
    {
      _drcal = drcal();

      if (_drcal != null)
        return _drcal.Acc_y_axis;
      else
        return null;
    }

    /// <summary>
    /// Returns x accelerometer raw value
    /// </summary>
    public Object AccX()
    {
      _drcal = drcal();

      if (_drcal != null)
        return _drcal.Acc_x_axis;
      else
        return null;
    }

    /// <summary>
    /// Returns Roll installation angle
    /// </summary>
    public Object Roll()
    {
      // Installation angles come from the calibration message as stored, without conversion.
      _drcal = drcal();

      if (_drcal != null)
        return _drcal.RollInstallationAngle;
      else
        return null;
    }

    /// <summary>
    /// Returns Pitch installation angle
    /// </summary>
    public Object Pitch()
    {
      _drcal = drcal();

      if (_drcal != null)
        return _drcal.PitchInstallationAngle;
      else
        return null;
    }

    /// <summary>
    /// Returns Gyroscope integrity
    /// </summary>
    public Object GyroHealthy()
    {
      // GyroIntegrity is passed through as is; the template decides how it is shown.
      _drcal = drcal();

      if (_drcal != null)
        return _drcal.GyroIntegrity;
      else
        return null;
    }

    /// <summary>
    /// compute slope from barometer as a percentage
    /// </summary>
    private Object Barometer2slope()
    {
      // A slope needs this fix, the next fix and a VTG speed; if any is missing, null is returned
      // so callers show a placeholder.
      if (Seq == null) return null;

      if (NextSeq == null) return null;

      if (vtg == null) return null;

      double slope = Double.NaN;

      try
      {
        // Time between this fix and the next, converted to seconds below; for example, 1500 ms
        // becomes 1.5.
        var timediff = NextSeq.GetDateTime() - Seq.GetDateTime();

        // A slope is built only above 2 m/s; at lower speeds the slope stays NaN, which yields
        // null.
        if (vtg.SoGMPS > 2)
          slope = UtilSlope.BuildBarometerSlope(Seq, NextSeq, vtg.SoGMPS,
                                                timediff.TotalMilliseconds/1000);

        // NaN, whether from the speed gate or from BuildBarometerSlope, is mapped to null.
        if (Double.IsNaN(slope))
          return null;
      }
      catch (Exception)
      {
        // Any exception yields 0.0 instead of null, so the placemark shows a flat slope and, with
        // a non-negative trigger, is colored as BETWEEN.
        slope = 0.0;
      }

      // Returned boxed as a double, which is why callers cast it with (double).
      return slope;
    }

    #region Overridable implementation

    /// <summary>
    /// Longitude is m per lat, but not independent from position. Compute it.
    /// </summary>
    protected override void ComputeMToLon()
    {
      // Degrees of longitude per metre are the latitude factor divided by cos(latitude); at 60°
      // the cosine is 0.5, so the factor is twice M_TO_LAT.
      M_to_lon = M_TO_LAT / Math.Cos(gga.Latitude.AsDecimalDegree().Value.DegreesToRadians());
    }
        
    protected override void ComputeStartPoint()
    {
      // Start point is the GGA position in decimal degrees at the GGA altitude; the end point is
      // offset from it.
      PStart = new Vector(gga.Latitude.AsDecimalDegree().Value, gga.Longitude.AsDecimalDegree().Value, gga.Altitude);
    }
        
    protected override void ComputeEndPoint()
    {
      // End point is where one second at the reported speed leads: the northward part is
      // SoG·cos(track)·M_TO_LAT and the eastward part SoG·sin(track)·M_to_lon, so PStart and
      // M_to_lon must already be set. For example, 10 m/s at track 90° moves only east, by 10 ×
      // M_to_lon degrees. Without VTG, PEnd is not set here.
      if (vtg != null)
        PEnd = new Vector(PStart.Latitude + vtg.SoGMPS * Math.Cos(vtg.TMGT.DegreesToRadians()) * M_TO_LAT,
                          PStart.Longitude + vtg.SoGMPS * Math.Sin(vtg.TMGT.DegreesToRadians()) * M_to_lon,
                          gga.Altitude);
    }

    protected override void ComputeSpeedAndHeading()
    {
      if (vtg != null)
      {
        // Speed in m/s is later compared with the stopped-state limit in GetPlacemarkStyleUri.
        Speed = vtg.SoGMPS;

        // Heading is stored in radians, while the description shows vtg.TMGT in degrees.
        TrueHeading= vtg.TMGT.DegreesToRadians();
      }
    }

    /// <summary>
    /// Sets Placemark geometry to
    ///  - point
    /// </summary>
    protected override MultipleGeometry GetPlacemarkGeometry()
    {
      MultipleGeometry multipleGeometry = new MultipleGeometry();

      // The point is always present, even without VTG.
      Point point = new Point
      {
        AltitudeMode = PmAltitudeMode,
        Coordinate = PStart
      };

      multipleGeometry.AddGeometry(point);

      // The segment and arrow are added only with VTG, the same condition under which PEnd was
      // computed.
      if (vtg != null)
      {
        LineString pathSegment = new LineString
                                   {
                                     Tessellate = Tessellate,
                                     AltitudeMode = PmAltitudeMode,
                                     Coordinates = new CoordinateCollection()
                                   };

        pathSegment.Coordinates.Add(PStart);

        pathSegment.Coordinates.Add(PEnd);

        multipleGeometry.AddGeometry(pathSegment);

        // Arrow tip lines come from the base class and are added as separate geometries after the
        // segment.
        foreach (LineString arrow in GetArrowTipGeometry())
        {
          multipleGeometry.AddGeometry(arrow);
        }
      }
      return multipleGeometry;
    }

    /// <summary>
    ///  Sets client payload.
    /// </summary>
    /// <returns></returns>
    protected override object GetDescriptionTemplateScope()
    {
      // With drahrs message and slope and vtg and speed
      if (drahrs != null && vtg != null)
      {
        // Every branch returns an anonymous object with the same property names, which the HTML
        // template from GetDescriptionTemplate fills in; missing sources become text such as "No
        // barometer". In this branch both DRAHRS and VTG exist, so only the barometer slope
        // decides between a number and that text.
        if (Barometer != null)
          return new
                   {
                     GnssFixId = FixId,
                     GnssFixInformation = Seq.FixQualityLabel,
                     GnssDate = Seq.Date,
                     GnssTime = Seq.Timestamp,
                     GgaLatitude = gga.Latitude.AsDecimalDegree().Value,
                     GgaLongitude = gga.Longitude.AsDecimalDegree().Value,
                     GgaAltitude = gga.Altitude,
                     GnssSpeedMPS = Speed,
                     GnssSpeedKPH = SpeedKmH,
                     GnssHeading = vtg.TMGT,
                     Slope = drahrs.Slope,
                     Barometer = (double)Barometer,
                     TiltPitch = drahrs.Pitch,
                     TiltRoll = drahrs.Roll,
                     GyroYawRate = YawRate(),
                     OdoSpeed = OdoSpeed(),
                     SampleRate = SampleRate(),
                     DrFixState = OdoValidity(),
                     DrCA = Drc(),
                     OdoScale = OdoScale(),
                     GyroGain = GyroGain(),
                     GyroOffset = GyroOffset(),
                     GyroRawZ = GyroZ(),
                     GyroRawY = GyroY(),
                     GyroRawX = GyroX(),
                     AccelRawZ = AccZ(),
                     AccelRawY = AccY(),
                     AccelRawX = AccX(),
                     InstRoll = Roll(),
                     InstPitch = Pitch(),
                     GyroHealthy = GyroHealthy()
                   };
        else
          return new
                   {
                     GnssFixId = FixId,
                     GnssFixInformation = Seq.FixQualityLabel,
                     GnssDate = Seq.Date,
                     GnssTime = Seq.Timestamp,
                     GgaLatitude = gga.Latitude.AsDecimalDegree().Value,
                     GgaLongitude = gga.Longitude.AsDecimalDegree().Value,
                     GgaAltitude = gga.Altitude,
                     GnssSpeedMPS = Speed,
                     GnssSpeedKPH = SpeedKmH,
                     GnssHeading = vtg.TMGT,
                     Slope = drahrs.Slope,
                     Barometer = "No barometer",
                     TiltPitch = drahrs.Pitch,
                     TiltRoll = drahrs.Roll,
                     GyroYawRate = YawRate(),
                     OdoSpeed = OdoSpeed(),
                     SampleRate = SampleRate(),
                     DrFixState = OdoValidity(),
                     DrCA = Drc(),
                     OdoScale = OdoScale(),
                     GyroGain = GyroGain(),
                     GyroOffset = GyroOffset(),
                     GyroRawZ = GyroZ(),
                     GyroRawY = GyroY(),
                     GyroRawX = GyroX(),
                     AccelRawZ = AccZ(),
                     AccelRawY = AccY(),
                     AccelRawX = AccX(),
                     InstRoll = Roll(),
                     InstPitch = Pitch(),
                     GyroHealthy = GyroHealthy()
                 };
      }

      // with no DRAHRS but with vtg and speed (2nd generation)
      if (drahrs == null && vtg != null)
      {
        // Case without DRAHRS: the slope and tilt fields are empty strings, and the barometer
        // slope is shown when it can be computed.
        if (Barometer == null)
          return new
          {
            GnssFixId = FixId,
            GnssFixInformation = Seq.FixQualityLabel,
            GnssDate = Seq.Date,
            GnssTime = Seq.Timestamp,
            GgaLatitude = gga.Latitude.AsDecimalDegree().Value,
            GgaLongitude = gga.Longitude.AsDecimalDegree().Value,
            GgaAltitude = gga.Altitude,
            GnssSpeedMPS = Speed,
            GnssSpeedKPH = SpeedKmH,
            GnssHeading = vtg.TMGT,
            Slope = "",
            Barometer = "No barometer",
            TiltPitch = "",
            TiltRoll = "",
            GyroYawRate = YawRate(),
            OdoSpeed = OdoSpeed(),
            SampleRate = SampleRate(),
            DrFixState = OdoValidity(),
            DrCA = Drc(),
            OdoScale = OdoScale(),
            GyroGain = GyroGain(),
            GyroOffset = GyroOffset(),
            GyroRawZ = GyroZ(),
            GyroRawY = GyroY(),
            GyroRawX = GyroX(),
            AccelRawZ = AccZ(),
            AccelRawY = AccY(),
            AccelRawX = AccX(),
            InstRoll = Roll(),
            InstPitch = Pitch(),
            GyroHealthy = GyroHealthy()
                   };
        else
          return new
          {
            GnssFixId = FixId,
            GnssFixInformation = Seq.FixQualityLabel,
            GnssDate = Seq.Date,
            GnssTime = Seq.Timestamp,
            GgaLatitude = gga.Latitude.AsDecimalDegree().Value,
            GgaLongitude = gga.Longitude.AsDecimalDegree().Value,
            GgaAltitude = gga.Altitude,
            GnssSpeedMPS = Speed,
            GnssSpeedKPH = SpeedKmH,
            GnssHeading = vtg.TMGT,
            Slope = "",
            Barometer = (double)Barometer,
            TiltPitch = "",
            TiltRoll = "",
            GyroYawRate = YawRate(),
            OdoSpeed = OdoSpeed(),
            SampleRate = SampleRate(),
            DrFixState = OdoValidity(),
            DrCA = Drc(),
            OdoScale = OdoScale(),
            GyroGain = GyroGain(),
            GyroOffset = GyroOffset(),
            GyroRawZ = GyroZ(),
            GyroRawY = GyroY(),
            GyroRawX = GyroX(),
            AccelRawZ = AccZ(),
            AccelRawY = AccY(),
            AccelRawX = AccX(),
            InstRoll = Roll(),
            InstPitch = Pitch(),
            GyroHealthy = GyroHealthy()
                   };
      }

      // with drahrs but without VTG - no speed can be computed
      // no slope can be computed
      if (drahrs != null && vtg == null)
      {
        // Without VTG there is no speed, so Barometer2slope would return null; the barometer field
        // carries explanatory text, and the speed fields say no VTG.
        return new
          {
            GnssFixId = FixId,
            GnssFixInformation = Seq.FixQualityLabel,
            GnssDate = Seq.Date,
            GnssTime = Seq.Timestamp,
            GgaLatitude = gga.Latitude.AsDecimalDegree().Value,
            GgaLongitude = gga.Longitude.AsDecimalDegree().Value,
            GgaAltitude = gga.Altitude,
            GnssSpeedMPS = "No VTG message",
            GnssSpeedKPH = "No VTG message",
            GnssHeading = "No VTG message",
            Slope = drahrs.Slope,
            Barometer = "No speed to compute slope",
            TiltPitch = drahrs.Pitch,
            TiltRoll = drahrs.Roll,
            GyroYawRate = YawRate(),
            OdoSpeed = OdoSpeed(),
            SampleRate = SampleRate(),
            DrFixState = OdoValidity(),
            DrCA = Drc(),
            OdoScale = OdoScale(),
            GyroGain = GyroGain(),
            GyroOffset = GyroOffset(),
            GyroRawZ = GyroZ(),
            GyroRawY = GyroY(),
            GyroRawX = GyroX(),
            AccelRawZ = AccZ(),
            AccelRawY = AccY(),
            AccelRawX = AccX(),
            InstRoll = Roll(),
            InstPitch = Pitch(),
            GyroHealthy = GyroHealthy()
                 };
      }    

      // Reached only when both DRAHRS and VTG are absent, since the three branches above cover
      // every other combination; drahrs is therefore null here, and the tilt fields come out as
      // 0.0.
      return new
               {
                 GnssFixId = FixId,
                 GnssFixInformation = Seq.FixQualityLabel,
                 GnssDate = Seq.Date,
                 GnssTime = Seq.Timestamp,
                 GgaLatitude = gga.Latitude.AsDecimalDegree().Value,
                 GgaLongitude = gga.Longitude.AsDecimalDegree().Value,
                 GgaAltitude = gga.Altitude,
                 GnssSpeedMPS = "No VTG message",
                 GnssSpeedKPH = "No VTG message",
                 GnssHeading = "No VTG message",
                 Slope = "No DRAHRS message",
                 Barometer = "No speed to compute slope",
                 TiltPitch = drahrs == null ? 0.0 : drahrs.Pitch,
                 TiltRoll =  drahrs == null ? 0.0 : drahrs.Roll,
                 GyroYawRate = YawRate(),
                 OdoSpeed = OdoSpeed(),
                 SampleRate = SampleRate(),
                 DrFixState = OdoValidity(),
                 DrCA = Drc(),
                 OdoScale = OdoScale(),
                 GyroGain = GyroGain(),
                 GyroOffset = GyroOffset(),
                 GyroRawZ = GyroZ(),
                 GyroRawY = GyroY(),
                 GyroRawX = GyroX(),
                 AccelRawZ = AccZ(),
                 AccelRawY = AccY(),
                 AccelRawX = AccX(),
                 InstRoll = Roll(),
                 InstPitch = Pitch(),
                 GyroHealthy = GyroHealthy()
                   };
    }

    protected override string GetDescriptionTemplate()
    {
      // The description markup comes from the resources; its placeholders must match the property
      // names of the scope objects above.
      return drarovel.Properties.Resources.PlacemarkDR_HTML_Description;
    }

    /// <summary>
    /// Fix quality on position is ok? If so, it is relevant to build a point on the map
    /// </summary>
    protected override bool IsFixQualityOk()
    {
      // Accepts GPS, DGPS, PPS and dead-reckoning fixes; every other quality returns false.
      switch (gga.FixQuality)
      {
        case EFixQuality.GPS:
        case EFixQuality.DGPS:
        case EFixQuality.PPS:
        case EFixQuality.DeadReckoning:
          return true;

        // All other quality not accepted so far
        default:
          return false;
      }
    }

    /// <summary>
    /// Chooses the style map URI for this placemark, first switching the shared scheme index to 8,
    /// 9 or 10 when slope coloring applies; if neither slope applies, the index set by an earlier
    /// placemark or by SetColorSchemeIndex stays in effect.
    /// </summary>
    protected override Uri GetPlacemarkStyleUri()
    {
      // put slope into color scheme index
      if (_SlopeAHRS && drahrs != null)
        {
          // The AHRS slope takes precedence over the barometer slope when both options are on.
          // Thresholds are strict: with trigger 3, slope -5 gives INFERIOR (scheme 10), 5 gives
          // SUPERIOR (8), and exactly 3 stays BETWEEN (9).
          if (drahrs.Slope < -_SlopeTrigger)
            SlopeColorSchemeIndex = (int)SLOPE_SKIN.INFERIOR + COLOR_SCHEME_COLLECTION_CLASSIC;
          else if (drahrs.Slope > _SlopeTrigger)
            SlopeColorSchemeIndex = (int)SLOPE_SKIN.SUPERIOR + COLOR_SCHEME_COLLECTION_CLASSIC;
          else
            SlopeColorSchemeIndex = (int)SLOPE_SKIN.BETWEEN + COLOR_SCHEME_COLLECTION_CLASSIC;
        }
      // put barometer slope into color scheme index
      else if (_SlopeBarometer && Barometer != null)
      {
        // Barometer is read again here, so the slope is recomputed after the null test.
        double slope = (double)Barometer;

        if (slope < -_SlopeTrigger)
          SlopeColorSchemeIndex = (int)SLOPE_SKIN.INFERIOR + COLOR_SCHEME_COLLECTION_CLASSIC;
        else if (slope > _SlopeTrigger)
          SlopeColorSchemeIndex = (int)SLOPE_SKIN.SUPERIOR + COLOR_SCHEME_COLLECTION_CLASSIC;
        else
          SlopeColorSchemeIndex = (int)SLOPE_SKIN.BETWEEN + COLOR_SCHEME_COLLECTION_CLASSIC;
      }

      // A fix at or below the stopped-speed limit gets the start style, ahead of the
      // dead-reckoning check; Speed is read only when VTG exists, since only then is it set.
      if (vtg != null && Speed <= MAXIMUM_SPEED_FOR_STOPPED_STATE_MPS)
        return StartStyleMap.GetIdUri();

      // Dead-reckoning fixes that are moving use the end style map.
      if ( gga.FixQuality == EFixQuality.DeadReckoning)  // DR samples are colored differently
        return EndStyleMap.GetIdUri();

      // Every other accepted fix uses the track-point style map of the active scheme.
      return PmStyleMap.GetIdUri();
    }

    /// <summary>
    /// Gets whether message sequence contains the required messages.
    /// </summary>
    /// <returns></returns>
    protected override bool SequenceContainsRequiredMessages()
    {
      // Adds no requirement beyond the base check; the PSTMDR messages are optional here, and each
      // accessor handles their absence.
      return base.SequenceContainsRequiredMessages();
    }

    #endregion

    /// <summary>
    /// Sets current color scheme index.
    /// </summary>
    /// <param name="ColorScheme">INdex forthis color scheme</param>
    protected override void SetColorSchemeIndex(int ColorScheme)
    {
      // Goes through the property, so the value wraps modulo 11; a later slope-colored placemark
      // can still override it.
      ColorSchemeIndex = ColorScheme;
    }
  }
}
