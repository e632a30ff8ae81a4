// Stand-in for System.Windows.Forms.DataVisualization (the chart control), whose Mono build is a placeholder: called members only.
using System.Drawing;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// A point of a series: X, its Y values, an optional label and colour (Empty: the series' colour)
    /// </summary>
    public class DataPoint
    {
        internal Series Series;
        Color color;

        public DataPoint()
        {
            YValues = new double[1];
            Label = "";
            Color = Color.Empty;
        }

        public DataPoint(double xValue, double yValue) : this()
        {
            XValue = xValue;
            YValues[0] = yValue;
        }

        public double XValue { get; set; }
        public double[] YValues { get; set; }
        public string Label { get; set; }
        /// <summary>
        /// A new colour paints the chart again
        /// </summary>
        public Color Color
        {
            get { return color; }
            set
            {
                if (value == color)
                    return;
                color = value;
                if (Series != null)
                    Series.Changed();
            }
        }
    }
}
