// Stand-in for System.Windows.Forms.DataVisualization (the chart control), whose Mono build is a placeholder: called members only.
using System.Drawing;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// Grid lines at the axis labels
    /// </summary>
    public class Grid
    {
        public Grid()
        {
            Enabled = true;
            LineColor = Color.Black;
            LineDashStyle = ChartDashStyle.Solid;
        }

        public bool Enabled { get; set; }
        public Color LineColor { get; set; }
        public ChartDashStyle LineDashStyle { get; set; }
    }
}
