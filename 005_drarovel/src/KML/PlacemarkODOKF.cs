/*
 * Turns one NMEA sequence into a KML placemark. The placemark is drawn from the position, speed
 * and yaw estimates found in its PSTMDRDBG data: a point at the estimated position, plus an arrow
 * along the heading whose length scales with speed. The static part builds 11 colour schemes once.
 * Each scheme has normal and highlight styles, plus a style map, for three placemark kinds. A
 * shared static index picks which scheme the placemarks use. The instance constructor parses the
 * estimates, and the GenericPlacemark overrides below read them to build geometry, style and
 * description. AddStylesToKml must put every scheme into the document so the style URIs resolve.
 */
using System;
using System.Collections.Generic;

using SharpKml.Base;
using SharpKml.Dom;

using drarovel.Nmea;
using drarovel.Nmea.Messages;
using drarovel.Nmea.Messages.GNSS;
using drarovel.Nmea.Messages.ST;
using drarovel.Logging;

using drarovel.Gnss;
using System.Globalization;

namespace drarovel.KML
{
  internal class PlacemarkODOKF : GenericPlacemark
  {
    #region Configuration

    /// <summary>
    /// Number of colour schemes. It sizes every per-scheme array and is the modulus of
    /// ColorSchemeIndex.
    /// </summary>
    private const Int32 COLOR_SCHEME_COLLECTION         = 11;
    private const Int32 COLOR_SCHEME_COLLECTION_CLASSIC = 8;

    /// <summary>
    /// Per-scheme base colours, filled in InitIcons. The normal and highlight tables each need at
    /// least COLOR_SCHEME_COLLECTION entries, because the style builders index them from 0 to 10.
    /// </summary>
    private static List<Color32> COLOR_SCHEME_COLLECTION_TABLE_NORMAL;
    private static List<Color32> COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT;

    /// <summary>
    /// Runs first in the static constructor: the style builders read the icons and colour tables it
    /// sets here.
    /// </summary>
    private static void InitIcons()
    {
      StartIcon = GenericPlacemark.SquareIcon;
      EndIcon   = GenericPlacemark.CircleIcon;
      PmIcon    = GenericPlacemark.CircleIcon;

      COLOR_SCHEME_COLLECTION_TABLE_NORMAL = new List<Color32>();
      COLOR_SCHEME_COLLECTION_TABLE_NORMAL.Add(new Color32(255,0,255,0));
      COLOR_SCHEME_COLLECTION_TABLE_NORMAL.Add(new Color32(255,0,254,0));
      COLOR_SCHEME_COLLECTION_TABLE_NORMAL.Add(new Color32(255,0,253,0));
      COLOR_SCHEME_COLLECTION_TABLE_NORMAL.Add(new Color32(255,0,252,0));
      COLOR_SCHEME_COLLECTION_TABLE_NORMAL.Add(new Color32(255,0,251,0));
      COLOR_SCHEME_COLLECTION_TABLE_NORMAL.Add(new Color32(255,0,250,0));
      COLOR_SCHEME_COLLECTION_TABLE_NORMAL.Add(new Color32(255,0,249,0));
      COLOR_SCHEME_COLLECTION_TABLE_NORMAL.Add(new Color32(255,0,248,0));
      COLOR_SCHEME_COLLECTION_TABLE_NORMAL.Add(new Color32(255,0,247,0));
      COLOR_SCHEME_COLLECTION_TABLE_NORMAL.Add(new Color32(255,0,246,0));
      COLOR_SCHEME_COLLECTION_TABLE_NORMAL.Add(new Color32(255,0,245,0));

      COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT = new List<Color32>();
      COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT.Add(new Color32(255,10,255,0));
      COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT.Add(new Color32(255,12,255,0));
      COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT.Add(new Color32(255,14,255,0));
      COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT.Add(new Color32(255,15,255,0));
      COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT.Add(new Color32(255,16,255,0));
      COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT.Add(new Color32(255,17,255,0));
      COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT.Add(new Color32(255,18,255,0));
      COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT.Add(new Color32(255,19,255,0));
      COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT.Add(new Color32(255,20,255,0));
      COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT.Add(new Color32(255,21,255,0));
      COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT.Add(new Color32(255,22,215,0));

      ColorSchemeIndex = 0;
    }

    private static Color32[] _NormalColor;
    private static Color32[] _HighlightColor;
    private static Color32[] _EndColor;

    public static IconStyle.IconLink StartIcon { get; private set; }
    public static IconStyle.IconLink EndIcon { get; private set; }
    public static IconStyle.IconLink PmIcon { get; private set; }

    /// <summary>
    /// The colour getters return the entry for the current shared ColorSchemeIndex, so every
    /// instance sees the same scheme.
    /// </summary>
    public static Color32 NormalColor { get { return _NormalColor[ColorSchemeIndex]; } }
    public static Color32 HighlightColor { get { return _HighlightColor[ColorSchemeIndex]; } }
    public static Color32 EndColor { get { return _EndColor[ColorSchemeIndex]; } }
    
    static int _ColorSchemeIndex;
    public static int ColorSchemeIndex
    {
      get { return _ColorSchemeIndex; }
      // Wraps the value into the scheme range, e.g. 13 % 11 gives 2. C# remainder keeps the sign
      // of the value, so only non-negative input lands in 0..10.
      set { _ColorSchemeIndex = (value % COLOR_SCHEME_COLLECTION); }
    }

    private static int SlopeColorSchemeIndex
    {
      set { _ColorSchemeIndex = value; }
    }

    /// <summary>
    /// Builds the normal-state colours and styles for each scheme. It also fills _EndColor, which
    /// InitHighlightStyle reads afterwards, so it must run first. Each style Id ends with the
    /// scheme number, which keeps all 11 schemes distinct inside one KML document.
    /// </summary>
    private static void InitNormalStyle()
    {
      _NormalColor = new Color32[COLOR_SCHEME_COLLECTION];
      _EndColor = new Color32[COLOR_SCHEME_COLLECTION];

      _StartNormalStyle = new Style[COLOR_SCHEME_COLLECTION];
      _EndNormalStyle   = new Style[COLOR_SCHEME_COLLECTION];
      _PmNormalStyle    = new Style[COLOR_SCHEME_COLLECTION];

      for (int ii=0; ii<COLOR_SCHEME_COLLECTION; ii++)
      {
        _NormalColor[ii] = COLOR_SCHEME_COLLECTION_TABLE_NORMAL[ii];
        // The end colour is the same for every scheme; only the normal and highlight colours
        // change with the index.
        _EndColor   [ii] = new Color32(255, 224, 25, 255);

        // A label scale of 0 hides the label in the normal state; the highlight styles use 0.8 so
        // the label shows on hover.
        LabelStyle StartLabelStyle = new LabelStyle { Scale = 0,
                                                      Color = _NormalColor[ii] };

        LabelStyle EndLabelStyle = new LabelStyle   { Scale = 0,
                                                      Color = _EndColor[ii] };

        LineStyle StartLineStyle = new LineStyle    { Width = 4,
                                                      Color = _NormalColor[ii] };

        LineStyle EndLineStyle = new LineStyle      { Width = 4,
                                                      Color = _EndColor[ii] };

        _StartNormalStyle[ii] = new Style
        {
          Id = "STYLE_ODO_START_NORMAL_" + ii.ToString(),
          Label = StartLabelStyle,
          Line  = StartLineStyle,
          Icon  = new IconStyle
          {
            Icon  = StartIcon,
            Scale = 0.5,
            Color = _NormalColor[ii]
          }
        };

        _EndNormalStyle[ii] = new Style
        {
          Id    = "STYLE_ODO_END_NORMAL_" + ii.ToString(),
          Label = EndLabelStyle,
          Line  = EndLineStyle,
          Icon  = new IconStyle
          {
            Icon  = EndIcon,
            Scale = 0.2,
            Color = _EndColor[ii]
          }
        };

        // Pm styles reuse the Start label and line styles and differ only in the icon and its
        // scale.
        _PmNormalStyle[ii] = new Style
        {
          Id = "STYLE_ODO_PM_NORMAL_" + ii.ToString(),
          Label = StartLabelStyle,
          Line  = StartLineStyle,
          Icon  = new IconStyle
          {
            Icon  = PmIcon,
            Scale = 0.2,
            Color = _NormalColor[ii]
          }
        };
      }
    }

    /// <summary>
    /// Highlight counterparts of the normal styles, with wider lines (8 instead of 4) and larger
    /// icons. The end styles still take the shared _EndColor.
    /// </summary>
    private static void InitHighlightStyle()
    {
      _HighlightColor = new Color32[COLOR_SCHEME_COLLECTION];

      _StartHighlightStyle = new Style[COLOR_SCHEME_COLLECTION];
      _EndHighlightStyle   = new Style[COLOR_SCHEME_COLLECTION];
      _PmHighlightStyle    = new Style[COLOR_SCHEME_COLLECTION];

      for (int ii=0; ii<COLOR_SCHEME_COLLECTION; ii++)
      {
        _HighlightColor[ii] = COLOR_SCHEME_COLLECTION_TABLE_HIGHLIGHT[ii];

        LabelStyle StartLabelStyle = new LabelStyle { Scale = 0.8,
                                                      Color = _HighlightColor[ii] };

        LabelStyle EndLabelStyle = new LabelStyle   { Scale = 0.8,
                                                      Color = _EndColor[ii] };

        LineStyle StartLineStyle = new LineStyle    { Width = 8,
                                                      Color = _HighlightColor[ii] };

        LineStyle EndLineStyle = new LineStyle      { Width = 8,
                                                      Color = _EndColor[ii] };

        _StartHighlightStyle[ii] = new Style
        {
          Id = "STYLE_ODO_START_HIGHLIGHT_" + ii.ToString(),
          Label = StartLabelStyle,
          Line  = StartLineStyle,
          Icon  = new IconStyle
          {
            Icon  = StartIcon,
            Scale = 1,
            Color = _HighlightColor[ii]
          }
        };

        _EndHighlightStyle[ii] = new Style
        {
          Id    = "STYLE_ODO_END_HIGHLIGHT_" + ii.ToString(),
          Label = EndLabelStyle,
          Line  = EndLineStyle,
          Icon  = new IconStyle
          {
            Icon  = EndIcon,
            Scale = 0.7,
            Color = _EndColor[ii]
          }
        };

        _PmHighlightStyle[ii] = new Style
        {
          Id = "STYLE_ODO_PM_HIGHLIGHT_" + ii.ToString(),
          Label = StartLabelStyle,
          Line  = StartLineStyle,
          Icon  = new IconStyle
          {
            Icon  = PmIcon,
            Scale = 0.7,
            Color = _HighlightColor[ii]
          }
        };
      }
    }

    /// <summary>
    /// Pairs each scheme's normal and highlight style by Id URI into a style map. It must run after
    /// both style builders, because it reads their Ids.
    /// </summary>
    private static void InitStyleMap()
    {
      _StartStyleMap = new StyleMapCollection[COLOR_SCHEME_COLLECTION];
      _EndStyleMap   = new StyleMapCollection[COLOR_SCHEME_COLLECTION];
      _PmStyleMap    = new StyleMapCollection[COLOR_SCHEME_COLLECTION];

      for (int ii=0; ii<COLOR_SCHEME_COLLECTION; ii++)
      {
        _StartStyleMap[ii] = new StyleMapCollection();
        _StartStyleMap[ii].Id = "STYLE_ODO_START_" + ii.ToString();
        _StartStyleMap[ii].Add(new Pair() { State = StyleState.Normal, StyleUrl = _StartNormalStyle[ii].GetIdUri() });
        _StartStyleMap[ii].Add(new Pair() { State = StyleState.Highlight, StyleUrl = _StartHighlightStyle[ii].GetIdUri() });

        _EndStyleMap[ii] = new StyleMapCollection();
        _EndStyleMap[ii].Id = "STYLE_ODO_END_" + ii.ToString();
        _EndStyleMap[ii].Add(new Pair() { State = StyleState.Normal, StyleUrl = _EndNormalStyle[ii].GetIdUri() });
        _EndStyleMap[ii].Add(new Pair() { State = StyleState.Highlight, StyleUrl = _EndHighlightStyle[ii].GetIdUri() });

        _PmStyleMap[ii] = new StyleMapCollection();
        _PmStyleMap[ii].Id = "STYLE_ODO_PM_" + ii.ToString();
        _PmStyleMap[ii].Add(new Pair() { State = StyleState.Normal, StyleUrl = _PmNormalStyle[ii].GetIdUri() });
        _PmStyleMap[ii].Add(new Pair() { State = StyleState.Highlight, StyleUrl = _PmHighlightStyle[ii].GetIdUri() });
      }
    }

    private static Style[] _StartNormalStyle;
    private static Style[] _StartHighlightStyle;
    private static StyleMapCollection[] _StartStyleMap;

    private static Style[] _EndNormalStyle;
    private static Style[] _EndHighlightStyle;
    private static StyleMapCollection[] _EndStyleMap;

    private static Style[] _PmNormalStyle;
    private static Style[] _PmHighlightStyle;
    private static StyleMapCollection[] _PmStyleMap;

    public static Style StartNormalStyle { get { return _StartNormalStyle[ColorSchemeIndex]; } }
    public static Style StartHighlightStyle { get { return _StartHighlightStyle[ColorSchemeIndex]; } }
    public static StyleMapCollection StartStyleMap { get { return _StartStyleMap[ColorSchemeIndex]; } }

    public static Style EndNormalStyle { get { return _EndNormalStyle[ColorSchemeIndex]; } }
    public static Style EndHighlightStyle { get { return _EndHighlightStyle[ColorSchemeIndex]; } }
    public static StyleMapCollection EndStyleMap { get { return _EndStyleMap[ColorSchemeIndex]; } }

    public static Style PmNormalStyle { get { return _PmNormalStyle[ColorSchemeIndex]; } }
    public static Style PmHighlightStyle { get { return _PmHighlightStyle[ColorSchemeIndex]; } }
    public static StyleMapCollection PmStyleMap { get { return _PmStyleMap[ColorSchemeIndex]; } }

    /// <summary>
    /// Fixed initialisation order: icons and tables, then normal styles (which also set end
    /// colours), then highlight styles, then the maps that refer to both.
    /// </summary>
    static PlacemarkODOKF()
    {
      InitIcons();
      InitNormalStyle();
      InitHighlightStyle();
      InitStyleMap();
    }

    /// <summary>
    /// Writes all 11 schemes into the document: three maps and six styles each, 99 objects in
    /// total. Placemarks made under any ColorSchemeIndex then find their style. Without this call
    /// their style URIs point at nothing.
    /// </summary>
    public static void AddStylesToKml(Document kmlDoc)
    {
      for (int i=0; i<COLOR_SCHEME_COLLECTION; i++)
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
    /// Looks up the GGA sentence from the sequence on first use and caches it for the fix-quality
    /// checks.
    /// </summary>
    private GGA gga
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
    /// Speed in m/s at or below which the fix is drawn with the Start (stopped) style.
    /// </summary>
    private double MAXIMUM_SPEED_FOR_STOPPED_STATE_ODO_MPS = 0.3;
    private GGA _gga;
    private double EstimationLatitude, EstimationLongitude, EstimationHeading, EstimationSpeed;
    /// <summary>
    /// True only when all four estimates parsed without an exception. IncludeArrow tests it.
    /// </summary>
    private bool Available;

    #endregion

    #region Method : Public

    /// <summary>
    /// Reads latitude, longitude, speed and yaw as invariant-culture strings. If any step throws,
    /// for example Double.Parse on the "-" placeholder, the exception is swallowed and Available
    /// stays false. Values parsed before the failure keep their numbers and the rest stay 0.
    /// </summary>
    public PlacemarkODOKF (Sequence seq, int fixId) :
      base(seq, fixId, false)
    {
      Available = false;

      // Odometer ODO KF module
      // ========================

      if (Seq.ContainsMessageID(ESentenceID.PSTMDRDBG))
      {
        try
        {
          EstimationLatitude = Double.Parse((string)Estimation(PSTMDRDBG.EstimationDataType.Lat), CultureInfo.InvariantCulture);
          EstimationLongitude = Double.Parse((string)Estimation(PSTMDRDBG.EstimationDataType.Lon), CultureInfo.InvariantCulture);
          EstimationSpeed = Double.Parse((string)Estimation(PSTMDRDBG.EstimationDataType.Speed), CultureInfo.InvariantCulture);
          EstimationHeading = Double.Parse((string)Estimation(PSTMDRDBG.EstimationDataType.Yaw), CultureInfo.InvariantCulture);

          Available = true;
        }
        catch (Exception)
        {
        }
      }
    }

    #endregion

    #region Method : Private

    /// <summary>
    /// Fetches one estimated field from the PSTMDRDBG group. It returns "-" when the message is
    /// absent or the lookup throws; a failed `as` cast gives null and a caught
    /// NullReferenceException. The object result lets the description template show either the raw
    /// value or the placeholder.
    /// </summary>
    private object Estimation(PSTMDRDBG.EstimationDataType ed)
    {
      try
      {
        if (Seq.ContainsMessageID(ESentenceID.PSTMDRDBG))
        {
          return (Seq.GetMultiple(ESentenceID.PSTMDRDBG) as PSTMDRDBG_Group).GetData(ed);
        }
      }
      catch (Exception)
      {
      }

      return "-";
    }

    /// <summary>
    /// Same pattern as Estimation but for the measured fields. It also falls back to "-" on absence
    /// or error.
    /// </summary>
    private object Measure(PSTMDRDBG.MeasureDataType md)
    {
      try
      {
        if (Seq.ContainsMessageID(ESentenceID.PSTMDRDBG))
        {
          return (Seq.GetMultiple(ESentenceID.PSTMDRDBG) as PSTMDRDBG_Group).GetData(md);
        }
      }
      catch (Exception)
      {
      }

      return "-";
    }

    #endregion

    #region Placemark Template Definition

    /// <summary>
    /// Scales the latitude factor by 1/cos(latitude), because degrees of longitude shrink toward
    /// the poles. At 60° cos is 0.5, so M_to_lon is twice M_TO_LAT.
    /// </summary>
    protected override void ComputeMToLon()
    {
      M_to_lon = M_TO_LAT / Math.Cos(MathHelpers.DegreesToRadians(EstimationLatitude));
    }

    protected override void ComputeStartPoint()
    {
      PStart = new Vector(EstimationLatitude, EstimationLongitude);
    }

    /// <summary>
    /// Projects the arrow tip from the start position. The north part is
    /// Speed·cos(heading)·M_TO_LAT and the east part is Speed·sin(heading)·M_to_lon. Heading 0
    /// moves only latitude and 90° moves only longitude; e.g. Speed 2 at 90° adds 2·M_to_lon to
    /// longitude. It uses Speed and M_to_lon, so ComputeSpeedAndHeading and ComputeMToLon must have
    /// set them. With NaN input PEnd is left as it was.
    /// </summary>
    protected override void ComputeEndPoint()
    {
      if (!Double.IsNaN(EstimationSpeed) && !Double.IsNaN(EstimationHeading))
      {
        PEnd = new Vector(EstimationLatitude + Speed * Math.Cos(MathHelpers.DegreesToRadians(EstimationHeading)) * M_TO_LAT,
                          EstimationLongitude + Speed * Math.Sin(MathHelpers.DegreesToRadians(EstimationHeading)) * M_to_lon);
      }
    }
    
    /// <summary>
    /// Converts the estimated yaw from degrees to radians for TrueHeading. Only speed is tested for
    /// NaN here, so a NaN yaw still passes through.
    /// </summary>
    protected override void ComputeSpeedAndHeading()
    {
      if (!Double.IsNaN(EstimationSpeed))
      {
        Speed = EstimationSpeed;
        TrueHeading = MathHelpers.DegreesToRadians(EstimationHeading);
      }
    }

    /// <summary>
    /// The fix point is always added. The shaft from PStart to PEnd and the tip lines are added
    /// only when the estimated speed is a number, which matches the condition under which
    /// ComputeEndPoint sets PEnd.
    /// </summary>
    protected override MultipleGeometry GetPlacemarkGeometry()
    {
      MultipleGeometry geometry = new MultipleGeometry();
      Point fixPoint = new Point { AltitudeMode = PmAltitudeMode, Coordinate = PStart };
      geometry.AddGeometry(fixPoint);

      if (!Double.IsNaN(EstimationSpeed))
      {
        LineString odometerArrow = new LineString {  Tessellate = Tessellate, AltitudeMode = PmAltitudeMode,
                                                      Coordinates = new SharpKml.Dom.CoordinateCollection() };
        odometerArrow.Coordinates.Add(PStart);
        odometerArrow.Coordinates.Add(PEnd);
        geometry.AddGeometry(odometerArrow);

        LineString[] odometerPointer = GetArrowTipGeometry();
        for (int ii=0; ii<odometerPointer.Length; ii++)
        {
          geometry.AddGeometry(odometerPointer[ii]);
        }
      }
      
      return geometry;
    }

    /// <summary>
    /// Property names are the placeholders the HTML description template binds to. I_ fields come
    /// from the estimate and M_ fields from the measurement. Every entry calls Estimation or
    /// Measure again, so each one refetches the group and may show "-" on its own.
    /// </summary>
    protected override object GetDescriptionTemplateScope()
    {
      return new { FixId = FixId,
                   Date = Seq.Date,
                   Timestamp = Seq.Timestamp,
                   I_Latitude = Estimation(PSTMDRDBG.EstimationDataType.Lat),
                   I_Longitude = Estimation(PSTMDRDBG.EstimationDataType.Lon),
                   I_Speed = Estimation(PSTMDRDBG.EstimationDataType.Speed),
                   I_Pitch = Estimation(PSTMDRDBG.EstimationDataType.Pitch),
                   I_Roll = Estimation(PSTMDRDBG.EstimationDataType.Roll),
                   I_Heading = Estimation(PSTMDRDBG.EstimationDataType.Yaw),
                   I_Gxb = Estimation(PSTMDRDBG.EstimationDataType.Gyro_x_axis_bias),
                   I_Gyb = Estimation(PSTMDRDBG.EstimationDataType.Gyro_y_axis_bias),
                   I_Gzb = Estimation(PSTMDRDBG.EstimationDataType.Gyro_z_axis_bias),
                   I_Gxs = Estimation(PSTMDRDBG.EstimationDataType.Gyro_x_axis_sensitivity),
                   I_Gys = Estimation(PSTMDRDBG.EstimationDataType.Gyro_y_axis_sensitivity),
                   I_Gzs = Estimation(PSTMDRDBG.EstimationDataType.Gyro_z_axis_sensitivity),
                   I_Gxtd = Estimation(PSTMDRDBG.EstimationDataType.Gyro_x_axis_bias_thermal_drift),
                   I_Gytd = Estimation(PSTMDRDBG.EstimationDataType.Gyro_y_axis_bias_thermal_drift),
                   I_Gztd = Estimation(PSTMDRDBG.EstimationDataType.Gyro_z_axis_bias_thermal_drift),
                   I_Axb = Estimation(PSTMDRDBG.EstimationDataType.Accelerometer_x_axis_bias),
                   I_Ayb = Estimation(PSTMDRDBG.EstimationDataType.Accelerometer_y_axis_bias),
                   I_Azb = Estimation(PSTMDRDBG.EstimationDataType.Accelerometer_z_axis_bias),
                   I_Azs = Estimation(PSTMDRDBG.EstimationDataType.Accelerometer_z_axis_sensitivity),
                   M_Latitude = Measure(PSTMDRDBG.MeasureDataType.Lat),
                   M_Longitude = Measure(PSTMDRDBG.MeasureDataType.Lon),
                   M_Speed = Measure(PSTMDRDBG.MeasureDataType.Speed),
                   M_Pitch = Measure(PSTMDRDBG.MeasureDataType.Pitch),
                   M_Roll = Measure(PSTMDRDBG.MeasureDataType.Roll),
                   M_Heading = Measure(PSTMDRDBG.MeasureDataType.Yaw),
                   M_Gx = Measure(PSTMDRDBG.MeasureDataType.Gyro_x_axis_data),
                   M_Gy = Measure(PSTMDRDBG.MeasureDataType.Gyro_y_axis_data),
                   M_Gz = Measure(PSTMDRDBG.MeasureDataType.Gyro_z_axis_data),
                   M_Ax = Measure(PSTMDRDBG.MeasureDataType.Accelerometer_x_axis_bias),
                   M_Ay = Measure(PSTMDRDBG.MeasureDataType.Accelerometer_y_axis_bias),
                   M_Az = Measure(PSTMDRDBG.MeasureDataType.Accelerometer_z_axis_bias)
      };
    }

    protected override string GetDescriptionTemplate()
    {
      return Properties.Resources.PlacemarkODOKF_HTML_Description;
    }

    /// <summary>
    /// Accepts GPS, DGPS, PPS and dead-reckoning fixes; every other GGA quality is rejected.
    /// </summary>
    protected override bool IsFixQualityOk()
    {
      EFixQuality quality = gga.FixQuality;
      return  (quality == EFixQuality.GPS) ||
              (quality == EFixQuality.DGPS) ||
              (quality == EFixQuality.PPS) ||
              (quality == EFixQuality.DeadReckoning);
    }

    /// <summary>
    /// Order matters. A known speed at or below 0.3 m/s picks the Start map, even under dead
    /// reckoning. Otherwise a dead-reckoning fix picks the End map, and everything else gets Pm. A
    /// NaN Speed skips the first test. All three maps follow the current ColorSchemeIndex.
    /// </summary>
    protected override Uri GetPlacemarkStyleUri()
    {
      if (!Double.IsNaN(Speed) && Speed <= MAXIMUM_SPEED_FOR_STOPPED_STATE_ODO_MPS)
      {
        return StartStyleMap.GetIdUri();
      }
      else if (gga.FixQuality == EFixQuality.DeadReckoning)
      {
        return EndStyleMap.GetIdUri();
      }

      return PmStyleMap.GetIdUri();
    }

    /// <summary>
    /// The arrow is drawn only when parsing succeeded and none of the four estimates is NaN. A NaN
    /// is possible when the field text parses as "NaN".
    /// </summary>
    protected override bool IncludeArrow
    {
      get
      {
        if (Double.IsNaN(EstimationLatitude) ||
            Double.IsNaN(EstimationLongitude) ||
            Double.IsNaN(EstimationSpeed) ||
            Double.IsNaN(EstimationHeading) ||
            !Available)
        {
          return false;
        }
        return true;
      }
    }

    /// <summary>
    /// Checks PSTMDRDBG before GGA and logs a warning only for the first one missing. The base
    /// class's own requirements apply only after both are present.
    /// </summary>
    protected override bool SequenceContainsRequiredMessages()
    {
      if (!Seq.ContainsMessageID(ESentenceID.PSTMDRDBG))
      {
        Logger.Instance.WarningFormat("Required message PSTMDRDBG not found in sequence #{0}.", Seq.Id);
        return false;
      }
      else if (!Seq.ContainsMessageID(ESentenceID.GGA))
      {
        Logger.Instance.WarningFormat("Required message GGA not found in sequence #{0}.", Seq.Id);
        return false;
      }

      return base.SequenceContainsRequiredMessages();
    }

    /// <summary>
    /// Writes the shared static index, so the scheme changes for every PlacemarkODOKF, not just
    /// this instance.
    /// </summary>
    protected override void SetColorSchemeIndex(int ColorScheme)
    {
      ColorSchemeIndex = ColorScheme;
    }

    #endregion
  }
}
