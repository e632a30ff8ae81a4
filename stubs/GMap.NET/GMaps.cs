// Stand-in for the GMap.NET library (map control), which no package registry serves here.
// Written from the calls in 003_Tools/src/OnLineMap.cs and 010 FormMap(.Designer).cs only.
namespace GMap.NET
{
    /// <summary>
    /// The process-wide map manager: the tile access mode and the tile cache.
    /// </summary>
    public class GMaps
    {
        private static GMaps _Instance = new GMaps();

        public static GMaps Instance { get { return _Instance; } }

        public AccessMode Mode { get; set; }

        private GMaps()
        {
            Mode = AccessMode.ServerAndCache;
        }

        /// <summary>
        /// Stops filling the tile cache. The stand-in fetches and caches no tiles, so there is
        /// nothing to stop.
        /// </summary>
        public void CancelTileCaching()
        {
        }
    }
}
