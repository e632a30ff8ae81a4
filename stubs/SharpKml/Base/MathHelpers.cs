// Stand-in for the SharpKml library (KML writer), which no package registry serves here.
// Only the members drarovel calls, written from those callers; it writes KML 2.2 XML.
using System;

namespace SharpKml.Base
{
    public static class MathHelpers
    {
        public static double DegreesToRadians(this double degrees)
        {
            return degrees * Math.PI / 180.0;
        }

        public static double RadiansToDegrees(this double radians)
        {
            return radians * 180.0 / Math.PI;
        }
    }
}
