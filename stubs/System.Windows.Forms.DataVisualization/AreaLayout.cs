// Stand-in for System.Windows.Forms.DataVisualization (the chart control), whose Mono build is a placeholder: called members only.
using System.Collections.Generic;
using System.Drawing;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// Where an area was painted: its plotting rectangle, the ranges of its axes and the points
    /// drawn (for hit tests and zoom selections)
    /// </summary>
    internal class AreaLayout
    {
        internal class Drawn
        {
            public Series Series;
            public int Index;
            public PointF At;
        }

        public ChartArea Area;
        public Rectangle Plot;
        public bool Polar;
        public double XMin, XMax, YMin, YMax;
        public bool XReversed, YReversed;
        public List<Drawn> Points = new List<Drawn>();

        public float X(double x)
        {
            double f = (x - XMin) / (XMax - XMin);
            if (XReversed)
                f = 1 - f;
            return Clamp(Plot.Left + f * Plot.Width);
        }

        public float Y(double y)
        {
            double f = (y - YMin) / (YMax - YMin);
            if (YReversed)
                f = 1 - f;
            return Clamp(Plot.Bottom - f * Plot.Height);
        }

        public double XValueAt(int px)
        {
            double f = (px - Plot.Left) / (double)Plot.Width;
            if (XReversed)
                f = 1 - f;
            return XMin + f * (XMax - XMin);
        }

        public double YValueAt(int py)
        {
            double f = (Plot.Bottom - py) / (double)Plot.Height;
            if (YReversed)
                f = 1 - f;
            return YMin + f * (YMax - YMin);
        }

        /// <summary>
        /// GDI+ fails on coordinates far out of the picture
        /// </summary>
        static float Clamp(double v)
        {
            if (double.IsNaN(v))
                return 0;
            return (float)Math.Max(-100000, Math.Min(100000, v));
        }
    }
}
