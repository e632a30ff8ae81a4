/*
 * Shows the GNSS and DR (dead-reckoning) positions of several named clients as markers on a map
 * control that it creates and sets up itself. Each client gets a Track the first time one of its
 * points arrives, but only while the nested MarkerManager still has one of its four colour slots
 * free. AddGnssPoint and AddDRPoint either keep the previous marker as a small history marker or
 * drop it, then add the new marker and move or zoom the map according to the flags set by View.
 * Every marker is held twice, in the client's own overlay and in the shared "main" overlay, and
 * the clearing methods remove it from both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;
using System.Net;
using GMap.NET;
using GMap.NET.MapProviders;
using System.Drawing;
using System.Windows.Forms;


namespace Tools
{
    /// <summary>
    /// Only MainOverlay is added to gmap.Overlays in this class, so it decides what is drawn; the
    /// per-track overlays list each client's markers so they can be removed again.
    /// </summary>
    public class OnLineMap : IOnLineMap
    {
        #region OnLineMap Interface
        private static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.MANAGER, (int)ApplicationSystem.ID.MAP, Vortex.Collect);
        
        /// <summary>
        /// The control is created in the constructor and exposed so that a form can place it.
        /// </summary>
        public GMapControl gmap {get; private set;}

     

        /// <summary>
        /// Both flags are false until View is called, so new points then leave the map position and
        /// zoom alone, apart from the first centring of each track.
        /// </summary>
        private bool Centered { get; set; }
        private bool ZoomToTrack { get; set; }

        /// <summary>
        /// Hands out a client's marker types and legend colours and limits how many clients can be
        /// registered.
        /// </summary>
        MarkerManager _MarkerManager;
        /// <summary>
        /// Maps each client name to its track; entries are created by GetTrack and removed only by
        /// ClearAll(string).
        /// </summary>
        Dictionary<string, Track> DCollectionClient;

        /// <summary>
        /// Holds every marker of every client; it is the overlay named "main" that
        /// ZoomAndCenterMarkers fits the view to.
        /// </summary>
        private GMapOverlay MainOverlay { get; set; }

        /// <summary>
        /// Per-client marker state: one overlay plus the current marker and its position for each
        /// of the GNSS and DR sources.
        /// </summary>
        public class Track
        {
            public Track(string client)
            {
                this.Client = client;
                OverlayGnss = new GMapOverlay();
                OverlayDR = new GMapOverlay();
            }
            public string Client { get; private set; }
            public GMapOverlay OverlayGnss { get; private set; }
            /// <summary>
            /// The current GNSS marker; with replace set it is turned into a history marker at
            /// last_pos_gnss when the next point arrives.
            /// </summary>
            public GMarkerGoogle last_marker_GNSS;
            public Point last_pos_gnss;

            public GMapOverlay OverlayDR { get; private set; }
            public GMarkerGoogle last_marker_DR;
            public Point last_pos_dr;

            /// <summary>
            /// Shared by both sources, so whichever point arrives first for a new track sets the
            /// map centre, and later points of either kind do not.
            /// </summary>
            public bool InitialPosition;

        }

        /// <summary>
        /// Latitude and longitude in degrees, passed straight into PointLatLng.
        /// </summary>
        public struct Point
        {
            public double lat;
            public double lon;

            public Point(double lat_in, double lon_in)
            {
                lat = lat_in;
                lon = lon_in;
            }
        }

        /// <summary>
        /// Builds the map control with drag, mouse-wheel zoom and zoom levels 2 to 18, opens at
        /// zoom 15, then creates the main overlay, the marker manager and the empty client table.
        /// </summary>
        public OnLineMap()
        {
            // 
            // gmap
            // 
            gmap = new GMapControl();
            gmap.Bearing = 0F;
            gmap.CanDragMap = true;
            gmap.Dock = System.Windows.Forms.DockStyle.Fill;
            gmap.EmptyTileColor = System.Drawing.SystemColors.Control;
            gmap.GrayScaleMode = false;
            gmap.HelperLineOption = GMap.NET.WindowsForms.HelperLineOptions.DontShowHelperLines;
            gmap.LevelsKeepInMemmory = 5;
            gmap.Location = new System.Drawing.Point(0, 0);
            gmap.MarkersEnabled = true;
            gmap.MaxZoom = 18;
            gmap.MinZoom = 2;
            gmap.MouseWheelZoomType = GMap.NET.MouseWheelZoomType.MousePositionAndCenter;
            gmap.Name = "gmap";
            gmap.NegativeMode = false;
            gmap.PolygonsEnabled = true;
            gmap.RetryLoadTile = 0;
            gmap.RoutesEnabled = true;
            gmap.ScaleMode = GMap.NET.WindowsForms.ScaleModes.Integer;
            gmap.SelectedAreaFillColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(65)))), ((int)(((byte)(105)))), ((int)(((byte)(225)))));
            gmap.ShowTileGridLines = false;
            gmap.Size = new System.Drawing.Size(361, 419);
            gmap.TabIndex = 1;
            gmap.Zoom = 15D;
            // 
            // MapProvider 
            // 
            gmap.MapProvider = BingMapProvider.Instance;
            //
            // Local cache mode
            //
            GMap.NET.GMaps.Instance.Mode = AccessMode.ServerAndCache;
            // The provider's web proxy is static, so this proxy and the default credentials apply
            // to all map providers in the process, not only to this control.
            GMapProvider.WebProxy = WebRequest.GetSystemWebProxy();
            GMapProvider.WebProxy.Credentials = CredentialCache.DefaultCredentials;



            // Sets the starting centre by a keyword lookup through the map provider; the first
            // point of each new track moves the map away from it.
            gmap.SetPositionByKeywords("Paris, France");
            gmap.DragButton = MouseButtons.Left;

            MainOverlay = new GMapOverlay("main");
            gmap.Overlays.Add(MainOverlay);

            _MarkerManager = new MarkerManager();

            DCollectionClient = new Dictionary<string, Track>();

        }


        /// <summary>
        /// Inset in pixels from each edge of the control; a marker inside this band already counts
        /// as off the map when the view is kept centred.
        /// </summary>
        private const int MARGIN = 20;

        /// <summary>
        /// Returns false only when the client is new and all four colour slots are taken; in that
        /// case nothing is drawn.
        /// </summary>
        public bool AddGnssPoint(string Client, Point point, bool replace = false)
        {
            Track track;

            if (GetTrack(Client,out track))
            {

                // With replace set, the big current marker is swapped for a small history marker
                // at the previous position, so the route builds up as a trail.
                if (replace && track.last_marker_GNSS != null)
                {
                   
                    track.OverlayGnss.Markers.Remove(track.last_marker_GNSS);
                    MainOverlay.Markers.Remove(track.last_marker_GNSS);

                    var local_marker = _MarkerManager.GetMyMarker(Client, MarkerManager.LEVEL.HISTORY_GNSS);
                    var marker = new GMarkerGoogle(new PointLatLng(track.last_pos_gnss.lat, track.last_pos_gnss.lon),local_marker);

                    track.OverlayGnss.Markers.Add(marker);
                    MainOverlay.Markers.Add(marker);
                }
                // Without replace only the newest marker stays, because the previous one is
                // removed and no history marker is added.
                if (!replace && track.last_marker_GNSS != null)
                {
                    track.OverlayGnss.Markers.Remove(track.last_marker_GNSS);
                    MainOverlay.Markers.Remove(track.last_marker_GNSS);
                }

                // Runs only for the first point of a track; the marker count alone would match
                // again after every point when replace is false, so InitialPosition keeps the
                // centring to once per track.
                if (track.OverlayGnss.Markers.Count() == 0 && track.InitialPosition==false)
                {
                    gmap.Position = new PointLatLng(point.lat, point.lon);
                    track.InitialPosition = true;
                }

                // New Marker
                var my_marker = new GMarkerGoogle(new PointLatLng(point.lat, point.lon),_MarkerManager.GetMyMarker(Client,MarkerManager.LEVEL.GNSS));
                track.last_marker_GNSS = my_marker;
                track.last_pos_gnss = point;

                track.OverlayGnss.Markers.Add(my_marker);
                MainOverlay.Markers.Add(my_marker);

                // Centred takes priority over ZoomToTrack: a point that falls outside the inset
                // view recentres the map on it, keeping the zoom, while points inside change
                // nothing.
                if (Centered)
                {

                    // Out of MergeBoundaries test
                    if (MarkerIsOutOfMapBoundaries(point))
                    {
                        gmap.Position = new PointLatLng(track.last_pos_gnss.lat, track.last_pos_gnss.lon);
                    }
                }
                else if (ZoomToTrack) gmap.ZoomAndCenterMarkers("main");
                return true;

            }
            return false;
        }

 
        /// <summary>
        /// Same steps as AddGnssPoint, using the DR overlay, the DR fields and the DR marker
        /// levels.
        /// </summary>
        public bool AddDRPoint(string Client, Point point, bool replace = false)
        {
            Track track;

            if (GetTrack(Client, out track))
            {
                // Turns the previous DR marker into a small DR history marker when replace is set,
                // so DR points leave their own trail.
                if (replace && track.last_marker_DR != null)
                {
                    track.OverlayDR.Markers.Remove(track.last_marker_DR);
                    MainOverlay.Markers.Remove(track.last_marker_DR);

                    var local_marker = _MarkerManager.GetMyMarker(Client, MarkerManager.LEVEL.HISTORY_DR);
                    var marker = new GMarkerGoogle(new PointLatLng(track.last_pos_dr.lat, track.last_pos_dr.lon), local_marker);

                    track.OverlayDR.Markers.Add(marker);
                    MainOverlay.Markers.Add(marker);
                }


                if (!replace && track.last_marker_DR != null)
                {
                    track.OverlayDR.Markers.Remove(track.last_marker_DR);
                    MainOverlay.Markers.Remove(track.last_marker_DR);
                }

                // Only centres the map if no GNSS point has done so already, since both sources
                // share InitialPosition.
                if (track.OverlayDR.Markers.Count() == 0 && track.InitialPosition==false)
                {
                    gmap.Position = new PointLatLng(point.lat, point.lon);
                    track.InitialPosition = true;
                }

                // New Marker
                var my_marker = new GMarkerGoogle(new PointLatLng(point.lat, point.lon), _MarkerManager.GetMyMarker(Client,MarkerManager.LEVEL.DR));
                track.last_marker_DR = my_marker;
                track.last_pos_dr = point;

                track.OverlayDR.Markers.Add(my_marker);
                MainOverlay.Markers.Add(my_marker);

                if (Centered)
                {
                    // Out of MergeBoundaries test
                    if (MarkerIsOutOfMapBoundaries(point))
                    {
                        gmap.Position = new PointLatLng(track.last_pos_dr.lat, track.last_pos_dr.lon);
                    }
                }
                else if (ZoomToTrack) gmap.ZoomAndCenterMarkers("main");

                return true;

            }
            return false;
        }

        /// <summary>
        /// Removes all markers of the client from both overlays, then frees its colour slot and
        /// forgets the track; a later point for the same name registers it again as a new client.
        /// </summary>
        public void ClearAll(string Client)
        {
            Track track;

            if (GetTrack(Client, out track))
            {
                // The client's markers are taken out of MainOverlay first, because clearing the
                // track overlay alone would leave them drawn.
                foreach (var marker in track.OverlayGnss.Markers) MainOverlay.Markers.Remove(marker);
                track.OverlayGnss.Markers.Clear();
                track.OverlayGnss.Clear();
                foreach (var marker in track.OverlayDR.Markers) MainOverlay.Markers.Remove(marker);
                track.OverlayDR.Markers.Clear();
                track.OverlayDR.Clear();

                // Removing the name from the manager's list moves every later client down one
                // slot, so their next markers and legend colours use the lower slot's colours.
                _MarkerManager.Deregister(Client);
                DCollectionClient.Remove(Client);
            }
        }

        /// <summary>
        /// Works on a copy of the keys, because ClearAll(string) removes entries from the
        /// dictionary during the loop.
        /// </summary>
        public void ClearAll()
        {
            foreach(var Client in DCollectionClient.Keys.ToList())
            {
                ClearAll(Client);
            }
        }

        /// <summary>
        /// Clears only the DR markers of each client; tracks, registrations and GNSS markers stay.
        /// </summary>
        public void ClearAllDR()
        {
            foreach (var Client in DCollectionClient.Keys.ToList()) ClearDR(Client);
        }



        /// <summary>
        /// Sets how later points move the map; it does not move the map by itself.
        /// </summary>
        public void View(bool centered, bool zoom2track)
        {
            Centered = centered;
            ZoomToTrack = zoom2track ;
        }

        /// <summary>
        /// Does nothing for a known client that has no DR markers; an unknown name is registered as
        /// a new client by GetTrack, just as a new point would be.
        /// </summary>
        public void ClearDR(string Client)
        {
            Track track;

            if (GetTrack(Client, out track))
            {
                foreach (var marker in track.OverlayDR.Markers) MainOverlay.Markers.Remove(marker);
                track.OverlayDR.Markers.Clear();
                track.OverlayDR.Clear();
            }
        }


        /// <summary>
        /// Fills both colours and returns true only for a known client; for an unknown one the ref
        /// arguments keep the values the caller passed.
        /// </summary>
        public bool GetLegend(string client, ref Color GNSS, ref Color DR)
        {
            if (DCollectionClient.ContainsKey(client))
            {
                GNSS =  _MarkerManager.GetMyLegendColor(client, MarkerManager.LEVEL.GNSS);

                DR =  _MarkerManager.GetMyLegendColor(client, MarkerManager.LEVEL.DR);

                return true;
            }
            return false;
        }

        public List<string> GetClient()
        {
            return DCollectionClient.Keys.ToList();
        }
        #endregion

        #region Private Method
        /// <summary>
        /// Looks up the client's track and creates it when missing; it fails only when
        /// MarkerManager refuses a new name because all four slots are in use.
        /// </summary>
        private bool GetTrack(string Client, out Track track)
        {
            if (!DCollectionClient.TryGetValue(Client, out track))
            {
                if (!_MarkerManager.Register(Client)) {
                    return false;
                }
                track = new Track(Client);
                DCollectionClient.Add(Client, track);
            }
            return true;
        }


        /// <summary>
        /// Maps the pixel corners (MARGIN, MARGIN) and (Width - MARGIN, Height - MARGIN) to lat/lng
        /// and tests the point against that rectangle; for the default 361x419 size these are (20,
        /// 20) and (341, 399).
        /// </summary>
        private bool MarkerIsOutOfMapBoundaries(Point MarkerPos)
        {
            bool OutOfBoundaries = false;


            double MapTopLat = 0;
            double MapLeftLng = 0;
            double MapBottomLat = 0;
            double MapRightLng = 0;

            MapTopLat = gmap.FromLocalToLatLng(MARGIN, MARGIN).Lat;
            MapLeftLng = gmap.FromLocalToLatLng(MARGIN, MARGIN).Lng;
            MapBottomLat = gmap.FromLocalToLatLng(gmap.Width - MARGIN, gmap.Height - MARGIN).Lat;
            MapRightLng = gmap.FromLocalToLatLng(gmap.Width - MARGIN, gmap.Height - MARGIN).Lng;

            // The top corner has the larger latitude, so a point is out when it is north of the
            // top or south of the bottom.
            if (MarkerPos.lat > MapTopLat || MarkerPos.lat < MapBottomLat)
            {
                OutOfBoundaries = true;
            }


            if (MarkerPos.lon < MapLeftLng || MarkerPos.lon > MapRightLng)
            {
                OutOfBoundaries = true;
            }
            return OutOfBoundaries;
        }

 
     

        #endregion

        #region Markers Colors
        /// <summary>
        /// Gives each registered client a slot equal to its index in the registration list; that
        /// index picks the marker type and legend colour from fixed lists of four entries, which is
        /// why RegisteredMax is 4.
        /// </summary>
        public class MarkerManager
        {

            public enum LEVEL { GNSS, HISTORY_GNSS, DR , HISTORY_DR };
            /// <summary>
            /// Indexed by (int)LEVEL, so the order here must match the enum order GNSS,
            /// HISTORY_GNSS, DR, HISTORY_DR.
            /// </summary>
            List<List<GMarkerGoogleType>> LMarkers = new List<List<GMarkerGoogleType>>()
            {
                ColorsGNSS,
                ColorsGNSSHistory,
                ColorsDR,
                ColorsDRHistory
            };
            /// <summary>
            /// The history levels reuse the GNSS and DR legend lists, so a history trail has the
            /// same legend colour as its source.
            /// </summary>
            List<List<Color>> LLegendColor = new List<List<Color>>()
            {
                LegendColorsGNSS,
                LegendColorsGNSS,
                LegendColorsDR,
                LegendColorsDR
            };
                
                
            List<string> LRegistered = new List<string>();
            int RegisteredMax = 4;

            /// <summary>
            /// The capacity check runs before the duplicate check, so with four names registered
            /// even a name already in the list gets false.
            /// </summary>
            public bool Register(string Name)
            {
                if (LRegistered.Count() == RegisteredMax)
                {
                    log.SetError("Number of devices registered for color scheme is reached");
                    return false;
                }

                if (LRegistered.Contains(Name))
                {
                    log.SetWarning("client already registered on color scheme manager" );
                    return true;
                }

                LRegistered.Add(Name);
                return true;

            }

            /// <summary>
            /// Returns false and logs an error for an empty list or an unknown name; otherwise the
            /// name is removed and later names move up one index.
            /// </summary>
            public bool Deregister(string Name)
            {
                if (LRegistered.Count() == 0)
                {
                    log.SetError("No client into color scheme dn");
                    return false;
                }

                if (!LRegistered.Contains(Name))
                {
                    log.SetError("client is unknown in color scheme db");
                    return false;
                }

                LRegistered.Remove(Name);

                return true;
            }

            /// <summary>
            /// An unknown client gets black_small and an error log entry instead of an exception.
            /// </summary>
            public GMarkerGoogleType GetMyMarker( string Client, LEVEL level)
            {
                int i = LRegistered.IndexOf(Client);
                GMarkerGoogleType Gd = GMarkerGoogleType.black_small;

                // Example: the second registered client (index 1) at level DR gets ColorsDR[1],
                // which is green.
                if (i >=0) return LMarkers.ElementAt((int)level)[LRegistered.IndexOf(Client)];

                log.SetError("client {0} is unknown",Client);
                return Gd;
            }

            /// <summary>
            /// Same slot lookup as GetMyMarker, returning black for an unknown client.
            /// </summary>
            public Color GetMyLegendColor(string Client, LEVEL level)
            {
                int i = LRegistered.IndexOf(Client);
                Color res = Color.Black;

                if (i >= 0) return LLegendColor.ElementAt((int)level)[LRegistered.IndexOf(Client)];

                log.SetError("client {0} is unknown", Client);
                return res;
            }





            #region GMap Markers

            // GNSS 4 colors
            static List<GMarkerGoogleType> ColorsGNSS = new List<GMarkerGoogleType>()
            {
                GMarkerGoogleType.blue ,
                GMarkerGoogleType.orange,
                GMarkerGoogleType.yellow,
                GMarkerGoogleType.pink
            };
            // GNSS history 4 colors
            static List<GMarkerGoogleType> ColorsGNSSHistory = new List<GMarkerGoogleType>()
            {
                GMarkerGoogleType.blue_small,
                GMarkerGoogleType.orange_small,
                GMarkerGoogleType.yellow_small,
                GMarkerGoogleType.pink_dot
            };
            // DR 4 colors
            static List<GMarkerGoogleType> ColorsDR = new List<GMarkerGoogleType>()
            {
                GMarkerGoogleType.red ,
                GMarkerGoogleType.green,
                GMarkerGoogleType.purple ,
                GMarkerGoogleType.lightblue 
            };

            // DR history 4 colors
            static List<GMarkerGoogleType> ColorsDRHistory = new List<GMarkerGoogleType>()
            {
                GMarkerGoogleType.red_small,
                GMarkerGoogleType.green_small,
                GMarkerGoogleType.purple_small,
                GMarkerGoogleType.lightblue_dot
            };
            #endregion

            #region Legend Colors

            // GNSS 4 colors
            static List<Color> LegendColorsGNSS = new List<Color>()
            {
                Color.Blue ,
                Color.Orange,
                Color.Yellow,
                Color.Pink
            };
            
            // DR 4 colors
            static List<Color> LegendColorsDR = new List<Color>()
            {
                Color.Red ,
                Color.Green,
                Color.Purple,
                Color.LightBlue
            };
            #endregion
        }
        #endregion
    }
}
