// Stand-in for System.Windows.Forms.DataVisualization (the chart control), whose Mono build is a placeholder: called members only.
using System.Drawing;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// A legend: a box at the right of the chart listing the enabled series shown in legends,
    /// with their colour or marker
    /// </summary>
    public class Legend
    {
        internal Chart Chart;
        bool enabled = true;

        public Legend()
        {
            BackColor = Color.Empty;
            BorderColor = Color.Empty;
            BorderWidth = 1;
            Font = new Font("Microsoft Sans Serif", 8f);
            TitleFont = Font;
            IsTextAutoFit = true;
            IsDockedInsideChartArea = true;
        }

        public Legend(string name) : this()
        {
            Name = name;
        }

        public string Name { get; set; }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                if (Chart != null)
                    Chart.Redraw();
            }
        }

        public Color BackColor { get; set; }
        public Color BorderColor { get; set; }
        public int BorderWidth { get; set; }
        public Font Font { get; set; }
        public Font TitleFont { get; set; }
        public bool IsTextAutoFit { get; set; }
        public Color ShadowColor { get; set; }
        public int ShadowOffset { get; set; }
        public LegendStyle LegendStyle { get; set; }
        public bool IsDockedInsideChartArea { get; set; }
    }
}
