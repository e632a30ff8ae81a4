/*
 * Tests MapTools tile arithmetic (world/tile conversion and BestZoom) and, with a local Python web
 * server set as the HTTP proxy, the OpenStreetMap map model and TWebReq uploads. WebStandIn finds
 * webserver.py by walking up from the test binary folder. It starts the script on a port that
 * FreePort picked and polls TCP connects until the server answers. UseProxy then points the
 * process-wide ProxyConfig at that port. ForgetTiles deletes cached tile PNGs before and after
 * each map test so that each tile is really requested, and IsStandInFill checks pixels against two
 * fixed RGB fills.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MapLibrary;
using MapLibrary.MapModel;
using Xunit;
using ProxySetting = Tools.ProxyConfig;

namespace AlraLio.Tests
{
    /// <summary>
    /// Tile arithmetic, and maps built by OSMMap from tiles that the web stand-in
    /// (stubs/webserver/webserver.py) serves as the HTTP proxy. Tests that set the process-wide
    /// proxy share the "Web stand-in" collection, so they never run at the same time.
    /// </summary>
    [Collection("Web stand-in")]
    public class MapLibraryTests
    {
        /// <summary>The web stand-in, started on a free loopback port and killed on Dispose.</summary>
        sealed class WebStandIn : IDisposable
        {
            readonly Process process;
            /// <summary>
            /// Loopback port the server listens on; the same number is handed to UseProxy.
            /// </summary>
            public readonly int Port;
            /// <summary>
            /// Per-instance temp folder passed to the script as its second argument; tests put
            /// files in it (rtdata), and Dispose deletes it recursively.
            /// </summary>
            public readonly string Folder;

            public WebStandIn()
            {
                Port = FreePort();
                Folder = Path.Combine(Path.GetTempPath(), "maplib-web-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(Folder);
                // Script path and folder are quoted so that spaces in temp paths survive argument
                // splitting.
                var psi = new ProcessStartInfo("python3", "\"" + Script() + "\" " + Port + " \"" + Folder + "\"")
                {
                    UseShellExecute = false,
                    RedirectStandardError = true,
                };
                process = Process.Start(psi);
                // Stderr is redirected and drained asynchronously with a no-op handler, so the
                // server never blocks on a full pipe.
                process.ErrorDataReceived += (s, e) => { };
                process.BeginErrorReadLine();
                // Polls up to 100 times at 100 ms (about 10 s) and returns on the first successful
                // connect; each refused connect throws SocketException and sleeps.
                for (int i = 0; i < 100; i++)
                {
                    try { using (new TcpClient("127.0.0.1", Port)) return; }
                    catch (SocketException) { Thread.Sleep(100); }
                }
                // On timeout the process is killed and the folder removed before throwing, since
                // the caller's using block never gets the instance.
                Dispose();
                throw new Exception("web stand-in did not start");
            }

            static string Script()
            {
                // Walks from the test binary folder up to the root, so the script is found
                // whatever the depth of the build output.
                for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
                {
                    string script = Path.Combine(dir.FullName, "stubs", "webserver", "webserver.py");
                    if (File.Exists(script)) return script;
                }
                throw new FileNotFoundException("stubs/webserver/webserver.py");
            }

            public void Dispose()
            {
                // Kills only a running process, then waits for it to exit before the folder is
                // deleted.
                if (!process.HasExited) process.Kill();
                process.WaitForExit();
                Directory.Delete(Folder, true);
            }
        }

        static int FreePort()
        {
            // Port 0 lets the OS pick a free port; the listener is stopped at once so the server,
            // or nobody in the failing-download test, can use it.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        static void UseProxy(int port)
        {
            ProxySetting.Type = ProxySetting.ProxyType.USER_DEFINED;
            ProxySetting.Address = "http://127.0.0.1:" + port;
            // With BypassOnLocal off, local addresses do not skip the proxy.
            ProxySetting.BypassOnLocal = false;
        }

        // The tiles' own disk cache (OSMMapTile): removed for the tiles a test uses, before and
        // after, so each request really goes out.
        static void ForgetTiles(PointF a, PointF b, params int[] zooms)
        {
            // Cache files are named zoom_x_y.png under Personal/ValdaRo/Maps; this pattern has to
            // match the names the tiles are saved under.
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ValdaRo", "Maps");
            foreach (int z in zooms)
            {
                // Corners may come in any order, so the loops run from the smaller to the larger
                // tile index; File.Delete does nothing for a missing file.
                OSMTile t1 = MapTools.WorldToTilePos(a, z), t2 = MapTools.WorldToTilePos(b, z);
                for (int x = Math.Min(t1.X, t2.X); x <= Math.Max(t1.X, t2.X); x++)
                    for (int y = Math.Min(t1.Y, t2.Y); y <= Math.Max(t1.Y, t2.Y); y++)
                        File.Delete(Path.Combine(folder, z + "_" + x + "_" + y + ".png"));
            }
        }

        static bool IsStandInFill(Color c)
        {
            // True only for one of two exact RGB fills; alpha is not checked.
            return (c.R == 242 && c.G == 239 && c.B == 233) || (c.R == 224 && c.G == 232 && c.B == 216);
        }

        [Fact]
        public void WorldAndTilePositionsConvertBothWays()
        {
            // Zoom 15 has 2^15 = 32768 tiles a side: x = (2.2945 + 180) / 360 × 32768 ≈ 16592.85,
            // and the fraction is the place inside the tile.
            PointF tile = MapTools.WorldToTilePos(2.2945, 48.8584, 15);
            Assert.Equal(16592.8505, tile.X, 2);
            Assert.Equal(11272.8737, tile.Y, 2);

            PointF world = MapTools.TileToWorldPos(tile.X, tile.Y, 15);
            Assert.Equal(2.2945, world.X, 4);
            Assert.Equal(48.8584, world.Y, 4);

            // Whole tile numbers give the tile's north-west corner.
            PointF corner = MapTools.TileToWorldPos(1, 1, 1);
            // At zoom 1 there are 2 tiles a side, so tile (1, 1) starts at longitude 0 and, on the
            // Mercator grid, latitude 0.
            Assert.Equal(0.0, corner.X, 4);
            Assert.Equal(0.0, corner.Y, 4);
        }

        [Fact]
        public void BestZoomIsTheDeepestTileHoldingBothCorners()
        {
            // Centres of two diagonal zoom-13 tiles inside the same zoom-12 tile (1205, 1540).
            PointF a = MapTools.TileToWorldPos(2410.5, 3080.5, 13);
            PointF b = MapTools.TileToWorldPos(2411.5, 3081.5, 13);
            OSMTile best = MapTools.BestZoom(a, b, 18);
            // Integer halving gives 2410/2 = 2411/2 = 1205 and 3080/2 = 3081/2 = 1540, so zoom 12
            // is the deepest tile shared by both corners.
            Assert.Equal(new[] { 1205, 1540, 12 }, new[] { best.X, best.Y, best.Zoom });

            // One point fits at every zoom: the cap decides.
            Assert.Equal(16, MapTools.BestZoom(a, a, 16).Zoom);

            // Corners on either side of the prime meridian share only the zoom-0 tile.
            OSMTile world = MapTools.BestZoom(new PointF(-1f, 1f), new PointF(1f, -1f), 18);
            // Longitudes −1 and 1 (and latitudes 1 and −1) already fall in different tiles at zoom
            // 1, which leaves only zoom 0.
            Assert.Equal(new[] { 0, 0, 0 }, new[] { world.X, world.Y, world.Zoom });
        }

        [Fact]
        public void OsmMapIsBuiltFromServedTilesAndShowsADrawnPosition()
        {
            PointF topLeft = new PointF(5.7180f, 45.1920f), botRight = new PointF(5.7320f, 45.1840f);
            PointF middle = new PointF(5.7250f, 45.1880f);
            OSMTile preview = MapTools.BestZoom(topLeft, botRight, 18);
            // The full map is drawn two zoom levels deeper than the preview, but no deeper than
            // 18.
            int zoom = Math.Min(preview.Zoom + 2, 18);
            using (var web = new WebStandIn())
            {
                // Both zoom levels are cleared so that preview and map tiles are downloaded
                // through the proxy.
                ForgetTiles(topLeft, botRight, preview.Zoom, zoom);
                try
                {
                    UseProxy(web.Port);
                    IMap map = MapTools.GetModel(MapTools.MapProvider.OpenStreetMap);
                    map.Create(topLeft, botRight);
                    map.GeneratePreview();
                    map.TagPreviewArea(topLeft, botRight);
                    map.GenerateMap();

                    Assert.True(map.DrawPosition(middle, AbstractMap.PositionTagType.ReferencePosition, AbstractMap.PositionTag.Start));
                    // A point outside the map's tiles is not drawn.
                    Assert.False(map.DrawPosition(new PointF(100f, -40f), AbstractMap.PositionTagType.SimplePosition, AbstractMap.PositionTag.Position));

                    var preview_image = new Bitmap(map.MapPreview());
                    // The preview is the one BestZoom tile holding both corners, hence 256 pixels
                    // wide.
                    Assert.Equal(256, preview_image.Width);
                    Assert.True(IsStandInFill(preview_image.GetPixel(128, 20)));

                    var image = new Bitmap(map.Map());
                    OSMTile t1 = MapTools.WorldToTilePos(topLeft, zoom), t2 = MapTools.WorldToTilePos(botRight, zoom);
                    // The map spans every tile between the corners inclusive: tiles 100 to 102
                    // give 3 × 256 = 768 pixels.
                    Assert.Equal((Math.Abs(t2.X - t1.X) + 1) * 256, image.Width);
                    Assert.Equal((Math.Abs(t2.Y - t1.Y) + 1) * 256, image.Height);
                    PointF p = MapTools.WorldToTilePos(middle.X, middle.Y, zoom);
                    // Fractional tile position minus the left or top tile, times 256, gives the
                    // pixel; x 8296.5 with left tile 8296 gives pixel 128.
                    int px = (int)((p.X - Math.Min(t1.X, t2.X)) * 256), py = (int)((p.Y - Math.Min(t1.Y, t2.Y)) * 256);
                    Assert.Equal(Color.DarkGreen.ToArgb(), image.GetPixel(px, py).ToArgb());
                    // A pixel offset by (128, 100), wrapped into the image by modulo, still has to
                    // show tile fill.
                    Assert.True(IsStandInFill(image.GetPixel((px + 128) % image.Width, (py + 100) % image.Height)));
                }
                finally
                {
                    // Clears the cache again even when an assertion failed.
                    ForgetTiles(topLeft, botRight, preview.Zoom, zoom);
                }
            }
        }

        [Fact]
        public void FailingTileRequestLeavesABlankTileAndALaterMapFetchesItAgain()
        {
            PointF topLeft = new PointF(-3.0010f, 40.0010f), botRight = new PointF(-3.0000f, 40.0000f);
            OSMTile preview = MapTools.BestZoom(topLeft, botRight, 18);
            ForgetTiles(topLeft, botRight, preview.Zoom);
            try
            {
                // Nothing listens at the proxy address, so the download fails.
                UseProxy(FreePort());
                IMap map = MapTools.GetModel(MapTools.MapProvider.OpenStreetMap);
                map.Create(topLeft, botRight);
                map.GeneratePreview();
                var blank = new Bitmap(map.MapPreview());
                Assert.Equal(256, blank.Width);
                // Alpha 0 at the centre: the tile whose download failed stays fully transparent.
                Assert.Equal(0, blank.GetPixel(128, 128).A);

                // Whatever the failed download left in the cache does not stop a new fetch.
                using (var web = new WebStandIn())
                {
                    UseProxy(web.Port);
                    // A fresh model is built, so nothing from the failed one is reused.
                    IMap again = MapTools.GetModel(MapTools.MapProvider.OpenStreetMap);
                    again.Create(topLeft, botRight);
                    again.GeneratePreview();
                    Assert.True(IsStandInFill(new Bitmap(again.MapPreview()).GetPixel(128, 128)));
                }
            }
            finally
            {
                ForgetTiles(topLeft, botRight, preview.Zoom);
            }
        }

        [Fact]
        public void UploadPostsAndStoresTheAnswer()
        {
            using (var web = new WebStandIn())
            {
                // The file is named after the URL's last segment, and the test expects the server
                // to answer the POST with its contents.
                File.WriteAllText(Path.Combine(web.Folder, "rtdata"), "[{\"ok\":1}]");
                UseProxy(web.Port);
                string output = Path.Combine(web.Folder, "answer.json");
                var req = new TWebReq();
                // The example.com host is not contacted directly; the proxy setting routes the
                // request to the local server, and .Result blocks until the task ends.
                int result = req.StartTaskUploadFileAsync("http://assist.example.com/rtdata", "[ {} ]", output,
                    new List<string> { "Content-Type: application/json" }, "Agent").Result;
                Assert.Equal(0, result);
                Assert.Equal("[{\"ok\":1}]", File.ReadAllText(output));
            }
        }
    }
}
