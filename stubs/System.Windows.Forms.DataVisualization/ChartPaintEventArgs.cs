// Stand-in for System.Windows.Forms.DataVisualization (the chart control), whose Mono build is a placeholder: called members only.
using System.Drawing;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// An element of the chart has been painted
    /// </summary>
    public class ChartPaintEventArgs : EventArgs
    {
        public ChartPaintEventArgs(Chart chart, object chartElement, Graphics graphics)
        {
            Chart = chart;
            ChartElement = chartElement;
            Graphics = graphics;
        }

        public Chart Chart { get; private set; }
        public object ChartElement { get; private set; }
        public Graphics Graphics { get; private set; }
    }
}
