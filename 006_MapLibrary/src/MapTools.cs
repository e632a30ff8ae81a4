using System;
using System.Drawing;

using MapLibrary.MapModel;


namespace MapLibrary
{
    /// <summary>
    /// Slippy-map tile arithmetic (Web Mercator, 2^zoom x 2^zoom tiles of 256 pixels) and the map
    /// model of each provider. Positions are PointF with X the longitude and Y the latitude, in
    /// degrees.
    /// </summary>
    public static class MapTools
    {
        public enum MapProvider
        {
            unknown,
            OpenStreetMap,
            MapQuest,
            GoogleMap,
        }

        /// <summary>
        /// Returns the tile position of a point as fractional tile numbers: the integer part is
        /// the tile, the fraction the offset inside it.
        /// </summary>
        public static PointF WorldToTilePos(double lon, double lat, int zoom)
        {
            PointF p = new PointF();
            double n = Math.Pow(2.0, zoom);
            double latrad = lat * Math.PI / 180.0;
            p.X = (float)((lon + 180.0) / 360.0 * n);
            p.Y = (float)((1.0 - Math.Log(Math.Tan(latrad) + 1.0 / Math.Cos(latrad)) / Math.PI) / 2.0 * n);
            return p;
        }

        /// <summary>
        /// Returns the tile holding the position at the zoom.
        /// </summary>
        public static OSMTile WorldToTilePos(PointF position, int zoom)
        {
            PointF p = WorldToTilePos(position.X, position.Y, zoom);
            return new OSMTile((int)Math.Floor(p.X), (int)Math.Floor(p.Y), zoom);
        }

        /// <summary>
        /// Returns the position of a tile point. For whole tile numbers this is the tile's
        /// top-left (north-west) corner.
        /// </summary>
        public static PointF TileToWorldPos(double tile_x, double tile_y, int zoom)
        {
            PointF p = new PointF();
            double n = Math.Pow(2.0, zoom);
            p.X = (float)(tile_x / n * 360.0 - 180.0);
            p.Y = (float)(180.0 / Math.PI * Math.Atan(Math.Sinh(Math.PI - 2.0 * Math.PI * tile_y / n)));
            return p;
        }

        /// <summary>
        /// Returns the tile of the highest zoom, up to zoomMax, that holds both corners. Zoom 0
        /// holds every point, so there is always an answer.
        /// </summary>
        public static OSMTile BestZoom(PointF topCorner, PointF bottomCorner, int zoomMax)
        {
            for (int zoom = zoomMax; zoom > 0; zoom--)
            {
                OSMTile t1 = WorldToTilePos(topCorner, zoom);
                OSMTile t2 = WorldToTilePos(bottomCorner, zoom);
                if (t1.X == t2.X && t1.Y == t2.Y)
                {
                    return t1;
                }
            }
            return new OSMTile(0, 0, 0);
        }

        /// <summary>
        /// Returns a new map model for the provider, or null when the provider has none.
        /// </summary>
        public static IMap GetModel(MapProvider provider)
        {
            switch (provider)
            {
                case MapProvider.OpenStreetMap:
                    return new OSMMap();
                default:
                    return null;
            }
        }
    }
}
