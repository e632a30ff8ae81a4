// Stand-in for the GMap.NET library (map control), which no package registry serves here.
// Written from the calls in 003_Tools/src/OnLineMap.cs and 010 FormMap(.Designer).cs only.
using System.Net;

namespace GMap.NET.MapProviders
{
    /// <summary>
    /// A source of map tiles. The stand-in only names it; no tile is requested.
    /// </summary>
    public abstract class GMapProvider
    {
        /// <summary>
        /// Proxy for tile requests, kept for the callers that set it.
        /// </summary>
        public static IWebProxy WebProxy { get; set; }

        public abstract string Name { get; }

        public override string ToString()
        {
            return Name;
        }
    }
}
