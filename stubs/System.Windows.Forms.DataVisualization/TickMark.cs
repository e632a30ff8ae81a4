// Stand-in for System.Windows.Forms.DataVisualization (the chart control), whose Mono build is a placeholder: called members only.
using System.Drawing;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// Tick marks at the axis labels
    /// </summary>
    public class TickMark : Grid
    {
        public TickMark()
        {
            TickMarkStyle = TickMarkStyle.OutsideArea;
        }

        public TickMarkStyle TickMarkStyle { get; set; }
    }
}
