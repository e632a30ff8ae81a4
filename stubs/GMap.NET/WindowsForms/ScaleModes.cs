// Stand-in for the GMap.NET library (map control), which no package registry serves here.
// Written from the calls in 003_Tools/src/OnLineMap.cs and 010 FormMap(.Designer).cs only.
namespace GMap.NET.WindowsForms
{
    /// <summary>
    /// How zoom values are used: Integer rounds the zoom to whole levels.
    /// </summary>
    public enum ScaleModes
    {
        Integer
    }
}
