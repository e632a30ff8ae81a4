using System;
using System.Text;

namespace AlraLio
{
    public static class ToolString
    {
        /// <summary>
        /// Text of a string of hexadecimal byte pairs: "24474E" gives "$GN"; a trailing odd digit
        /// is ignored
        /// </summary>
        public static string ConvertHEXAString2String(string hexa)
        {
            StringBuilder sb = new StringBuilder(hexa.Length / 2);
            for (int i = 0; i + 1 < hexa.Length; i += 2)
            {
                sb.Append((char)Convert.ToByte(hexa.Substring(i, 2), 16));
            }
            return sb.ToString();
        }
    }
}
