/*
 * Contract for a map provider: it is built from two corner points, produces a preview image and a
 * full map image, and draws rectangles and position marks onto them.
 */
using System.Drawing;

namespace MapLibrary
{
    public interface IMap
    {
		void Create(PointF topCorner, PointF bottomCorner);
		void SetUserKey(string userkey);
		bool IsUserKey();
		void SetCachePath(string cache);
        void GeneratePreview();
		Image MapPreview();
		void TagPreviewArea(PointF topleft, PointF botright);
		void GenerateMap();
		Image Map();
		void DrawSquare(PointF topleft, PointF botright);
        bool DrawPosition(PointF location, AbstractMap.PositionTagType Type, AbstractMap.PositionTag StartRunStop);
    }
}
