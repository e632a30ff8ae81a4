using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace FWDataModel
{
    /// <summary>
    /// Properties of a data-model element: its value and the rules the value follows (type,
    /// range, set of values), and where it sits in its firmware parameter (offset, mask, size).
    /// </summary>
    [Serializable()]
    public class ElemProperties
    {
        /// <summary>
        /// Display format of a value. STANDARD is decimal and HEXA hexadecimal, the names the
        /// data-model file uses; DEC and HEX are the names of the menus.
        /// </summary>
        public enum FORMAT
        {
            DEC = 0,
            HEX = 1,
            STANDARD = DEC,
            HEXA = HEX,
        }

        /// <summary>
        /// One entry of a set of values: the label shown and the value stored.
        /// </summary>
        [Serializable()]
        public class Enumeration
        {
            public string Label { get; set; }
            public UInt64 Value { get; set; }

            public Enumeration()
            {
            }

            public static Enumeration FactoryEnumeration(string label, UInt64 value)
            {
                Enumeration e = new Enumeration();
                e.Label = label;
                e.Value = value;
                return e;
            }

            /// <summary>
            /// Pairs labels and values by position; a null list gives an empty set.
            /// </summary>
            public static List<Enumeration> FactoryEnumeration(List<string> LLabel, List<UInt64> LValue)
            {
                List<Enumeration> LEnum = new List<Enumeration>();
                if (LLabel == null || LValue == null)
                {
                    return LEnum;
                }
                for (int i = 0; i < LLabel.Count && i < LValue.Count; i++)
                {
                    LEnum.Add(FactoryEnumeration(LLabel[i], LValue[i]));
                }
                return LEnum;
            }

            /// <summary>
            /// Gives the position of value in the set; false (and index 0) when it is not there.
            /// </summary>
            public static bool GetIndexOfValue(out UInt64 index, UInt64 value, List<Enumeration> LEnum)
            {
                index = 0;
                if (LEnum == null)
                {
                    return false;
                }
                for (int i = 0; i < LEnum.Count; i++)
                {
                    if (LEnum[i].Value == value)
                    {
                        index = (UInt64)i;
                        return true;
                    }
                }
                return false;
            }
        } // class

        #region Properties
        public object Value { get; set; }
        public object DefaultValue { get; set; }
        public object Min { get; set; }
        public object Max { get; set; }
        public USettingsStruct.TYPE Type { get; set; }
        public FORMAT Format { get; set; }
        public List<Enumeration> SetOfValues { get; set; }
        /// <summary>
        /// Image files of the set of values, one a value, in the same order.
        /// </summary>
        public List<string> EnumPath { get; set; }
        public UInt16 Size { get; set; }
        public int Offset { get; set; }
        public UInt64 Mask { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }

        public bool IsEnumPath
        {
            get { return (EnumPath != null) && (EnumPath.Count > 0); }
        }

        public bool IsEnumeration
        {
            get { return (SetOfValues != null) && (SetOfValues.Count > 0); }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// A new element is an unsigned integer of value 0 with the whole UInt64 range.
        /// </summary>
        public ElemProperties()
        {
            Type = USettingsStruct.TYPE.TYPE_INTEGER;
            Format = FORMAT.DEC;
            Value = (UInt64)0;
            DefaultValue = (UInt64)0;
            Min = (UInt64)0;
            Max = UInt64.MaxValue;
            SetOfValues = new List<Enumeration>();
            EnumPath = new List<string>();
        }
        #endregion

        #region Enumerations
        public void AddEnum(UInt64 value, string label)
        {
            SetOfValues.Add(Enumeration.FactoryEnumeration(label, value));
        }

        public void AddEnum(UInt64 value, string label, string path)
        {
            SetOfValues.Add(Enumeration.FactoryEnumeration(label, value));
            EnumPath.Add(path);
        }

        public void AddEnum(int value, string label, string path)
        {
            AddEnum((UInt64)value, label, path);
        }

        /// <summary>
        /// Adds the entries of a menu line. An entry is "label=value" (value in decimal or 0x hex)
        /// or a bare label, which takes its position as value. kind names the element type
        /// (a USettingsStruct.TYPE name); any other word keeps the type, and the element becomes
        /// an integer ranging over the values added.
        /// </summary>
        public void AddEnum(List<string> LItems, string kind)
        {
            USettingsStruct.TYPE type;
            if (kind != null && Enum.TryParse(kind.Trim(), out type))
            {
                Type = type;
            }
            else
            {
                Type = USettingsStruct.TYPE.TYPE_INTEGER;
            }

            UInt64 index = 0;
            foreach (string item in LItems)
            {
                string[] bits = item.Split('=');
                UInt64 value = index;
                if (bits.Length > 1)
                {
                    value = ParseUnsigned(bits[1]);
                }
                AddEnum(value, bits[0].Trim());
                index++;
            }

            if (IsEnumeration)
            {
                Min = SetOfValues.Min(e => e.Value);
                Max = SetOfValues.Max(e => e.Value);
                Value = SetOfValues[0].Value;
                DefaultValue = SetOfValues[0].Value;
            }
        }
        #endregion

        #region Value rules
        /// <summary>
        /// Converts value (text or number) to the element's type and checks it against the
        /// range, the set of values and, for text, the length range. Integers accept "0x" hex
        /// text.
        /// </summary>
        internal bool CheckValue(object value, out object converted)
        {
            converted = null;
            try
            {
                switch (Type)
                {
                    case USettingsStruct.TYPE.TYPE_LITTERAL:
                        string s = (value == null) ? "" : value.ToString();
                        if ((UInt64)s.Length < Convert.ToUInt64(Min) || (UInt64)s.Length > Convert.ToUInt64(Max))
                        {
                            return false;
                        }
                        converted = s;
                        return true;

                    case USettingsStruct.TYPE.TYPE_FLOAT:
                        double d;
                        if (value is string)
                        {
                            d = double.Parse(((string)value).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                        }
                        if (d < Convert.ToDouble(Min) || d > Convert.ToDouble(Max))
                        {
                            return false;
                        }
                        converted = d;
                        return true;

                    case USettingsStruct.TYPE.TYPE_BITMAP:
                    case USettingsStruct.TYPE.UINT32:
                        Int64 l;
                        if (value is string)
                        {
                            string t = ((string)value).Trim();
                            if (t.StartsWith("0x") || t.StartsWith("0X"))
                            {
                                l = Int64.Parse(t.Substring(2), NumberStyles.HexNumber);
                            }
                            else
                            {
                                l = Int64.Parse(t, NumberStyles.Integer, CultureInfo.InvariantCulture);
                            }
                        }
                        else if (value is UInt64)
                        {
                            l = unchecked((Int64)(UInt64)value);
                        }
                        else
                        {
                            l = Convert.ToInt64(value);
                        }
                        if (l < Convert.ToInt64(Min) || l > Convert.ToInt64(Max))
                        {
                            return false;
                        }
                        if (IsEnumeration && !SetOfValues.Any(e => e.Value == unchecked((UInt64)l)))
                        {
                            return false;
                        }
                        converted = l;
                        return true;

                    default:
                        UInt64 u;
                        if (value is string)
                        {
                            u = ParseUnsigned((string)value);
                        }
                        else
                        {
                            u = Convert.ToUInt64(value);
                        }
                        if (u < Convert.ToUInt64(Min) || u > Convert.ToUInt64(Max))
                        {
                            return false;
                        }
                        if (IsEnumeration && !SetOfValues.Any(e => e.Value == u))
                        {
                            return false;
                        }
                        converted = u;
                        return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        internal static UInt64 ParseUnsigned(string text)
        {
            string t = text.Trim();
            if (t.StartsWith("0x") || t.StartsWith("0X"))
            {
                return UInt64.Parse(t.Substring(2), NumberStyles.HexNumber);
            }
            return UInt64.Parse(t, NumberStyles.None, CultureInfo.InvariantCulture);
        }
        #endregion

        #region Display
        /// <summary>
        /// The label when the value is one of the set, else the value in its format: "0x1F" for
        /// HEXA, "31" for STANDARD.
        /// </summary>
        public string FormatValueToString()
        {
            if (Value == null)
            {
                return "";
            }
            switch (Type)
            {
                case USettingsStruct.TYPE.TYPE_LITTERAL:
                    return Value.ToString();
                case USettingsStruct.TYPE.TYPE_FLOAT:
                    return Convert.ToDouble(Value).ToString(CultureInfo.InvariantCulture);
                default:
                    UInt64 index;
                    UInt64 raw = (Value is Int64) ? unchecked((UInt64)(Int64)Value) : Convert.ToUInt64(Value);
                    if (IsEnumeration && Enumeration.GetIndexOfValue(out index, raw, SetOfValues))
                    {
                        return SetOfValues[(int)index].Label;
                    }
                    if (Format == FORMAT.HEXA)
                    {
                        return "0x" + raw.ToString("X");
                    }
                    return Value.ToString();
            }
        }

        /// <summary>
        /// Bits the element takes in its parameter, for example "[7:4]" for mask 0xF at offset 4;
        /// "[4]" for a single bit. With no mask the size (in bytes) gives the width.
        /// </summary>
        public string BitRangeToString()
        {
            int width = 0;
            UInt64 m = Mask;
            while (m != 0)
            {
                width++;
                m >>= 1;
            }
            if (width == 0)
            {
                width = Size * 8;
            }
            if (width <= 1)
            {
                return string.Format("[{0}]", Offset);
            }
            return string.Format("[{0}:{1}]", Offset + width - 1, Offset);
        }
        #endregion

        internal ElemProperties Clone()
        {
            ElemProperties p = (ElemProperties)MemberwiseClone();
            p.SetOfValues = new List<Enumeration>(SetOfValues);
            p.EnumPath = new List<string>(EnumPath);
            return p;
        }
    } // class
} // namespace
