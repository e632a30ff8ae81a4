// Stand-in for System.Windows.Forms.DataVisualization (the chart control), whose Mono build is a placeholder: called members only.
using System.Drawing;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// An axis of an area: its range (fixed or from the data), labels, grid, title and view.
    /// NaN for Minimum or Maximum lets the data decide.
    /// </summary>
    public class Axis
    {
        readonly ChartArea area;
        double minimum = double.NaN;
        double maximum = double.NaN;

        internal readonly bool IsX;

        internal Axis(ChartArea area, bool isX)
        {
            this.area = area;
            IsX = isX;
            LabelStyle = new LabelStyle();
            MajorGrid = new Grid();
            MajorTickMark = new TickMark();
            ScrollBar = new AxisScrollBar();
            ScaleView = new AxisScaleView(this);
            LineColor = Color.Black;
            LineDashStyle = ChartDashStyle.Solid;
            IsLabelAutoFit = true;
            IsStartedFromZero = true;
            Title = "";
            TitleFont = new Font("Microsoft Sans Serif", 8f);
            MaximumAutoSize = 75f;
        }

        public double Minimum
        {
            get { return minimum; }
            set { minimum = value; area.Changed(); }
        }

        public double Maximum
        {
            get { return maximum; }
            set { maximum = value; area.Changed(); }
        }

        public double Interval { get; set; }
        public DateTimeIntervalType IntervalType { get; set; }
        public IntervalAutoMode IntervalAutoMode { get; set; }
        public bool IsStartedFromZero { get; set; }
        public bool IsReversed { get; set; }
        public bool IsLabelAutoFit { get; set; }
        public int LabelAutoFitMaxFontSize { get; set; }
        public LabelAutoFitStyles LabelAutoFitStyle { get; set; }
        public float MaximumAutoSize { get; set; }
        public LabelStyle LabelStyle { get; private set; }
        public Grid MajorGrid { get; private set; }
        public TickMark MajorTickMark { get; private set; }
        public AxisScrollBar ScrollBar { get; private set; }
        public AxisScaleView ScaleView { get; private set; }
        public Color LineColor { get; set; }
        public ChartDashStyle LineDashStyle { get; set; }
        public string Title { get; set; }
        public Font TitleFont { get; set; }

        internal void Changed()
        {
            area.Changed();
        }
    }
}
