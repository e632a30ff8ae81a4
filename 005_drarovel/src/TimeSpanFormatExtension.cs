/*
 * Turns a time span into a "remaining" phrase listing the non-zero days, hours and minutes, then
 * the seconds only when they exceed 3.
 */
using System;
using System.Text;

namespace drarovel
{
    public static class TimeSpanFormatExtension
    {
        public static string ToNaturalString(this TimeSpan ts)
        {
            StringBuilder builder = new StringBuilder();

            if (ts.Days > 0)
                builder.AppendFormat("{0} days, ", ts.Days);

            if (ts.Hours > 0)
                builder.AppendFormat("{0} hours, ", ts.Hours);

            if (ts.Minutes > 0)
                builder.AppendFormat("{0} min, ", ts.Minutes);


            // Seconds of 3 or fewer are dropped; with nothing else written the result is "Few
            // seconds remaining". One hour, zero minutes and 2 seconds gives "1 hours, remaining".
            // A negative span writes no parts, so it also gives the few-seconds text.
            if (ts.Seconds > 3)
            {
                builder.AppendFormat("{0} sec ", ts.Seconds);
            }
            else
            {
                if (builder.Length == 0)
                    return "Few seconds remaining";
            }



            builder.Append("remaining");

            return builder.ToString();
        }
    }
}
