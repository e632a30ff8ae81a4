using System;
using System.Collections.Generic;

namespace AlraLio
{
    public static class StringExtensions
    {
        /// <summary>
        /// First letter upper case, the others lower case: "beta" gives "Beta"
        /// </summary>
        public static string Capitalize(this string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            return value.Substring(0, 1).ToUpper() + value.Substring(1).ToLower();
        }

        /// <summary>
        /// Index just after the last match of any of the patterns, or -1 when none is found:
        /// "C:\tools\a.exe -v" with ".exe" gives 14
        /// </summary>
        public static int GetLastIndexofListInString(this string value, IEnumerable<string> patterns)
        {
            int result = -1;
            foreach (string pattern in patterns)
            {
                int index = value.LastIndexOf(pattern, StringComparison.OrdinalIgnoreCase);
                if (index >= 0 && index + pattern.Length > result)
                    result = index + pattern.Length;
            }
            return result;
        }
    }
}
