/*
 * Extension helpers over lists, arrays, sequences and dictionaries. They join items into text,
 * apply an action to each element, find the spread of each component of short triples, get or
 * create dictionary entries, and write lists and string-keyed dictionaries as JSON-like text. The
 * two ToJSON methods call each other for nested Dictionary<string, object> and List<object>
 * values.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using drarovel;
using System.Globalization;

using drarovel.Diagnosis.Report;
using drarovel.Diagnosis;

namespace drarovel
{
    internal static class ListExtension
    {
        /// <summary>
        /// Appends every item but the last, each followed by the glue, then the last item; [1, 2,
        /// 3] with ", " gives "1, 2, 3". A null or empty glue joins with nothing. An empty list
        /// fails on the read at index -1.
        /// </summary>
        public static string Join<T>(this IList<T> list, string glue)
        {
            StringBuilder builder = new StringBuilder();

            for (int i = 0; i < list.Count - 1; i++)
            {
                builder.Append(list[i].ToString());
                if (glue != null && glue.Length > 0)
                    builder.Append(glue);
            }

            builder.Append(list[list.Count - 1]);

            return builder.ToString();
        }

        /// <summary>
        /// Skips items whose text is blank after trimming, and leaves out the glue before a blank
        /// last item. ["a", " ", "b"] with "," gives "a,b", and ["a", "b", ""] also gives "a,b". An
        /// empty array throws when the last item is read.
        /// </summary>
        public static string Join<T>(this T[] list, string glue)
        {
            StringBuilder builder = new StringBuilder();


            // Read before the loop so the loop can tell whether a glue is needed after the
            // second-to-last item.
            string LastItem = list[list.Length - 1].ToString();

            for (int i = 0; i < list.Length - 1; i++)
            {
                string item = list[i].ToString();

                if (item.Trim() != "")
                {
                    builder.Append(item);
                    if (glue != null && glue.Length > 0)
                    {
                        if (i < list.Length - 2 || LastItem.Trim() != "")
                            builder.Append(glue);
                    }
                }

            }

            if (LastItem.Trim() != "")
                builder.Append(LastItem);



            return builder.ToString();
        }

        /// <summary>
        /// Runs the action eagerly over the whole sequence and returns the same sequence so calls
        /// can chain. A null sequence returns null without calling the action.
        /// </summary>
        public static IEnumerable<T> ForEach<T>(this IEnumerable<T> enumerable, Action<T> action)
        {
            if (enumerable == null)
                return null;
            foreach (var val in enumerable)
                action(val);

            return enumerable;
        }

        /// <summary>
        /// Returns, for each of the three components, the largest minus the smallest value in the
        /// list; (1, 5, -2) and (4, 3, 0) give (3, 2, 2). The cast to short wraps spreads above
        /// 32767: max 32767 and min -32768 give -1. An empty list computes -65535, which wraps to
        /// 1.
        /// </summary>
        public static Tuple<short, short, short> Delta(this IList<Tuple<short, short, short>> list)
        {
            // Minimums start at the largest short and maximums at the smallest, so the first tuple
            // sets both.
            short Item1Min = short.MaxValue;
            short Item2Min = short.MaxValue;
            short Item3Min = short.MaxValue;

            short Item1Max = short.MinValue;
            short Item2Max = short.MinValue;
            short Item3Max = short.MinValue;

            list.ForEach(t =>
            {

                if (t.Item1 < Item1Min)
                    Item1Min = t.Item1;

                if (t.Item1 > Item1Max)
                    Item1Max = t.Item1;

                if (t.Item2 < Item2Min)
                    Item2Min = t.Item2;

                if (t.Item2 > Item2Max)
                    Item2Max = t.Item2;

                if (t.Item3 < Item3Min)
                    Item3Min = t.Item3;

                if (t.Item3 > Item3Max)
                    Item3Max = t.Item3;
            });

            return new Tuple<short, short, short>((short)(Item1Max - Item1Min), (short)(Item2Max - Item2Min), (short)(Item3Max - Item3Min));
        }


        /// <summary>
        /// Get-or-add: a missing key gets a new TValue stored under it and returned, so later calls
        /// with that key return the same instance. A null key throws from the dictionary.
        /// </summary>
        public static TValue Get<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key) where TValue : class, new()
        {
            if (dict.ContainsKey(key) == false)
            {

                TValue val = new TValue();
                dict.Add(key, val);
                return val;
            }
            else
            {
                return dict[key];
            }
        }

        /// <summary>
        /// The same get-or-add for OdoStatInfo values keyed by long. It is chosen over the generic
        /// overload for a Dictionary&lt;long, OdoStatInfo&gt; because the non-generic method is the
        /// better match.
        /// </summary>
        public static OdoStatInfo Get(this Dictionary<long, OdoStatInfo> dict, long key)
        {
            if (dict.ContainsKey(key) == false)
            {

                OdoStatInfo val = new OdoStatInfo();
                dict.Add(key, val);
                return val;
            }
            else
            {
                return dict[key];
            }

        }


        /// <summary>
        /// Strings are quoted without escaping. Int, long and double use the invariant culture, so
        /// 1.5 stays "1.5", and booleans become lowercase. Nested dictionaries and lists are
        /// written recursively. Any other item, including null, writes nothing but still gets its
        /// comma, so ["a", null, 2] gives ["a",,2].
        /// </summary>
        public static string ToJSON(this IList list)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("[");

            int count = list.Count;
            int lastIndex = count - 1;

            for (int i = 0; i < count; i++)
            {
                var item = list[i];

                if (item is string)
                {
                    builder.AppendFormat("\"{0}\"", item);
                }
                else if (item is int || item is long || item is double)
                {
                    builder.Append(String.Format(CultureInfo.InvariantCulture, "{0}", item));
                }
                else if (item is bool)
                {
                    builder.Append((bool)item ? "true" : "false");
                }
                else if (item is Dictionary<string, object>)
                {
                    if (item is Dictionary<string, object>)
                        builder.Append(ToJSON(item as Dictionary<string, object>));
                }
                else if (item is List<object>)
                {
                    if (item is List<object>)
                        builder.Append(ToJSON(item as List<object>));
                }
                if (i < lastIndex)
                {
                    builder.Append(",");
                }
            }

            builder.Append("]");
            return builder.ToString();
        }

        /// <summary>
        /// Keys are written bare with ": " after them, so {"n": 1, "ok": true} gives {n: 1,ok:
        /// true}. Values follow the same type rules as the list form, and an unhandled type leaves
        /// nothing after the colon.
        /// </summary>
        public static string ToJSON(this IDictionary<string, object> dict)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("{");

            // i counts entries so no comma follows the last one. lastIndex is -1 for an empty
            // dictionary, which gives {}.
            int i = 0;
            int lastIndex = dict.Count - 1;

            foreach (var item in dict)
            {
                string val = null;

                if (item.Value is string)
                {
                    val = string.Format("\"{0}\"", item.Value);
                }
                else if (item.Value is int || item.Value is long || item.Value is double)
                {
                    val = String.Format(CultureInfo.InvariantCulture, "{0}", item.Value);
                }
                else if (item.Value is bool)
                {
                    val = (bool)item.Value ? "true" : "false";
                }
                else if (item.Value is Dictionary<string, object>)
                {
                    if (item.Value is Dictionary<string, object>)
                        val = ToJSON(item.Value as Dictionary<string, object>);
                }
                else if (item.Value is List<object>)
                {
                    if (item.Value is List<object>)
                        val = ToJSON(item.Value as List<object>);
                }

                builder.AppendFormat("{0}: {1}", item.Key, val);
                if (i < lastIndex)
                {
                    builder.Append(",");
                }
                i++;
            }

            builder.Append("}");

            return builder.ToString();
        }
    }
}
