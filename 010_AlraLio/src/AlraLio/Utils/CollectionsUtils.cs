using System;
using System.Collections.Generic;

namespace AlraLio.Utils
{
    public static class CollectionsUtils
    {
        /// <summary>
        /// The items joined with the separator
        /// </summary>
        public static string Join<T>(IEnumerable<T> items, string separator)
        {
            if (items == null)
                return "";
            return string.Join(separator, items);
        }
    }
}
