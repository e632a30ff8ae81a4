/*
 * Converts coordinates between degree and minute pairs and signed decimal degrees.
 */
using System;
using System.Globalization;

namespace Tools
{
    public static class TCoordUtilities
    {
        public static double ConvToDecDegrees(String DD, String MM, String dir)
        {
            int Geoid = 1;
            double DD1 = double.Parse(DD, System.Globalization.CultureInfo.InvariantCulture);
            double MM1 = double.Parse(MM, System.Globalization.CultureInfo.InvariantCulture);
            // Only the exact upper-case letters S and W negate the result, so "48", "30", "S"
            // gives (48 + 30/60) * -1 = -48.5.
            if (dir == "S" || dir == "W")
                Geoid = -1;
            return (DD1 + (MM1 / 60)) * Geoid;
        }

        public static void ConvDecDeg2DDMM(string strdgrIn, ref double DD_out, ref double MM_out)
        {
            // Parsed with en-US rules, so the decimal separator is a point whatever the machine
            // culture.
            double dgrIn = double.Parse(strdgrIn, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
            // The sign is dropped, so -48.5 gives DD 48 and MM 30; callers must keep the
            // hemisphere separately.
            if (dgrIn < 0)
                dgrIn = dgrIn * (-1);
            DD_out = Math.Truncate(dgrIn);
            MM_out = (dgrIn - DD_out) * 60;
        }

        public static void ConvDecDeg2DDMM(double dgrIn, ref double DD_out, ref double MM_out)
        {
            if (dgrIn < 0)
                dgrIn=dgrIn * (-1);
            DD_out = Math.Truncate(dgrIn);
            MM_out = (dgrIn - DD_out) * 60;
        }

        /// <summary>
        /// Transform Geoid in sign -1 for South/West and 1 for North/East
        /// </summary>
        public static double SignGeoid(String Geoid)
        {
            if (Geoid == "S" || Geoid == "W")
                return -1;
            return 1;
        }
    }
}
