// Stand-in for System.Windows.Forms.DataVisualization (the chart control), whose Mono build is a placeholder: called members only.
using System.Drawing;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// A plotting area: its axes, cursors and background. The series that name it are drawn in it.
    /// </summary>
    public class ChartArea
    {
        internal Chart Chart;

        public ChartArea()
        {
            AxisX = new Axis(this, true);
            AxisY = new Axis(this, false);
            AxisY2 = new Axis(this, false);
            CursorX = new Cursor();
            CursorY = new Cursor();
            BackColor = Color.Empty;
            BorderColor = Color.Black;
            BorderDashStyle = ChartDashStyle.NotSet;
        }

        public ChartArea(string name) : this()
        {
            Name = name;
        }

        public string Name { get; set; }
        public Axis AxisX { get; private set; }
        public Axis AxisY { get; private set; }
        public Axis AxisY2 { get; private set; }
        public Cursor CursorX { get; private set; }
        public Cursor CursorY { get; private set; }
        public Color BackColor { get; set; }
        public Color BackSecondaryColor { get; set; }
        public GradientStyle BackGradientStyle { get; set; }
        public ChartImageAlignmentStyle BackImageAlignment { get; set; }
        public Color BorderColor { get; set; }
        public ChartDashStyle BorderDashStyle { get; set; }

        /// <summary>
        /// Name of the area whose plotting rectangle this one takes the left and right edges of
        /// </summary>
        public string AlignWithChartArea { get; set; }

        internal void Changed()
        {
            if (Chart != null)
                Chart.Redraw();
        }
    }
}
