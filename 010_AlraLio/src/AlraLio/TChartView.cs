using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

using Tools;

namespace AlraLio
{
    /// <summary>
    /// Wraps one Chart control that has named areas, named series and an optional legend; it owns
    /// the chart and disposes of it.
    /// </summary>
    public class TChartView : IDisposable
    {
        public enum EChartType
        {
            E_CHART_TYPE_POINT,
            E_CHART_TYPE_LINE
        }
        /// <summary>
        /// The Dock, colours and event hooks set here apply to the whole chart, so every area
        /// shares them.
        /// </summary>
        private static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.MANAGER, (int)ApplicationSystem.ID.CHART_VIEW, Vortex.Collect);

        private Chart chart;
        public Chart gChart { get { return chart; } }
        private List<String> ChartAreaList;
        private string[] strChartTypes = new string[] { "Point", "Line" };
        public List<String> StrChartTypes { get { return strChartTypes.ToList<string>(); } }
             
        private const string DEFAULT_CHART_TYPE = "Line";
        public string DefaultChartType { get { return DEFAULT_CHART_TYPE; } }

        private const string POINT_TOOL_TIP_TEXT_DBIDX = "#SERIESNAME: X= #VALX , Y= #VALY{F5}";
        private const string POINT_TOOL_TIP_TEXT_LOCALIDX = "#SERIESNAME: X= #INDEX , Y= #VALY{F5}";

        private const string LEGEND1 = "Legend1";
        private bool _slide;
        public bool IsSlidingWindow { get { return _slide; } set { _slide = value; } }
        public int NbPointsInDisplay { get; set; }
        public bool IsLegendEnabled { 
            // Throws if the chart was built without a legend, because "Legend1" is then not found.
            get { return chart.Legends[LEGEND1].Enabled; }
            set { chart.Legends[LEGEND1].Enabled = value; }
        }

        #region Constructors ---------------------------------------------
        
        /// <summary>
        /// The "easy" constructor. 
        /// </summary>
        /// <param name="sNameArea">String name to the chart parts.</param>
        /// <param name="legend">If true enables the legend on the chart.</param>
        public TChartView(string sNameArea, bool legend)
        {
            // The area has to exist before the legend is added, because the legend is added to the
            // chart as a whole.
            CreateChart();
            AddArea(sNameArea);
            if (legend)
                AddLegend();
        }

        /// <summary>
        /// The default constructor. 
        /// </summary>
        public TChartView()
        {
            CreateChart();
        }
        #endregion // --------------------------; Constructors

        #region Chart dialogues ------------------------------------------

        /// <summary>
        /// Creates the chart. Here also the default chart settings are made.
        /// </summary>
        private void CreateChart()
        {
            chart = new Chart();

            if (ChartAreaList == null)
                ChartAreaList = new List<string>();

            chart.Dock = DockStyle.Fill;
            chart.BackColor = System.Drawing.Color.AliceBlue;
            
            chart.GetToolTipText += new EventHandler<ToolTipEventArgs>(onGetToolTipTextChartView);
            chart.PostPaint += new EventHandler<ChartPaintEventArgs>(chart_PostPaint);
        }

        private void AddLegend()
        {
            if (chart != null)
            {
                Legend legend1 = new Legend();
                legend1.Name = LEGEND1;
                legend1.LegendStyle = LegendStyle.Column;
                legend1.BackColor = Color.FromKnownColor(KnownColor.Info);
                legend1.BorderColor = Color.DodgerBlue;
                legend1.BorderWidth = 1;
                legend1.Font = new Font("Courier New",8.25f,FontStyle.Bold,GraphicsUnit.Point,((byte)(0)));
                legend1.IsTextAutoFit = false;
                legend1.ShadowColor = Color.LightSkyBlue;
                legend1.ShadowOffset = 2;
                legend1.IsDockedInsideChartArea = false;
                // The legend starts off disabled; callers turn it on through IsLegendEnabled or
                // EnablechartLegend.
                legend1.Enabled = false;
                chart.Legends.Add(legend1);
            }
        }

        /// <summary>
        /// After each series is painted, the newest point of every series with more than one point
        /// is drawn in yellow. AddPointY and AddPointXY then restore the previous point to the
        /// series colour, so only the last point stays highlighted.
        /// </summary>
        private void  chart_PostPaint(object sender, ChartPaintEventArgs e)
        {
            if (e.ChartElement is Series)
            {
                foreach (var serie in e.Chart.Series)
                {
                    if (serie.Points.Count > 1)
                    {
                        serie.Points[serie.Points.Count - 1].Color = Color.Yellow;
                    }
                }
            }
        }
                
        /// <summary>
        /// Adds the area to the chart.
        /// </summary>
        /// <param name="sNameArea">String name of the chart area.</param>
        public bool AddArea(string sNameArea)
        {
            // Area names are unique; a second add of the same name returns false and changes
            // nothing.
            if (ChartAreaList.Contains(sNameArea))
                return false;

            ChartAreaList.Add(sNameArea);
            // ChartAreaList mirrors chart.ChartAreas and has to be kept in step with it in both
            // AddArea and RemoveArea.
            chart.ChartAreas.Add(sNameArea);

            SetChartAreaFeatures(sNameArea);
            
            return true;
        }

        /// <summary>
        /// Removes the area to the chart.
        /// </summary>
        /// <param name="sNameArea">String name of the chart area.</param>
        public void RemoveArea(string sNameArea)
        {
            if (ChartAreaList.Contains(sNameArea))
            {
                ChartAreaList.Remove(sNameArea);
                chart.ChartAreas.Remove(chart.ChartAreas.FindByName(sNameArea));
            }
        }
        
        public void AlignWith(string sNameArea1, string sNameArea2)
        {
            chart.ChartAreas[sNameArea1].AlignWithChartArea = sNameArea2;
        }


        /// <summary>
        /// Sets the default chart area features.
        /// Here all are made, so changes are needed later
        /// the method has to be refactored.
        /// </summary>
        /// <param name="sNameArea">String name of the chart area.</param>
        private void SetChartAreaFeatures(string sNameArea)
        {
            chart.ChartAreas[sNameArea].BackColor = Color.Black;
            chart.ChartAreas[sNameArea].BorderColor = Color.Black;

            //Specific axis settings
            chart.ChartAreas[sNameArea].AxisX.Interval = 0;
            chart.ChartAreas[sNameArea].AxisX.IntervalAutoMode = IntervalAutoMode.VariableCount;
            // Overridden a few lines below: the Y axis ends up not starting from zero.
            chart.ChartAreas[sNameArea].AxisY.IsStartedFromZero = true;
            chart.ChartAreas[sNameArea].AxisX.MajorTickMark.Enabled = true;
            chart.ChartAreas[sNameArea].AxisX.MajorGrid.LineColor = Color.White;
            chart.ChartAreas[sNameArea].AxisX.MajorGrid.LineDashStyle = ChartDashStyle.Dash;
            chart.ChartAreas[sNameArea].AxisX.MajorGrid.Enabled = false;
            chart.ChartAreas[sNameArea].AxisX.LabelStyle.Enabled = true;
            chart.ChartAreas[sNameArea].AxisX.ScrollBar.ButtonStyle = ScrollBarButtonStyles.SmallScroll;

            //Specific axis settings
            chart.ChartAreas[sNameArea].AxisY.Interval = 0;
            chart.ChartAreas[sNameArea].AxisY.IntervalAutoMode = IntervalAutoMode.VariableCount;
            chart.ChartAreas[sNameArea].AxisY.IsStartedFromZero = false;
            chart.ChartAreas[sNameArea].AxisY.MajorGrid.LineColor = Color.White;
            chart.ChartAreas[sNameArea].AxisY.MajorGrid.LineDashStyle = ChartDashStyle.Dash;
            chart.ChartAreas[sNameArea].AxisY.MajorGrid.Enabled = false;
            chart.ChartAreas[sNameArea].AxisY.ScrollBar.ButtonStyle = ScrollBarButtonStyles.SmallScroll;

            //Enable the cursor
            chart.ChartAreas[sNameArea].CursorX.IsUserEnabled = true;
            chart.ChartAreas[sNameArea].CursorX.IsUserSelectionEnabled = true;
            chart.ChartAreas[sNameArea].CursorY.IsUserEnabled = true;
            chart.ChartAreas[sNameArea].CursorY.IsUserSelectionEnabled = true;

            //Make the scrolling zoomable
            chart.ChartAreas[sNameArea].AxisX.ScaleView.Zoomable = true;
            chart.ChartAreas[sNameArea].AxisX.ScrollBar.IsPositionedInside = true;
            chart.ChartAreas[sNameArea].AxisX.ScrollBar.BackColor = Color.Beige;
            chart.ChartAreas[sNameArea].AxisX.ScrollBar.ButtonColor = Color.BlanchedAlmond;

            chart.ChartAreas[sNameArea].AxisY.ScaleView.Zoomable = true;
            chart.ChartAreas[sNameArea].AxisY.ScrollBar.IsPositionedInside = true;
            chart.ChartAreas[sNameArea].AxisY.ScrollBar.BackColor = Color.Beige;
            chart.ChartAreas[sNameArea].AxisY.ScrollBar.ButtonColor = Color.BlanchedAlmond;

            // This runs once for every area added, so the handler gets subscribed again each time.
            chart.AxisViewChanged += new EventHandler<ViewEventArgs>(chart_AxisViewChanged);
        }
        void chart_AxisViewChanged(object sender, ViewEventArgs e)
        {
        }

        /// <summary>
        /// Sets the title to the chart.
        /// </summary>
        /// <param name="sChartTitle">String title name.</param>
        public void SetChartTitle(string sChartTitle)
        {

            // Only one title is kept; any earlier title is replaced.
            if (chart.Titles.Count > 0)
                chart.Titles.Clear();

            Title _Title = new Title(sChartTitle);
            _Title.Font = new Font("Arial", 14.0f);
            chart.Titles.Add(_Title);
        }

        /// <summary>
        /// Adds the serie to the chart. The chart area will be set later after added, for each serie.
        /// </summary>
        /// <param name="sNameSerie">String name of the serie.</param>
        public void AddSerie(String sNameSerie)
        {
            // A series name that already exists is ignored, so the first settings stay in force.
            if (chart.Series.FindByName(sNameSerie) == null)
            {

                chart.Series.Add(sNameSerie);

                SetChartType(sNameSerie, DEFAULT_CHART_TYPE);                
                chart.Series[sNameSerie].Color = Color.SpringGreen;
                chart.Series[sNameSerie].BorderWidth = 1;
                // New series start disabled and stay hidden until SelectSerie or ShowHideSerie
                // turns them on.
                chart.Series[sNameSerie].Enabled = false;
                chart.Series[sNameSerie].IsVisibleInLegend = true;
                chart.Series[sNameSerie].IsXValueIndexed = false;

                chart.Series[sNameSerie].MarkerStyle = MarkerStyle.Square;
                chart.Series[sNameSerie].MarkerSize = 5;
            }
        }

        /// <summary>
        /// Adds the serie to the chart with coloring. The chart area will be set later after added, for each serie.
        /// </summary>
        /// <param name="sNameSerie">Stringname of the serie.</param>
        /// <param name="serie_color">Color oject with the serie color.</param>
        public void AddSerie(String sNameSerie, Color serie_color)
        {
            if (chart.Series.FindByName(sNameSerie) == null)
            {
                chart.Series.Add(sNameSerie);

                SetChartType(sNameSerie, DEFAULT_CHART_TYPE);

                chart.Series[sNameSerie].Color = serie_color;
                chart.Series[sNameSerie].BorderWidth = 1;
                chart.Series[sNameSerie].Enabled = false;
                chart.Series[sNameSerie].IsVisibleInLegend = true;
                chart.Series[sNameSerie].IsXValueIndexed = false;

                chart.Series[sNameSerie].MarkerStyle = MarkerStyle.Square;
                chart.Series[sNameSerie].MarkerSize = 3;
            }
        }

        /// <summary>
        /// Adds the serie to the chart with full configuration including chart type.
        /// The chart area will be set later after added, for each serie.
        /// </summary>
        /// <param name="sNameSerie">String name of the serie.</param>
        /// <param name="serie_color">Color object with the serie color.</param>
        /// <param name="chart_type">Chart type object from the .NET library.</param>
        public void AddSerie(string sNameSerie, Color serie_color, SeriesChartType chart_type)
        {
            if (chart.Series.FindByName(sNameSerie) == null)
            {
                chart.Series.Add(sNameSerie);

                chart.Series[sNameSerie].ChartType = chart_type;
                chart.Series[sNameSerie].Color = serie_color;
                chart.Series[sNameSerie].BorderWidth = 1;
                chart.Series[sNameSerie].Enabled = false;
                chart.Series[sNameSerie].IsVisibleInLegend = true;
                chart.Series[sNameSerie].IsXValueIndexed = false;

                chart.Series[sNameSerie].MarkerStyle = MarkerStyle.Square;
                chart.Series[sNameSerie].MarkerSize = 3;
            }
        }

        /// <summary>
        /// Description of SetChartAreaToSerie
        /// </summary>
        public void SetChartAreaToSerie(string sNameSerie, string sNameArea)
        {
            if (chart.Series.FindByName(sNameSerie) != null)
                chart.Series[sNameSerie].ChartArea = sNameArea;
        }

        /// <summary>
        /// Sets the type of the chart point or line.
        /// </summary>
        /// <param name="sNameSerie">String name of the serie.</param>
        /// <param name="_chartType">String chart type name.</param>
        public void SetChartType(string sNameSerie, string _chartType)
        {
            // Only the exact string "Point" gives a point chart; any other string, including
            // unknown ones, gives a line.
            if (_chartType == strChartTypes[0])
                chart.Series[sNameSerie].ChartType = SeriesChartType.Point;
            else
                chart.Series[sNameSerie].ChartType = SeriesChartType.Line;
        }

        /// <summary>
        /// Description of AddPointY
        /// </summary>
        public void AddPointY(string sNameSerie, Double _Y)
        {
            // An unknown series name throws inside the try and is only logged; the point is
            // dropped.
            if (chart.Series.Count > 0)
            {
                try
                {
                    chart.Series[sNameSerie].Points.AddY(_Y);
                    
                    if (chart.Series[sNameSerie].Points.Count > 1)
                        chart.Series[sNameSerie].Points[chart.Series[sNameSerie].Points.Count - 2].Color = chart.Series[sNameSerie].Color;

                    // In sliding mode the oldest points are removed until the count is at most
                    // NbPointsInDisplay. With a value of 0 every point is removed, including the
                    // one just added.
                    if (_slide)
                        while (chart.Series[sNameSerie].Points.Count > NbPointsInDisplay)
                            chart.Series[sNameSerie].Points.RemoveAt(0);
                }
                catch (Exception x)
                {
                    log.SetError(x.ToString());
                }
            }
        }

        /// <summary>
        /// Description of AddPointXY
        /// </summary>
        public void AddPointXY(string sNameSerie, Double _X, Double _Y)
        {
            if (chart.Series.Count > 0)
            {
                try
                {
                    chart.Series[sNameSerie].Points.AddXY(_X, _Y);

                    if (chart.Series[sNameSerie].Points.Count > 1)
                        chart.Series[sNameSerie].Points[chart.Series[sNameSerie].Points.Count - 2].Color = chart.Series[sNameSerie].Color;
                }
                catch (Exception x) { log.SetError(x); }
            }
        }

        /// <summary>
        /// Description of updateRanges
        /// </summary>
        private void updateRanges(string sNameArea, String sNameSerie, double n)
        {
            try
            {
                // The Y axis is snapped to whole numbers around the data: a min of 2.3 and a max
                // of 7.1 give the range 2 to 8.
                chart.ChartAreas[sNameArea].AxisY.Minimum = Math.Floor(chart.Series[sNameSerie].Points.FindMinByValue("Y1", 0).YValues[0]);
                chart.ChartAreas[sNameArea].AxisY.Maximum = Math.Ceiling(chart.Series[sNameSerie].Points.FindMaxByValue("Y1", 0).YValues[0]);
            }
            catch (Exception x) { log.SetError(x); }
        }

        /// <summary>
        /// Description of AddPointBindXY
        /// </summary>
        public void AddPointBindXY(string sNameSerie, IEnumerable xVal, IEnumerable yVal) {
            chart.Series[sNameSerie].Points.DataBindXY(xVal, yVal);
        }


		/// <summary>
		/// Selects the serie for points plot.
		/// </summary>
		/// <param name="sNameSerie">String name of the serie.</param>
		/// <param name="bSelect">If true the serie will be enabled for plotting, false disable point plotting.</param>
		public void SelectSerie(string sNameSerie, bool bSelect)
		{
			try
			{
				// Only series visible in the legend can be switched on or off here; a series
				// hidden with ShowHideSerie is left as it is.
				if (chart.Series[sNameSerie].IsVisibleInLegend)
					chart.Series[sNameSerie].Enabled = bSelect;
			}
			catch (Exception x) { log.SetError(x); }
		}

		/// <summary>
		/// Gets the name of the first enabled serie of the chart area.
		/// </summary>
		/// <param name="sNameArea">String name of the chart area.</param>
		/// <returns>String name of the enabled serie, empty if none.</returns>
		public string GetActiveSerie(string sNameArea)
		{
			string sTempNameSerie = "";
			foreach (Series serie in chart.Series)
			{
				if (serie.ChartArea == sNameArea && serie.Enabled)
				{
					sTempNameSerie = serie.Name;
					break;
				}
			}
			return sTempNameSerie;
		}

		/// <summary>
		/// Gets the serie Y maximum value from serie points list.
		/// </summary>
		/// <param name="sNameSerie">String name of the serie.</param>
		/// <returns>Double with the serie Y maximum value from serie points list.</returns>
		public double GetSerieYMaxValue(string sNameSerie)
		{
			double dTemp = 0;
			// An empty series returns 0 rather than throwing.
			if (chart.Series[sNameSerie].Points.Count > 0)
				dTemp = chart.Series[sNameSerie].Points.FindMaxByValue("Y1", 0).YValues[0];
			return dTemp;
		}

		/// <summary>
		/// Gets the serie Y minimum value from serie points list.
		/// </summary>
		/// <param name="sNameSerie">String name of the serie.</param>
		/// <returns>Double with the serie Y minimum value from serie points list.</returns>
		public double GetSerieYMinValue(string sNameSerie)
		{
			double dTemp = 0;
			if (chart.Series[sNameSerie].Points.Count > 0)
				dTemp = chart.Series[sNameSerie].Points.FindMinByValue("Y1", 0).YValues[0];
			return dTemp;
		}

		/// <summary>
		/// Shows or hides the chart axis major grid.
		/// </summary>
		public void ShowChartMajorGrid()
		{
			// Acts only on the first area; the X axis grid state decides what happens to both
			// axes.
			if (chart.ChartAreas[0].AxisX.MajorGrid.Enabled)
			{
				chart.ChartAreas[0].AxisX.MajorGrid.Enabled = false;
				chart.ChartAreas[0].AxisY.MajorGrid.Enabled = false;
			}
			else
			{
				chart.ChartAreas[0].AxisX.MajorGrid.Enabled = true;
				chart.ChartAreas[0].AxisY.MajorGrid.Enabled = true;
			}
		}

		/// <summary>
		/// Shows or hides the chart axis major grid.
		/// </summary>
		public void ShowChartMajorGrid(string sAreaName)
		{
			if (chart.ChartAreas[sAreaName].AxisX.MajorGrid.Enabled)
			{
				chart.ChartAreas[sAreaName].AxisX.MajorGrid.Enabled = false;
				chart.ChartAreas[sAreaName].AxisY.MajorGrid.Enabled = false;
			}
			else
			{
				chart.ChartAreas[sAreaName].AxisX.MajorGrid.Enabled = true;
				chart.ChartAreas[sAreaName].AxisY.MajorGrid.Enabled = true;
			}
		}

		/// <summary>
		/// Adjusts the chart Y axis to 0(zero) or set it to full range.
		/// </summary>
		public void YAxisStartFromZero(string sAreaName)
		{
			if (chart.ChartAreas[sAreaName].AxisY.IsStartedFromZero)
				chart.ChartAreas[sAreaName].AxisY.IsStartedFromZero = false;
			else
			{
				// The fixed minimum is cleared so the axis can fall back to starting at zero.
				chart.ChartAreas[sAreaName].AxisY.Minimum = Double.NaN;
				chart.ChartAreas[sAreaName].AxisY.IsStartedFromZero = true;
			}
		}

		/// <summary>
		/// Enables and disables legends
		/// </summary>
		public void EnablechartLegend()
		{
			if (chart.Legends[LEGEND1].Enabled)
				chart.Legends[LEGEND1].Enabled = false;
			else
				chart.Legends[LEGEND1].Enabled = true;
		}


		/// <summary>
		/// Shows or hides the serie.
		/// </summary>
		/// <param name="sNameSerie">String name of the serie.</param>
		public void ShowHideSerie(string sNameSerie)
		{
			try
			{
				if (chart.Series[sNameSerie].Enabled)
				{
					chart.Series[sNameSerie].Enabled = false;
					chart.Series[sNameSerie].IsVisibleInLegend = false;
				}
				else
				{
					chart.Series[sNameSerie].Enabled = true;
					chart.Series[sNameSerie].IsVisibleInLegend = true;
				}
			}
			catch (Exception x) { log.SetError(x.ToString()); }
		}

		/// <summary>
		/// Deletes all points from serie points list.
		/// </summary>
		/// <param name="sNameSerie">String name of the serie.</param>
		public void DeleteSeriePoints(string sNameSerie)
		{
        	chart.Series[sNameSerie].Points.Clear();
		}

		/// <summary>
		/// Deletes all points from serie points list.
		/// </summary>
		/// <param name="sNameSerie">String name of the serie.</param>
		public void DeleteSeriePoints(string sNameSerie, string sNameArea)
		{
			if (chart.Series[sNameSerie].ChartArea == sNameArea)
				chart.Series[sNameSerie].Points.Clear();
		}

		/// <summary>
		/// Deletes the serie.
		/// </summary>
		/// <param name="sNameSerie">String name of the serie.</param>
		public void DeleteSerie(string sNameSerie)
		{
			chart.Series.Remove(chart.Series[sNameSerie]);
		}
		
		/// <summary>
		/// Sets the maximum X axis value.
		/// </summary>
		/// <param name="MaxX">Double with maximum X value to set.</param>
		public void XAxisSetMax(string sNameArea, double MaxX)
		{
			// A maximum not greater than the current minimum is ignored. If the minimum is NaN
			// (automatic), the maximum is always set.
			if (double.IsNaN(chart.ChartAreas[sNameArea].AxisX.Minimum) || MaxX > chart.ChartAreas[sNameArea].AxisX.Minimum)
				chart.ChartAreas[sNameArea].AxisX.Maximum = MaxX;
		}
		
		/// <summary>
		/// Sets the minimum X axis value.
		/// </summary>
		/// <param name="MinX">Double with minimum X value to set.</param>
		public void XAxisSetMin(string sNameArea, double MinX)
		{
			// The minimum must be at least 0 and less than the current maximum when one is set;
			// otherwise the call does nothing.
			if (0 <= MinX && (double.IsNaN(chart.ChartAreas[sNameArea].AxisX.Maximum) || MinX < chart.ChartAreas[sNameArea].AxisX.Maximum))
				chart.ChartAreas[sNameArea].AxisX.Minimum = MinX;
		}

		/// <summary>
		/// Sets the maximum Y axis value.
		/// </summary>
		/// <param name="MaxY">Double with maximum Y value to set.</param>
		public void YAxisSetMax(string sNameArea, double MaxY)
		{
			if (double.IsNaN(chart.ChartAreas[sNameArea].AxisY.Minimum) || MaxY > chart.ChartAreas[sNameArea].AxisY.Minimum)
				chart.ChartAreas[sNameArea].AxisY.Maximum = MaxY;
		}

		/// <summary>
		/// Sets the minimum Y axis value.
		/// </summary>
		/// <param name="MinY">Double with minimum Y value to set.</param>
		public void YAxisSetMin(string sNameArea, double MinY)
		{
			if (double.IsNaN(chart.ChartAreas[sNameArea].AxisY.Maximum) || MinY < chart.ChartAreas[sNameArea].AxisY.Maximum)
				chart.ChartAreas[sNameArea].AxisY.Minimum = MinY;
		}

		/// <summary>
		/// Sets the X axis full range.
		/// </summary>
		public void XAxisSetFullRange(string sNameArea)
		{
			chart.ChartAreas[sNameArea].AxisX.Minimum = 0;
			chart.ChartAreas[sNameArea].AxisX.Maximum = double.NaN;
			chart.ChartAreas[sNameArea].AxisX.IntervalType = DateTimeIntervalType.Auto;
		}

		/// <summary>
		/// Sets the Y axis range with a margin of one on each side.
		/// </summary>
		public void YAxisSetMinMax(string sNameArea, double MinY, double MaxY)
		{
			if (MaxY > MinY)
			{
				// A margin of one unit is added on each side: 5 and 10 give an axis from 4 to 11.
				// If MaxY is not greater than MinY the axis is left unchanged.
				chart.ChartAreas[sNameArea].AxisY.Minimum = MinY - 1;
				chart.ChartAreas[sNameArea].AxisY.Maximum = MaxY + 1;
			}
		}

		/// <summary>
		/// Sets the Y axis to full range.
		/// </summary>
		public void YAxisSetFullRange(string sNameArea)
		{
			// If no enabled series is in the area, the minimum becomes 0.
			double dMinY = 0;
			bool bUnInitializedMinY = true;
			foreach (Series serie in chart.Series)
			{
				try
				{
					if (serie.ChartArea == sNameArea && serie.Enabled)
					{
						double dTempMinY = GetSerieYMinValue(serie.Name);
						if (bUnInitializedMinY)
						{
							dMinY = dTempMinY;
							bUnInitializedMinY = false;
						}
						else if (dTempMinY < dMinY)
							dMinY = dTempMinY;
					}
				}
				catch (Exception x) { log.SetError("Error in YAxisSetFullRange", x); }
			}
			chart.ChartAreas[sNameArea].AxisY.Minimum = dMinY;
			// NaN lets the chart work out the maximum on its own.
			chart.ChartAreas[sNameArea].AxisY.Maximum = Double.NaN;
		}

		/// <summary>
		/// Description of SetScaleView
		/// </summary>
		public void SetScaleView(string sNameArea, double size)
		{
			chart.ChartAreas[sNameArea].AxisX.ScaleView.Size = size;
		}

		/// <summary>
		/// Description of ResetScaleView
		/// </summary>
		public void ResetScaleView(string sNameArea)
		{
			chart.ChartAreas[sNameArea].AxisX.ScaleView.ZoomReset();
			chart.ChartAreas[sNameArea].AxisY.ScaleView.ZoomReset();

			// Only the X selection start and the Y selection end are cleared here.
			chart.ChartAreas[sNameArea].CursorX.SelectionStart = Double.NaN;
			chart.ChartAreas[sNameArea].CursorY.SelectionEnd = Double.NaN;
		}

		/// <summary>
		/// Chart view tool tip text changed handler.
		/// </summary>
		private void onGetToolTipTextChartView(object sender, ToolTipEventArgs e)
		{
			try
			{
				if (e.HitTestResult.ChartElementType == ChartElementType.DataPoint)
				{
					double xV, yV;
					// The tooltip shows a 1-based point index, not the point's X value, so point 0
					// appears as X= 1.
					xV = e.HitTestResult.PointIndex;
					yV = (double)e.HitTestResult.Series.Points[e.HitTestResult.PointIndex].YValues[0];
					e.Text = String.Format("X= {0}\nY= {1}", xV + 1, yV);                                              
				}
			}
			catch (Exception x) { log.SetError(x); }
		}

		/// <summary>
		/// Saves the chart to clip board as bitmap.
		/// </summary>
		public void SaveToClipboard()
		{
			using (System.IO.MemoryStream chart_stream = new System.IO.MemoryStream())
			{
				// The image is saved to memory and read back as a Bitmap to put on the clipboard;
				// Clipboard needs an STA thread.
				chart.SaveImage(chart_stream, ChartImageFormat.Bmp);
				Clipboard.SetImage(new Bitmap(chart_stream));
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (chart != null)
				{
					chart.Dispose();
					// The field is set to null so a second Dispose does nothing; any other member
					// used after disposal throws.
					chart = null;
				}
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
