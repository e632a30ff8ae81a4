// Stand-in for System.Windows.Forms.DataVisualization (the chart control), whose Mono build is a placeholder: called members only.
using System.Drawing;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>
    /// The frame round the chart: Raised and Sunken draw a 3D edge on the page colour
    /// </summary>
    public class BorderSkin
    {
        public BorderSkin()
        {
            PageColor = Color.White;
            SkinStyle = BorderSkinStyle.None;
        }

        public Color PageColor { get; set; }
        public BorderSkinStyle SkinStyle { get; set; }
    }
}
