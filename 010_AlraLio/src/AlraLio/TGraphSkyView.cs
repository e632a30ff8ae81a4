/*
 * Builds a Windows Forms polar chart that plots the satellites seen by one receiver device, with
 * one marker series per constellation, and redraws it from satellite snapshots. The constructor
 * sets up the chart, seven series and their flag marker images. Callers then pass snapshots to
 * InvokeaddPointSkyChart, which redraws at most about once a second and rebuilds every series from
 * scratch. Azimuth sets the polar angle and elevation the radius, and the elevation axis is
 * reversed so that high satellites sit near the centre. A tooltip handler reads back each point's
 * values, and after Dispose further updates are ignored.
 */
namespace AlraLio
{
    using GNSSStationCore;
    using static GNSSStationCore.GSM;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using System.Windows.Forms.DataVisualization.Charting;
    using Tools;
    using Tools.DictionnaryUtils;
    using Tools.GNSS;

    public class TGraphSkyView : IDisposable
    {
        /// <summary>
        /// Device identifier passed to the constructor and used to look up the rover interface.
        /// </summary>
        private string _Device;
        /// <summary>
        /// Time of the last accepted redraw. It starts at construction time, so updates that arrive
        /// in the first second after creation are dropped by the throttle.
        /// </summary>
        private DateTime DTRefresh = DateTime.Now;
        /// <summary>
        /// Static, so every instance shares this one logger for errors from chart setup, redraws
        /// and tooltips.
        /// </summary>
        private static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.MANAGER, (int)ApplicationSystem.ID.SKY_VIEW, Vortex.Collect);
        /// <summary>
        /// Public so the hosting form can place it among its controls; Dispose sets it to null.
        /// </summary>
        public Chart chartSky;

        public TGraphSkyView(string Device)
        {
            this._Device = Device;
            // Asks the device's rover interface once, at construction, whether its decoder is
            // NMEA; later changes on the device are not reflected here.
            this.IsNMEAProtocol = Manager.GetRoverInterface(Device).GetInformation().DecoderNMEA;
            ChartArea item = new ChartArea();
            Legend legend = new Legend();
            Series series = new Series();
            Series series1 = new Series();
            Series series2 = new Series();
            Series series3 = new Series();
            Series series4 = new Series();
            Series series5 = new Series();
            Series series6 = new Series();
            this.chartSky = new Chart();
            // The settings made between BeginInit and EndInit are applied to the chart as one
            // batch.
            this.chartSky.BeginInit();
            item.BackColor = Color.LightSkyBlue;
            item.BackGradientStyle = GradientStyle.HorizontalCenter;
            item.BackImageAlignment = ChartImageAlignmentStyle.Right;
            item.BackSecondaryColor = Color.White;
            item.Name = "ChartArea1";
            this.chartSky.ChartAreas.Add(item);
            legend.BackColor = SystemColors.Info;
            legend.BorderColor = Color.DodgerBlue;
            legend.Font = new Font("Courier New", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            legend.IsTextAutoFit = false;
            legend.Name = "Legend1";
            legend.ShadowColor = Color.LightSkyBlue;
            legend.ShadowOffset = 5;
            legend.TitleFont = new Font("Courier New", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.chartSky.Legends.Add(legend);
            this.chartSky.Location = new Point(0, 0);
            this.chartSky.BackColor = Color.Silver;
            this.chartSky.Dock = DockStyle.Fill;
            this.chartSky.MinimumSize = new Size(200, 200);
            this.chartSky.Name = "chartSky";
            item.AxisX.IsLabelAutoFit = false;
            item.AxisX.LabelStyle.Font = new Font("Courier New", 6.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            item.AxisX.MajorGrid.LineColor = Color.DarkGray;
            item.AxisX.MajorGrid.LineDashStyle = ChartDashStyle.Dot;
            item.AxisX.MajorTickMark.Enabled = false;
            item.AxisX.MajorTickMark.LineColor = Color.DarkGray;
            item.AxisX.MajorTickMark.LineDashStyle = ChartDashStyle.Dot;
            item.AxisY.IsLabelAutoFit = false;
            // Reversing the elevation axis, together with the 0 to 90 range set further down, puts
            // 90 degrees at the centre of the polar plot and 0 at the rim.
            item.AxisY.IsReversed = true;
            item.AxisY.LabelStyle.Font = new Font("Courier New", 6.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            item.AxisY.LineColor = Color.LightGray;
            item.AxisY.LineDashStyle = ChartDashStyle.Dot;
            item.AxisY.MajorGrid.LineColor = Color.DarkGray;
            item.AxisY.MajorGrid.LineDashStyle = ChartDashStyle.Dot;
            item.AxisY.MajorTickMark.Enabled = false;
            item.AxisY.MajorTickMark.LineColor = Color.DarkGray;
            item.AxisY.MajorTickMark.LineDashStyle = ChartDashStyle.Dot;
            item.AxisY2.IsReversed = true;
            // Each series draws markers only and places the point label, the PRN set during a
            // redraw, above the marker. The seven blocks differ only in colour, marker shape,
            // legend text and name.
            series.ChartArea = "ChartArea1";
            series.ChartType = SeriesChartType.Polar;
            series.CustomProperties = "PolarDrawingStyle=Marker, LabelStyle=Top";
            series.Font = new Font("Courier New", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            series.LabelForeColor = Color.Blue;
            series.Legend = "Legend1";
            series.LegendText = "Gps";
            series.MarkerColor = Color.Blue;
            series.MarkerSize = 7;
            series.MarkerStyle = MarkerStyle.Star6;
            series.Name = "SeriesGps";
            series1.ChartArea = "ChartArea1";
            series1.ChartType = SeriesChartType.Polar;
            series1.CustomProperties = "PolarDrawingStyle=Marker, LabelStyle=Top";
            series1.Font = new Font("Courier New", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            series1.LabelForeColor = Color.Green;
            series1.Legend = "Legend1";
            series1.LegendText = "Glonass";
            series1.MarkerColor = Color.Green;
            series1.MarkerSize = 7;
            series1.MarkerStyle = MarkerStyle.Diamond;
            series1.Name = "SeriesGlonass";
            series2.ChartArea = "ChartArea1";
            series2.ChartType = SeriesChartType.Polar;
            series2.CustomProperties = "PolarDrawingStyle=Marker, LabelStyle=Top";
            series2.Font = new Font("Courier New", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            series2.LabelForeColor = Color.Blue;
            series2.Legend = "Legend1";
            series2.LegendText = "Sbas";
            series2.MarkerColor = Color.Blue;
            series2.MarkerSize = 7;
            series2.MarkerStyle = MarkerStyle.Star6;
            series2.Name = "SeriesSbas";
            series3.ChartArea = "ChartArea1";
            series3.ChartType = SeriesChartType.Polar;
            series3.CustomProperties = "PolarDrawingStyle=Marker, LabelStyle=Top";
            series3.Font = new Font("Courier New", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            series3.LabelForeColor = Color.Blue;
            series3.Legend = "Legend1";
            series3.LegendText = "Galileo";
            series3.MarkerColor = Color.Blue;
            series3.MarkerSize = 7;
            series3.MarkerStyle = MarkerStyle.Star6;
            series3.Name = "SeriesGalileo";
            series4.ChartArea = "ChartArea1";
            series4.ChartType = SeriesChartType.Polar;
            series4.CustomProperties = "PolarDrawingStyle=Marker, LabelStyle=Top";
            series4.Font = new Font("Courier New", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            series4.LabelForeColor = Color.Blue;
            series4.Legend = "Legend1";
            series4.LegendText = "Beidou";
            series4.MarkerColor = Color.Blue;
            series4.MarkerSize = 7;
            series4.MarkerStyle = MarkerStyle.Star6;
            // The Beidou series is named SeriesCompass; the rest of the class finds it by index 4,
            // not by this name.
            series4.Name = "SeriesCompass";
            series5.ChartArea = "ChartArea1";
            series5.ChartType = SeriesChartType.Polar;
            series5.CustomProperties = "PolarDrawingStyle=Marker, LabelStyle=Top";
            series5.Font = new Font("Courier New", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            series5.LabelForeColor = Color.Blue;
            series5.Legend = "Legend1";
            series5.LegendText = "QZSS";
            series5.MarkerColor = Color.Blue;
            series5.MarkerSize = 7;
            series5.MarkerStyle = MarkerStyle.Star6;
            series5.Name = "SeriesQzss";
            series6.ChartArea = "ChartArea1";
            series6.ChartType = SeriesChartType.Polar;
            series6.CustomProperties = "PolarDrawingStyle=Marker, LabelStyle=Top";
            series6.Font = new Font("Courier New", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            series6.LabelForeColor = Color.Blue;
            series6.Legend = "Legend1";
            series6.LegendText = "IRNSS";
            series6.MarkerColor = Color.Blue;
            series6.MarkerSize = 7;
            series6.MarkerStyle = MarkerStyle.Star6;
            series6.Name = "SeriesIrnss";
            // The order of these Add calls fixes the indexes used everywhere else: 0 GPS, 1
            // GLONASS, 2 SBAS, 3 Galileo, 4 Beidou, 5 QZSS, 6 IRNSS. Reordering them would send
            // flags, value types and satellites to the wrong series.
            this.chartSky.Series.Add(series);
            this.chartSky.Series.Add(series1);
            this.chartSky.Series.Add(series2);
            this.chartSky.Series.Add(series3);
            this.chartSky.Series.Add(series4);
            this.chartSky.Series.Add(series5);
            this.chartSky.Series.Add(series6);
            this.chartSky.Size = new Size(0x1fc, 0x178);
            this.chartSky.TabIndex = 0;
            this.chartSky.Text = "chart1";
            // Hovering over a point then shows its azimuth and elevation instead of the default
            // tooltip.
            this.chartSky.GetToolTipText += new EventHandler<ToolTipEventArgs>(this.onGetToolTipTextChartSky);
            this.chartSky.Series[0].XValueType = ChartValueType.Int32;
            this.chartSky.Series[0].YValueType = ChartValueType.Int32;
            this.chartSky.Series[1].XValueType = ChartValueType.Int32;
            this.chartSky.Series[1].YValueType = ChartValueType.Int32;
            this.chartSky.Series[2].XValueType = ChartValueType.Int32;
            this.chartSky.Series[2].YValueType = ChartValueType.Int32;
            this.chartSky.Series[3].XValueType = ChartValueType.Int32;
            this.chartSky.Series[3].YValueType = ChartValueType.Int32;
            this.chartSky.Series[4].XValueType = ChartValueType.Int32;
            this.chartSky.Series[4].YValueType = ChartValueType.Int32;
            this.chartSky.Series[5].XValueType = ChartValueType.Int32;
            this.chartSky.Series[5].YValueType = ChartValueType.Int32;
            this.chartSky.Series[6].XValueType = ChartValueType.Int32;
            this.chartSky.Series[6].YValueType = ChartValueType.Int32;
            // Numeric intervals, plus a fixed 0 to 90 elevation range, keep the scale from
            // rescaling to whichever satellites happen to be visible.
            this.chartSky.ChartAreas[0].AxisX.IntervalType = DateTimeIntervalType.Number;
            this.chartSky.ChartAreas[0].AxisY.IntervalType = DateTimeIntervalType.Number;
            this.chartSky.ChartAreas[0].AxisY.Minimum = 0.0;
            this.chartSky.ChartAreas[0].AxisY.Maximum = 90.0;
            // Each flag file is checked before use. If a file is missing, the error is logged and
            // that series keeps the marker style set above. One try block covers all seven flags,
            // so an exception on one of them skips every flag after it.
            try
            {
                if (File.Exists(AppSettings.GetRessourcesFolder("UsaFlag.png")))
                {
                    this.chartSky.Series[0].MarkerImage = AppSettings.GetRessourcesFolder("UsaFlag.png");
                }
                else
                {
                    log.SetError("UsaFlag.png not accessible : ", new object[0]);
                }
                if (File.Exists(AppSettings.GetRessourcesFolder("RussiaFlag.png")))
                {
                    this.chartSky.Series[1].MarkerImage = AppSettings.GetRessourcesFolder("RussiaFlag.png");
                }
                else
                {
                    log.SetError("RussiaFlag.png not accessible : ", new object[0]);
                }
                if (File.Exists(AppSettings.GetRessourcesFolder("SBASFlag.png")))
                {
                    this.chartSky.Series[2].MarkerImage = AppSettings.GetRessourcesFolder("SBASFlag.png");
                }
                else
                {
                    log.SetError("SBASFlag.png not accessible : ", new object[0]);
                }
                if (File.Exists(AppSettings.GetRessourcesFolder("GalileoFlag.png")))
                {
                    this.chartSky.Series[3].MarkerImage = AppSettings.GetRessourcesFolder("GalileoFlag.png");
                }
                else
                {
                    log.SetError("GalileoFlag.png not accessible : ", new object[0]);
                }
                if (File.Exists(AppSettings.GetRessourcesFolder("CompassFlag.png")))
                {
                    this.chartSky.Series[4].MarkerImage = AppSettings.GetRessourcesFolder("CompassFlag.png");
                }
                else
                {
                    log.SetError("CompassFlag.png not accessible : ", new object[0]);
                }
                if (File.Exists(AppSettings.GetRessourcesFolder("QzssFlag.png")))
                {
                    this.chartSky.Series[5].MarkerImage = AppSettings.GetRessourcesFolder("QzssFlag.png");
                }
                else
                {
                    log.SetError("QzssFlag.png not accessible : ", new object[0]);
                }
                if (File.Exists(AppSettings.GetRessourcesFolder("IndiaFlag.png")))
                {
                    this.chartSky.Series[6].MarkerImage = AppSettings.GetRessourcesFolder("IndiaFlag.png");
                }
                else
                {
                    log.SetError("IndiaFlag.png not accessible : ", new object[0]);
                }
            }
            catch (Exception exception)
            {
                // Only the first failure is logged, with its full exception text.
                log.SetError("Flags not accessible : " + exception.ToString(), new object[0]);
            }
            this.chartSky.EndInit();
        }

        /// <summary>
        /// Rebuilds all seven series from a snapshot of satellites keyed by an int. NbSats serves
        /// only to decide whether an empty snapshot is missing data or a truly empty sky.
        /// </summary>
        public void InvokeaddPointSkyChart(int NbSats, CloneableDictionary<int, SatInfo> SatInfCopy)
        {
            try
            {
                // Returns quietly once Dispose has set the chart to null.
                if ((this.chartSky == null) || (this.chartSky.Series == null))
                {
                    return;
                }
                // A nonzero count with an empty snapshot is treated as incomplete data, and the
                // current plot is kept. With NbSats 0 and an empty snapshot, the code goes on and
                // clears every series, leaving a blank sky.
                if ((NbSats > 0) && (SatInfCopy.Count == 0))
                {
                    return;
                }
                // A call that arrives, for example, 500 ms after the last accepted redraw is
                // dropped without touching the chart. One that arrives at 1000 ms redraws and
                // restarts the window. Dropped snapshots are not queued, so the next accepted call
                // shows only its own data.
                if ((DateTime.Now - this.DTRefresh).TotalMilliseconds < 999.0)
                {
                    return;
                }
                // The time is recorded before drawing, so a redraw that later throws still counts
                // against the one-second window.
                this.DTRefresh = DateTime.Now;
                CloneableDictionary<int, SatInfo> dictionary = SatInfCopy;
                // Suspending updates lets the clear and refill appear as one repaint rather than
                // one repaint per point.
                this.chartSky.Series.SuspendUpdates();
                this.chartSky.Series[0].Points.Clear();
                this.chartSky.Series[1].Points.Clear();
                this.chartSky.Series[2].Points.Clear();
                this.chartSky.Series[4].Points.Clear();
                this.chartSky.Series[3].Points.Clear();
                this.chartSky.Series[5].Points.Clear();
                this.chartSky.Series[6].Points.Clear();
                // Satellites that lack either a valid azimuth or a valid elevation are skipped.
                // Constellations that have no case in the switch are never drawn.
                foreach (KeyValuePair<int, SatInfo> pair in dictionary)
                {
                    if (pair.Value.Isazimuth && pair.Value.Iselevation)
                    {
                        switch (pair.Value.Sattype.Constellation)
                        {
                            case GNSS.Constellation.GPS:
                                this.chartSky.Series[0].Points.AddXY((double)pair.Value.azimuth, (double)pair.Value.elevation);
                                // The point just added is the last one in the collection; its
                                // label is the PRN, drawn above the marker.
                                this.chartSky.Series[0].Points[this.chartSky.Series[0].Points.Count - 1].Label = pair.Value.PRN.ToString();
                                break;

                            case GNSS.Constellation.GLONASS:
                                this.chartSky.Series[1].Points.AddXY((double)pair.Value.azimuth, (double)pair.Value.elevation);
                                this.chartSky.Series[1].Points[this.chartSky.Series[1].Points.Count - 1].Label = pair.Value.PRN.ToString();
                                break;

                            case GNSS.Constellation.SBAS:
                                this.chartSky.Series[2].Points.AddXY((double)pair.Value.azimuth, (double)pair.Value.elevation);
                                this.chartSky.Series[2].Points[this.chartSky.Series[2].Points.Count - 1].Label = pair.Value.PRN.ToString();
                                break;

                            case GNSS.Constellation.GALILEO:
                                this.chartSky.Series[3].Points.AddXY((double)pair.Value.azimuth, (double)pair.Value.elevation);
                                this.chartSky.Series[3].Points[this.chartSky.Series[3].Points.Count - 1].Label = pair.Value.PRN.ToString();
                                break;

                            case GNSS.Constellation.BEIDOU:
                                this.chartSky.Series[4].Points.AddXY((double)pair.Value.azimuth, (double)pair.Value.elevation);
                                this.chartSky.Series[4].Points[this.chartSky.Series[4].Points.Count - 1].Label = pair.Value.PRN.ToString();
                                break;

                            case GNSS.Constellation.QZSS:
                                this.chartSky.Series[5].Points.AddXY((double)pair.Value.azimuth, (double)pair.Value.elevation);
                                this.chartSky.Series[5].Points[this.chartSky.Series[5].Points.Count - 1].Label = pair.Value.PRN.ToString();
                                break;

                            case GNSS.Constellation.IRNSS:
                                this.chartSky.Series[6].Points.AddXY((double)pair.Value.azimuth, (double)pair.Value.elevation);
                                this.chartSky.Series[6].Points[this.chartSky.Series[6].Points.Count - 1].Label = pair.Value.PRN.ToString();
                                break;
                        }
                    }
                }
                // Resumes painting and invalidates the series so the new points appear. An
                // exception inside the loop skips this step and goes straight to the log.
                this.chartSky.Series.ResumeUpdates();
                this.chartSky.Series.Invalidate();
            }
            catch (Exception exception)
            {
                // Only the exception message is logged here, not the stack trace.
                log.SetError("TGraphSkyView " + exception.Message, new object[0]);
            }
        }

        /// <summary>
        /// Holds the decoder flag read from the device in the constructor; callers can overwrite
        /// it.
        /// </summary>
        public bool IsNMEAProtocol { get; set; }

        /// <summary>
        /// Supplies tooltip text only when the pointer is over a data point; other chart elements
        /// keep their default tooltip. Both values are cast to int, so fractional parts are
        /// dropped: a stored azimuth of 45.8 shows as 45.
        /// </summary>
        private void onGetToolTipTextChartSky(object sender, ToolTipEventArgs e)
        {
            try
            {
                if (e.HitTestResult.ChartElementType == ChartElementType.DataPoint)
                {
                    int num = (int)e.HitTestResult.Series.Points[e.HitTestResult.PointIndex].XValue;
                    int num2 = (int)e.HitTestResult.Series.Points[e.HitTestResult.PointIndex].YValues[0];
                    e.Text = string.Format("Azimuth: {0}\nElevation: {1}", num, num2);
                }
            }
            catch (Exception exception)
            {
                log.SetError(exception.ToString(), new object[0]);
            }
        }

        #region NestedTypes
        /// <summary>
        /// Lists the constellations in the same order as the series indexes. The final member's
        /// value, 7, equals the number of constellations listed before it.
        /// </summary>
        private enum EConstellation
        {
            CONST_GPS,      // GPS Constellation
            CONST_GLONASS,  // GLONASS Constellation
            CONST_SBAS,     // SBAS Constellation
            CONST_GALILEO,  // GALILEO Constellation
            CONST_COMPASS,  // COMPASS Constellation
            CONST_QZSS,     // QZSS Constellation
            CONST_IRNSS,     // CONST_IRNSS Constellation
            CONST_LAST_CONSTELATION
        };
        #endregion
        #region Dispose
        /// <summary>
        /// Disposes the chart only when disposing is true and then sets the field to null. After
        /// that, InvokeaddPointSkyChart returns early, and a second call to Dispose does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing && (chartSky != null))
            {
                chartSky.Dispose();
                chartSky = null;
            }
        }

        /// <summary>
        /// Entry point of the dispose pattern: releases the chart through Dispose(true).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
