// Stand-in for System.Windows.Forms.DataVisualization (the chart control), whose Mono build is a placeholder: called members only.
using System.Collections.Generic;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// The part of an axis shown: all of it, or a zoomed window [Position, Position + Size].
    /// Each zoom is stacked; ZoomReset goes back one step.
    /// </summary>
    public class AxisScaleView
    {
        readonly Axis axis;
        readonly Stack<double[]> zooms = new Stack<double[]>();
        double size = double.NaN;

        internal AxisScaleView(Axis axis)
        {
            this.axis = axis;
            Position = double.NaN;
        }

        public bool Zoomable { get; set; }
        public DateTimeIntervalType SizeType { get; set; }
        public double SmallScrollSize { get; set; }
        public double Position { get; set; }

        public double Size
        {
            get { return size; }
            set { size = value; axis.Changed(); }
        }

        public bool IsZoomed
        {
            get { return zooms.Count > 0; }
        }

        /// <summary>
        /// Shows [start, end] of the axis (the user's selection)
        /// </summary>
        public void Zoom(double start, double end)
        {
            if (!(end > start))
                return;
            zooms.Push(new[] { Position, size });
            Position = start;
            size = end - start;
            axis.Changed();
        }

        public void ZoomReset()
        {
            if (zooms.Count == 0)
                return;
            double[] last = zooms.Pop();
            Position = last[0];
            size = last[1];
            axis.Changed();
        }
    }
}
