using System;
using System.Text;

namespace AlraLio
{
    /// <summary>
    /// Text helpers of the port detection.
    /// </summary>
    public static class ToolString
    {
        /// <summary>
        /// Decodes a string of hexadecimal byte pairs into the text they stand for: "24475047" gives
        /// "$GPG". A trailing odd digit, or a pair that is not hexadecimal, is skipped.
        /// </summary>
        public static StringBuilder ConvertHEXAString2String(string HexaString)
        {
            StringBuilder sb = new StringBuilder(HexaString.Length / 2);
            for (int i = 0; i + 1 < HexaString.Length; i += 2)
            {
                byte value;
                if (Byte.TryParse(HexaString.Substring(i, 2), System.Globalization.NumberStyles.HexNumber, null, out value))
                    sb.Append((char)value);
            }
            return sb;
        }
    }
}
