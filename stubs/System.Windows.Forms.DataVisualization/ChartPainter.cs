// Stand-in for System.Windows.Forms.DataVisualization (the chart control), whose Mono build is a placeholder: called members only.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// Paints a chart: background and frame, titles at the top, the enabled legends at the right,
    /// then its areas one under the other. A cartesian area gets axes with labels, grid and titles
    /// and its series as lines or points; an area holding a polar series is a circle (angle X in
    /// degrees clockwise from the top, radius Y) with its series as markers or lines.
    /// </summary>
    internal class ChartPainter
    {
        static readonly Color[] Palette = {
            Color.FromArgb(0x41, 0x8C, 0xF0), Color.FromArgb(0xFC, 0xB4, 0x41), Color.FromArgb(0xE0, 0x40, 0x0A),
            Color.FromArgb(0x05, 0x64, 0x92), Color.FromArgb(0xBF, 0xBF, 0xBF), Color.FromArgb(0x1A, 0x3B, 0x69),
            Color.FromArgb(0xFF, 0xE3, 0x82), Color.FromArgb(0x12, 0x9C, 0xDD), Color.FromArgb(0xCA, 0x6B, 0x4B),
            Color.FromArgb(0x00, 0x5C, 0xDB), Color.FromArgb(0xF3, 0xD2, 0x88), Color.FromArgb(0x50, 0x63, 0x81) };
        static readonly Dictionary<string, Image> Images = new Dictionary<string, Image>();

        readonly Chart chart;
        readonly Graphics g;

        public ChartPainter(Chart chart, Graphics graphics)
        {
            this.chart = chart;
            g = graphics;
        }

        public List<AreaLayout> Paint(Rectangle bounds)
        {
            List<AreaLayout> layouts = new List<AreaLayout>();
            g.SmoothingMode = SmoothingMode.AntiAlias;
            FillBack(bounds, chart.BackColor, chart.BackSecondaryColor, chart.BackGradientStyle, false);
            Rectangle inner = bounds;
            if (chart.BorderSkin.SkinStyle != BorderSkinStyle.None)
            {
                using (Pen page = new Pen(chart.BorderSkin.PageColor, 2))
                    g.DrawRectangle(page, 1, 1, bounds.Width - 2, bounds.Height - 2);
                ControlPaint.DrawBorder3D(g, Rectangle.Inflate(bounds, -2, -2), chart.BorderSkin.SkinStyle == BorderSkinStyle.Sunken ? Border3DStyle.Sunken : Border3DStyle.Raised);
                inner.Inflate(-4, -4);
            }
            if (chart.BorderlineDashStyle != ChartDashStyle.NotSet && chart.BorderlineWidth > 0 && !chart.BorderlineColor.IsEmpty)
            {
                using (Pen pen = MakePen(chart.BorderlineColor, chart.BorderlineWidth, chart.BorderlineDashStyle))
                    g.DrawRectangle(pen, inner.Left + chart.BorderlineWidth / 2, inner.Top + chart.BorderlineWidth / 2, inner.Width - chart.BorderlineWidth, inner.Height - chart.BorderlineWidth);
                inner.Inflate(-chart.BorderlineWidth, -chart.BorderlineWidth);
            }
            inner.Inflate(-4, -4);

            // Titles are always centred at the top, one under another, unlike the real chart,
            // which places each title by its Docking and Alignment.
            foreach (Title title in chart.Titles)
            {
                SizeF size = g.MeasureString(title.Text, title.Font);
                using (Brush brush = new SolidBrush(title.ForeColor))
                    g.DrawString(title.Text, title.Font, brush, inner.Left + (inner.Width - size.Width) / 2, inner.Top);
                inner = Rectangle.FromLTRB(inner.Left, inner.Top + (int)size.Height + 4, inner.Right, inner.Bottom);
            }

            // Enabled legends are always docked at the right here, whatever their Docking; the
            // real chart places a legend on the side its Docking names.
            foreach (Legend legend in chart.Legends)
                if (legend.Enabled)
                    inner = PaintLegend(legend, inner);

            int count = chart.ChartAreas.Count;
            // Areas always split the space into equal bands, one under another. The real chart
            // instead uses an area's Position whenever it is not set to automatic.
            for (int i = 0; i < count && inner.Height > 0; i++)
            {
                int top = inner.Top + inner.Height * i / count, bottom = inner.Top + inner.Height * (i + 1) / count;
                layouts.Add(PaintArea(chart.ChartAreas[i], Rectangle.FromLTRB(inner.Left, top, inner.Right, bottom)));
            }
            // an area aligned with another takes its left and right plotting edges
            foreach (AreaLayout layout in layouts)
                if (!string.IsNullOrEmpty(layout.Area.AlignWithChartArea))
                {
                    AreaLayout with = layouts.FirstOrDefault(l => l.Area.Name == layout.Area.AlignWithChartArea);
                    if (with != null && !with.Polar && !layout.Polar && with.Plot.Left != layout.Plot.Left)
                    {
                        int index = layouts.IndexOf(layout);
                        int top = inner.Top + inner.Height * index / count, bottom = inner.Top + inner.Height * (index + 1) / count;
                        layouts[index] = PaintArea(layout.Area, Rectangle.FromLTRB(inner.Left, top, inner.Right, bottom), with.Plot);
                        break;
                    }
                }

            foreach (Series series in chart.Series)
                if (series.Enabled)
                    chart.RaisePostPaint(series, g);
            return layouts;
        }

        #region Legend
        Rectangle PaintLegend(Legend legend, Rectangle inner)
        {
            List<Series> items = chart.Series.Where(s => s.Enabled && s.IsVisibleInLegend
                && (s.Legend == legend.Name || string.IsNullOrEmpty(s.Legend) && chart.Legends.IndexOf(legend) == 0)).ToList();
            if (items.Count == 0)
                return inner;
            int line = (int)Math.Ceiling(legend.Font.GetHeight(g)) + 4;
            int width = (int)items.Max(s => g.MeasureString(LegendText(s), legend.Font).Width) + 36;
            int height = items.Count * line + 8;
            width = Math.Min(width, inner.Width / 2);
            Rectangle box = new Rectangle(inner.Right - width, inner.Top + Math.Max(0, (inner.Height - height) / 2), width, Math.Min(height, inner.Height));
            if (legend.ShadowOffset > 0 && !legend.ShadowColor.IsEmpty)
                using (Brush shadow = new SolidBrush(legend.ShadowColor))
                    g.FillRectangle(shadow, box.Left + legend.ShadowOffset, box.Top + legend.ShadowOffset, box.Width, box.Height);
            using (Brush back = new SolidBrush(legend.BackColor.IsEmpty ? Color.White : legend.BackColor))
                g.FillRectangle(back, box);
            if (!legend.BorderColor.IsEmpty && legend.BorderWidth > 0)
                using (Pen border = new Pen(legend.BorderColor, legend.BorderWidth))
                    g.DrawRectangle(border, box);
            for (int i = 0; i < items.Count; i++)
            {
                Series s = items[i];
                int y = box.Top + 4 + i * line + line / 2;
                Color color = SeriesColor(s);
                if (IsLine(s.ChartType))
                    using (Pen pen = new Pen(color, Math.Max(2, s.BorderWidth)))
                        g.DrawLine(pen, box.Left + 4, y, box.Left + 24, y);
                if (!IsLine(s.ChartType) || s.MarkerStyle != MarkerStyle.None)
                    DrawMarker(s, new PointF(box.Left + 14, y), color, Math.Min(s.MarkerSize, line - 4));
                using (Brush text = new SolidBrush(Color.Black))
                    g.DrawString(LegendText(s), legend.Font, text, box.Left + 28, y - line / 2 + 2);
            }
            return Rectangle.FromLTRB(inner.Left, inner.Top, box.Left - 6, inner.Bottom);
        }

        static string LegendText(Series s)
        {
            return string.IsNullOrEmpty(s.LegendText) ? s.Name : s.LegendText;
        }
        #endregion

        #region Areas
        List<Series> SeriesOf(ChartArea area)
        {
            bool first = chart.ChartAreas.IndexOf(area) == 0;
            return chart.Series.Where(s => s.Enabled && (s.ChartArea == area.Name || first && string.IsNullOrEmpty(s.ChartArea))).ToList();
        }

        AreaLayout PaintArea(ChartArea area, Rectangle rect)
        {
            return PaintArea(area, rect, Rectangle.Empty);
        }

        AreaLayout PaintArea(ChartArea area, Rectangle rect, Rectangle alignWith)
        {
            List<Series> series = SeriesOf(area);
            if (series.Any(s => s.ChartType == SeriesChartType.Polar || s.ChartType == SeriesChartType.Radar))
                return PaintPolar(area, rect, series);

            AreaLayout layout = new AreaLayout { Area = area, XReversed = area.AxisX.IsReversed, YReversed = area.AxisY.IsReversed };
            bool dates = series.Any(s => IsDate(s.XValueType));
            List<double> xs = new List<double>(), ys = new List<double>();
            foreach (Series s in series)
            {
                bool indexed = Indexed(s);
                for (int i = 0; i < s.Points.Count; i++)
                {
                    DataPoint p = s.Points[i];
                    xs.Add(indexed ? i + 1 : p.XValue);
                    ys.Add(p.YValues[0]);
                }
            }
            double xStep, yStep;
            Range(area.AxisX, xs, dates, out layout.XMin, out layout.XMax, out xStep);
            Range(area.AxisY, ys, false, out layout.YMin, out layout.YMax, out yStep);
            List<double> xTicks = Ticks(layout.XMin, layout.XMax, xStep), yTicks = Ticks(layout.YMin, layout.YMax, yStep);
            string xFormat = area.AxisX.LabelStyle.Format, yFormat = area.AxisY.LabelStyle.Format;
            Font xFont = area.AxisX.LabelStyle.Font, yFont = area.AxisY.LabelStyle.Font;

            int left = 6, bottom = 6;
            if (area.AxisY.LabelStyle.Enabled && yTicks.Count > 0)
                left += (int)yTicks.Max(v => g.MeasureString(Label(v, false, yFormat), yFont).Width) + 4;
            if (!string.IsNullOrEmpty(area.AxisY.Title))
                left += (int)area.AxisY.TitleFont.GetHeight(g) + 4;
            if (area.AxisX.LabelStyle.Enabled)
                bottom += (int)xFont.GetHeight(g) + 4;
            if (!string.IsNullOrEmpty(area.AxisX.Title))
                bottom += (int)area.AxisX.TitleFont.GetHeight(g) + 4;
            Rectangle plot = Rectangle.FromLTRB(rect.Left + left, rect.Top + 8, rect.Right - 14, rect.Bottom - bottom);
            if (!alignWith.IsEmpty)
                plot = Rectangle.FromLTRB(alignWith.Left, plot.Top, alignWith.Right, plot.Bottom);
            if (plot.Width < 10 || plot.Height < 10)
                return layout;
            layout.Plot = plot;
            // fewer labels where they would overlap
            if (area.AxisX.Interval <= 0)
                while (xTicks.Count > 2 && plot.Width / (float)xTicks.Count < xTicks.Max(v => g.MeasureString(Label(v, dates, xFormat), xFont).Width) + 6)
                {
                    xStep = dates ? DateStep(xStep * 1.01) : Nice(xStep * 1.01);
                    xTicks = Ticks(layout.XMin, layout.XMax, xStep);
                }
            if (area.AxisY.Interval <= 0)
                while (yTicks.Count > 2 && plot.Height / (float)yTicks.Count < yFont.GetHeight(g) + 4)
                {
                    yStep = Nice(yStep * 1.01);
                    yTicks = Ticks(layout.YMin, layout.YMax, yStep);
                }

            if (!area.BackColor.IsEmpty)
                FillBack(plot, area.BackColor, area.BackSecondaryColor, area.BackGradientStyle, false);
            // grid and labels
            using (Pen xGrid = MakePen(area.AxisX.MajorGrid.LineColor, 1, area.AxisX.MajorGrid.LineDashStyle))
            using (Pen yGrid = MakePen(area.AxisY.MajorGrid.LineColor, 1, area.AxisY.MajorGrid.LineDashStyle))
            using (Pen tick = new Pen(area.AxisX.LineColor))
            using (Brush text = new SolidBrush(Color.Black))
            {
                foreach (double v in xTicks)
                {
                    float x = layout.X(v);
                    if (area.AxisX.MajorGrid.Enabled)
                        g.DrawLine(xGrid, x, plot.Top, x, plot.Bottom);
                    if (area.AxisX.MajorTickMark.Enabled)
                        g.DrawLine(tick, x, plot.Bottom - (area.AxisX.MajorTickMark.TickMarkStyle == TickMarkStyle.OutsideArea ? 0 : 3), x, plot.Bottom + (area.AxisX.MajorTickMark.TickMarkStyle == TickMarkStyle.InsideArea ? 0 : 4));
                    if (area.AxisX.LabelStyle.Enabled)
                    {
                        string label = Label(v, dates, xFormat);
                        SizeF size = g.MeasureString(label, xFont);
                        g.DrawString(label, xFont, text, x - size.Width / 2, plot.Bottom + 4);
                    }
                }
                foreach (double v in yTicks)
                {
                    float y = layout.Y(v);
                    if (area.AxisY.MajorGrid.Enabled)
                        g.DrawLine(yGrid, plot.Left, y, plot.Right, y);
                    if (area.AxisY.MajorTickMark.Enabled)
                        g.DrawLine(tick, plot.Left - 4, y, plot.Left + (area.AxisY.MajorTickMark.TickMarkStyle == TickMarkStyle.AcrossAxis ? 3 : 0), y);
                    if (area.AxisY.LabelStyle.Enabled)
                    {
                        string label = Label(v, false, yFormat);
                        SizeF size = g.MeasureString(label, yFont);
                        g.DrawString(label, yFont, text, plot.Left - 4 - size.Width, y - size.Height / 2);
                    }
                }
                if (!string.IsNullOrEmpty(area.AxisX.Title))
                {
                    SizeF size = g.MeasureString(area.AxisX.Title, area.AxisX.TitleFont);
                    g.DrawString(area.AxisX.Title, area.AxisX.TitleFont, text, plot.Left + (plot.Width - size.Width) / 2, rect.Bottom - size.Height - 2);
                }
                if (!string.IsNullOrEmpty(area.AxisY.Title))
                {
                    SizeF size = g.MeasureString(area.AxisY.Title, area.AxisY.TitleFont);
                    GraphicsState state = g.Save();
                    g.TranslateTransform(rect.Left + 2, plot.Top + (plot.Height + size.Width) / 2);
                    g.RotateTransform(-90);
                    g.DrawString(area.AxisY.Title, area.AxisY.TitleFont, text, 0, 0);
                    g.Restore(state);
                }
            }
            using (Pen axis = MakePen(area.AxisX.LineColor, 1, area.AxisX.LineDashStyle))
                g.DrawLine(axis, plot.Left, plot.Bottom, plot.Right, plot.Bottom);
            using (Pen axis = MakePen(area.AxisY.LineColor, 1, area.AxisY.LineDashStyle))
                g.DrawLine(axis, plot.Left, plot.Top, plot.Left, plot.Bottom);
            if (area.BorderDashStyle != ChartDashStyle.NotSet && !area.BorderColor.IsEmpty)
                using (Pen border = MakePen(area.BorderColor, 1, area.BorderDashStyle))
                    g.DrawRectangle(border, plot);

            // the series, clipped to the plotting rectangle
            Region clip = g.Clip;
            g.SetClip(Rectangle.Inflate(plot, 2, 2));
            foreach (Series s in series)
            {
                bool indexed = Indexed(s);
                Color color = SeriesColor(s);
                List<PointF> line = new List<PointF>();
                for (int i = 0; i < s.Points.Count; i++)
                {
                    DataPoint p = s.Points[i];
                    double y = p.YValues[0];
                    if (double.IsNaN(y))
                        continue;
                    PointF at = new PointF(layout.X(indexed ? i + 1 : p.XValue), layout.Y(y));
                    line.Add(at);
                    if (plot.Contains(Point.Round(at)) && layout.Points.Count < 50000)
                        layout.Points.Add(new AreaLayout.Drawn { Series = s, Index = i, At = at });
                }
                // Spline and StepLine series are drawn as straight segments between points here,
                // whereas the real chart draws a smooth curve and steps.
                if (IsLine(s.ChartType) && line.Count > 1)
                    using (Pen pen = new Pen(color, s.BorderWidth))
                        g.DrawLines(pen, line.ToArray());
                // Any chart type that is not a line (Column, Bar, Area, Pie and so on) shows only
                // its markers here, while the real chart draws columns, bars, filled areas or
                // slices for them.
                bool markers = !IsLine(s.ChartType) || s.MarkerStyle != MarkerStyle.None && s.ChartType != SeriesChartType.FastLine;
                for (int i = 0, k = 0; i < s.Points.Count; i++)
                {
                    DataPoint p = s.Points[i];
                    if (double.IsNaN(p.YValues[0]))
                        continue;
                    PointF at = line[k++];
                    if (markers)
                        DrawMarker(s, at, p.Color.IsEmpty ? color : p.Color, s.MarkerSize);
                    if (!string.IsNullOrEmpty(p.Label))
                        DrawLabel(s, p.Label, at);
                }
            }
            g.Clip = clip;
            return layout;
        }

        AreaLayout PaintPolar(ChartArea area, Rectangle rect, List<Series> series)
        {
            AreaLayout layout = new AreaLayout { Area = area, Polar = true };
            Font font = area.AxisX.LabelStyle.Font;
            int margin = (int)g.MeasureString("330", font).Width + 8;
            int diameter = Math.Min(rect.Width, rect.Height) - 2 * margin;
            if (diameter < 20)
                return layout;
            Rectangle circle = new Rectangle(rect.Left + (rect.Width - diameter) / 2, rect.Top + (rect.Height - diameter) / 2, diameter, diameter);
            layout.Plot = circle;
            PointF centre = new PointF(circle.Left + diameter / 2f, circle.Top + diameter / 2f);
            float radius = diameter / 2f;

            double step;
            Range(area.AxisY, series.SelectMany(s => s.Points.Select(p => p.YValues[0])).ToList(), false, out layout.YMin, out layout.YMax, out step);
            layout.XMin = 0;
            layout.XMax = 360;
            bool reversed = area.AxisY.IsReversed;
            double min = layout.YMin, max = layout.YMax;
            Func<double, float> r = y => (float)(radius * Math.Max(0, Math.Min(1, (reversed ? max - y : y - min) / (max - min))));
            Func<double, double, PointF> at = (x, y) => new PointF(centre.X + r(y) * (float)Math.Sin(x * Math.PI / 180), centre.Y - r(y) * (float)Math.Cos(x * Math.PI / 180));

            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddEllipse(circle);
                if (!area.BackColor.IsEmpty)
                    FillBack(circle, area.BackColor, area.BackSecondaryColor, area.BackGradientStyle, true);
            }
            using (Pen yGrid = MakePen(area.AxisY.MajorGrid.LineColor, 1, area.AxisY.MajorGrid.LineDashStyle))
            using (Pen xGrid = MakePen(area.AxisX.MajorGrid.LineColor, 1, area.AxisX.MajorGrid.LineDashStyle))
            using (Brush text = new SolidBrush(Color.Black))
            {
                // rings at the radial labels, spokes every 30 degrees
                double ring = area.AxisY.Interval > 0 ? area.AxisY.Interval : RingStep((max - min) / 3);
                foreach (double v in Ticks(min, max, ring))
                {
                    float rr = r(v);
                    if (rr > 0.5 && area.AxisY.MajorGrid.Enabled)
                        g.DrawEllipse(yGrid, centre.X - rr, centre.Y - rr, 2 * rr, 2 * rr);
                    if (area.AxisY.LabelStyle.Enabled)
                        g.DrawString(Label(v, false, area.AxisY.LabelStyle.Format), area.AxisY.LabelStyle.Font, text, centre.X + 2, centre.Y - rr);
                }
                for (int a = 0; a < 360; a += 30)
                {
                    PointF end = new PointF(centre.X + radius * (float)Math.Sin(a * Math.PI / 180), centre.Y - radius * (float)Math.Cos(a * Math.PI / 180));
                    if (area.AxisX.MajorGrid.Enabled)
                        g.DrawLine(xGrid, centre, end);
                    if (area.AxisX.LabelStyle.Enabled)
                    {
                        string label = a.ToString(CultureInfo.CurrentCulture);
                        SizeF size = g.MeasureString(label, font);
                        float lx = centre.X + (radius + 4 + size.Width / 2) * (float)Math.Sin(a * Math.PI / 180);
                        float ly = centre.Y - (radius + 4 + size.Height / 2) * (float)Math.Cos(a * Math.PI / 180);
                        g.DrawString(label, font, text, lx - size.Width / 2, ly - size.Height / 2);
                    }
                }
                using (Pen edge = new Pen(area.AxisY.LineColor.IsEmpty ? Color.Gray : area.AxisX.LineColor))
                    g.DrawEllipse(edge, circle);
            }

            foreach (Series s in series)
            {
                Color color = SeriesColor(s);
                List<PointF> points = new List<PointF>();
                for (int i = 0; i < s.Points.Count; i++)
                {
                    DataPoint p = s.Points[i];
                    PointF pt = at(p.XValue, p.YValues[0]);
                    points.Add(pt);
                    layout.Points.Add(new AreaLayout.Drawn { Series = s, Index = i, At = pt });
                }
                bool markerOnly = s.CustomProperty("PolarDrawingStyle") == "Marker";
                if (!markerOnly && points.Count > 1)
                    using (Pen pen = new Pen(color, s.BorderWidth))
                        g.DrawPolygon(pen, points.ToArray());
                for (int i = 0; i < points.Count; i++)
                {
                    DataPoint p = s.Points[i];
                    if (markerOnly || s.MarkerStyle != MarkerStyle.None)
                        DrawMarker(s, points[i], p.Color.IsEmpty ? color : p.Color, s.MarkerSize);
                    if (!string.IsNullOrEmpty(p.Label))
                        DrawLabel(s, p.Label, points[i]);
                }
            }
            return layout;
        }
        #endregion

        #region Scales
        static bool IsDate(ChartValueType type)
        {
            return type == ChartValueType.DateTime || type == ChartValueType.Date || type == ChartValueType.Time || type == ChartValueType.DateTimeOffset;
        }

        static bool Indexed(Series s)
        {
            return s.IsXValueIndexed || s.Points.Count > 0 && s.Points.All(p => p.XValue == 0);
        }

        /// <summary>
        /// The range shown on an axis: the zoomed view, else the fixed Minimum and Maximum, else
        /// the data's, widened to whole label steps (and to zero where the axis starts from zero)
        /// </summary>
        static void Range(Axis axis, List<double> values, bool dates, out double min, out double max, out double step)
        {
            List<double> data = values.Where(v => !double.IsNaN(v) && !double.IsInfinity(v)).ToList();
            if (!double.IsNaN(axis.ScaleView.Size) && !double.IsNaN(axis.ScaleView.Position))
            {
                min = axis.ScaleView.Position;
                max = min + axis.ScaleView.Size;
                step = dates ? DateStep((max - min) / 5) : Nice((max - min) / 5);
                return;
            }
            bool autoMin = double.IsNaN(axis.Minimum), autoMax = double.IsNaN(axis.Maximum);
            double lo = autoMin ? (data.Count > 0 ? data.Min() : 0) : axis.Minimum;
            double hi = autoMax ? (data.Count > 0 ? data.Max() : (dates ? lo + 1.0 / 24 : 10)) : axis.Maximum;
            if (!dates && axis.IsStartedFromZero)
            {
                if (autoMin && lo > 0)
                    lo = 0;
                if (autoMax && hi < 0)
                    hi = 0;
            }
            if (hi <= lo)
            {
                double widen = dates ? 1.0 / 1440 : (lo == 0 ? 1 : Math.Abs(lo) * 0.1);
                if (autoMin)
                    lo -= widen;
                if (autoMax || hi <= lo)
                    hi = lo + 2 * widen;
            }
            step = axis.Interval > 0 ? axis.Interval : dates ? DateStep((hi - lo) / 5) : Nice((hi - lo) / 5);
            if (autoMin)
                lo = Math.Floor(lo / step) * step;
            if (autoMax)
                hi = Math.Ceiling(hi / step) * step;
            if (hi <= lo)
                hi = lo + step;
            min = lo;
            max = hi;
        }

        /// <summary>
        /// 1, 2 or 5 times a power of ten, at least the given size
        /// </summary>
        static double Nice(double raw)
        {
            if (!(raw > 0) || double.IsInfinity(raw))
                return 1;
            double power = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double f = raw / power;
            return (f <= 1 ? 1 : f <= 2 ? 2 : f <= 5 ? 5 : 10) * power;
        }

        /// <summary>
        /// 1, 2, 3 or 5 times a power of ten, at least the given size (three rings of 30 for an
        /// elevation from 0 to 90)
        /// </summary>
        static double RingStep(double raw)
        {
            if (!(raw > 0) || double.IsInfinity(raw))
                return 1;
            double power = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double f = raw / power;
            return (f <= 1 ? 1 : f <= 2 ? 2 : f <= 3 ? 3 : f <= 5 ? 5 : 10) * power;
        }

        /// <summary>
        /// A whole number of seconds, minutes, hours or days (in days, as dates are)
        /// </summary>
        static double DateStep(double raw)
        {
            double seconds = raw * 86400;
            foreach (double s in new double[] { 1, 2, 5, 10, 15, 30, 60, 120, 300, 600, 900, 1800, 3600, 7200, 10800, 21600, 43200, 86400 })
                if (seconds <= s)
                    return s / 86400;
            return Nice(raw);
        }

        static List<double> Ticks(double min, double max, double step)
        {
            List<double> ticks = new List<double>();
            if (!(step > 0) || !(max > min))
                return ticks;
            double first = Math.Ceiling(min / step - 1e-9) * step;
            for (int i = 0; i < 100; i++)
            {
                double v = first + i * step;
                if (v > max + step * 1e-9)
                    break;
                ticks.Add(Math.Abs(v) < step * 1e-9 ? 0 : v);
            }
            return ticks;
        }

        static string Label(double v, bool date, string format)
        {
            if (date)
            {
                try
                {
                    return DateTime.FromOADate(v).ToString(string.IsNullOrEmpty(format) ? "HH:mm:ss" : format);
                }
                catch (ArgumentException)
                {
                    return "";
                }
            }
            v = Math.Round(v, 10);
            return string.IsNullOrEmpty(format) ? v.ToString(CultureInfo.CurrentCulture) : v.ToString(format, CultureInfo.CurrentCulture);
        }
        #endregion

        #region Drawing helpers
        static bool IsLine(SeriesChartType type)
        {
            return type == SeriesChartType.Line || type == SeriesChartType.FastLine || type == SeriesChartType.Spline || type == SeriesChartType.StepLine;
        }

        Color SeriesColor(Series s)
        {
            if (!s.Color.IsEmpty)
                return s.Color;
            if (!s.MarkerColor.IsEmpty)
                return s.MarkerColor;
            return Palette[Math.Max(0, chart.Series.IndexOf(s)) % Palette.Length];
        }

        void DrawLabel(Series s, string label, PointF at)
        {
            SizeF size = g.MeasureString(label, s.Font);
            float half = Math.Max(s.MarkerSize, 6) / 2f + 1;
            PointF corner;
            switch (s.CustomProperty("LabelStyle"))
            {
                case "Bottom": corner = new PointF(at.X - size.Width / 2, at.Y + half); break;
                case "Left": corner = new PointF(at.X - half - size.Width, at.Y - size.Height / 2); break;
                case "Right": corner = new PointF(at.X + half, at.Y - size.Height / 2); break;
                case "Center": corner = new PointF(at.X - size.Width / 2, at.Y - size.Height / 2); break;
                default: corner = new PointF(at.X - size.Width / 2, at.Y - half - size.Height); break;
            }
            using (Brush brush = new SolidBrush(s.LabelForeColor))
                g.DrawString(label, s.Font, brush, corner);
        }

        void DrawMarker(Series s, PointF at, Color color, int size)
        {
            Image image = MarkerImage(s.MarkerImage);
            if (image != null)
            {
                g.DrawImage(image, at.X - image.Width / 2f, at.Y - image.Height / 2f, image.Width, image.Height);
                return;
            }
            MarkerStyle style = s.MarkerStyle == MarkerStyle.None ? MarkerStyle.Circle : s.MarkerStyle;
            if (!s.MarkerColor.IsEmpty && color == SeriesColor(s))
                color = s.MarkerColor;
            float h = Math.Max(size, 2) / 2f;
            using (Brush brush = new SolidBrush(color))
            using (Pen pen = new Pen(color))
            {
                switch (style)
                {
                    case MarkerStyle.Square:
                        g.FillRectangle(brush, at.X - h, at.Y - h, 2 * h, 2 * h);
                        break;
                    case MarkerStyle.Circle:
                        g.FillEllipse(brush, at.X - h, at.Y - h, 2 * h, 2 * h);
                        break;
                    case MarkerStyle.Diamond:
                        g.FillPolygon(brush, new[] { new PointF(at.X, at.Y - h), new PointF(at.X + h, at.Y), new PointF(at.X, at.Y + h), new PointF(at.X - h, at.Y) });
                        break;
                    case MarkerStyle.Triangle:
                        g.FillPolygon(brush, new[] { new PointF(at.X, at.Y - h), new PointF(at.X + h, at.Y + h), new PointF(at.X - h, at.Y + h) });
                        break;
                    case MarkerStyle.Cross:
                        g.DrawLine(pen, at.X - h, at.Y, at.X + h, at.Y);
                        g.DrawLine(pen, at.X, at.Y - h, at.X, at.Y + h);
                        break;
                    default:
                        int tips = style == MarkerStyle.Star4 ? 4 : style == MarkerStyle.Star5 ? 5 : style == MarkerStyle.Star6 ? 6 : 10;
                        PointF[] star = new PointF[2 * tips];
                        for (int i = 0; i < star.Length; i++)
                        {
                            double a = Math.PI * i / tips;
                            float rr = i % 2 == 0 ? h : h / 2;
                            star[i] = new PointF(at.X + rr * (float)Math.Sin(a), at.Y - rr * (float)Math.Cos(a));
                        }
                        g.FillPolygon(brush, star);
                        break;
                }
            }
        }

        static Image MarkerImage(string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;
            lock (Images)
            {
                Image image;
                if (!Images.TryGetValue(path, out image))
                {
                    try
                    {
                        image = Image.FromFile(path);
                    }
                    catch (Exception)
                    {
                        image = null;
                    }
                    Images[path] = image;
                }
                return image;
            }
        }

        void FillBack(Rectangle rect, Color color, Color secondary, GradientStyle style, bool ellipse)
        {
            if (rect.Width <= 0 || rect.Height <= 0 || color.IsEmpty)
                return;
            Brush brush;
            if (style == GradientStyle.None || secondary.IsEmpty)
                brush = new SolidBrush(color);
            else if (style == GradientStyle.Center)
            {
                GraphicsPath path = new GraphicsPath();
                path.AddEllipse(Rectangle.Inflate(rect, rect.Width / 4, rect.Height / 4));
                brush = new PathGradientBrush(path) { CenterColor = secondary, SurroundColors = new[] { color } };
            }
            else
            {
                float angle = style == GradientStyle.LeftRight || style == GradientStyle.VerticalCenter ? 0 : style == GradientStyle.DiagonalLeft ? 45 : style == GradientStyle.DiagonalRight ? 135 : 90;
                LinearGradientBrush linear = new LinearGradientBrush(Rectangle.Inflate(rect, 1, 1), color, secondary, angle);
                if (style == GradientStyle.HorizontalCenter || style == GradientStyle.VerticalCenter)
                    linear.SetBlendTriangularShape(0.5f);
                brush = linear;
            }
            using (brush)
            {
                if (ellipse)
                    g.FillEllipse(brush, rect);
                else
                    g.FillRectangle(brush, rect);
            }
        }

        static Pen MakePen(Color color, int width, ChartDashStyle style)
        {
            Pen pen = new Pen(color.IsEmpty ? Color.Black : color, Math.Max(1, width));
            switch (style)
            {
                case ChartDashStyle.Dash: pen.DashStyle = DashStyle.Dash; break;
                case ChartDashStyle.DashDot: pen.DashStyle = DashStyle.DashDot; break;
                case ChartDashStyle.DashDotDot: pen.DashStyle = DashStyle.DashDotDot; break;
                case ChartDashStyle.Dot: pen.DashStyle = DashStyle.Dot; break;
            }
            return pen;
        }
        #endregion
    }
}
