/*
 * Stitches a grid of 256-pixel tiles into one bitmap and maps world positions into it. Create
 * fetches each tile of the grid that starts at (Xstart, Ystart) and draws it at its cell. Tile
 * indices wrap modulo 2^zoom, so a grid crossing the world's edge goes on at index 0. LocatePixel
 * walks the same grid to find the cell holding the point.
 */
using System;
using System.Drawing;
using System.IO;

using MapLibrary.MapModel;


namespace MapLibrary
{
    class OSMMapPoster : Poster, IPoster
    {
        public override void Create(int xstart, int ystart, int width, int height, int zoom)
        {
            this.Zoom = zoom;
            this.TileWidth = width;
            this.TileHeight = height;
            this.Xstart = xstart;
            this.Ystart = ystart;
            bitmap = new Bitmap(width * 256, height * 256);
            Graphics g = Graphics.FromImage(bitmap);
            for (int j = 0; j < height; j++)
            {
                for (int i = 0; i < width; i++)
                {
                    OSMMapTile mptile = new OSMMapTile();
                    // Example at zoom 2 (4 tiles a side): Xstart 3 and i 1 give tile x 0.
                    mptile.Create(
                        (this.Xstart + i) % (int)Math.Pow(2, this.Zoom),
                        (j + this.Ystart) % (int)Math.Pow(2, this.Zoom),
                        this.Zoom
                    );
                    // If Get returns false the cell stays unpainted in the bitmap.
                    if (mptile.Get())
                    {
                        g.DrawImage(mptile.Map, i * 256, j * 256);
                    }
                }
            }
            return;
        }

		public override bool LocatePixel(PointF Position, ref PointF PixelPosition)
		{
			PointF p = MapTools.WorldToTilePos(Position.X, Position.Y, Zoom);
			// The search compares wrapped indices, so it also finds points in cells beyond the
			// edge.
			for (int j = 0; j < TileHeight; j++)
			{
				for (int i = 0; i < TileWidth; i++)
				{
					int x = (i + this.Xstart) % (int)Math.Pow(2, this.Zoom);
					int y = (j + this.Ystart) % (int)Math.Pow(2, this.Zoom);
					if (x == (int)p.X && y == (int)p.Y)
					{
						// Pixel is the column offset plus the fractional part of the tile
						// position; p.X 11.25 found at i 1 gives 256 + 64 = 320.
						PixelPosition.X = (int)Math.Truncate(256 * i + 256 * (p.X - (float)Math.Truncate(p.X)));
						PixelPosition.Y = (int)Math.Truncate(256 * j + 256 * (p.Y - (float)Math.Truncate(p.Y)));
						return true;
					}
				}
			}
			return false;
		}	
    }
}
