/*
 * Contract for one map tile, created from indices, a point or another tile, then fetched.
 */
using System.Drawing;


namespace MapLibrary.MapModel
{
    interface ITile
    {
        void Create(int x, int y, int zoom);
        void Create(PointF pF, int zoom);
        void Create(OSMTile osmtile);
        bool Get();
    }
}
