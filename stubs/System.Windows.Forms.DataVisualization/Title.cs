// Stand-in for System.Windows.Forms.DataVisualization (the chart control), whose Mono build is a placeholder: called members only.
using System.Drawing;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// A title written centred at the top of the chart
    /// </summary>
    public class Title
    {
        public Title()
        {
            Text = "";
            Font = new Font("Microsoft Sans Serif", 8f);
            ForeColor = Color.Black;
        }

        public Title(string text) : this()
        {
            Text = text;
        }

        public string Name { get; set; }
        public string Text { get; set; }
        public Font Font { get; set; }
        public Color ForeColor { get; set; }
    }
}
