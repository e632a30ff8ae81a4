using System;


namespace MapLibrary.MapModel
{
    /// <summary>
    /// One slippy-map tile: column X and row Y at Zoom, each running from 0 to 2^Zoom - 1.
    /// </summary>
    public class OSMTile
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int Zoom { get; set; }

        public OSMTile(int x, int y, int zoom)
        {
            this.X = x;
            this.Y = y;
            this.Zoom = zoom;
        }
    }
}
