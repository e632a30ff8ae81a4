/*
 * Holds the firmware factory settings: a list of sets, each with one Element or the rows of a
 * table, where each Element keeps its type, size, format and values as text in a BaseElem. Numeric
 * values are stored in the element's own Format. GetValue and SetNUMValue convert between HEXA and
 * DECIMAL by parsing to an Int64 with ParseNum and writing it back with FormatNum, both bounded to
 * Size bytes. Floats are stored as invariant decimal text and strings as given. A value change
 * raises ElemValueChanged with the element ID when notification is asked for, and SetDefaultValue
 * raises it whenever it has subscribers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace FactorySettingsLibrary
{
    /// <summary>
    /// FW factory settings description, serialized as is in ConfigFWFactorySettings.xml.
    /// A set (SettingsStructure) holds one element, or the elements of a table.
    /// </summary>
    public class SettingsStruct
    {
        #region TYPES
        /// <summary>
        /// T_NUM, T_ENUM and T_BOOL all take the integer path of GetValue and SetNUMValue; only
        /// T_FLOAT and T_STRING are handled apart.
        /// </summary>
        public enum TYPE
        {
            T_NUM,
            T_ENUM,
            T_FLOAT,
            T_STRING,
            T_BOOL
        }

        /// <summary>
        /// type column of the CSV sheet
        /// </summary>
        public static Dictionary<String, TYPE> TYPEDICTIONNARY = new Dictionary<String, TYPE>
        {
            {"NUM",TYPE.T_NUM},
            {"ENUM",TYPE.T_ENUM},
            {"FLOAT",TYPE.T_FLOAT},
            {"STRING",TYPE.T_STRING},
            {"BOOL",TYPE.T_BOOL},
        };
        #endregion

        #region MEMBERS
        public String binary_version;
        public List<SettingsStructure> LSettings;

        public SettingsStruct()
        {
            LSettings = new List<SettingsStructure>();
        }
        #endregion

        /// <summary>
        /// one element alone, or a table of elements
        /// </summary>
        public class SettingsStructure
        {
            public bool Table;
            public UInt16 FirstID;
            public UInt16 FirstOffset;
            public Int16 SizeTable;
            public List<Element> LElement;

            public SettingsStructure()
            {
                LElement = new List<Element>();
            }
        }

        /// <summary>
        /// bits of an element value
        /// </summary>
        public class BitField
        {
            public enum BTYPE
            {
                INT,
                ENUM
            }

            public UInt32 Mask;
            public String Name;
            public Int32 Offset;
            public BTYPE Type;
            public UInt32 Min;
            public UInt32 Max;
            public String Description;
            public List<Int64> EnumValue;
            public List<String> EnumLabel;

            public BitField()
            {
                EnumValue = new List<Int64>();
                EnumLabel = new List<String>();
            }

            /// <summary>
            /// EnumValue and EnumLabel are parallel lists: index i of one pairs with index i of the
            /// other, so adding to only one list breaks the pairing.
            /// </summary>
            public void AddEnum(Int64 val, String sLabel)
            {
                EnumValue.Add(val);
                EnumLabel.Add(sLabel);
            }
        }

        /// <summary>
        /// type, size and values of an element. Default, min, max and value are strings
        /// written in Format (HEXA or DECIMAL), floats in decimal.
        /// </summary>
        public class BaseElem
        {
            public enum FORMAT
            {
                HEXA,
                DECIMAL
            }

            public TYPE Type;
            public bool Signed;
            /// <summary>
            /// Byte count used by ParseNum and FormatNum for sign extension, masking and hexa
            /// width, e.g. Size 2 gives four hex digits such as 0x00FF.
            /// </summary>
            public UInt16 Size;
            public FORMAT Format;
            public String DefaultValue;
            public String Min;
            public String Max;
            public String Value;
            public List<Int64> EnumValue;
            public List<String> EnumLabel;
            public List<BitField> LBitFields;

            public BaseElem()
            {
                EnumValue = new List<Int64>();
                EnumLabel = new List<String>();
                LBitFields = new List<BitField>();
            }

            public BaseElem(BaseElem b)
            {
                Type = b.Type;
                Signed = b.Signed;
                Size = b.Size;
                Format = b.Format;
                DefaultValue = b.DefaultValue;
                Min = b.Min;
                Max = b.Max;
                Value = b.Value;
                EnumValue = new List<Int64>(b.EnumValue);
                EnumLabel = new List<String>(b.EnumLabel);
                // The list is new but holds the same BitField objects, so a change to a BitField
                // shows in both copies.
                LBitFields = new List<BitField>(b.LBitFields);
            }

            public void AddEnum(Int64 val, String sLabel)
            {
                EnumValue.Add(val);
                EnumLabel.Add(sLabel);
            }

            public void AddBitfield(BitField bf)
            {
                LBitFields.Add(bf);
            }
        }

        /// <summary>
        /// a FW parameter: its id, its place in the configuration block (Offset, in hexa digits) and its value
        /// </summary>
        public class Element
        {
            public UInt16 ID;
            public UInt16 Offset;
            public String Name;
            public String Description;
            public String Group;
            public String Family;
            public bool Visible;
            public bool ReadOnly;
            public BaseElem Base;

            /// <summary>
            /// raised with the element id when the value is set by the user
            /// </summary>
            public event Action<UInt16> ElemValueChanged;

            public Element()
            {
                Base = new BaseElem();
            }

            /// <summary>
            /// copy used to lay down the rows of a table
            /// </summary>
            public Element(Element el)
            {
                ID = el.ID;
                Offset = el.Offset;
                Name = el.Name;
                Description = el.Description;
                Group = el.Group;
                Family = el.Family;
                Visible = el.Visible;
                ReadOnly = el.ReadOnly;
                // Base is copied into new lists, so each table row can hold its own value.
                // Handlers of ElemValueChanged are not carried over to the copy.
                Base = new BaseElem(el.Base);
            }

            #region PROPERTIES
            public TYPE GetElemType
            {
                get { return Base.Type; }
            }

            public bool IsElemReadOnly
            {
                get { return ReadOnly; }
            }

            public bool IsElemVisible
            {
                get { return Visible; }
            }
            #endregion

            #region VALUE
            /// <summary>
            /// value in the element format
            /// </summary>
            public String GetValue()
            {
                return GetValue(Base.Format);
            }

            /// <summary>
            /// value in the given format: hexa numbers are "0x" and 2 digits a byte, strings in hexa are their bytes
            /// </summary>
            public String GetValue(BaseElem.FORMAT OutFormat)
            {
                // A null or empty value gives "" in every format, before any parsing is tried.
                if (String.IsNullOrEmpty(Base.Value))
                    return "";

                switch (Base.Type)
                {
                    case TYPE.T_STRING:
                        if (OutFormat == BaseElem.FORMAT.HEXA)
                        {
                            StringBuilder sb = new StringBuilder();
                            // Each ASCII byte becomes two hex digits with no "0x" prefix, e.g.
                            // "AB" gives "4142". Characters outside ASCII come out as '?' (3F).
                            foreach (byte b in Encoding.ASCII.GetBytes(Base.Value))
                                sb.Append(b.ToString("X2"));
                            return sb.ToString();
                        }
                        return Base.Value;

                    case TYPE.T_FLOAT:
                        Double d = Double.Parse(Base.Value.Trim(), CultureInfo.InvariantCulture);
                        // With Size 4 the value is narrowed to float and its bits are written,
                        // e.g. 1.5 gives 0x3FC00000. Any other Size writes the double's bits with
                        // 2*Size digits, e.g. 0x3FF8000000000000 for 1.5 with Size 8.
                        if (OutFormat == BaseElem.FORMAT.HEXA)
                            return "0x" + (Base.Size == 4 ? BitConverter.ToUInt32(BitConverter.GetBytes((float)d), 0) : BitConverter.DoubleToInt64Bits(d)).ToString("X" + (2 * Base.Size).ToString());
                        return d.ToString(CultureInfo.InvariantCulture);

                    default:
                        return FormatNum(ParseNum(Base.Value, Base.Format), OutFormat);
                }
            }

            /// <summary>
            /// set a number given in hexa
            /// </summary>
            public void SetNUMValue(String value, bool bNotify)
            {
                // The value is assumed to be hexa.
                SetNUMValue(value, BaseElem.FORMAT.HEXA, bNotify);
            }

            /// <summary>
            /// set a number given in InFormat, stored in the element format (floats in decimal)
            /// </summary>
            public void SetNUMValue(String value, BaseElem.FORMAT InFormat, bool bNotify)
            {
                if (Base.Type == TYPE.T_FLOAT)
                {
                    Double d;
                    // Hexa input is read as the 64-bit pattern of a Double, whatever the Size.
                    if (InFormat == BaseElem.FORMAT.HEXA)
                        d = BitConverter.Int64BitsToDouble(Int64.Parse(value.Trim().Replace("0x", ""), NumberStyles.HexNumber));
                    else
                        d = Double.Parse(value.Trim(), CultureInfo.InvariantCulture);
                    Base.Value = d.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    // The value goes through ParseNum and FormatNum, so the stored text is
                    // normalized to the element format. For example, an unsigned Size 1 DECIMAL
                    // element given "0x1F" stores "31".
                    Base.Value = FormatNum(ParseNum(value, InFormat), Base.Format);
                }

                // With bNotify false the value changes silently.
                if (bNotify && ElemValueChanged != null)
                    ElemValueChanged(ID);
            }

            public void SetValueString(String value, bool bNotify)
            {
                // The text is stored as given, with no parsing or format check.
                Base.Value = value;

                if (bNotify && ElemValueChanged != null)
                    ElemValueChanged(ID);
            }

            /// <summary>
            /// The event is raised whenever it has subscribers, with no notify flag as in the other
            /// setters.
            /// </summary>
            public void SetDefaultValue()
            {
                Base.Value = Base.DefaultValue;

                if (ElemValueChanged != null)
                    ElemValueChanged(ID);
            }
            #endregion

            #region CHECKS
            /// <summary>
            /// true if the number given in hexa is within min and max
            /// </summary>
            public bool CheckElemValMinMax(String value)
            {
                // The value is assumed to be hexa.
                return CheckElemValMinMax(value, BaseElem.FORMAT.HEXA);
            }

            public bool CheckElemValMinMax(String value, BaseElem.FORMAT InFormat)
            {
                // The value is read in InFormat, but Min and Max are read in the element's Format.
                // An empty bound leaves that side unlimited, and the comparison is done on signed
                // Int64.
                Int64 val = ParseNum(value, InFormat);

                if (!String.IsNullOrEmpty(Base.Min) && val < ParseNum(Base.Min, Base.Format))
                    return false;
                if (!String.IsNullOrEmpty(Base.Max) && val > ParseNum(Base.Max, Base.Format))
                    return false;

                return true;
            }

            /// <summary>
            /// true if the decimal value is within min and max
            /// </summary>
            public bool CheckElemFloatValMinMax(String value)
            {
                // The value and both bounds are parsed as invariant-culture decimals, and bad text
                // throws a FormatException.
                Double val = Double.Parse(value.Trim(), CultureInfo.InvariantCulture);

                if (!String.IsNullOrEmpty(Base.Min) && val < Double.Parse(Base.Min.Trim(), CultureInfo.InvariantCulture))
                    return false;
                if (!String.IsNullOrEmpty(Base.Max) && val > Double.Parse(Base.Max.Trim(), CultureInfo.InvariantCulture))
                    return false;

                return true;
            }
            #endregion

            #region CONVERSIONS
            /// <summary>
            /// hexa is read on Size bytes, with its sign when the element is signed
            /// </summary>
            private Int64 ParseNum(String value, BaseElem.FORMAT InFormat)
            {
                String s = value.Trim();

                if (InFormat == BaseElem.FORMAT.HEXA)
                {
                    UInt64 u = UInt64.Parse(s.Replace("0x", ""), NumberStyles.HexNumber);
                    // Sign extension: for a signed Size 1 element, "0xFF" gives u = 255, and since
                    // bit 7 is set every higher bit is set too, giving -1. Size 8 is skipped
                    // because the cast to Int64 already carries the sign.
                    if (Base.Signed && Base.Size < 8 && (u & (1UL << (8 * Base.Size - 1))) != 0)
                        u |= ~((1UL << (8 * Base.Size)) - 1);
                    return (Int64)u;
                }

                // Decimal text is parsed with the current culture and without stripping "0x".
                // Unsigned values above Int64.MaxValue become negative here, and FormatNum
                // recovers their bits through the UInt64 cast.
                if (Base.Signed)
                    return Int64.Parse(s);
                return (Int64)UInt64.Parse(s);
            }

            private String FormatNum(Int64 val, BaseElem.FORMAT OutFormat)
            {
                // Only the low Size bytes are kept. For example, -1 with Size 2 gives u = 0xFFFF,
                // printed as "0xFFFF" in hexa, "65535" as unsigned decimal, and "-1" as signed
                // decimal.
                UInt64 u = (UInt64)val;
                if (Base.Size < 8)
                    u &= (1UL << (8 * Base.Size)) - 1;

                if (OutFormat == BaseElem.FORMAT.HEXA)
                    return "0x" + u.ToString("X" + (2 * Base.Size).ToString());

                // Signed decimal prints val as it came, without the Size mask.
                if (Base.Signed)
                    return val.ToString();
                return u.ToString();
            }
            #endregion
        }
    }
}
