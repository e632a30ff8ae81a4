// Stand-in for System.Windows.Forms.DataVisualization (the chart control), whose Mono build is a placeholder: called members only.
using System.Drawing;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// A series of points drawn in the area it names, as a line, points or polar markers
    /// </summary>
    public class Series
    {
        internal Chart Chart;
        bool enabled = true;

        public Series()
        {
            Points = new DataPointCollection(this);
            Color = Color.Empty;
            BorderWidth = 1;
            MarkerColor = Color.Empty;
            MarkerSize = 5;
            MarkerStyle = MarkerStyle.None;
            MarkerImage = "";
            LabelForeColor = Color.Black;
            Font = new Font("Microsoft Sans Serif", 8f);
            CustomProperties = "";
            LegendText = "";
            IsVisibleInLegend = true;
            ChartType = SeriesChartType.Column;
        }

        public Series(string name) : this()
        {
            Name = name;
        }

        public string Name { get; set; }
        public string ChartArea { get; set; }
        public string Legend { get; set; }
        public string LegendText { get; set; }
        public SeriesChartType ChartType { get; set; }
        public DataPointCollection Points { get; private set; }
        public Color Color { get; set; }
        public int BorderWidth { get; set; }
        public Color MarkerColor { get; set; }
        public int MarkerSize { get; set; }
        public MarkerStyle MarkerStyle { get; set; }

        /// <summary>
        /// Path of a picture drawn in place of the marker
        /// </summary>
        public string MarkerImage { get; set; }
        public Color LabelForeColor { get; set; }
        public Font Font { get; set; }

        /// <summary>
        /// "Name=Value, Name=Value": PolarDrawingStyle (Line or Marker) and LabelStyle (Top, Bottom, Left, Right, Center) are read
        /// </summary>
        public string CustomProperties { get; set; }
        public ChartValueType XValueType { get; set; }
        public ChartValueType YValueType { get; set; }
        public bool IsVisibleInLegend { get; set; }
        public bool IsXValueIndexed { get; set; }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; Changed(); }
        }

        internal string CustomProperty(string name)
        {
            foreach (string pair in CustomProperties.Split(','))
            {
                string[] parts = pair.Split('=');
                if (parts.Length == 2 && parts[0].Trim() == name)
                    return parts[1].Trim();
            }
            return null;
        }

        internal void Changed()
        {
            if (Chart != null)
                Chart.Redraw();
        }
    }
}
