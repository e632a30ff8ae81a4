using System;
using System.Drawing;

using MapLibrary.MapModel;


namespace MapLibrary
{
    /// <summary>
    /// Base of the map models handed out as IMap. It keeps the area's corners, the preview tile
    /// chosen for them and the zoom limits; each model fetches and draws its own images.
    /// </summary>
    public abstract class AbstractMap : IMap
    {
        /// <summary>
        /// What a drawn position belongs to: the reference track, or a track compared with it.
        /// </summary>
        public enum PositionTagType
        {
            ReferencePosition,
            SimplePosition,
        }

        /// <summary>
        /// Where a drawn position sits in its track: inside it, or at its start or stop.
        /// </summary>
        public enum PositionTag
        {
            Position,
            Start,
            Stop,
        }

        protected PointF TopCorner;
        protected PointF BottomCorner;
        /// <summary>
        /// The single tile holding both corners, at the best zoom up to ZOOM_MAX.
        /// </summary>
        protected OSMTile OSMPreview;
        protected int ZOOM_MAX;

        /// <summary>
        /// The map zoom for a preview zoom: two levels closer, so the area spans at most 4 x 4
        /// tiles, and never past ZOOM_MAX.
        /// </summary>
        protected int ZOOM_PLUS(int zoom)
        {
            return Math.Min(zoom + 2, ZOOM_MAX);
        }

        public abstract void Create(PointF topCorner, PointF bottomCorner);
        public abstract void SetUserKey(string userkey);
        public abstract bool IsUserKey();

        /// <summary>
        /// The tiles keep their own cache folder, so the path is not used.
        /// </summary>
        public virtual void SetCachePath(string cache)
        {
            return;
        }

        public abstract void GeneratePreview();
        public abstract Image MapPreview();
        public abstract void TagPreviewArea(PointF topleft, PointF botright);
        public abstract void GenerateMap();
        public abstract Image Map();
        public abstract void DrawSquare(PointF topleft, PointF botright);
        public abstract bool DrawPosition(PointF location, PositionTagType Type, PositionTag StartRunStop);
    }
}
