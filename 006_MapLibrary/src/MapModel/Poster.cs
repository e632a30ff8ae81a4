using System;
using System.Drawing;


namespace MapLibrary.MapModel
{
    /// <summary>
    /// Base of a poster: a grid of TileWidth x TileHeight tiles at Zoom whose top-left tile is
    /// (Xstart, Ystart), drawn into bitmap.
    /// </summary>
    abstract class Poster
    {
        protected int Zoom;
        protected int TileWidth;
        protected int TileHeight;
        protected int Xstart;
        protected int Ystart;

        private Graphics _graph;

        public Bitmap bitmap;

        /// <summary>
        /// Drawing surface over bitmap, made on first use. Only valid after Create.
        /// </summary>
        public Graphics graph
        {
            get
            {
                if (_graph == null)
                {
                    _graph = Graphics.FromImage(bitmap);
                }
                return _graph;
            }
        }

        public abstract void Create(int xstart, int ystart, int width, int height, int zoom);

        public abstract bool LocatePixel(PointF Position, ref PointF PixelPosition);
    }
}
