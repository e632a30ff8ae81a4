/*
 * Contract for a tile-grid image built at a zoom that can map positions to pixels.
 */
using System.Drawing;


namespace MapLibrary.MapModel
{
    interface IPoster
    {
        void Create(int xstart, int ystart, int width, int height, int zoom);
        bool LocatePixel(PointF Position, ref PointF PixelPosition);
    }
}
