using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Tools
{
    /// <summary>
    /// String helpers used by VersionNumber. Internal, so it does not clash with the StringUtils of
    /// the parts that use Tools.
    /// </summary>
    internal static class StringUtils
    {
        /// <summary>
        /// Joins the pieces with the separator; with ignoreEmpty set, null and empty pieces are
        /// skipped, so { "", "", "Beta", "GCC" } with "_" gives "Beta_GCC".
        /// </summary>
        public static string Join(IEnumerable<string> pieces, string separator, bool ignoreEmpty)
        {
            if (ignoreEmpty)
                pieces = pieces.Where(p => !string.IsNullOrEmpty(p));
            return string.Join(separator, pieces);
        }

        public static bool Contains(string source, string value, StringComparison comparison)
        {
            return source.IndexOf(value, comparison) >= 0;
        }

        public static bool ContainsAny(string source, string[] values, StringComparison comparison)
        {
            foreach (string value in values)
            {
                if (Contains(source, value, comparison))
                    return true;
            }
            return false;
        }
    }
}
