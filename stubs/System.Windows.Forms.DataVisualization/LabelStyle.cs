// Stand-in for System.Windows.Forms.DataVisualization (the chart control), whose Mono build is a placeholder: called members only.
using System.Drawing;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// How the labels of an axis are written: font and format string (a date format for date axes)
    /// </summary>
    public class LabelStyle
    {
        public LabelStyle()
        {
            Enabled = true;
            Font = new Font("Microsoft Sans Serif", 8f);
            Format = "";
        }

        public bool Enabled { get; set; }
        public Font Font { get; set; }
        public string Format { get; set; }
        public bool TruncatedLabels { get; set; }
    }
}
