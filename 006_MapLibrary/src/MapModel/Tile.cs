using System;
using System.Drawing;
using System.Threading;

using Tools;


namespace MapLibrary.MapModel
{
    /// <summary>
    /// Base of a 256-pixel tile: its place (X, Y, Zoom), its image Map once Get has run, and graph
    /// to draw on that image.
    /// </summary>
    abstract class Tile
    {
        protected static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.APPLICATION, (int)ApplicationSystem.ID.MAP, Vortex.Collect);

        protected CancellationTokenSource cancellationTokenSource;

        private Graphics _graph;

        public int X { get; protected set; }
        public int Y { get; protected set; }
        public int Zoom { get; protected set; }

        public Image Map;

        /// <summary>
        /// Drawing surface over Map, made on first use. Only valid after Get.
        /// </summary>
        public Graphics graph
        {
            get
            {
                if (_graph == null)
                {
                    _graph = Graphics.FromImage(Map);
                }
                return _graph;
            }
        }

        public void Create(int x, int y, int zoom)
        {
            this.X = x;
            this.Y = y;
            this.Zoom = zoom;
        }

        public void Create(PointF pF, int zoom)
        {
            Create(MapTools.WorldToTilePos(pF, zoom));
        }

        public void Create(OSMTile osmtile)
        {
            Create(osmtile.X, osmtile.Y, osmtile.Zoom);
        }

        public abstract bool Get();

        public abstract bool LocatePixel(PointF Position, ref PointF PixelPosition);
    }
}
