/*
 * Static helpers that test, merge, copy and compare lists, mostly of strings. Membership is
 * checked with List.Contains, so each check is a linear scan and string matches are exact and
 * case-sensitive. Null lists are tolerated only where a method checks for them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Tools
{
    /// <summary>
    /// A set of helpers for List (add, compare, clone, ...)
    /// </summary>
    public class ToolList
    {
        /// <summary>
        /// Test if all the element of a list are in another
        /// </summary>
        public static bool TL_AllInputListInRefList(List<string> IList, List<string> RefList)
        {
            // An empty input list returns true.
            foreach (string element in IList)
                if (!RefList.Contains(element))
                    return false;
            return true;
        }

        public static bool TL_OneInputListElementInRefList(List<string> IList, List<string> RefList)
        {
            // An empty input list returns false.
            foreach (string element in IList)
                if (RefList.Contains(element))
                    return true;
            return false;
        }
        /// <summary>
        /// Add element of a list that does not belong to the ref list
        /// </summary>
        public static void TL_AddUnexistingElementInRefList(List<string> IList, ref List<string> RefList, bool sorted = false)
        {
            foreach (string element in IList)
                if (!RefList.Contains(element) && element.Trim().Count()>0)
                    RefList.Add(element);
            if (sorted)
                RefList.Sort();
        }

        public static bool TL_ElementOfListAreInString(List<string> patterns, string str)
        {
            // Null or empty inputs return false. Otherwise every pattern must occur as a
            // substring, so ["ab","c"] against "abc" returns true.
            if (patterns == null || patterns.Count == 0 || str == null || str.Count() == 0)
                return false;
            foreach (string pattern in patterns)
                if (!str.Contains(pattern))
                    return false;
            return true;
        }

        /// <summary>
        /// Clone list function
        /// </summary>
        public static List<string> Clone(List<string> src)
        {
            List<string> res = new List<string>();
            // A null source gives an empty list. Items are copied into a new list, so adding to or
            // removing from the result leaves the source unchanged.
            if (src != null)
                foreach (string item in src)
                    res.Add(item);
            return res;
        }
        /// <summary>
        /// Clone list function
        /// </summary>
        public static List<Int32> Clone(List<Int32> src)
        {
            List<Int32> res = new List<Int32>();
            if (src != null)
                foreach (Int32 item in src)
                    res.Add(item);
            return res;
        }
        /// <summary>
        /// Clone list function
        /// </summary>
        public static List<long> Clone(List<long> src)
        {
            List<long> res = new List<long>();
            if (src != null)
                foreach (long item in src)
                    res.Add(item);
            return res;
        }

        public static void AddList2List(ref List<string> list1, List<string> list2, bool no_duplicated = false)
        {
            foreach (string item in list2)
                if (!no_duplicated || !list1.Contains(item))
                    list1.Add(item);
        }

        public static List<string> TL_ExtractCommonItems(List<string> l1, List<string> l2)
        {
            List<string> res = new List<string>();
            // Keeps the order and any repeats of l1.
            foreach (string item in l1)
                if (l2.Contains(item))
                    res.Add(item);
            return res;
        }

        /// <summary>
        /// Compare 2 lists and identify the new elements and the disappearing element
        /// </summary>
        public static bool TL_CompareList(List<string> OriginalList, List<string> NewList, out List<string> LNewELement, out List<string> LDisappearedELement)
        {
            LNewELement = new List<string>();
            LDisappearedELement = new List<string>();

            foreach (string item in OriginalList)
                if (!NewList.Contains(item))
                    LDisappearedELement.Add(item);
            foreach (string item in NewList)
                if (!OriginalList.Contains(item))
                    LNewELement.Add(item);

            // Returns true when the lists differ, the opposite sense of the two-argument overload.
            return LDisappearedELement.Count() > 0 || LNewELement.Count() > 0;
        }

        public static bool TL_CompareList(List<string> OriginalList, List<string> NewList)
        {
            // Compares the lists as sets, ignoring order and repeats, so ["a","a"] and ["a"] match
            // and return true. If either list is null, the result is false.
            if (OriginalList == null || NewList == null)
                return false;

            foreach (string item in OriginalList)
                if (!NewList.Contains(item))
                    return false;
            foreach (string item in NewList)
                if (!OriginalList.Contains(item))
                    return false;
            return true;
        }
    }
}
