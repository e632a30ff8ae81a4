/*
 * Implements the map contract on top of tile images. Create stores the corners and uses
 * MapTools.BestZoom with ZOOM_MAX 18 to pick a single preview tile. GeneratePreview fetches that
 * tile, and GenerateMap covers both corners with a poster at the zoom ZOOM_PLUS gives for the
 * preview zoom. The drawing methods convert world points to pixels through the tile or poster and
 * draw on its graphics. Create must come before GeneratePreview and GenerateMap, and each of those
 * before its own draw and image methods, because osmtile and osmposter are null until then. User
 * keys are not used: SetUserKey does nothing and IsUserKey reports true.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using MapLibrary.MapModel;


namespace MapLibrary
{
    public class OSMMap : AbstractMap
    {
        private OSMMapPoster osmposter;
        private OSMMapTile osmtile;

        public override void Create(PointF topCorner, PointF bottomCorner)
        {
			this.ZOOM_MAX = 18;
			this.TopCorner = topCorner;
            this.BottomCorner = bottomCorner;
            this.OSMPreview = MapTools.BestZoom(TopCorner, BottomCorner, ZOOM_MAX);
            return;
        }

        public override void SetUserKey(string userkey)
        {
            return;
        }
        
        public override bool IsUserKey()
        {
            return true;
        }

        public override void GeneratePreview()
        {
            // The tile is created and fetched only on the first call; later calls keep it and
            // anything drawn on it, even after Create picks a new preview.
            if (osmtile == null)
            {
                osmtile = new OSMMapTile();
                osmtile.Create(OSMPreview);
                osmtile.Get();
            }
            return;
        }

        public override void GenerateMap()
        {
            // Both corners go to tile indices at the same zoom, and min/max order them so the
            // corners can be given either way round. Example: x 12 and 10, y 4 and 5 give left 10,
            // top 4, a grid 3 wide and 2 high.
            OSMTile p1 = MapTools.WorldToTilePos(this.TopCorner, ZOOM_PLUS(this.OSMPreview.Zoom));
            OSMTile p2 = MapTools.WorldToTilePos(this.BottomCorner, ZOOM_PLUS(this.OSMPreview.Zoom));
            int left = Math.Min(p1.X, p2.X);
            int top = Math.Min(p1.Y, p2.Y);
            int right = Math.Max(p1.X, p2.X);
            int bot = Math.Max(p1.Y, p2.Y);
            // Each call builds a new poster, which replaces the earlier one together with anything
            // drawn on it.
            osmposter = new OSMMapPoster();
            osmposter.Create(left, top, right - left + 1, bot - top + 1, ZOOM_PLUS(this.OSMPreview.Zoom));
            return;
        }

        public override void DrawSquare(PointF topleft, PointF botright)
        {
            PointF tlpixel = new PointF();
            PointF brpixel = new PointF();
            // The results are not checked; a corner outside the poster leaves its pixel at (0,0).
            osmposter.LocatePixel(topleft, ref tlpixel);
            osmposter.LocatePixel(botright, ref brpixel);
            osmposter.graph.DrawRectangle(new Pen(Color.Black, 1), tlpixel.X, tlpixel.Y, brpixel.X - tlpixel.X, brpixel.Y - tlpixel.Y);
            return;
        }

        /// <summary>
        /// Returns false without drawing when the location falls outside the poster's tiles. Start
        /// marks use dark colours, Stop marks light ones and Position marks the plain ones, with
        /// gray for any other type; a tag outside the three cases draws nothing but still returns
        /// true.
        /// </summary>
        public override bool DrawPosition(PointF location, AbstractMap.PositionTagType Type, AbstractMap.PositionTag StartRunStop)
        {
            Color c = Color.DarkRed;
            PointF loc = new PointF();
            if (!osmposter.LocatePixel(location, ref loc)) return false;
            switch (StartRunStop)
            {
                case PositionTag.Start:
                    switch (Type)
                    {
                        case PositionTagType.SimplePosition: c = Color.DarkBlue; break;
                        case PositionTagType.ReferencePosition: c = Color.DarkGreen; break;
                        default: c = Color.Gray; break;
                    }
                    // Start and stop marks are 5x5 squares centred on the point, offset 2 pixels
                    // each way. Position marks are circles whose top-left corner sits on the point.
                    osmposter.graph.FillRectangle(new SolidBrush(c), loc.X - 2, loc.Y - 2, 5, 5);
                    break;
                case PositionTag.Stop:
                    switch (Type)
                    {
                        case PositionTagType.SimplePosition: c = Color.LightBlue; break;
                        case PositionTagType.ReferencePosition: c = Color.LightGreen; break;
                        default: c = Color.Gray; break;
                    }
                    osmposter.graph.FillRectangle(new SolidBrush(c), loc.X - 2, loc.Y - 2, 5, 5);
                    break;
                case PositionTag.Position:
                    switch (Type)
                    {
                        case PositionTagType.SimplePosition: c = Color.Blue; break;
                        case PositionTagType.ReferencePosition: c = Color.Green; break;
                        default: c = Color.Gray; break;
                    }
                    osmposter.graph.FillEllipse(new SolidBrush(c), loc.X, loc.Y, 5, 5);
                    break;
            }

            return true;
        }

		/// <summary>
		/// Returns the preview tile image, including any rectangle TagPreviewArea drew on it.
		/// </summary>
		public override Image MapPreview()
		{
			return osmtile.Map;
		}

		public override Image Map()
		{
			return osmposter.bitmap;
		}
        
		/// <summary>
		/// Works like DrawSquare on the preview tile. The tile's LocatePixel keeps only the
		/// fractional tile position, so a corner outside the tile is placed as if it lay within it.
		/// </summary>
		public override void TagPreviewArea(PointF topleft, PointF botright)
        {
            PointF tlpixel = new PointF();
            PointF brpixel = new PointF();
            osmtile.LocatePixel(topleft, ref tlpixel);
            osmtile.LocatePixel(botright, ref brpixel);
            osmtile.graph.DrawRectangle(new Pen(Color.Black, 1), tlpixel.X, tlpixel.Y, brpixel.X - tlpixel.X, brpixel.Y - tlpixel.Y);
            return;
        }
    }
}
