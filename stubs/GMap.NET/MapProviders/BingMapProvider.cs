// Stand-in for the GMap.NET library (map control), which no package registry serves here.
// Written from the calls in 003_Tools/src/OnLineMap.cs and 010 FormMap(.Designer).cs only.
namespace GMap.NET.MapProviders
{
    public class BingMapProvider : GMapProvider
    {
        public static readonly BingMapProvider Instance = new BingMapProvider();

        protected BingMapProvider()
        {
        }

        public override string Name { get { return "BingMap"; } }
    }
}
