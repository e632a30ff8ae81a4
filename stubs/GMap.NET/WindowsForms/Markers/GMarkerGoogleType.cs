// Stand-in for the GMap.NET library (map control), which no package registry serves here.
// Written from the calls in 003_Tools/src/OnLineMap.cs and 010 FormMap(.Designer).cs only.
namespace GMap.NET.WindowsForms.Markers
{
    /// <summary>
    /// Colour and size of a GMarkerGoogle: a plain name is a pin, _small a small pin, _dot a dot.
    /// </summary>
    public enum GMarkerGoogleType
    {
        blue,
        orange,
        yellow,
        pink,
        red,
        green,
        purple,
        lightblue,
        blue_small,
        yellow_small,
        orange_small,
        red_small,
        green_small,
        purple_small,
        black_small,
        pink_dot,
        lightblue_dot
    }
}
