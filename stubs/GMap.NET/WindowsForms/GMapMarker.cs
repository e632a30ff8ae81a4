// Stand-in for the GMap.NET library (map control), which no package registry serves here.
// Written from the calls in 003_Tools/src/OnLineMap.cs and 010 FormMap(.Designer).cs only.
using System.Drawing;

namespace GMap.NET.WindowsForms
{
    /// <summary>
    /// A marker at a geographic position, drawn by the control at the matching pixel.
    /// </summary>
    public abstract class GMapMarker
    {
        protected GMapMarker(PointLatLng pos)
        {
            Position = pos;
        }

        public PointLatLng Position { get; set; }

        /// <summary>
        /// Draws the marker with its tip at the given pixel.
        /// </summary>
        public abstract void OnRender(Graphics g, Point local);
    }
}
