/*
 * Plots a device's live position and height samples in a window with two pairs of overlapping
 * charts: raw longitude/latitude and time/height, plus their offsets from an editable reference
 * antenna position. Callers push samples through redrawFormInPosChart and redrawFormInHeightChart.
 * These move the call onto the UI thread, store the sample in a shared TPoint, trim the oldest
 * points once a series passes the user-set cap, and then call the matching addPoint method. That
 * method resumes any suspended updates and appends the sample to both the raw chart and the error
 * chart. btnRefPos_Click reads the reference from the text boxes, re-seeds TConverterGps and the
 * height offset, and replaces all four series, so plotting restarts. Deserialize restores the
 * control values, re-applies the reference and only then restores the window layout.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Drawing;
using System.Threading.Tasks;
using AlraLio.Serialization;

namespace AlraLio
{
  /// <summary>
  /// Implements ISerializable through the Serialize/Deserialize pair below; one instance serves one
  /// device, whose identifier is used in the title and in session lookups.
  /// </summary>
  public class FormPositionChart : Form, ISerializable
  {
    /// <summary>
    /// Shared by all instances; most catch blocks format a message from
    /// Tools.Data.DataArray.vecData with the exception text and hand it to this logger instead of
    /// rethrowing.
    /// </summary>
    private static Tools.ErrorIO log = new Tools.ErrorIO((int)Tools.ApplicationSystem.GroupID.FORM, (int)Tools.ApplicationSystem.ID.CHART_VIEW, new System.Action<Tools.ApplicationSystem.Information>(Tools.Vortex.Collect));

    #region Inner Class/Enum

    /// <summary>
    /// Holds the most recent sample: a redraw method writes it just before the matching addPoint
    /// method reads it, both on the UI thread.
    /// </summary>
    private class TPoint
    {
      /// <summary>
      /// For the height sample this is an OLE Automation date in days; for the position sample it
      /// is longitude in minutes of arc, divided by 60 when plotted.
      /// </summary>
      public double dValueX; //time
      /// <summary>
      /// Height in meters for the height sample, or latitude in minutes of arc for the position
      /// sample.
      /// </summary>
      public double dValueY;

      public TPoint()
      {
        dValueX = 0.0;
        dValueY = 0.0;
      }

      public TPoint(double dXValueIn, double dYValueIn)
      {
        dValueX = dXValueIn;
        dValueY = dYValueIn;
      }
    }

    //delegate used for add points in chart height from another thread
    private delegate void AddPointHeightDelegate(bool bResumeUpdates);
    //delegate used for add points in chart position from another thread 
    private delegate void AddPointPosDelegate(bool bResumeUpdates);

    //used for ComboBoxs DIR
    private enum EDirection
    {
      DIR_N = 0,
      DIR_S,
      DIR_E,
      DIR_W
    };

    /// <summary>
    /// Indexed by EDirection. The combo boxes hold these strings and btnRefPos_Click compares by
    /// text, so a combo box index need not equal the enum value.
    /// </summary>
    private static string[] arrayDirection = { "N", "S", "E", "W" };

    //used for ComboBox ViewModePos
    private enum EViewModePosChart
    {
      E_VIEW_POS_REF = 0,
      E_VIEW_POS_ERROR
    };

    /// <summary>
    /// Items are added to cbViewMode in enum order, so its SelectedIndex casts directly to
    /// EViewModePosChart.
    /// </summary>
    private static string[] arrayVieModePosition = { "Ref Pos", "Error Pos" };

    //class used in order to calculate the error in meters from the reference position in coordinates lat lon
    //converter is initiated by Configuration (initConverter is called in the btn_RefPOs_Click, in order to get last value from controls)
    private class TConverterGps
    {
      //earth semi-major axis in meters
      private const double a = 6378137.0;
      //The flattening factor for reference ellipsoid (f)
      private const double f = 1 / (298.2572235630);
      //The first eccentricity squared for reference ellipsoid (e^2)
      private const double e2 = 0.0066943799901413165;

      /// <summary>
      /// Derived in initConverter from the reference latitude: fi in radians, r = a/sqrt(1 -
      /// e2·sin²fi), and r_lon = r·cos(fi), which shrinks toward the poles.
      /// </summary>
      private double fi; private double r; private double r_lon;
      /// <summary>
      /// Reference point in signed decimal degrees, subtracted from each sample by
      /// calcErrorInMeters.
      /// </summary>
      private double dRefAntLatDegrees, dRefAntLonDegrees;

      /// <summary>
      /// Everything is zero until initConverter runs, so an error computed before then uses r = 0
      /// and comes out as 0 m on both axes.
      /// </summary>
      public TConverterGps()
      {
        fi = 0.0; r = 0.0; r_lon = 0.0; dRefAntLatDegrees = 0.0; dRefAntLonDegrees = 0.0;
      }

      /// <summary>
      /// Example: at latitude 0°, sin fi = 0, so r = a = 6378137 m and r_lon = r; at 60°, cos fi =
      /// 0.5, so r_lon is about half of r.
      /// </summary>
      public void initConverter(double dRefAntLatDegreesIn, double dRefAntLonDegreesIn)
      {
        dRefAntLatDegrees = dRefAntLatDegreesIn;
        dRefAntLonDegrees = dRefAntLonDegreesIn;

        try {
          fi = dRefAntLatDegrees * Math.PI / 180.0;
          r = a / Math.Sqrt(1 - (e2 * Math.Pow(Math.Sin(fi), 2)));
          r_lon = r * Math.Cos(fi);
        }
        catch { throw; }
      }

      /// <summary>
      /// Converts each degree difference to meters as an arc length: difference·π·radius/180.
      /// Latitude uses r and longitude uses r_lon. Example at latitude 0°: 0.001° of latitude gives
      /// 0.001·π·6378137/180 ≈ 111.3 m.
      /// </summary>
      public void calcErrorInMeters(double dLatDegreesIn, double dLonDegreesIn, ref double dLatMetersInOut, ref double dLonMetersInOut)
      {
        dLatMetersInOut = 0.0; dLonMetersInOut = 0.0;

        try {

          dLatMetersInOut = ((dLatDegreesIn - dRefAntLatDegrees) * Math.PI * r) / 180.0;
          dLonMetersInOut = ((dLonDegreesIn - dRefAntLonDegrees) * Math.PI * r_lon) / 180.0;
        }
        catch { throw; }

      }
    }
    #endregion

    #region Private Field
    /// <summary>
    /// Has two roles: the width in minutes of the first height window, and the divisor that sets
    /// how many points a trim removes (cap/10).
    /// </summary>
    private const int nMinutesHeightChartInitialView = 10;
    /// <summary>
    /// Default point cap; also the startup value of nudNumPoints.
    /// </summary>
    private const int nMaxPointInPosHeightSeries = 800;
    /// <summary>
    /// Live cap shared by the position and height charts and updated from nudNumPoints; a series is
    /// trimmed when its count exceeds it.
    /// </summary>
    private int nCurMaxPointInPosHeightSeries;
    /// <summary>
    /// Cursor step in axis units for both position charts.
    /// </summary>
    private const double dMinChangeCursorPos = 0.0000000001;
    private const double dSmallScrollBarSizePos = 0.0005;

    /// <summary>
    /// Default reference as text: longitude with three degree digits, latitude with two, each
    /// followed by decimal minutes, and height in meters. Both the constructor and onLoadForm read
    /// these.
    /// </summary>
    private const string strLongitudeAnt = "01416.55162";
    private const string strLatitudeAnt = "4055.04798";
    private const string strHeightAnt = "88.4330700090124";
    /// <summary>
    /// Device identifier used in the window title and for the session lookups in
    /// onAfterDeserialize.
    /// </summary>
    private string objDevice;

    private TConverterGps objConverter;
    /// <summary>
    /// Bound to the addPoint methods in the constructor, for appending through Invoke.
    /// </summary>
    private AddPointHeightDelegate addPointHeightDel;
    private AddPointPosDelegate addPointPositionDel;
    private TPoint objValuePosMinutes, objValueHeight;
    /// <summary>
    /// Reference in signed decimal degrees, plus the height in meters that is subtracted from each
    /// height sample for the error chart.
    /// </summary>
    private double dLonAntDegrees, dLatAntDegrees, dHeightAntMeters;

    /// <summary>
    /// Last height text that parsed; onTextChangedtbHeightAnt restores it when an edit does not
    /// parse.
    /// </summary>
    private string strPrevValueHeightAnt;
    /// <summary>
    /// When true, the next height point resets both X axes to a fresh 10-minute window starting at
    /// the first point; the constructor and btnRefPos_Click set it.
    /// </summary>
    private bool bIsInitialIterationHeight;

    #endregion

    #region Component Designer

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.DataVisualization.Charting.Chart chartHeight;
    private System.Windows.Forms.DataVisualization.Charting.Chart chartPos;
    private MaskedTextBox mtbLonAnt;
    private MaskedTextBox mtbLatAnt;
    private Label labelAntLon;
    private Label labelAntLat;
    private GroupBox gbPosition;
    private GroupBox gbRefPos;
    private Button btnRefPos;
    private GroupBox gbHeight;
    private GroupBox gbGeneral;
    private ComboBox cbLonAntDirection;
    private ComboBox cbLatAntDirection;
    private ComboBox cbViewMode;
    private Label labelViewMode;
    private Label labelAntHeight;
    private TextBox tbHeightAnt;
    private ToolTip toolTip;
    private NumericUpDown nudNumPoints;
    private GroupBox gbNumPoint;
    private Label labelNumPoint;
    private Chart chartPosErr;
    private Chart chartHeightErr;

    #endregion

    #region Event Handler

    /// <summary>
    /// Triggers a session GUI refresh only when this device is still in the rover list and its
    /// saved layout says the window is visible.
    /// </summary>
    public void onAfterDeserialize(FormSessionSetup formSessionSetup)
    {
      // due to very low probability of this event happening prior to GUI elements initialization, we don't check for IsHandleCreate (formSessionSetup.InvokeRequired ..)
      if (AppSession.GetApplicationSession().LstRovers.Contains(objDevice)
          && AppSession.GetApplicationSession().TSL[objDevice].objDeviceSer.formPositionChartLayout.visible)
      {
        formSessionSetup.RefreshMainGuiSession();
      }
    }

    public void saveDataToBeSerialized(ref Data.TStationLayout TS)
    {
      // Copies window geometry, visibility and control values into the station layout passed by
      // ref; Deserialize reads the same fields back from the serialized object.
      TS.objDeviceSer.formPositionChartLayout.size = Size;
      TS.objDeviceSer.formPositionChartLayout.location = Location;
      TS.objDeviceSer.formPositionChartLayout.windowState = WindowState;
      TS.objDeviceSer.formPositionChartLayout.visible = Visible;

      TS.objDeviceSer.formPositionChartLayout.nudNumPoints = (int)(nudNumPoints.Value);
      TS.objDeviceSer.formPositionChartLayout.nIndexViewMode = cbViewMode.SelectedIndex;

      TS.objDeviceSer.formPositionChartLayout.strLonAnt = mtbLonAnt.Text;
      TS.objDeviceSer.formPositionChartLayout.strLatAnt = mtbLatAnt.Text;
      TS.objDeviceSer.formPositionChartLayout.strHeightAnt = tbHeightAnt.Text;
    }

    public object Serialize()
    {
      return new TFormPositionChartSer(this);
    }

    /// <summary>
    /// Order matters: the control values are applied first, then btnRefPos_Click rebuilds the
    /// reference from the restored texts and clears all plotted points, and only then is the window
    /// layout restored.
    /// </summary>
    public void Deserialize(object input)
    {
      if (input == null)
        throw new ArgumentNullException("input");

      if (!(input is TFormPositionChartSer))
        throw new ArgumentException(String.Format("Input is not of type AlraLio.Serialization.TFormPositionChartSer but {0}", input.GetType().FullName), "input");

      TFormPositionChartSer objSer = (TFormPositionChartSer)input;
      NudNumPoints = objSer.nudNumPoints;
      IndexViewMode = objSer.nIndexViewMode;
      LonAnt = objSer.strLonAnt;
      LatAnt = objSer.strLatAnt;
      HeightAnt = objSer.strHeightAnt;
      // Called with null sender and args, which the handler does not read.
      btnRefPos_Click(null, null);
      Utils.WinFormComponentUtils.DeserializeLayout(this, objSer.Layout);
    }

    #endregion

    #region Public Method

    /// <summary>
    /// Sets up state in the order later calls rely on: delegates and sample holders first, then the
    /// default reference parsed from the constants, then the converter, then the four chart setups.
    /// Any exception is logged and the remaining steps are skipped.
    /// </summary>
    public FormPositionChart(string objDeviceIn, FormLogView formLogViewIn)
    {
      InitializeComponent();

      objDevice = objDeviceIn;

      try {
        addPointHeightDel += new AddPointHeightDelegate(addPointChartHeight);
        addPointPositionDel += new AddPointPosDelegate(addPointChartPos);
        bIsInitialIterationHeight = true;
        objValuePosMinutes = new TPoint();
        objValueHeight = new TPoint();
        nCurMaxPointInPosHeightSeries = nMaxPointInPosHeightSeries;

        // Splits degrees from minutes by position, three degree digits for longitude and two for
        // latitude, and divides the rest by 60; en-US makes the period the decimal separator.
        // Example: "12330.00000" gives 123 + 30/60 = 123.5°. No direction sign is applied here.
        dLonAntDegrees =  Double.Parse(strLongitudeAnt.Substring(0, 3), System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) + Double.Parse(strLongitudeAnt.Substring(3), System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) / 60.0;
        dLatAntDegrees = Double.Parse(strLatitudeAnt.Substring(0, 2), System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) + Double.Parse(strLatitudeAnt.Substring(2), System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) / 60.0;

        dHeightAntMeters = Double.Parse(strHeightAnt, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));

        objConverter = new TConverterGps();
        objConverter.initConverter(dLatAntDegrees, dLonAntDegrees);

        initializeChartHeight();
        initializeChartHeightErr();
        initializeChartPos();
        initializeChartPosErr();

      }
      catch (Exception e) {
        string strOut = String.Format(Tools.Data.DataArray.vecData[77], e.Message); log.SetError(strOut);
      }

    }

    #endregion

    #region Event Handler

    /// <summary>
    /// Puts the default reference texts into the controls, fills the combo boxes and sets the point
    /// cap. Setting cbViewMode.SelectedIndex fires onSelIndexChangedViewMode, which shows the raw
    /// charts and hides the error charts.
    /// </summary>
    protected void onLoadForm(Object sender, EventArgs e)
    {
      try {
        this.Text = string.Format(Tools.Data.DataArray.vecData[14], objDevice);

        mtbLonAnt.Text = strLongitudeAnt;
        mtbLatAnt.Text = strLatitudeAnt;
        tbHeightAnt.Text = strHeightAnt;
        strPrevValueHeightAnt = strHeightAnt;

        cbLatAntDirection.Items.Add(arrayDirection[(int)EDirection.DIR_N]);
        cbLatAntDirection.Items.Add(arrayDirection[(int)EDirection.DIR_S]);
        cbLatAntDirection.SelectedIndex = (int)EDirection.DIR_N;

        cbLonAntDirection.Items.Add(arrayDirection[(int)EDirection.DIR_E]);
        cbLonAntDirection.Items.Add(arrayDirection[(int)EDirection.DIR_W]);
        // Index 0 here is E, because this combo box holds only E and W.
        cbLonAntDirection.SelectedIndex = 0;

        cbViewMode.Items.Add(arrayVieModePosition[(int)EViewModePosChart.E_VIEW_POS_REF]);
        cbViewMode.Items.Add(arrayVieModePosition[(int)EViewModePosChart.E_VIEW_POS_ERROR]);

        cbViewMode.SelectedIndex = (int)EViewModePosChart.E_VIEW_POS_REF;

        // Setting the value fires onValueChangedNumPoints if the value changes, which keeps the
        // live cap in step.
        nudNumPoints.Value = nMaxPointInPosHeightSeries;

        //Controls ToolTip Management
        toolTip.SetToolTip(mtbLatAnt, "Format Nmea: DDMM.mmmmmmm\nD: degree\nM: minutes\nm: parts of minutes");
        toolTip.SetToolTip(mtbLonAnt, "Format Nmea: DDDMM.mmmmmmm\nD: degree\nM: minutes\nm: parts of minutes");
        toolTip.SetToolTip(tbHeightAnt, "Height in meters\nFormat: double with point as decimal separator");
        toolTip.SetToolTip(nudNumPoints, "Number of points plotted in the graph");

      } 
      catch (Exception ex) {
        string strOut = String.Format(Tools.Data.DataArray.vecData[78], ex.Message); log.SetError(strOut);
      }
    }

    #endregion

    #region Chart Initialization

    /// <summary>
    /// Height charts use OLE Automation dates on X, so every X span below is in days.
    /// </summary>
    private void initializeChartHeight()
    {
      try {
        chartHeight.Series[0].XValueType = ChartValueType.DateTime;
        chartHeight.Series[0].YValueType = ChartValueType.Double;

        chartHeight.ChartAreas[0].AxisX.IntervalType = DateTimeIntervalType.Milliseconds;
        chartHeight.ChartAreas[0].AxisX.LabelStyle.Format = "HH:mm:ss";
        chartHeight.ChartAreas[0].AxisY.LabelStyle.Format = "F2";

        chartHeight.ChartAreas[0].CursorX.IsUserSelectionEnabled = true;
        // A cursor step of 0 lets an X selection land on any time; Y snaps to 0.01 m.
        chartHeight.ChartAreas[0].CursorX.Interval = 0;

        chartHeight.ChartAreas[0].CursorY.IsUserSelectionEnabled = true;
        chartHeight.ChartAreas[0].CursorY.Interval = 0.01;

        chartHeight.ChartAreas[0].CursorX.AutoScroll = true;
        chartHeight.ChartAreas[0].CursorY.AutoScroll = true;

        chartHeight.ChartAreas[0].AxisX.ScaleView.Zoomable = true;

        chartHeight.ChartAreas[0].AxisY.ScaleView.Zoomable = true;

        chartHeight.ChartAreas[0].AxisX.ScaleView.SizeType = DateTimeIntervalType.Milliseconds;
        // Five seconds expressed in OLE days: 5/86400 ≈ 0.0000579.
        chartHeight.ChartAreas[0].AxisX.ScaleView.SmallScrollSize = DateTime.Now.AddSeconds(5).ToOADate() - DateTime.Now.ToOADate(); //5 seconds
      }
      catch (Exception e) {
        string strOut = String.Format(Tools.Data.DataArray.vecData[79], e.Message); log.SetError(strOut);
      }
    }

    /// <summary>
    /// Uses the same settings as the height chart, so the two behave alike when the view mode swaps
    /// them.
    /// </summary>
    private void initializeChartHeightErr()
    {
      try {
        chartHeightErr.Series[0].XValueType = ChartValueType.DateTime;
        chartHeightErr.Series[0].YValueType = ChartValueType.Double;

        chartHeightErr.ChartAreas[0].AxisX.IntervalType = DateTimeIntervalType.Milliseconds;
        chartHeightErr.ChartAreas[0].AxisX.LabelStyle.Format = "HH:mm:ss";
        chartHeightErr.ChartAreas[0].AxisY.LabelStyle.Format = "F2";

        chartHeightErr.ChartAreas[0].CursorX.IsUserSelectionEnabled = true;
        chartHeightErr.ChartAreas[0].CursorX.Interval = 0;

        chartHeightErr.ChartAreas[0].CursorY.IsUserSelectionEnabled = true;
        chartHeightErr.ChartAreas[0].CursorY.Interval = 0.01;

        chartHeightErr.ChartAreas[0].CursorX.AutoScroll = true;
        chartHeightErr.ChartAreas[0].CursorY.AutoScroll = true;

        chartHeightErr.ChartAreas[0].AxisX.ScaleView.Zoomable = true;

        chartHeightErr.ChartAreas[0].AxisY.ScaleView.Zoomable = true;

        chartHeightErr.ChartAreas[0].AxisX.ScaleView.SizeType = DateTimeIntervalType.Milliseconds;
        chartHeightErr.ChartAreas[0].AxisX.ScaleView.SmallScrollSize = DateTime.Now.AddSeconds(5).ToOADate() - DateTime.Now.ToOADate(); //5 seconds
      }
      catch (Exception e) {
        string strOut = String.Format(Tools.Data.DataArray.vecData[80], e.Message); log.SetError(strOut);
      }
    }

    /// <summary>
    /// X is longitude and Y is latitude, both plain numbers with five decimals in the labels.
    /// </summary>
    private void initializeChartPos()
    {
      try {
        chartPos.Series[0].XValueType = ChartValueType.Double;
        chartPos.Series[0].YValueType = ChartValueType.Double;

        chartPos.ChartAreas[0].AxisX.IntervalType = DateTimeIntervalType.Number;
        chartPos.ChartAreas[0].AxisY.IntervalType = DateTimeIntervalType.Number;

        chartPos.ChartAreas[0].AxisX.LabelStyle.Format = "F5";
        chartPos.ChartAreas[0].AxisY.LabelStyle.Format = "F5";

        chartPos.ChartAreas[0].AxisX.Title = "Longitude (°)";
        chartPos.ChartAreas[0].AxisY.Title = "Latitude (°)";

        chartPos.ChartAreas[0].CursorX.IsUserSelectionEnabled = true;
        chartPos.ChartAreas[0].CursorY.IsUserSelectionEnabled = true;
        chartPos.ChartAreas[0].CursorX.Interval = dMinChangeCursorPos;
        chartPos.ChartAreas[0].CursorY.Interval = dMinChangeCursorPos;

        chartPos.ChartAreas[0].CursorX.AutoScroll = true;
        chartPos.ChartAreas[0].CursorY.AutoScroll = true;

        chartPos.ChartAreas[0].AxisX.ScaleView.Zoomable = true;
        chartPos.ChartAreas[0].AxisY.ScaleView.Zoomable = true;

        chartPos.ChartAreas[0].AxisX.ScaleView.SizeType = DateTimeIntervalType.Number;
        chartPos.ChartAreas[0].AxisY.ScaleView.SizeType = DateTimeIntervalType.Number;
        chartPos.ChartAreas[0].AxisX.ScaleView.SmallScrollSize = dSmallScrollBarSizePos;
        chartPos.ChartAreas[0].AxisY.ScaleView.SmallScrollSize = dSmallScrollBarSizePos;

      }
      catch (Exception e) {
        string strOut = String.Format(Tools.Data.DataArray.vecData[81], e.Message); log.SetError(strOut);
      }

    }

    /// <summary>
    /// Same setup as the position chart; on this chart the values are meter offsets from the
    /// reference.
    /// </summary>
    private void initializeChartPosErr()
    {
      try {
        chartPosErr.Series[0].XValueType = ChartValueType.Double;
        chartPosErr.Series[0].YValueType = ChartValueType.Double;

        chartPosErr.ChartAreas[0].AxisX.IntervalType = DateTimeIntervalType.Number;
        chartPosErr.ChartAreas[0].AxisY.IntervalType = DateTimeIntervalType.Number;

        chartPosErr.ChartAreas[0].AxisX.LabelStyle.Format = "F5";
        chartPosErr.ChartAreas[0].AxisY.LabelStyle.Format = "F5";

        chartPosErr.ChartAreas[0].AxisX.Title = "Longitude (m)";
        chartPosErr.ChartAreas[0].AxisY.Title = "Latitude (m)";

        chartPosErr.ChartAreas[0].CursorX.IsUserSelectionEnabled = true;
        chartPosErr.ChartAreas[0].CursorY.IsUserSelectionEnabled = true;
        chartPosErr.ChartAreas[0].CursorX.Interval = dMinChangeCursorPos;
        chartPosErr.ChartAreas[0].CursorY.Interval = dMinChangeCursorPos;

        chartPosErr.ChartAreas[0].CursorX.AutoScroll = true;
        chartPosErr.ChartAreas[0].CursorY.AutoScroll = true;

        chartPosErr.ChartAreas[0].AxisX.ScaleView.Zoomable = true;
        chartPosErr.ChartAreas[0].AxisY.ScaleView.Zoomable = true;

        chartPosErr.ChartAreas[0].AxisX.ScaleView.SizeType = DateTimeIntervalType.Number;
        chartPosErr.ChartAreas[0].AxisY.ScaleView.SizeType = DateTimeIntervalType.Number;
        chartPosErr.ChartAreas[0].AxisX.ScaleView.SmallScrollSize = dSmallScrollBarSizePos;
        chartPosErr.ChartAreas[0].AxisY.ScaleView.SmallScrollSize = dSmallScrollBarSizePos;

      }
      catch (Exception e) {
        string strOut = String.Format(Tools.Data.DataArray.vecData[82], e.Message); log.SetError(strOut);
      }

    }


    #endregion

    #region Update Chart

    //called from outside to redraw the chart height
    public void redrawFormInHeightChart(double dXValueIn, double dYValueIn)
    {
      // Set only when points were trimmed; it tells addPointChartHeight to resume the updates
      // suspended here.
      bool bClearSeriesPoints = false;

      try {

        // Samples from another thread are handed to the UI thread whole, so the trim below and
        // the repaint never run at the same time.
        if (chartHeight.InvokeRequired) {
          chartHeight.Invoke(new Action<double, double>(redrawFormInHeightChart), dXValueIn, dYValueIn);
          return;
        }

        // Stored in the shared holder that addPointChartHeight reads next.
        objValueHeight.dValueX = dXValueIn;
        objValueHeight.dValueY = dYValueIn;

        lock (chartHeight) {

          // Example with the default cap of 800: at 801 points, 800/10 = 80 oldest points are
          // removed from each height series, leaving 721 before the new one is added. The cap is
          // at least 60, so a trim always leaves points for addPointChartHeight to read.
          if (chartHeight.Series[0].Points.Count > nCurMaxPointInPosHeightSeries) {
            //No view is done until resumeUpdates is called
            chartHeight.Enabled = false;
            chartHeightErr.Enabled = false;
            chartHeight.Series.SuspendUpdates();
            chartHeightErr.Series.SuspendUpdates();

            int nNumPointToRemove = nCurMaxPointInPosHeightSeries / nMinutesHeightChartInitialView;
            Parallel.Invoke( () => 
                    { for (int i = 0; i < nNumPointToRemove; i++) { chartHeight.Series[0].Points.RemoveAt(0); } },
                              () =>
                    { for (int i = 0; i < nNumPointToRemove; i++) { chartHeightErr.Series[0].Points.RemoveAt(0); } }
                              );
            
            bClearSeriesPoints = true;
          }
        }

        if (chartHeight.InvokeRequired) {
          chartHeight.Invoke(addPointHeightDel, bClearSeriesPoints);
        }
        else {
          addPointChartHeight(bClearSeriesPoints);
        }

      }
      catch (Exception e) {
        string strOut = String.Format(Tools.Data.DataArray.vecData[70], e.Message); log.SetError(strOut);
      }

    }

    //called from outside to redraw the chart Position
    public void redrawFormInPosChart(double dXValueIn, double dYValueIn)
    {
      // Handles position samples the same way as the height path: X is longitude and Y is
      // latitude, both in minutes of arc.
      bool bClearSeriesPoints = false;

      try {

        // As in the height path, samples from another thread are handed to the UI thread whole.
        if (chartPos.InvokeRequired) {
          chartPos.Invoke(new Action<double, double>(redrawFormInPosChart), dXValueIn, dYValueIn);
          return;
        }

        objValuePosMinutes.dValueX = dXValueIn;
        objValuePosMinutes.dValueY = dYValueIn;

        lock (chartPos) {

          // Uses the same shared cap and the same cap/10 trim as the height charts.
          if (chartPos.Series[0].Points.Count > nCurMaxPointInPosHeightSeries) {
            //No view is done until resumeUpdates is called
            chartPos.Enabled = false;
            chartPosErr.Enabled = false;
            chartPos.Series.SuspendUpdates();
            chartPosErr.Series.SuspendUpdates();

            int nNumPointToRemove = nCurMaxPointInPosHeightSeries / nMinutesHeightChartInitialView;
            Parallel.Invoke(() =>
                    { for (int i = 0; i < nNumPointToRemove; i++) { chartPos.Series[0].Points.RemoveAt(0); } },
                                () =>
                    { for (int i = 0; i < nNumPointToRemove; i++) { chartPosErr.Series[0].Points.RemoveAt(0); } }
                                );
            
            bClearSeriesPoints = true;
          }
        }

        if (chartPos.InvokeRequired) {
          chartPos.Invoke(addPointPositionDel, bClearSeriesPoints);
        }
        else {
          addPointChartPos(bClearSeriesPoints);
        }

      }
      catch (Exception e) {
        string strOut = String.Format(Tools.Data.DataArray.vecData[71], e.Message); log.SetError(strOut);
      }
    }

    #endregion

    #region Resume Update Chart + Add Point

    /// <summary>
    /// Appends the stored sample to both position charts. Dividing by 60 turns minutes into
    /// degrees, so 6030 minutes becomes 100.5°. The error chart gets the meter offsets from the
    /// reference, longitude on X and latitude on Y.
    /// </summary>
    private void addPointChartPos(bool bResumeUpdateIn)
    {
      double dLatError = 0.0, dLonError = 0.0;

      try {

        lock (chartPos) {
          // Resumes the updates that redrawFormInPosChart suspended when it trimmed.
          if (bResumeUpdateIn) {//resume view
            chartPos.Enabled = true;
            chartPosErr.Enabled = true;
            chartPos.Series.ResumeUpdates();
            chartPosErr.Series.ResumeUpdates();
          }

          chartPos.Series[0].Points.AddXY(objValuePosMinutes.dValueX / 60.0, objValuePosMinutes.dValueY / 60.0);
          // calcErrorInMeters takes latitude first, so the Y value is passed first.
          objConverter.calcErrorInMeters((objValuePosMinutes.dValueY) / 60.0, objValuePosMinutes.dValueX / 60.0, ref dLatError, ref dLonError);
          chartPosErr.Series[0].Points.AddXY(dLonError, dLatError);
        }
      }
      catch (Exception e) {
        string strOut = String.Format(Tools.Data.DataArray.vecData[69], e.Message); log.SetError(strOut);
      }
    }

    /// <summary>
    /// Appends the stored height sample and keeps both time axes spanning the data. The error chart
    /// gets the sample minus the reference height: 12.5 m against a 10.0 m reference plots 2.5.
    /// </summary>
    private void addPointChartHeight(bool bResumeUpdateIn)
    {
      try {
        lock (chartHeight) {

          // After a trim, each axis restarts at its own first remaining point and ends Count/5
          // seconds after its last point. The division is on integers, so 721 points give 144
          // seconds.
          if (bResumeUpdateIn) {

            //number of points in series could be different for main and err series
            chartHeight.ChartAreas[0].AxisX.Minimum = chartHeight.Series[0].Points[0].XValue;
            chartHeightErr.ChartAreas[0].AxisX.Minimum = chartHeightErr.Series[0].Points[0].XValue;

            chartHeight.ChartAreas[0].AxisX.Maximum = DateTime.FromOADate(chartHeight.Series[0].Points[(chartHeight.Series[0].Points.Count - 1)].XValue).AddSeconds(chartHeight.Series[0].Points.Count / 5).ToOADate();
            chartHeightErr.ChartAreas[0].AxisX.Maximum = DateTime.FromOADate(chartHeightErr.Series[0].Points[(chartHeightErr.Series[0].Points.Count - 1)].XValue).AddSeconds(chartHeightErr.Series[0].Points.Count / 5).ToOADate();

            chartHeight.Enabled = true;
            chartHeightErr.Enabled = true;

            chartHeight.Series.ResumeUpdates();
            chartHeightErr.Series.ResumeUpdates();
            
          }

          chartHeight.Series[0].Points.AddXY(objValueHeight.dValueX, objValueHeight.dValueY);
          chartHeightErr.Series[0].Points.AddXY(objValueHeight.dValueX, objValueHeight.dValueY - dHeightAntMeters);

          // First point after construction or a reference reset: both axes span from that point to
          // 10 minutes later. The error chart takes the main chart's first point, so the two
          // windows line up.
          if (bIsInitialIterationHeight) {
            //number of points in series could be different for main and err series
            chartHeight.ChartAreas[0].AxisX.Minimum = chartHeight.Series[0].Points[0].XValue;
            chartHeight.ChartAreas[0].AxisX.Maximum = DateTime.FromOADate(chartHeight.Series[0].Points[0].XValue).AddMinutes(nMinutesHeightChartInitialView).ToOADate();

            //number of points in series could be different for main and err series
            chartHeightErr.ChartAreas[0].AxisX.Minimum = chartHeight.Series[0].Points[0].XValue;
            chartHeightErr.ChartAreas[0].AxisX.Maximum = DateTime.FromOADate(chartHeight.Series[0].Points[0].XValue).AddMinutes(nMinutesHeightChartInitialView).ToOADate();

            bIsInitialIterationHeight = false;
          }

          // A sample older than the window start pulls the minimum back on both charts.
          if (objValueHeight.dValueX < chartHeight.ChartAreas[0].AxisX.Minimum) {
            chartHeight.ChartAreas[0].AxisX.Minimum = objValueHeight.dValueX;
            chartHeightErr.ChartAreas[0].AxisX.Minimum = objValueHeight.dValueX;
          }

          // A sample past the window end moves the maximum to that time plus Count/5 seconds; with
          // 300 points that is 60 seconds.
          if (objValueHeight.dValueX > chartHeight.ChartAreas[0].AxisX.Maximum) {
            chartHeight.ChartAreas[0].AxisX.Maximum = DateTime.FromOADate(objValueHeight.dValueX).AddSeconds(chartHeight.Series[0].Points.Count / 5).ToOADate();
            chartHeightErr.ChartAreas[0].AxisX.Maximum = DateTime.FromOADate(objValueHeight.dValueX).AddSeconds(chartHeight.Series[0].Points.Count / 5).ToOADate();
          }

        }
      }
      catch (Exception e) {
        string strOut = String.Format(Tools.Data.DataArray.vecData[68], e.Message); log.SetError(strOut);
      }

    }

    #endregion

    #region Event of Form

    /// <summary>
    /// Close reasons other than the user's, such as application exit or Windows shutdown, let the
    /// close go ahead.
    /// </summary>
    protected void onFormClosing(Object sender, FormClosingEventArgs e)
    {
      //since the form should be shown and hidden when required, we cancel it and hide it instead
      e.Cancel = e.CloseReason == CloseReason.UserClosing;

      // A close by the user only hides the window, and the form keeps its plotted data.
      if (e.Cancel)
        this.Visible = false;
    }

    #endregion

    #region Event of Chart

    /// <summary>
    /// Gives text only for data-point hits: the time to the millisecond and the value in the F
    /// format's default precision.
    /// </summary>
    private void onGetToolTipTextChartHeight(object sender, ToolTipEventArgs e)
    {
      string strToolTipText;

      try {

        HitTestResult result = e.HitTestResult;

        switch (result.ChartElementType) {
          case ChartElementType.DataPoint:
            Double dTime;
            Double value;
            dTime = result.Series.Points[result.PointIndex].XValue;
            value = result.Series.Points[result.PointIndex].YValues[0];

            DateTime tempDateTime = DateTime.FromOADate(dTime);
            strToolTipText = String.Format("Time: {0:D2}:{1:D2}:{2:D2}.{3:D3}\nHeight: {4:F}",
                          tempDateTime.Hour, tempDateTime.Minute, tempDateTime.Second, tempDateTime.Millisecond, value);

            e.Text = strToolTipText;

            break;
        }

      }
      catch (Exception ex) {
        string strOut = String.Format(Tools.Data.DataArray.vecData[72], ex.Message); log.SetError(strOut);
      }

    }

    /// <summary>
    /// Same format as the raw height tooltip, but the value shown is the offset from the reference
    /// height, under the same "Height" label.
    /// </summary>
    private void onGetToolTipTextChartHeightErr(object sender, ToolTipEventArgs e)
    {
      string strToolTipText;

      try {

        HitTestResult result = e.HitTestResult;

        switch (result.ChartElementType) {
          case ChartElementType.DataPoint:
            Double dTime;
            Double value;
            dTime = result.Series.Points[result.PointIndex].XValue;
            value = result.Series.Points[result.PointIndex].YValues[0];

            DateTime tempDateTime = DateTime.FromOADate(dTime);
            strToolTipText = String.Format("Time: {0:D2}:{1:D2}:{2:D2}.{3:D3}\nHeight: {4:F}",
                              tempDateTime.Hour, tempDateTime.Minute, tempDateTime.Second, tempDateTime.Millisecond, value);

            e.Text = strToolTipText;

            break;
        }

      }
      catch (Exception ex) {
        string strOut = String.Format(Tools.Data.DataArray.vecData[73], ex.Message); log.SetError(strOut);
      }
    }

    /// <summary>
    /// Shows the point's X and Y with ten decimals; on this chart they are in degrees.
    /// </summary>
    private void onGetToolTipTextChartPos(object sender, ToolTipEventArgs e)
    {
      string strToolTipText;

      try {
        HitTestResult result = e.HitTestResult;
        switch (result.ChartElementType) {
          case ChartElementType.DataPoint:
            Double dLon;
            Double dLat;
            dLon = result.Series.Points[result.PointIndex].XValue;
            dLat = result.Series.Points[result.PointIndex].YValues[0];

            strToolTipText = String.Format("Lon: {0:F10}\nLat: {1:F10}",
                          dLon, dLat);

            e.Text = strToolTipText;

            break;
        }

      }
      catch (Exception ex) {
        string strOut = String.Format(Tools.Data.DataArray.vecData[74], ex.Message); log.SetError(strOut);
      }

    }

    /// <summary>
    /// Same layout as the position tooltip, but the values here are meter offsets.
    /// </summary>
    private void onGetToolTipTextChartPosErr(object sender, ToolTipEventArgs e)
    {
      string strToolTipText;

      try {

        HitTestResult result = e.HitTestResult;
        switch (result.ChartElementType) {
          case ChartElementType.DataPoint:
            Double dLon;
            Double dLat;
            dLon = result.Series.Points[result.PointIndex].XValue;
            dLat = result.Series.Points[result.PointIndex].YValues[0];

            strToolTipText = String.Format("Lon: {0:F10}\nLat: {1:F10}",
                          dLon, dLat);

            e.Text = strToolTipText;

            break;
        }

      }
      catch (Exception ex) {
        string strOut = String.Format(Tools.Data.DataArray.vecData[75], ex.Message); log.SetError(strOut);
      }

    }

    #endregion

    #region Event of Controls

    /// <summary>
    /// Applies the reference typed into the controls and restarts plotting, but only when all three
    /// texts are non-empty. Spaces are stripped and written back. Longitude takes three degree
    /// digits and latitude two, the rest is minutes over 60, and W or S negates the result.
    /// Example: "12330.00000" with W gives -123.5°.
    /// </summary>
    public void btnRefPos_Click(object sender, EventArgs e)
    {
      string strDummy;
      double dLonDummy = 0.0, dLatDummy = 0.0;
      try {

        if ((mtbLonAnt.Text != "") && (mtbLatAnt.Text != "") && (tbHeightAnt.Text != "")) {

          //LONGITUDE
          strDummy = mtbLonAnt.Text;
          strDummy = strDummy.Replace(" ", "");
          mtbLonAnt.Text = strDummy;
          dLonDummy = Double.Parse(strDummy.Substring(0, 3), System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) + Double.Parse(strDummy.Substring(3), System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) / 60.0;

          if ((string)cbLonAntDirection.Text == arrayDirection[(int)EDirection.DIR_W])
            dLonDummy *= -1.0;

          dLonAntDegrees = dLonDummy;

          //LATIUDE
          strDummy = mtbLatAnt.Text;
          strDummy = strDummy.Replace(" ", "");
          mtbLatAnt.Text = strDummy;
          dLatDummy = Double.Parse(strDummy.Substring(0, 2), System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) + Double.Parse(strDummy.Substring(2), System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) / 60.0;
          if ((string)cbLatAntDirection.Text == arrayDirection[(int)EDirection.DIR_S])
            dLatDummy *= -1.0;

          dLatAntDegrees = dLatDummy;

          // The converter is re-seeded before the series are replaced, so every point plotted
          // afterwards uses the new reference.
          objConverter.initConverter(dLatAntDegrees, dLonAntDegrees);

          //HEIGHT
          dHeightAntMeters = Double.Parse(tbHeightAnt.Text, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));

          //reafresh the chart after btn set ref
          lock (chartPos) {

            // Each series is swapped for a new empty one set up like the original, which discards
            // all plotted points; updates stay suspended during the swap.
            chartPos.Enabled = false; chartPos.Series.SuspendUpdates();
            chartPosErr.Enabled = false; chartPosErr.Series.SuspendUpdates();

            chartPos.Series[0] = new System.Windows.Forms.DataVisualization.Charting.Series();
            chartPos.Series[0].ChartType = SeriesChartType.FastPoint;
            chartPos.Series[0].XValueType = ChartValueType.Double;
            chartPos.Series[0].YValueType = ChartValueType.Double;

            chartPosErr.Series[0] = new System.Windows.Forms.DataVisualization.Charting.Series();
            chartPosErr.Series[0].ChartType = SeriesChartType.FastPoint;
            chartPosErr.Series[0].XValueType = ChartValueType.Double;
            chartPosErr.Series[0].YValueType = ChartValueType.Double;

            chartPos.Enabled = true; chartPos.Series.ResumeUpdates();
            chartPos.Series.Invalidate();
            chartPosErr.Enabled = true; chartPosErr.Series.ResumeUpdates();
            chartPosErr.Series.Invalidate();
          }

          lock (chartHeight) {
            chartHeight.Enabled = false; chartHeight.Series.SuspendUpdates();
            chartHeightErr.Enabled = false; chartHeightErr.Series.SuspendUpdates();
            chartHeight.Series[0] = new System.Windows.Forms.DataVisualization.Charting.Series();
            chartHeight.Series[0].ChartType = SeriesChartType.FastLine;
            chartHeight.Series[0].Color = Color.Red;
            chartHeight.Series[0].XValueType = ChartValueType.DateTime;
            chartHeight.Series[0].YValueType = ChartValueType.Double;

            chartHeightErr.Series[0] = new System.Windows.Forms.DataVisualization.Charting.Series();
            chartHeightErr.Series[0].ChartType = SeriesChartType.FastLine;
            chartHeightErr.Series[0].Color = Color.Red;
            chartHeightErr.Series[0].XValueType = ChartValueType.DateTime;
            chartHeightErr.Series[0].YValueType = ChartValueType.Double;
            chartHeight.Enabled = true; chartHeight.Series.ResumeUpdates();
            chartHeight.Series.Invalidate();
            chartHeightErr.Enabled = true; chartHeightErr.Series.ResumeUpdates();
            chartHeightErr.Series.Invalidate();
          }
          // The next height sample opens a fresh 10-minute window.
          bIsInitialIterationHeight = true;


        }

      }
      catch (Exception ex) {
        string strOut = String.Format(Tools.Data.DataArray.vecData[76], ex.Message); log.SetError(strOut);
      }
    }

    /// <summary>
    /// Shows one chart of each pair and resets zoom on the chart being hidden. Each loop runs until
    /// IsZoomed is false, so that chart is unzoomed when it is shown again.
    /// </summary>
    private void onSelIndexChangedViewMode(Object sender, EventArgs e)
    {
      int nIndexSelected = 0;

      nIndexSelected = cbViewMode.SelectedIndex;
      switch ((EViewModePosChart)nIndexSelected) {
        case EViewModePosChart.E_VIEW_POS_REF:
          lock (chartPos) {
            chartPosErr.Visible = false;
            chartPos.Visible = true;

            while (chartPosErr.ChartAreas[0].AxisX.ScaleView.IsZoomed) { chartPosErr.ChartAreas[0].AxisX.ScaleView.ZoomReset(); }
            while (chartPosErr.ChartAreas[0].AxisY.ScaleView.IsZoomed) { chartPosErr.ChartAreas[0].AxisY.ScaleView.ZoomReset(); }
          }
          lock (chartHeight) {
            chartHeightErr.Visible = false;
            chartHeight.Visible = true;

            while (chartHeightErr.ChartAreas[0].AxisX.ScaleView.IsZoomed) { chartHeightErr.ChartAreas[0].AxisX.ScaleView.ZoomReset(); }
            while (chartHeightErr.ChartAreas[0].AxisY.ScaleView.IsZoomed) { chartHeightErr.ChartAreas[0].AxisY.ScaleView.ZoomReset(); }
          }

          break;
        case EViewModePosChart.E_VIEW_POS_ERROR:
          lock (chartPos) {
            chartPos.Visible = false;
            chartPosErr.Visible = true;

            while (chartPos.ChartAreas[0].AxisX.ScaleView.IsZoomed) { chartPos.ChartAreas[0].AxisX.ScaleView.ZoomReset(); }
            while (chartPos.ChartAreas[0].AxisY.ScaleView.IsZoomed) { chartPos.ChartAreas[0].AxisY.ScaleView.ZoomReset(); }
          }
          lock (chartHeight) {
            chartHeight.Visible = false;
            chartHeightErr.Visible = true;

            while (chartHeight.ChartAreas[0].AxisX.ScaleView.IsZoomed) { chartHeight.ChartAreas[0].AxisX.ScaleView.ZoomReset(); }
            while (chartHeight.ChartAreas[0].AxisY.ScaleView.IsZoomed) { chartHeight.ChartAreas[0].AxisY.ScaleView.ZoomReset(); }
          }
          break;
      }
    }

    /// <summary>
    /// Turns commas into periods, then keeps the text only if it parses as an en-US double;
    /// otherwise it restores the last valid text. Example: "12,5" becomes "12.5" and is kept;
    /// "12.5x" then reverts to "12.5". Empty text is left as it is and not stored.
    /// </summary>
    private void onTextChangedtbHeightAnt(object sender, EventArgs e)
    {
      if (tbHeightAnt.Text != "") {
        tbHeightAnt.Text = tbHeightAnt.Text.Replace(",", ".");
        try {
          Double.Parse(tbHeightAnt.Text, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
          strPrevValueHeightAnt = tbHeightAnt.Text;
        }
        catch (Exception) {
          tbHeightAnt.Text = strPrevValueHeightAnt;
        }
      }
    }

    /// <summary>
    /// The new cap applies from the next sample, and lowering it does not trim at once. Example:
    /// going from 800 to 100 with 800 points, each sample removes 10 and adds 1, so the series
    /// shrinks by 9 per sample until it is at or below 100.
    /// </summary>
    public void onValueChangedNumPoints(object sender, EventArgs e)
    {
      nCurMaxPointInPosHeightSeries = (int)nudNumPoints.Value;
    }

    #endregion

    #region Member properties
    /// <summary>
    /// Thin wrappers over the controls, used by Deserialize; each setter fires the control's change
    /// event when the value differs.
    /// </summary>
    public String LonAnt { get { return mtbLonAnt.Text; } set { mtbLonAnt.Text = value; } }
    public String LatAnt { get { return mtbLatAnt.Text; } set { mtbLatAnt.Text = value; } }
    public String HeightAnt { get { return tbHeightAnt.Text; } set { tbHeightAnt.Text = value; } }
    public int IndexViewMode { get { return cbViewMode.SelectedIndex; } set { cbViewMode.SelectedIndex = value; } }
    /// <summary>
    /// Values outside the control's 60–100000 range are rejected with an exception.
    /// </summary>
    public int NudNumPoints { get { return (int)nudNumPoints.Value; } set { nudNumPoints.Value = (decimal)value; } }
    #endregion

    #region Clean Up Resources

    /// <summary>
    /// Disposes the designer container, which owns the tooltip; the charts and other controls are
    /// disposed by the base Form as child controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion

    #region Designer

    /// <summary>
    /// Builds the layout: each group box stacks a raw chart and its error chart at the same spot,
    /// and the view mode alone decides which one shows. The point counter runs from 60 to 100000 in
    /// steps of 100, starting at the default cap. The masks allow only digits in the coordinate
    /// boxes, and all form, control and chart tooltip events are wired here.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
      System.Windows.Forms.DataVisualization.Charting.Legend legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
      System.Windows.Forms.DataVisualization.Charting.Series series1 = new System.Windows.Forms.DataVisualization.Charting.Series();
      System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea2 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
      System.Windows.Forms.DataVisualization.Charting.Legend legend2 = new System.Windows.Forms.DataVisualization.Charting.Legend();
      System.Windows.Forms.DataVisualization.Charting.Series series2 = new System.Windows.Forms.DataVisualization.Charting.Series();
      System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea3 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
      System.Windows.Forms.DataVisualization.Charting.Legend legend3 = new System.Windows.Forms.DataVisualization.Charting.Legend();
      System.Windows.Forms.DataVisualization.Charting.Series series3 = new System.Windows.Forms.DataVisualization.Charting.Series();
      System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea4 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
      System.Windows.Forms.DataVisualization.Charting.Legend legend4 = new System.Windows.Forms.DataVisualization.Charting.Legend();
      System.Windows.Forms.DataVisualization.Charting.Series series4 = new System.Windows.Forms.DataVisualization.Charting.Series();
      this.chartHeight = new System.Windows.Forms.DataVisualization.Charting.Chart();
      this.chartPos = new System.Windows.Forms.DataVisualization.Charting.Chart();
      this.mtbLonAnt = new System.Windows.Forms.MaskedTextBox();
      this.mtbLatAnt = new System.Windows.Forms.MaskedTextBox();
      this.labelAntLon = new System.Windows.Forms.Label();
      this.labelAntLat = new System.Windows.Forms.Label();
      this.gbPosition = new System.Windows.Forms.GroupBox();
      this.chartPosErr = new System.Windows.Forms.DataVisualization.Charting.Chart();
      this.gbRefPos = new System.Windows.Forms.GroupBox();
      this.tbHeightAnt = new System.Windows.Forms.TextBox();
      this.labelViewMode = new System.Windows.Forms.Label();
      this.labelAntHeight = new System.Windows.Forms.Label();
      this.cbViewMode = new System.Windows.Forms.ComboBox();
      this.btnRefPos = new System.Windows.Forms.Button();
      this.cbLonAntDirection = new System.Windows.Forms.ComboBox();
      this.cbLatAntDirection = new System.Windows.Forms.ComboBox();
      this.gbHeight = new System.Windows.Forms.GroupBox();
      this.chartHeightErr = new System.Windows.Forms.DataVisualization.Charting.Chart();
      this.gbGeneral = new System.Windows.Forms.GroupBox();
      this.gbNumPoint = new System.Windows.Forms.GroupBox();
      this.labelNumPoint = new System.Windows.Forms.Label();
      this.nudNumPoints = new System.Windows.Forms.NumericUpDown();
      this.toolTip = new System.Windows.Forms.ToolTip(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.chartHeight)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.chartPos)).BeginInit();
      this.gbPosition.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.chartPosErr)).BeginInit();
      this.gbRefPos.SuspendLayout();
      this.gbHeight.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.chartHeightErr)).BeginInit();
      this.gbGeneral.SuspendLayout();
      this.gbNumPoint.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.nudNumPoints)).BeginInit();
      this.SuspendLayout();
      // 
      // chartHeight
      // 
      this.chartHeight.BackColor = System.Drawing.SystemColors.Info;
      this.chartHeight.BackGradientStyle = System.Windows.Forms.DataVisualization.Charting.GradientStyle.LeftRight;
      this.chartHeight.BackSecondaryColor = System.Drawing.Color.White;
      this.chartHeight.BorderlineColor = System.Drawing.Color.DodgerBlue;
      this.chartHeight.BorderlineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Solid;
      this.chartHeight.BorderlineWidth = 3;
      this.chartHeight.BorderSkin.PageColor = System.Drawing.SystemColors.GradientInactiveCaption;
      this.chartHeight.BorderSkin.SkinStyle = System.Windows.Forms.DataVisualization.Charting.BorderSkinStyle.Raised;
      chartArea1.AxisX.IsStartedFromZero = false;
      chartArea1.AxisX.LabelAutoFitMaxFontSize = 8;
      chartArea1.AxisX.LabelAutoFitStyle = ((System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles)(((System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.StaggeredLabels | System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.LabelsAngleStep45)
              | System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.LabelsAngleStep90)
              | System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.WordWrap));
      chartArea1.AxisX.LabelStyle.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      chartArea1.AxisX.LabelStyle.TruncatedLabels = true;
      chartArea1.AxisX.MajorGrid.LineColor = System.Drawing.Color.LightGray;
      chartArea1.AxisX.MajorGrid.LineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Dot;
      chartArea1.AxisX.MajorTickMark.TickMarkStyle = System.Windows.Forms.DataVisualization.Charting.TickMarkStyle.AcrossAxis;
      chartArea1.AxisX.MaximumAutoSize = 90F;
      chartArea1.AxisX.ScrollBar.BackColor = System.Drawing.Color.White;
      chartArea1.AxisX.ScrollBar.ButtonColor = System.Drawing.Color.Gainsboro;
      chartArea1.AxisX.ScrollBar.LineColor = System.Drawing.SystemColors.ControlText;
      chartArea1.AxisX.Title = "Time";
      chartArea1.AxisX.TitleFont = new System.Drawing.Font("Times New Roman", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      chartArea1.AxisY.IsStartedFromZero = false;
      chartArea1.AxisY.LabelAutoFitMaxFontSize = 8;
      chartArea1.AxisY.LabelAutoFitStyle = ((System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles)(((System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.StaggeredLabels | System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.LabelsAngleStep45)
              | System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.LabelsAngleStep90)
              | System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.WordWrap));
      chartArea1.AxisY.LabelStyle.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      chartArea1.AxisY.LabelStyle.TruncatedLabels = true;
      chartArea1.AxisY.MajorGrid.LineColor = System.Drawing.Color.LightGray;
      chartArea1.AxisY.MajorGrid.LineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Dot;
      chartArea1.AxisY.MajorTickMark.TickMarkStyle = System.Windows.Forms.DataVisualization.Charting.TickMarkStyle.AcrossAxis;
      chartArea1.AxisY.MaximumAutoSize = 90F;
      chartArea1.AxisY.ScrollBar.BackColor = System.Drawing.Color.White;
      chartArea1.AxisY.ScrollBar.ButtonColor = System.Drawing.Color.Gainsboro;
      chartArea1.AxisY.ScrollBar.LineColor = System.Drawing.SystemColors.ControlText;
      chartArea1.AxisY.Title = "Height (m)";
      chartArea1.AxisY.TitleFont = new System.Drawing.Font("Times New Roman", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      chartArea1.BackColor = System.Drawing.Color.MistyRose;
      chartArea1.BackGradientStyle = System.Windows.Forms.DataVisualization.Charting.GradientStyle.TopBottom;
      chartArea1.BackSecondaryColor = System.Drawing.Color.White;
      chartArea1.BorderColor = System.Drawing.Color.White;
      chartArea1.BorderDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Solid;
      chartArea1.CursorX.LineColor = System.Drawing.Color.Black;
      chartArea1.CursorY.LineColor = System.Drawing.Color.Black;
      chartArea1.Name = "ChartArea1";
      this.chartHeight.ChartAreas.Add(chartArea1);
      legend1.Enabled = false;
      legend1.Name = "Legend1";
      this.chartHeight.Legends.Add(legend1);
      this.chartHeight.Location = new System.Drawing.Point(11, 23);
      this.chartHeight.Name = "chartHeight";
      series1.ChartArea = "ChartArea1";
      series1.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.FastLine;
      series1.Color = System.Drawing.Color.Red;
      series1.Legend = "Legend1";
      series1.Name = "Series1";
      series1.XValueType = System.Windows.Forms.DataVisualization.Charting.ChartValueType.Time;
      series1.YValueType = System.Windows.Forms.DataVisualization.Charting.ChartValueType.Double;
      this.chartHeight.Series.Add(series1);
      this.chartHeight.Size = new System.Drawing.Size(575, 271);
      this.chartHeight.TabIndex = 0;
      this.chartHeight.TabStop = false;
      this.chartHeight.Text = "chart1";
      this.chartHeight.GetToolTipText += new System.EventHandler<System.Windows.Forms.DataVisualization.Charting.ToolTipEventArgs>(this.onGetToolTipTextChartHeight);
      // 
      // chartPos
      // 
      this.chartPos.BackColor = System.Drawing.SystemColors.Info;
      this.chartPos.BackGradientStyle = System.Windows.Forms.DataVisualization.Charting.GradientStyle.LeftRight;
      this.chartPos.BackSecondaryColor = System.Drawing.Color.White;
      this.chartPos.BorderlineColor = System.Drawing.Color.DodgerBlue;
      this.chartPos.BorderlineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Solid;
      this.chartPos.BorderlineWidth = 3;
      this.chartPos.BorderSkin.PageColor = System.Drawing.SystemColors.GradientInactiveCaption;
      this.chartPos.BorderSkin.SkinStyle = System.Windows.Forms.DataVisualization.Charting.BorderSkinStyle.Raised;
      chartArea2.AxisX.IsStartedFromZero = false;
      chartArea2.AxisX.LabelAutoFitMaxFontSize = 8;
      chartArea2.AxisX.LabelAutoFitStyle = ((System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles)(((System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.StaggeredLabels | System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.LabelsAngleStep45)
              | System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.LabelsAngleStep90)
              | System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.WordWrap));
      chartArea2.AxisX.LabelStyle.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      chartArea2.AxisX.MajorGrid.LineColor = System.Drawing.Color.LightGray;
      chartArea2.AxisX.MajorGrid.LineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Dot;
      chartArea2.AxisX.MajorTickMark.TickMarkStyle = System.Windows.Forms.DataVisualization.Charting.TickMarkStyle.AcrossAxis;
      chartArea2.AxisX.MaximumAutoSize = 90F;
      chartArea2.AxisX.ScrollBar.BackColor = System.Drawing.Color.White;
      chartArea2.AxisX.ScrollBar.ButtonColor = System.Drawing.Color.Gainsboro;
      chartArea2.AxisX.Title = "Longitude (\')";
      chartArea2.AxisX.TitleFont = new System.Drawing.Font("Times New Roman", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      chartArea2.AxisY.IsStartedFromZero = false;
      chartArea2.AxisY.LabelAutoFitMaxFontSize = 8;
      chartArea2.AxisY.LabelAutoFitStyle = ((System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles)(((System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.StaggeredLabels | System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.LabelsAngleStep45)
              | System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.LabelsAngleStep90)
              | System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.WordWrap));
      chartArea2.AxisY.LabelStyle.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      chartArea2.AxisY.MajorGrid.LineColor = System.Drawing.Color.LightGray;
      chartArea2.AxisY.MajorGrid.LineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Dot;
      chartArea2.AxisY.MajorTickMark.TickMarkStyle = System.Windows.Forms.DataVisualization.Charting.TickMarkStyle.AcrossAxis;
      chartArea2.AxisY.MaximumAutoSize = 90F;
      chartArea2.AxisY.ScrollBar.BackColor = System.Drawing.Color.White;
      chartArea2.AxisY.ScrollBar.ButtonColor = System.Drawing.Color.Gainsboro;
      chartArea2.AxisY.Title = "Latitude (\')";
      chartArea2.AxisY.TitleFont = new System.Drawing.Font("Times New Roman", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      chartArea2.BackColor = System.Drawing.Color.MistyRose;
      chartArea2.BackGradientStyle = System.Windows.Forms.DataVisualization.Charting.GradientStyle.Center;
      chartArea2.Name = "ChartArea1";
      this.chartPos.ChartAreas.Add(chartArea2);
      legend2.Enabled = false;
      legend2.Name = "Legend1";
      this.chartPos.Legends.Add(legend2);
      this.chartPos.Location = new System.Drawing.Point(11, 22);
      this.chartPos.Name = "chartPos";
      series2.ChartArea = "ChartArea1";
      series2.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.FastPoint;
      series2.Legend = "Legend1";
      series2.Name = "Series1";
      this.chartPos.Series.Add(series2);
      this.chartPos.Size = new System.Drawing.Size(575, 271);
      this.chartPos.TabIndex = 1;
      this.chartPos.TabStop = false;
      this.chartPos.Text = "chart1";
      this.chartPos.GetToolTipText += new System.EventHandler<System.Windows.Forms.DataVisualization.Charting.ToolTipEventArgs>(this.onGetToolTipTextChartPos);
      // 
      // mtbLonAnt
      // 
      this.mtbLonAnt.BeepOnError = true;
      this.mtbLonAnt.Culture = new System.Globalization.CultureInfo("en-US");
      this.mtbLonAnt.Location = new System.Drawing.Point(134, 30);
      this.mtbLonAnt.Mask = "00000.0000000";
      this.mtbLonAnt.Name = "mtbLonAnt";
      this.mtbLonAnt.ResetOnSpace = false;
      this.mtbLonAnt.RightToLeft = System.Windows.Forms.RightToLeft.No;
      this.mtbLonAnt.Size = new System.Drawing.Size(86, 20);
      this.mtbLonAnt.TabIndex = 2;
      // 
      // mtbLatAnt
      // 
      this.mtbLatAnt.BeepOnError = true;
      this.mtbLatAnt.Culture = new System.Globalization.CultureInfo("en-US");
      this.mtbLatAnt.Location = new System.Drawing.Point(4, 30);
      this.mtbLatAnt.Mask = "0000.0000000";
      this.mtbLatAnt.Name = "mtbLatAnt";
      this.mtbLatAnt.RejectInputOnFirstFailure = true;
      this.mtbLatAnt.ResetOnSpace = false;
      this.mtbLatAnt.RightToLeft = System.Windows.Forms.RightToLeft.No;
      this.mtbLatAnt.Size = new System.Drawing.Size(86, 20);
      this.mtbLatAnt.TabIndex = 0;
      // 
      // labelAntLon
      // 
      this.labelAntLon.AutoSize = true;
      this.labelAntLon.Location = new System.Drawing.Point(133, 16);
      this.labelAntLon.Name = "labelAntLon";
      this.labelAntLon.RightToLeft = System.Windows.Forms.RightToLeft.No;
      this.labelAntLon.Size = new System.Drawing.Size(44, 13);
      this.labelAntLon.TabIndex = 4;
      this.labelAntLon.Text = "Ant Lon";
      // 
      // labelAntLat
      // 
      this.labelAntLat.AutoSize = true;
      this.labelAntLat.Location = new System.Drawing.Point(3, 16);
      this.labelAntLat.Name = "labelAntLat";
      this.labelAntLat.RightToLeft = System.Windows.Forms.RightToLeft.No;
      this.labelAntLat.Size = new System.Drawing.Size(41, 13);
      this.labelAntLat.TabIndex = 5;
      this.labelAntLat.Text = "Ant Lat";
      // 
      // gbPosition
      // 
      this.gbPosition.Controls.Add(this.chartPosErr);
      this.gbPosition.Controls.Add(this.chartPos);
      this.gbPosition.Location = new System.Drawing.Point(9, 89);
      this.gbPosition.Name = "gbPosition";
      this.gbPosition.Size = new System.Drawing.Size(593, 302);
      this.gbPosition.TabIndex = 6;
      this.gbPosition.TabStop = false;
      this.gbPosition.Text = "Coordinates Chart";
      // 
      // chartPosErr
      // 
      this.chartPosErr.BackColor = System.Drawing.SystemColors.Info;
      this.chartPosErr.BackGradientStyle = System.Windows.Forms.DataVisualization.Charting.GradientStyle.LeftRight;
      this.chartPosErr.BackSecondaryColor = System.Drawing.Color.White;
      this.chartPosErr.BorderlineColor = System.Drawing.Color.DodgerBlue;
      this.chartPosErr.BorderlineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Solid;
      this.chartPosErr.BorderlineWidth = 3;
      this.chartPosErr.BorderSkin.PageColor = System.Drawing.SystemColors.GradientInactiveCaption;
      this.chartPosErr.BorderSkin.SkinStyle = System.Windows.Forms.DataVisualization.Charting.BorderSkinStyle.Raised;
      chartArea3.AxisX.IsStartedFromZero = false;
      chartArea3.AxisX.LabelAutoFitMaxFontSize = 8;
      chartArea3.AxisX.LabelAutoFitStyle = ((System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles)(((System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.StaggeredLabels | System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.LabelsAngleStep45)
              | System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.LabelsAngleStep90)
              | System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.WordWrap));
      chartArea3.AxisX.LabelStyle.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      chartArea3.AxisX.MajorGrid.LineColor = System.Drawing.Color.LightGray;
      chartArea3.AxisX.MajorGrid.LineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Dot;
      chartArea3.AxisX.MajorTickMark.TickMarkStyle = System.Windows.Forms.DataVisualization.Charting.TickMarkStyle.AcrossAxis;
      chartArea3.AxisX.MaximumAutoSize = 90F;
      chartArea3.AxisX.ScrollBar.BackColor = System.Drawing.Color.White;
      chartArea3.AxisX.ScrollBar.ButtonColor = System.Drawing.Color.Gainsboro;
      chartArea3.AxisX.Title = "Longitude (\')";
      chartArea3.AxisX.TitleFont = new System.Drawing.Font("Times New Roman", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      chartArea3.AxisY.IsStartedFromZero = false;
      chartArea3.AxisY.LabelAutoFitMaxFontSize = 8;
      chartArea3.AxisY.LabelAutoFitStyle = ((System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles)(((System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.StaggeredLabels | System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.LabelsAngleStep45)
              | System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.LabelsAngleStep90)
              | System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.WordWrap));
      chartArea3.AxisY.LabelStyle.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      chartArea3.AxisY.MajorGrid.LineColor = System.Drawing.Color.LightGray;
      chartArea3.AxisY.MajorGrid.LineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Dot;
      chartArea3.AxisY.MajorTickMark.TickMarkStyle = System.Windows.Forms.DataVisualization.Charting.TickMarkStyle.AcrossAxis;
      chartArea3.AxisY.MaximumAutoSize = 90F;
      chartArea3.AxisY.ScrollBar.BackColor = System.Drawing.Color.White;
      chartArea3.AxisY.ScrollBar.ButtonColor = System.Drawing.Color.Gainsboro;
      chartArea3.AxisY.Title = "Latitude (\')";
      chartArea3.AxisY.TitleFont = new System.Drawing.Font("Times New Roman", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      chartArea3.BackColor = System.Drawing.Color.MistyRose;
      chartArea3.BackGradientStyle = System.Windows.Forms.DataVisualization.Charting.GradientStyle.Center;
      chartArea3.Name = "ChartArea1";
      this.chartPosErr.ChartAreas.Add(chartArea3);
      legend3.Enabled = false;
      legend3.Name = "Legend1";
      this.chartPosErr.Legends.Add(legend3);
      this.chartPosErr.Location = new System.Drawing.Point(11, 22);
      this.chartPosErr.Name = "chartPosErr";
      series3.ChartArea = "ChartArea1";
      series3.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.FastPoint;
      series3.Legend = "Legend1";
      series3.Name = "Series1";
      this.chartPosErr.Series.Add(series3);
      this.chartPosErr.Size = new System.Drawing.Size(575, 271);
      this.chartPosErr.TabIndex = 0;
      this.chartPosErr.TabStop = false;
      this.chartPosErr.Text = "chart1";
      this.chartPosErr.GetToolTipText += new System.EventHandler<System.Windows.Forms.DataVisualization.Charting.ToolTipEventArgs>(this.onGetToolTipTextChartPosErr);
      // 
      // gbRefPos
      // 
      this.gbRefPos.Controls.Add(this.tbHeightAnt);
      this.gbRefPos.Controls.Add(this.labelViewMode);
      this.gbRefPos.Controls.Add(this.labelAntHeight);
      this.gbRefPos.Controls.Add(this.cbViewMode);
      this.gbRefPos.Controls.Add(this.cbLonAntDirection);
      this.gbRefPos.Controls.Add(this.btnRefPos);
      this.gbRefPos.Controls.Add(this.cbLatAntDirection);
      this.gbRefPos.Controls.Add(this.mtbLatAnt);
      this.gbRefPos.Controls.Add(this.labelAntLat);
      this.gbRefPos.Controls.Add(this.mtbLonAnt);
      this.gbRefPos.Controls.Add(this.labelAntLon);
      this.gbRefPos.Location = new System.Drawing.Point(9, 19);
      this.gbRefPos.Name = "gbRefPos";
      this.gbRefPos.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
      this.gbRefPos.Size = new System.Drawing.Size(498, 64);
      this.gbRefPos.TabIndex = 2;
      this.gbRefPos.TabStop = false;
      this.gbRefPos.Text = "Reference Position";
      // 
      // tbHeightAnt
      // 
      this.tbHeightAnt.Location = new System.Drawing.Point(265, 30);
      this.tbHeightAnt.Name = "tbHeightAnt";
      this.tbHeightAnt.RightToLeft = System.Windows.Forms.RightToLeft.No;
      this.tbHeightAnt.Size = new System.Drawing.Size(92, 20);
      this.tbHeightAnt.TabIndex = 4;
      this.tbHeightAnt.WordWrap = false;
      this.tbHeightAnt.TextChanged += new System.EventHandler(this.onTextChangedtbHeightAnt);
      // 
      // labelViewMode
      // 
      this.labelViewMode.AutoSize = true;
      this.labelViewMode.Location = new System.Drawing.Point(418, 16);
      this.labelViewMode.Name = "labelViewMode";
      this.labelViewMode.RightToLeft = System.Windows.Forms.RightToLeft.No;
      this.labelViewMode.Size = new System.Drawing.Size(60, 13);
      this.labelViewMode.TabIndex = 11;
      this.labelViewMode.Text = "View Mode";
      // 
      // labelAntHeight
      // 
      this.labelAntHeight.AutoSize = true;
      this.labelAntHeight.Location = new System.Drawing.Point(265, 16);
      this.labelAntHeight.Name = "labelAntHeight";
      this.labelAntHeight.RightToLeft = System.Windows.Forms.RightToLeft.No;
      this.labelAntHeight.Size = new System.Drawing.Size(57, 13);
      this.labelAntHeight.TabIndex = 10;
      this.labelAntHeight.Text = "Height Ant";
      // 
      // cbViewMode
      // 
      this.cbViewMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbViewMode.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.cbViewMode.FormattingEnabled = true;
      this.cbViewMode.Location = new System.Drawing.Point(419, 30);
      this.cbViewMode.Name = "cbViewMode";
      this.cbViewMode.RightToLeft = System.Windows.Forms.RightToLeft.No;
      this.cbViewMode.Size = new System.Drawing.Size(70, 21);
      this.cbViewMode.TabIndex = 6;
      this.cbViewMode.SelectedIndexChanged += new System.EventHandler(this.onSelIndexChangedViewMode);
      // 
      // btnRefPos
      // 
      this.btnRefPos.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnRefPos.Location = new System.Drawing.Point(360, 29);
      this.btnRefPos.Name = "btnRefPos";
      this.btnRefPos.Size = new System.Drawing.Size(56, 23);
      this.btnRefPos.TabIndex = 5;
      this.btnRefPos.Text = "Set Ref";
      this.btnRefPos.UseVisualStyleBackColor = true;
      this.btnRefPos.Click += new System.EventHandler(this.btnRefPos_Click);
      // 
      // cbLonAntDirection
      // 
      this.cbLonAntDirection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbLonAntDirection.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.cbLonAntDirection.FormattingEnabled = true;
      this.cbLonAntDirection.Location = new System.Drawing.Point(224, 29);
      this.cbLonAntDirection.Name = "cbLonAntDirection";
      this.cbLonAntDirection.RightToLeft = System.Windows.Forms.RightToLeft.No;
      this.cbLonAntDirection.Size = new System.Drawing.Size(38, 21);
      this.cbLonAntDirection.TabIndex = 3;
      // 
      // cbLatAntDirection
      // 
      this.cbLatAntDirection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbLatAntDirection.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.cbLatAntDirection.FormattingEnabled = true;
      this.cbLatAntDirection.Location = new System.Drawing.Point(93, 29);
      this.cbLatAntDirection.Name = "cbLatAntDirection";
      this.cbLatAntDirection.RightToLeft = System.Windows.Forms.RightToLeft.No;
      this.cbLatAntDirection.Size = new System.Drawing.Size(38, 21);
      this.cbLatAntDirection.TabIndex = 1;
      // 
      // gbHeight
      // 
      this.gbHeight.Controls.Add(this.chartHeightErr);
      this.gbHeight.Controls.Add(this.chartHeight);
      this.gbHeight.Location = new System.Drawing.Point(9, 397);
      this.gbHeight.Name = "gbHeight";
      this.gbHeight.Size = new System.Drawing.Size(593, 302);
      this.gbHeight.TabIndex = 7;
      this.gbHeight.TabStop = false;
      this.gbHeight.Text = "Height Chart";
      // 
      // chartHeightErr
      // 
      this.chartHeightErr.BackColor = System.Drawing.SystemColors.Info;
      this.chartHeightErr.BackGradientStyle = System.Windows.Forms.DataVisualization.Charting.GradientStyle.LeftRight;
      this.chartHeightErr.BackSecondaryColor = System.Drawing.Color.White;
      this.chartHeightErr.BorderlineColor = System.Drawing.Color.DodgerBlue;
      this.chartHeightErr.BorderlineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Solid;
      this.chartHeightErr.BorderlineWidth = 3;
      this.chartHeightErr.BorderSkin.PageColor = System.Drawing.SystemColors.GradientInactiveCaption;
      this.chartHeightErr.BorderSkin.SkinStyle = System.Windows.Forms.DataVisualization.Charting.BorderSkinStyle.Raised;
      chartArea4.AxisX.IsStartedFromZero = false;
      chartArea4.AxisX.LabelAutoFitMaxFontSize = 8;
      chartArea4.AxisX.LabelAutoFitStyle = ((System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles)(((System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.StaggeredLabels | System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.LabelsAngleStep45)
              | System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.LabelsAngleStep90)
              | System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.WordWrap));
      chartArea4.AxisX.LabelStyle.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      chartArea4.AxisX.LabelStyle.TruncatedLabels = true;
      chartArea4.AxisX.MajorGrid.LineColor = System.Drawing.Color.LightGray;
      chartArea4.AxisX.MajorGrid.LineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Dot;
      chartArea4.AxisX.MajorTickMark.TickMarkStyle = System.Windows.Forms.DataVisualization.Charting.TickMarkStyle.AcrossAxis;
      chartArea4.AxisX.MaximumAutoSize = 90F;
      chartArea4.AxisX.ScrollBar.BackColor = System.Drawing.Color.White;
      chartArea4.AxisX.ScrollBar.ButtonColor = System.Drawing.Color.Gainsboro;
      chartArea4.AxisX.ScrollBar.LineColor = System.Drawing.SystemColors.ControlText;
      chartArea4.AxisX.Title = "Time";
      chartArea4.AxisX.TitleFont = new System.Drawing.Font("Times New Roman", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      chartArea4.AxisY.IsStartedFromZero = false;
      chartArea4.AxisY.LabelAutoFitMaxFontSize = 8;
      chartArea4.AxisY.LabelAutoFitStyle = ((System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles)(((System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.StaggeredLabels | System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.LabelsAngleStep45)
              | System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.LabelsAngleStep90)
              | System.Windows.Forms.DataVisualization.Charting.LabelAutoFitStyles.WordWrap));
      chartArea4.AxisY.LabelStyle.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      chartArea4.AxisY.LabelStyle.TruncatedLabels = true;
      chartArea4.AxisY.MajorGrid.LineColor = System.Drawing.Color.LightGray;
      chartArea4.AxisY.MajorGrid.LineDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Dot;
      chartArea4.AxisY.MajorTickMark.TickMarkStyle = System.Windows.Forms.DataVisualization.Charting.TickMarkStyle.AcrossAxis;
      chartArea4.AxisY.MaximumAutoSize = 90F;
      chartArea4.AxisY.ScrollBar.BackColor = System.Drawing.Color.White;
      chartArea4.AxisY.ScrollBar.ButtonColor = System.Drawing.Color.Gainsboro;
      chartArea4.AxisY.ScrollBar.LineColor = System.Drawing.SystemColors.ControlText;
      chartArea4.AxisY.Title = "Height (m)";
      chartArea4.AxisY.TitleFont = new System.Drawing.Font("Times New Roman", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      chartArea4.BackColor = System.Drawing.Color.MistyRose;
      chartArea4.BackGradientStyle = System.Windows.Forms.DataVisualization.Charting.GradientStyle.TopBottom;
      chartArea4.BackSecondaryColor = System.Drawing.Color.White;
      chartArea4.BorderColor = System.Drawing.Color.White;
      chartArea4.BorderDashStyle = System.Windows.Forms.DataVisualization.Charting.ChartDashStyle.Solid;
      chartArea4.CursorX.LineColor = System.Drawing.Color.Black;
      chartArea4.CursorY.LineColor = System.Drawing.Color.Black;
      chartArea4.Name = "ChartArea1";
      this.chartHeightErr.ChartAreas.Add(chartArea4);
      legend4.Enabled = false;
      legend4.Name = "Legend1";
      this.chartHeightErr.Legends.Add(legend4);
      this.chartHeightErr.Location = new System.Drawing.Point(11, 23);
      this.chartHeightErr.Name = "chartHeightErr";
      series4.ChartArea = "ChartArea1";
      series4.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.FastLine;
      series4.Color = System.Drawing.Color.Red;
      series4.Legend = "Legend1";
      series4.Name = "Series1";
      series4.XValueType = System.Windows.Forms.DataVisualization.Charting.ChartValueType.Time;
      series4.YValueType = System.Windows.Forms.DataVisualization.Charting.ChartValueType.Double;
      this.chartHeightErr.Series.Add(series4);
      this.chartHeightErr.Size = new System.Drawing.Size(575, 271);
      this.chartHeightErr.TabIndex = 0;
      this.chartHeightErr.TabStop = false;
      this.chartHeightErr.Text = "chart1";
      this.chartHeightErr.GetToolTipText += new System.EventHandler<System.Windows.Forms.DataVisualization.Charting.ToolTipEventArgs>(this.onGetToolTipTextChartHeightErr);
      // 
      // gbGeneral
      // 
      this.gbGeneral.Controls.Add(this.gbNumPoint);
      this.gbGeneral.Controls.Add(this.gbRefPos);
      this.gbGeneral.Controls.Add(this.gbPosition);
      this.gbGeneral.Controls.Add(this.gbHeight);
      this.gbGeneral.Location = new System.Drawing.Point(6, 3);
      this.gbGeneral.Name = "gbGeneral";
      this.gbGeneral.Size = new System.Drawing.Size(611, 706);
      this.gbGeneral.TabIndex = 8;
      this.gbGeneral.TabStop = false;
      this.gbGeneral.Text = "Position Chart - Info";
      // 
      // gbNumPoint
      // 
      this.gbNumPoint.Controls.Add(this.labelNumPoint);
      this.gbNumPoint.Controls.Add(this.nudNumPoints);
      this.gbNumPoint.Location = new System.Drawing.Point(511, 19);
      this.gbNumPoint.Name = "gbNumPoint";
      this.gbNumPoint.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
      this.gbNumPoint.Size = new System.Drawing.Size(91, 64);
      this.gbNumPoint.TabIndex = 9;
      this.gbNumPoint.TabStop = false;
      // 
      // labelNumPoint
      // 
      this.labelNumPoint.AutoSize = true;
      this.labelNumPoint.Location = new System.Drawing.Point(5, 16);
      this.labelNumPoint.Name = "labelNumPoint";
      this.labelNumPoint.RightToLeft = System.Windows.Forms.RightToLeft.No;
      this.labelNumPoint.Size = new System.Drawing.Size(83, 13);
      this.labelNumPoint.TabIndex = 12;
      this.labelNumPoint.Text = "Number of Point";
      // 
      // nudNumPoints
      // 
      this.nudNumPoints.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
      this.nudNumPoints.Location = new System.Drawing.Point(6, 30);
      this.nudNumPoints.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
      this.nudNumPoints.Minimum = new decimal(new int[] {
            60,
            0,
            0,
            0});
      this.nudNumPoints.Name = "nudNumPoints";
      this.nudNumPoints.RightToLeft = System.Windows.Forms.RightToLeft.No;
      this.nudNumPoints.Size = new System.Drawing.Size(79, 20);
      this.nudNumPoints.TabIndex = 0;
      this.nudNumPoints.ThousandsSeparator = true;
      this.nudNumPoints.Value = new decimal(new int[] {
            nMaxPointInPosHeightSeries,
            0,
            0,
            0});
      this.nudNumPoints.ValueChanged += new System.EventHandler(this.onValueChangedNumPoints);
      // 
      // toolTip
      // 
      this.toolTip.AutomaticDelay = 20;
      this.toolTip.AutoPopDelay = 5000;
      this.toolTip.InitialDelay = 20;
      this.toolTip.ReshowDelay = 4;
      this.toolTip.ShowAlways = true;
      // 
      // FormPositionChart
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.AutoScroll = true;
      this.AutoScrollMinSize = new System.Drawing.Size(614, 706);
      this.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
      this.ClientSize = new System.Drawing.Size(623, 717);
      this.Controls.Add(this.gbGeneral);
      this.Name = "FormPositionChart";
      this.Text = "FormPositionChart";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.onFormClosing);
      this.Load += new System.EventHandler(this.onLoadForm);
      ((System.ComponentModel.ISupportInitialize)(this.chartHeight)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.chartPos)).EndInit();
      this.gbPosition.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.chartPosErr)).EndInit();
      this.gbRefPos.ResumeLayout(false);
      this.gbRefPos.PerformLayout();
      this.gbHeight.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.chartHeightErr)).EndInit();
      this.gbGeneral.ResumeLayout(false);
      this.gbNumPoint.ResumeLayout(false);
      this.gbNumPoint.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.nudNumPoints)).EndInit();
      this.ResumeLayout(false);
    }
    #endregion
  }
}
