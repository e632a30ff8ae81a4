using System;
using System.Collections.Generic;

namespace Tools.DictionnaryUtils
{
    /// <summary>
    /// A Dictionary whose Clone gives a new dictionary with the same keys and a copy of each
    /// value: values that are ICloneable are cloned, other values are shared.
    /// </summary>
    [Serializable]
    public class CloneableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public CloneableDictionary()
        {
        }

        public CloneableDictionary<TKey, TValue> Clone()
        {
            CloneableDictionary<TKey, TValue> clone = new CloneableDictionary<TKey, TValue>();
            foreach (KeyValuePair<TKey, TValue> pair in this)
            {
                ICloneable value = pair.Value as ICloneable;
                if (value != null)
                    clone.Add(pair.Key, (TValue)value.Clone());
                else
                    clone.Add(pair.Key, pair.Value);
            }
            return clone;
        }
    }
}
