// Stand-in for the GMap.NET library (map control), which no package registry serves here.
// Written from the calls in 003_Tools/src/OnLineMap.cs and 010 FormMap(.Designer).cs only.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GMap.NET.MapProviders;

namespace GMap.NET.WindowsForms
{
    /// <summary>
    /// A plain map control: it keeps its overlays, markers, centre position and zoom, and draws the
    /// markers on a blank background in a Web Mercator projection of 256-pixel tiles (the world is
    /// 256 * 2^zoom pixels wide). No tile is downloaded. The map can be dragged with DragButton
    /// and zoomed with the mouse wheel.
    /// </summary>
    public class GMapControl : UserControl
    {
        private const int TILE_SIZE = 256;
        private const double MAX_LATITUDE = 85.05112878;

        private double _Zoom;
        private System.Drawing.Point DragStart;
        private PointLatLng DragStartPosition;
        private bool Dragging;

        public GMapControl()
        {
            MinZoom = 0;
            MaxZoom = 18;
            _Zoom = 0;
            Position = new PointLatLng(0, 0);
            EmptyTileColor = Color.Navy;
            MarkersEnabled = true;
            MouseWheelZoomEnabled = true;
            CanDragMap = true;
            DragButton = MouseButtons.Right;
            Overlays = new ObservableCollection<GMapOverlay>();
            Overlays.CollectionChanged += (s, e) =>
            {
                if (e.NewItems != null)
                    foreach (GMapOverlay o in e.NewItems)
                        o.Control = this;
                if (e.OldItems != null)
                    foreach (GMapOverlay o in e.OldItems)
                        o.Control = null;
                Invalidate();
            };
            DoubleBuffered = true;
        }

        #region Settings kept for the callers
        public float Bearing { get; set; }
        public bool CanDragMap { get; set; }
        public MouseButtons DragButton { get; set; }
        public Color EmptyTileColor { get; set; }
        public bool GrayScaleMode { get; set; }
        public HelperLineOptions HelperLineOption { get; set; }
        public int LevelsKeepInMemmory { get; set; }
        public bool MarkersEnabled { get; set; }
        public bool MouseWheelZoomEnabled { get; set; }
        public MouseWheelZoomType MouseWheelZoomType { get; set; }
        public bool NegativeMode { get; set; }
        public bool PolygonsEnabled { get; set; }
        public int RetryLoadTile { get; set; }
        public bool RoutesEnabled { get; set; }
        public ScaleModes ScaleMode { get; set; }
        public Color SelectedAreaFillColor { get; set; }
        public bool ShowTileGridLines { get; set; }
        public GMapProvider MapProvider { get; set; }
        #endregion

        public int MinZoom { get; set; }
        public int MaxZoom { get; set; }

        /// <summary>
        /// The zoom level; a value outside MinZoom..MaxZoom is ignored.
        /// </summary>
        public double Zoom
        {
            get { return _Zoom; }
            set
            {
                if (value < MinZoom || value > MaxZoom)
                    return;
                _Zoom = ScaleMode == ScaleModes.Integer ? Math.Round(value) : value;
                Invalidate();
            }
        }

        private PointLatLng _Position;

        /// <summary>
        /// The geographic point at the centre of the control.
        /// </summary>
        public PointLatLng Position
        {
            get { return _Position; }
            set
            {
                _Position = value;
                Invalidate();
            }
        }

        public ObservableCollection<GMapOverlay> Overlays { get; private set; }

        /// <summary>
        /// The tile manager; see GMaps.
        /// </summary>
        public GMaps Manager { get { return GMaps.Instance; } }

        /// <summary>
        /// Centres the map on a place name. That needs an on-line geocoder, which the stand-in does
        /// not have, so the position is left unchanged and false is returned.
        /// </summary>
        public bool SetPositionByKeywords(string keys)
        {
            return false;
        }

        /// <summary>
        /// The geographic point at a pixel of the control.
        /// </summary>
        public PointLatLng FromLocalToLatLng(int x, int y)
        {
            double cx, cy;
            ToWorld(Position, out cx, out cy);
            return FromWorld(cx + x - Width / 2.0, cy + y - Height / 2.0);
        }

        /// <summary>
        /// The pixel of the control where a geographic point is drawn.
        /// </summary>
        public System.Drawing.Point FromLatLngToLocal(PointLatLng point)
        {
            double cx, cy, px, py;
            ToWorld(Position, out cx, out cy);
            ToWorld(point, out px, out py);
            return new System.Drawing.Point((int)Math.Round(px - cx + Width / 2.0), (int)Math.Round(py - cy + Height / 2.0));
        }

        /// <summary>
        /// Centres the map on the markers of the overlay with this id (all overlays when the id is
        /// null) and takes the largest zoom at which they all fit. Returns false when there is no
        /// marker.
        /// </summary>
        public bool ZoomAndCenterMarkers(string overlayId)
        {
            var markers = Overlays.Where(o => overlayId == null || o.Id == overlayId).SelectMany(o => o.Markers).ToList();
            if (markers.Count == 0)
                return false;

            double top = markers.Max(m => m.Position.Lat);
            double bottom = markers.Min(m => m.Position.Lat);
            double left = markers.Min(m => m.Position.Lng);
            double right = markers.Max(m => m.Position.Lng);

            int zoom = MaxZoom;
            for (; zoom > MinZoom; zoom--)
            {
                double x1, y1, x2, y2;
                ToWorld(new PointLatLng(top, left), zoom, out x1, out y1);
                ToWorld(new PointLatLng(bottom, right), zoom, out x2, out y2);
                if (x2 - x1 <= Width && y2 - y1 <= Height)
                    break;
            }
            _Zoom = zoom;
            Position = new PointLatLng((top + bottom) / 2, (left + right) / 2);
            return true;
        }

        #region Projection
        private void ToWorld(PointLatLng p, out double x, out double y)
        {
            ToWorld(p, _Zoom, out x, out y);
        }

        private static void ToWorld(PointLatLng p, double zoom, out double x, out double y)
        {
            double size = TILE_SIZE * Math.Pow(2, zoom);
            double lat = Math.Max(-MAX_LATITUDE, Math.Min(MAX_LATITUDE, p.Lat)) * Math.PI / 180;
            x = (p.Lng + 180) / 360 * size;
            y = (1 - Math.Log(Math.Tan(lat) + 1 / Math.Cos(lat)) / Math.PI) / 2 * size;
        }

        private PointLatLng FromWorld(double x, double y)
        {
            double size = TILE_SIZE * Math.Pow(2, _Zoom);
            double lng = x / size * 360 - 180;
            double n = Math.PI - 2 * Math.PI * y / size;
            double lat = 180 / Math.PI * Math.Atan(Math.Sinh(n));
            return new PointLatLng(lat, lng);
        }
        #endregion

        #region Drawing and mouse
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(EmptyTileColor);
            if (ShowTileGridLines)
            {
                double cx, cy;
                ToWorld(Position, out cx, out cy);
                double ox = Width / 2.0 - cx, oy = Height / 2.0 - cy;
                for (double x = ox % TILE_SIZE; x < Width; x += TILE_SIZE)
                    e.Graphics.DrawLine(Pens.Gray, (float)x, 0, (float)x, Height);
                for (double y = oy % TILE_SIZE; y < Height; y += TILE_SIZE)
                    e.Graphics.DrawLine(Pens.Gray, 0, (float)y, Width, (float)y);
            }
            if (MarkersEnabled)
            {
                foreach (GMapOverlay overlay in Overlays)
                    foreach (GMapMarker marker in overlay.Markers)
                        marker.OnRender(e.Graphics, FromLatLngToLocal(marker.Position));
            }
            base.OnPaint(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (CanDragMap && e.Button == DragButton)
            {
                Dragging = true;
                DragStart = e.Location;
                DragStartPosition = Position;
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (Dragging)
            {
                double cx, cy;
                ToWorld(DragStartPosition, out cx, out cy);
                Position = FromWorld(cx - (e.X - DragStart.X), cy - (e.Y - DragStart.Y));
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            Dragging = false;
            base.OnMouseUp(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (MouseWheelZoomEnabled)
            {
                // MousePositionAndCenter: the point under the mouse becomes the centre.
                PointLatLng under = FromLocalToLatLng(e.X, e.Y);
                double zoom = _Zoom + (e.Delta > 0 ? 1 : -1);
                if (zoom >= MinZoom && zoom <= MaxZoom)
                {
                    _Zoom = zoom;
                    Position = under;
                }
            }
            base.OnMouseWheel(e);
        }
        #endregion
    }
}
