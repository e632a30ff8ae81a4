// Stand-in for the GMap.NET library (map control), which no package registry serves here.
// Written from the calls in 003_Tools/src/OnLineMap.cs and 010 FormMap(.Designer).cs only.
namespace GMap.NET
{
    /// <summary>
    /// How the mouse wheel zooms: MousePositionAndCenter keeps the point under the mouse and
    /// makes it the new centre.
    /// </summary>
    public enum MouseWheelZoomType
    {
        MousePositionAndCenter
    }
}
