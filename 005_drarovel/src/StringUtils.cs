using System;

namespace drarovel
{
    internal static class StringUtils
    {
        /// <summary>
        /// Trailing characters that do not fill a whole chunk make a shorter last chunk; a size of
        /// 0 divides by zero.
        /// </summary>
        public static String[] Split(this String str, int SubStringSize)
        {
            String[] list = new String[(str.Length + SubStringSize - 1) / SubStringSize];
            int index = 0;
            for (int j = 0; j < str.Length; j += SubStringSize, index++)
            {
                list[index] = str.Substring(j, Math.Min(SubStringSize, str.Length - j));
            }

            return list;

        }

    }
}
