using System;
using System.Globalization;

namespace AlraLio
{
    static class TCoordUtilities
    {
        /// <summary>
        /// Conversion degres et minutes decimales en degres decimales
        /// </summary>
        /// <param name="DD">deg decimales</param>
        /// <param name="MM">minute decimal</param>
        /// <param name="dir">direction S/N, E/W</param>
        /// <returns></returns>
        public static double ConvToDecDegrees(String DD, String MM, String dir)
        {
            int sign = 1;
            double d;

            // Invariant culture, so input must use '.' as decimal separator; e.g. "48" and "30.5"
            // give 48.508333.
            d = double.Parse(DD, CultureInfo.InvariantCulture);
            d += double.Parse(MM, CultureInfo.InvariantCulture) / 60;

                        // Only exactly "S" or "W" negates; lowercase or any other text gives a
                        // positive result.
                        if (dir == "S" || dir == "W")
                        {
                            sign = -1;
                        }

            return (d * sign);
        }

        /// <summary>
        /// conversion et extraction de la partie entiere et parti minute 
        /// Commence par un convertion (ConvDecDeg2DDMM)
        /// si position negative retourne la valeur absolue
        /// </summary>
        /// <param name="strdgrIn"></param>
        /// <param name="DD_out"></param>
        /// <param name="MM_out"></param>
        public static void ConvDecDeg2DDMM(String strdgrIn, ref double DD_out, ref double MM_out)
        {
            // The result is always the absolute value; the caller must keep the sign separately,
            // e.g. "-2.5" gives 2 and 30.
            double DegDec = double.Parse(strdgrIn, CultureInfo.CreateSpecificCulture("en-US"));
            // Get the value positiv
            if (DegDec < 0) DegDec = DegDec * (-1);

            DD_out = Math.Truncate(DegDec);
            MM_out = ((DegDec - DD_out) * 60);
        }

        /// <summary>
        /// conversion et extraction de la partie entiere et parti minute 
        /// Commence par un convertion (ConvDecDeg2DDMM)
        /// si position negative retourne la valeur absolue
        /// </summary>
        /// <param name="dgrIn"></param>
        /// <param name="DD_out"></param>
        /// <param name="MM_out"></param>
        public static void ConvDecDeg2DDMM(double dgrIn, ref double DD_out, ref double MM_out)
        {
           
            // Get the value positiv
            if (dgrIn < 0) dgrIn = dgrIn * (-1);

            DD_out = Math.Truncate(dgrIn);
            MM_out = ((dgrIn - DD_out) * 60);
        }

        /// <summary>
        /// Calcul du Signe
        /// </summary>
        /// <param name="Geoid"></param>
        /// <returns></returns>
        public static double SignGeoid(String Geoid)
        {
            if ((Geoid == "S") || (Geoid == "W"))
                return -1;
            else
                return 1;
        }
    }
}
