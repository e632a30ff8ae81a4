// Stand-in for System.Windows.Forms.DataVisualization (the chart control), whose Mono build is a placeholder: called members only.
using System.Drawing;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// The look of an axis scroll bar (kept; the stand-in scrolls by zoom reset only)
    /// </summary>
    public class AxisScrollBar
    {
        public ScrollBarButtonStyles ButtonStyle { get; set; }
        public bool IsPositionedInside { get; set; }
        public Color BackColor { get; set; }
        public Color ButtonColor { get; set; }
        public Color LineColor { get; set; }
    }
}
