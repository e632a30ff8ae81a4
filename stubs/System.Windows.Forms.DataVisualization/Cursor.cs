// Stand-in for System.Windows.Forms.DataVisualization (the chart control), whose Mono build is a placeholder: called members only.
using System.Drawing;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// The user's cursor and selection along one axis of an area
    /// </summary>
    public class Cursor
    {
        public Cursor()
        {
            LineColor = Color.Red;
            SelectionStart = double.NaN;
            SelectionEnd = double.NaN;
            Position = double.NaN;
        }

        public bool IsUserEnabled { get; set; }
        public bool IsUserSelectionEnabled { get; set; }
        public double Interval { get; set; }
        public bool AutoScroll { get; set; }
        public Color LineColor { get; set; }
        public double SelectionStart { get; set; }
        public double SelectionEnd { get; set; }
        public double Position { get; set; }
    }
}
