/*
 * Fetches one map tile image with a disk cache. Get looks for a Zoom_X_Y.png file in ValdaRo/Maps
 * under the user's Personal folder and loads it; a file that cannot be loaded is deleted. With no
 * image loaded, it downloads a 256x256 static map centred on the tile from the MapQuest service
 * into that file and loads it. A failure leaves a blank 256x256 bitmap, so Map is set when Get
 * returns true. LocatePixel gives a point's pixel within a tile from its fractional tile position.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using Tools;

using MapLibrary.MapModel;


namespace MapLibrary
{
    class OSMMapTile : Tile, ITile
    {
		public override bool Get()
		{
			try
			{
				string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal).ToString(), "ValdaRo", "Maps").ToString();
				if (!Directory.Exists(folder))
				{
					Directory.CreateDirectory(folder);
				}
				string filename = Path.Combine(folder, Zoom.ToString() + "_" + X.ToString() + "_" + Y.ToString() + ".png");

				if (File.Exists(filename))
				{
					try
					{
						Map = Image.FromFile(filename);
					}
					catch (Exception)
					{
						// The unreadable file is removed so the download below can write a fresh
						// copy.
						File.Delete(filename);
						Map = null;
					}
				}
				if (Map == null)
				{
					// The centre is the mean of the tile's two corner positions, with the Y
					// coordinate written first. Replace keeps a decimal point in cultures that
					// write a comma, so 45,5 becomes 45.5.
					PointF p1 = MapTools.TileToWorldPos(X, Y, Zoom);
					PointF p2 = MapTools.TileToWorldPos(X + 1, Y + 1, Zoom);
                    string uri = "http://www.mapquestapi.com/staticmap/v4/getmap?key=YOUR_MAPQUEST_KEY&size=256,256&type=map&imagetype=png&center=" + ((p1.Y + p2.Y) / 2).ToString().Replace(',', '.') + "," + ((p1.X + p2.X) / 2).ToString().Replace(',', '.') + "&zoom=" + Zoom.ToString();

					cancellationTokenSource = new CancellationTokenSource();
					TWebReq webc = new TWebReq(cancellationTokenSource);
					// The folder is absolute, so TWebReq's Path.Combine with its own base path
					// keeps this full path unchanged.
					Task<int> t = webc.StartTaskDownloadFileAsync(uri, Path.Combine(folder, Zoom.ToString() + "_" + X.ToString() + "_" + Y.ToString() + ".png"));
					try
					{
						// Result blocks until the download ends. -1 means TWebReq caught a
						// WebException, and other faults arrive wrapped in an AggregateException.
						if (t.Result == -1)
						{
							log.SetWarning("Task aborted!");
						}
						else
						{
							Map = Image.FromFile(Path.Combine(folder, Zoom.ToString() + "_" + X.ToString() + "_" + Y.ToString() + ".png"));
						}
					}
					catch (AggregateException ae)
					{
						if (ae.InnerException is OperationCanceledException)
						{
							log.SetWarning("Task canceled!");
						}
						else
						{
							log.SetWarning(ae.InnerException.Message);
						}
					}
				}
			}
			catch (Exception)
			{
				Map = null;
			}
			if (Map == null)
			{
				// A blank bitmap lets callers still draw on the tile and stitch it into a poster.
				Map = new Bitmap(256, 256);
				Graphics graph = Graphics.FromImage(new Bitmap(256, 256));
				graph.DrawImage(Map, 0, 0);
			}
			return true;
		}
		
		public override bool LocatePixel(PointF Position, ref PointF PixelPosition)
		{
			PointF p = MapTools.WorldToTilePos(Position.X, Position.Y, Zoom);
			// Example: p.X 5.75 gives pixel 192 within its tile.
			PixelPosition.X = (int)Math.Truncate(256 * (p.X - (float)Math.Truncate(p.X)));
            PixelPosition.Y = (int)Math.Truncate(256 * (p.Y - (float)Math.Truncate(p.Y)));
            return true;
        }
    }
}
