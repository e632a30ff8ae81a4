// Stand-in for System.Windows.Forms.DataVisualization (the chart control), whose Mono build is a placeholder: called members only.
namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// What lies under a point of the chart: a data point (its series and index) or nothing
    /// </summary>
    public class HitTestResult
    {
        public HitTestResult()
        {
            ChartElementType = ChartElementType.Nothing;
            PointIndex = -1;
        }

        public ChartElementType ChartElementType { get; set; }
        public Series Series { get; set; }
        public int PointIndex { get; set; }
        public ChartArea ChartArea { get; set; }
    }
}
