using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace AlraLio.Utils
{
    public static class StringUtils
    {
        /// <summary>
        /// Joins the strings with the separator; empty strings are left out when skipEmpty is set.
        /// </summary>
        public static string Join(IEnumerable<string> values, string separator, bool skipEmpty)
        {
            if (values == null)
                return "";
            IEnumerable<string> kept = skipEmpty ? values.Where(s => !string.IsNullOrEmpty(s)) : values;
            return string.Join(separator, kept);
        }

        /// <summary>
        /// True when value holds toFind, compared with the given rule.
        /// </summary>
        public static bool Contains(string value, string toFind, StringComparison comparison)
        {
            if (value == null || toFind == null)
                return false;
            return value.IndexOf(toFind, comparison) >= 0;
        }

        /// <summary>
        /// True when value holds at least one of the strings to find.
        /// </summary>
        public static bool ContainsAny(string value, IEnumerable<string> toFind, StringComparison comparison)
        {
            if (toFind == null)
                return false;
            return toFind.Any(s => Contains(value, s, comparison));
        }

        /// <summary>
        /// True when the text reads as a double, with the invariant culture ('.' as decimal point)
        /// or the current one.
        /// </summary>
        public static bool CanParseDouble(string value, bool invariantCulture)
        {
            double result;
            return double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands,
                invariantCulture ? CultureInfo.InvariantCulture : CultureInfo.CurrentCulture, out result);
        }
    }
}
