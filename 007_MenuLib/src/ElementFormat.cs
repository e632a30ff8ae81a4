/*
 * Wraps one data-model element as an editable menu entry. The constructor copies the element's
 * type, current value, bounds, display format and description out of an FWDataModel.Element. The
 * class then checks, stores and renders edits as decimal or hex text. Every setter follows the
 * same order: compare with the stored value, call UntagModified to invalidate the linked menu tag
 * when the value differs, store the new value, then let ForwardModified raise the _Status event
 * with the result of IsFullFilled. IsFullFilled and UntagModified choose the linked tag by
 * identical rules from the Atomic element's MenuTag list and the IModel tag table. Only the fields
 * that match the TYPE chosen in the constructor carry meaning; the others keep their defaults.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml.XPath;
using System.Xml.Schema;

using FWDataModel;

namespace MenuLib
{
    /// <summary>
    /// One instance per element. BE itself is not kept after construction, so later tag lookups
    /// read the element through AtomicElement.DME.
    /// </summary>
    public class ElementFormat : MenuElementInterface
    {
        private string Name { get; set; }
        private string Description { get; set; }
        /// <summary>
        /// True when the element has a non-empty SetOfValues. The numeric SetValue overloads and
        /// GetIndexValue do work only when this is true.
        /// </summary>
        private bool IsEnum = false;
        /// <summary>
        /// Holds the current unsigned value. ValueMin and ValueMax bound unsigned values and, for
        /// STRING elements, the allowed text length in characters.
        /// </summary>
        private ulong Value = 0;
        private ulong ValueMin = 0;
        private ulong ValueMax = 0;
        /// <summary>
        /// Current value and inclusive bounds for SIGNED elements.
        /// </summary>
        private Int64 SignedValue = 0;
        private Int64 SignedValueMin = 0;
        private Int64 SignedValueMax = 0;
        /// <summary>
        /// Current value and inclusive bounds for FLOAT elements.
        /// </summary>
        private double FloatValue = 0;
        private double FloatMin = 0;
        private double FloatMax = 0;
        /// <summary>
        /// Chosen once in the constructor, and every switch in the class dispatches on it. A
        /// property type that matches none of the constructor's cases leaves it at UNSIGNED, the
        /// enum's zero value.
        /// </summary>
        TYPE type;
        /// <summary>
        /// Affects only how GetValue renders SIGNED and UNSIGNED values; GetHexValue ignores it.
        /// </summary>
        private ElemProperties.FORMAT m_format = ElemProperties.FORMAT.DEC;
        /// <summary>
        /// Assigned only for STRING elements.
        /// </summary>
        private string StringValue;
        /// <summary>
        /// Supplies the tag table read by IsFullFilled and the InvalidateFullfilled call used by
        /// UntagModified.
        /// </summary>
        IModel IMenuModel;

        /// <summary>
        /// Source of the label, and of the MenuTag list and DME properties that the tag logic
        /// reads.
        /// </summary>
        Atomic AtomicElement = null;

        /// <summary>
        /// Adds fct to the invocation list instead of replacing it, so each call registers one more
        /// handler, and a handler added twice runs twice.
        /// </summary>
        public void SetEventHandler(Status fct)
        {
            this._Status = this._Status + fct;
        }

        /// <summary>
        /// Starts with an empty handler so ForwardModified can raise the event without a null
        /// check, even before any handler is added.
        /// </summary>
        public event Status _Status = delegate(Object e, ElementFormatEventArgs r) { };
        public delegate void Status(object sender, ElementFormatEventArgs evt);

        public enum TYPE : int
        {
            UNSIGNED = 0,
            SIGNED = 1,
            STRING = 2,
            FLOAT = 3,
        }

        public string GetName()
        {
            return this.Name;
        }
        /// <summary>
        /// Returns the FORMAT enum as its integer code, the same code SetDisplayFormat reads back.
        /// </summary>
        public int GetDisplayFormat()
        {
            return (int)m_format;
        }

        /// <summary>
        /// 0 selects DEC; any other number, negatives included, selects HEX.
        /// </summary>
        public void SetDisplayFormat(int format)
        {
            if (format == 0)
            {
                m_format = ElemProperties.FORMAT.DEC;
            }
            else
            {
                m_format = ElemProperties.FORMAT.HEX;
            }
        }
        /// <summary>
        /// Attaches Description as a tooltip to ctrl. Nothing happens for a null control or a null
        /// or empty description, and each call creates a new ToolTip object.
        /// </summary>
        public void Tips(Control ctrl)
        {
            if ((ctrl != null) && (Description != null) && (Description.Count() > 0))
            {
                ToolTip t = new ToolTip();
                t.SetToolTip(ctrl, Description);
            }
        }

        /// <summary>
        /// Takes a snapshot of BE, so later changes to BE are not seen here. The casts below unbox
        /// Value, Min and Max, so each must hold the type its case expects: double for FLOAT,
        /// UInt64 for UNSIGNED, Int64 for SIGNED, and a string for a STRING value.
        /// </summary>
        public ElementFormat(FWDataModel.Element BE, Atomic atomic,IModel Imenumodel)
        {
            IMenuModel = Imenumodel;
            AtomicElement = atomic;
            if (BE.CBDID != 0)
            {

                // Prefix the CBD identifier when one is set: CBDID 12 with description "Speed"
                // gives "[CBD-ID 12] Speed".
                Description = String.Format("[CBD-ID {0}] {1}", 
                                BE.CBDID.ToString(),
                                BE.Description);
            }
            else
            {
                Description = BE.Description;
            }
                       

            // An element counts as an enumeration only when SetOfValues is non-null and holds at
            // least one entry.
            IsEnum = (BE.Properties.SetOfValues != null) && BE.Properties.SetOfValues.Count() > 0;
            m_format = BE.Properties.Format;


            // Type is "Unsigned", "Signed", "String" or "Float"
            switch (BE.Properties.Type)
            {
                case USettingsStruct.TYPE.STRING:
                    this.type = TYPE.STRING;
                    this.StringValue = (String)BE.Properties.Value;

                    // Logs the runtime type of Min, which decides the branch below.
                    Tools.TSConsole.WriteLine( BE.Properties.Min.GetType().ToString());
                    // For STRING, Min and Max are length bounds and may arrive boxed as Int64 or
                    // UInt64. A boxed Int64 has to be unboxed as Int64 before converting, so the
                    // runtime type name picks the cast.
                    if (BE.Properties.Min.GetType().ToString().ToUpper() == "SYSTEM.INT64")
                    {
                        this.ValueMin = (UInt64)(Int64)BE.Properties.Min;
                        this.ValueMax = (UInt64)(Int64)BE.Properties.Max;
                    }
                    else {
                        this.ValueMin = (UInt64)BE.Properties.Min;
                        this.ValueMax = (UInt64)BE.Properties.Max;
                    }

                    Name = atomic.GetLabelElement();
                    break;

                case USettingsStruct.TYPE.FLOAT:
                    this.type = TYPE.FLOAT;
                    this.FloatValue = (double)BE.Properties.Value;
                    this.FloatMin = (double)BE.Properties.Min;
                    this.FloatMax = (double)BE.Properties.Max;
                    Name = atomic.GetLabelElement();
                    break;

                case USettingsStruct.TYPE.UNSIGNED:
                    Name = atomic.GetLabelElement();
                    this.type = TYPE.UNSIGNED;
                    this.Value = (UInt64)BE.Properties.Value;
                    this.ValueMin = (UInt64)BE.Properties.Min;
                    this.ValueMax = (UInt64)BE.Properties.Max;
                    // Appends the bit mask shifted to its position, to both description and name:
                    // Mask 0x3 at Offset 4 gives " (M:0x30)". The SIGNED case below does the same.
                    this.Description = this.Description + String.Format(" (M:0x{0})",(BE.Properties.Mask<<BE.Properties.Offset).ToString("X"));
                    this.Name = this.Name + String.Format(" (M:0x{0})", (BE.Properties.Mask << BE.Properties.Offset).ToString("X"));
                    break;

                case USettingsStruct.TYPE.SIGNED:
                    Name = atomic.GetLabelElement();
                    this.type = TYPE.SIGNED;
                    this.SignedValue = (Int64)BE.Properties.Value;
                    this.SignedValueMin = (Int64)BE.Properties.Min;
                    this.SignedValueMax = (Int64)BE.Properties.Max;
                    this.Description = this.Description + String.Format(" (M:0x{0})", (BE.Properties.Mask << BE.Properties.Offset).ToString("X"));
                    this.Name = this.Name + String.Format(" (M:0x{0})", (BE.Properties.Mask << BE.Properties.Offset).ToString("X"));
                    break;
            }
        }

        /// <summary>
        /// Parses SValue according to the element type and reports whether it lies within the
        /// stored bounds, both ends inclusive. The method changes no state, and SetValue calls it
        /// before storing. A format error or overflow lands in the catch and yields false, so bad
        /// text never throws out of here.
        /// </summary>
        public bool CheckValue(string SValue)
        {
            try
            {
                switch (this.type)
                {
                    case TYPE.FLOAT:
                        double doublevalue;
                        // Uses the invariant culture, so a dot is the decimal separator whatever
                        // the user's locale. "1.5" parses, while "1,5" fails because the Float
                        // style allows no thousands separator.
                        doublevalue = double.Parse(SValue, NumberStyles.Float, CultureInfo.InvariantCulture);
                        if ((doublevalue >= this.FloatMin) && (doublevalue <= this.FloatMax))
                        {
                            return true;
                        }
                        break;
                    case TYPE.SIGNED:
                        Int64 int64value;
                        // A lowercase "0x" prefix selects hex: it is removed and the rest is read
                        // as a 64-bit two's-complement pattern, so "0xFFFFFFFFFFFFFFFF" gives -1.
                        // AllowCurrencySymbol does not include AllowLeadingSign, so a leading
                        // minus is stripped, the digits are parsed as positive, and the result is
                        // negated: "-5" becomes 5, then -5.
                        if (SValue.Trim().StartsWith("0x"))
                        {
                            int64value = Int64.Parse(SValue.Trim().Replace("0x", ""), System.Globalization.NumberStyles.HexNumber);
                        }
                        else if (SValue.Trim().StartsWith("-"))
                        {
                            int64value = Int64.Parse(SValue.Trim().Replace("-", ""), System.Globalization.NumberStyles.AllowCurrencySymbol);
                            int64value = -int64value;
                        }
                        else
                        {
                            int64value = Int64.Parse(SValue.Trim(), NumberStyles.AllowCurrencySymbol);
                        }

                        if ((int64value >= this.SignedValueMin) && (int64value <= this.SignedValueMax))
                        {
                            return true;
                        }
                        break;
                    case TYPE.STRING:
                        // For STRING the bounds count characters: with ValueMin 1 and ValueMax 8,
                        // "abc" passes and an empty string fails.
                        if ((SValue.Count() >= (int)this.ValueMin) && (SValue.Count() <= (int)this.ValueMax))
                        {
                            return true;
                        }
                        break;
                    case TYPE.UNSIGNED:
                        UInt64 uint64value;
                        // Same "0x" handling as SIGNED, but with no minus branch, so "-1" fails to
                        // parse and is rejected.
                        if (SValue.Trim().StartsWith("0x"))
                        {
                            uint64value = UInt64.Parse(SValue.Trim().Replace("0x", ""), NumberStyles.HexNumber);
                        }
                        else
                        {
                            uint64value = UInt64.Parse(SValue.Trim(), NumberStyles.AllowCurrencySymbol);
                        }

                        if ((uint64value >= this.ValueMin) && (uint64value <= this.ValueMax))
                        {
                            return true;
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Stores a signed value without any range check, and only for enumeration elements; other
        /// elements return false with nothing changed. The tag is invalidated only when the value
        /// differs, but the event is raised either way.
        /// </summary>
        public bool SetValue(Int64 Value)
        {
            if (IsEnum)
            {
                if (this.SignedValue != Value)
                {
                    UntagModified();
                }

                this.SignedValue = Value;
                ForwardModified();
                return true;
            }
            return false;

        }
        /// <summary>
        /// Unsigned counterpart of the overload above, writing Value. It follows the same
        /// enumeration-only rule and the same invalidate-then-notify order.
        /// </summary>
        public bool SetValue(UInt64 UValue)
        {
            if (IsEnum)
            {
                if (this.Value != UValue)
                {
                    UntagModified();
                }

                this.Value = UValue;
                ForwardModified();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Validates with CheckValue, then parses SValue again into the field for the current type.
        /// Text that fails validation returns false without touching state or raising the event.
        /// After a successful store ForwardModified always runs, even if the value did not change,
        /// while UntagModified runs only on a real change.
        /// </summary>
        public bool SetValue(string SValue)
        {
            try
            {
                if (CheckValue(SValue))
                {
                    switch (this.type)
                    {
                        case TYPE.FLOAT:
                            double floatvalue =  double.Parse(SValue, System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture);
                            if (this.FloatValue != floatvalue)
                            {
                                UntagModified();
                            }

                            this.FloatValue = floatvalue;
                            ForwardModified();
                            return true;
                        case TYPE.SIGNED:
                            if (SValue.Trim().StartsWith("0x"))
                            {
                                if (this.SignedValue != Int64.Parse(SValue.Trim().Replace("0x", ""), System.Globalization.NumberStyles.HexNumber))
                                {
                                    UntagModified();
                                }

                            this.SignedValue = Int64.Parse(SValue.Trim().Replace("0x", ""), System.Globalization.NumberStyles.HexNumber);
                            }
                            else
                            {
                                Int64 signedvalue;
                                if (SValue.Trim().StartsWith("-"))
                                {
                                    signedvalue = Int64.Parse(SValue.Trim().Replace("-", ""), System.Globalization.NumberStyles.AllowCurrencySymbol);
                                    signedvalue = -signedvalue;
                                }
                                else
                                {
                                    signedvalue = Int64.Parse(SValue.Trim(), System.Globalization.NumberStyles.AllowCurrencySymbol);
                                }
                                if (this.SignedValue != signedvalue)
                                {
                                    UntagModified();
                                }

                                this.SignedValue = signedvalue;
                                
                            }
                            ForwardModified();
                            return true;
                        // Compared by string equality, so a change in letter case alone counts as
                        // a modification.
                        case TYPE.STRING:
                            if (this.StringValue != SValue)
                            {
                                UntagModified();
                            }

                            this.StringValue = SValue;
                            ForwardModified();
                            return true;
                        case TYPE.UNSIGNED:
                            if (SValue.Trim().StartsWith("0x"))
                            {
                                if (this.Value != UInt64.Parse(SValue.Trim().Replace("0x", ""), System.Globalization.NumberStyles.HexNumber))
                                {
                                    UntagModified();
                                }

                            this.Value = UInt64.Parse(SValue.Trim().Replace("0x", ""), System.Globalization.NumberStyles.HexNumber);
                            }
                            else
                            {

                                if (this.Value != UInt64.Parse(SValue,System.Globalization.NumberStyles.AllowCurrencySymbol))
                                {
                                    UntagModified();
                                }

                                this.Value = UInt64.Parse(SValue, System.Globalization.NumberStyles.AllowCurrencySymbol);
                            }
                            ForwardModified();
                            return true;
                        default:
                            return false;
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                return false;
            }
        }


        /// <summary>
        /// Renders the current value as text. FLOAT uses the invariant culture. SIGNED and UNSIGNED
        /// follow m_format, with hex adding a "0x" prefix: unsigned 255 gives "0xFF", and signed -1
        /// gives "0xFFFFFFFFFFFFFFFF", which CheckValue parses back to -1. Any exception, such as a
        /// STRING element whose StringValue was never set, returns false.
        /// </summary>
        public bool GetValue(ref string SValue)
        {
            try
            {
                switch (this.type)
                {
                    case TYPE.FLOAT:
                        SValue = this.FloatValue.ToString(CultureInfo.InvariantCulture);
                        return true;
                    case TYPE.SIGNED:
                        if (m_format == ElemProperties.FORMAT.DEC)
                        {
                            SValue = this.SignedValue.ToString();
                        }
                        else
                        {
                            SValue = String.Format("0x{0:X}", this.SignedValue);
                        }
                        return true;
                    case TYPE.STRING:
                        SValue = this.StringValue.ToString();
                        return true;
                    case TYPE.UNSIGNED:
                        if (m_format == ElemProperties.FORMAT.DEC)
                        {
                            SValue = this.Value.ToString();
                        }
                        else
                        {
                            SValue = String.Format("0x{0:X}", this.Value);
                        }
                        return true;
                    default:
                        return false;
                }
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Raw accessors that return their field whatever the element type, so callers check
        /// GetElementType first to know which one is meaningful.
        /// </summary>
        public UInt64 GetUnsignedValue()
        {
            return this.Value;
        }
        public Int64 GetSignedValue()
        {
            return this.SignedValue;
        }
        public string GetStringValue()
        {
            return this.StringValue;
        }
        public double GetFloatValue()
        {
            return this.FloatValue;
        }

        /// <summary>
        /// Only UNSIGNED values come out in hex, as "0x" followed by uppercase digits (255 gives
        /// "0xFF"), regardless of m_format. FLOAT, SIGNED and STRING come back as plain invariant
        /// text.
        /// </summary>
        public bool GetHexValue(ref string SValue)
        {
            try
            {
                switch (this.type)
                {
                    case TYPE.FLOAT:
                        SValue = this.FloatValue.ToString(CultureInfo.InvariantCulture);
                        return true;
                    case TYPE.SIGNED:
                        SValue = this.SignedValue.ToString(CultureInfo.InvariantCulture);
                        return true;
                    case TYPE.STRING:
                        SValue = this.StringValue.ToString(CultureInfo.InvariantCulture);
                        return true;
                    case TYPE.UNSIGNED:
                        SValue = "0x" + this.Value.ToString("X");
                        return true;
                    default:
                    return false;
                }
            }
            catch (Exception e)
            {
                return false;
            }

        }

        public TYPE GetElementType()
        {
            return this.type;
        }

        /// <summary>
        /// A numeric element counts as a bit when its bounds are exactly 0 and 1; FLOAT and STRING
        /// elements never do.
        /// </summary>
        public bool IsBit()
        {
            switch (this.type)
            {
                case TYPE.UNSIGNED: 
                    if ((this.ValueMin == 0) && (this.ValueMax == 1))
                    {
                        return true;
                    }
                    break;
                case TYPE.SIGNED:
                    if ((this.SignedValueMin == 0) && (this.SignedValueMax == 1))
                    {
                        return true;
                    }
                    break;
                default:
                    break;
            }            
            return false;
        }

        /// <summary>
        /// True only for a bit element whose stored value is exactly 1.
        /// </summary>
        public bool IsBitSet()
        {
            if (IsBit())
            {
                switch (this.type)
                {
                    case TYPE.UNSIGNED:
                        return (Value == 1);
                    case TYPE.SIGNED:
                        return (SignedValue == 1);
                    default:
                        break;
                }  
            }
            return false;

        }

        /// <summary>
        /// Writes 1 or 0 to a bit element, with the same invalidate-then-notify order as SetValue.
        /// On a non-bit element it stores nothing and raises no event.
        /// </summary>
        public void BitSet(bool bit)
        {
            if (IsBit())
            {
                switch (this.type)
                {
                    case TYPE.UNSIGNED:
                        if ((Value == 1) != bit)
                        {
                            UntagModified();
                        }
                        if (bit)
                        {
                            Value = 1;
                        }
                        else
                        {
                            Value = 0;
                        }
                        ForwardModified();
                        break;
                    case TYPE.SIGNED:
                        if ((SignedValue == 1) != bit)
                        {
                            UntagModified();
                        }

                        if (bit)
                        {
                            SignedValue = 1;
                        }
                        else
                        {
                            SignedValue = 0;
                        }
                        ForwardModified();
                        break;
                    default:
                        break;
                } 
            }
        }

        /// <summary>
        /// For an enumeration element, looks up the current value in the SetOfValues list held by
        /// AtomicElement.DME and writes the found position to index. A signed value is converted to
        /// UInt64 so one lookup serves both types. A value not found is logged and reported as
        /// index 0, and the method still returns true; only non-enumeration elements return false
        /// and leave index untouched.
        /// </summary>
        public bool GetIndexValue(ref UInt64 index)
        {
            if (IsEnum)
            {
                UInt64 foundindex;
                if (ElemProperties.Enumeration.GetIndexOfValue(out foundindex, (this.type == TYPE.SIGNED) ? (UInt64)this.SignedValue : this.Value, this.AtomicElement.DME.Properties.SetOfValues))
                {
                    index = foundindex;
                }
                else
                {
                    Tools.TSConsole.WriteLine("GetIndexValue KO with parameter " + Name);
                    index = 0;
                }
                
                return true;
            }
            return false;
        }

        /// <summary>
        /// Decides whether the menu tag tied to this element is fulfilled by reading Fullfilled
        /// from the IModel tag table. The tag comes from AtomicElement.MenuTag. If the first entry
        /// starts with "*", the name after the star is used directly, so "*Net" looks up "Net". A
        /// single entry is used as is. With several entries, the element's value picks one by
        /// index. A tag missing from the table, an empty list or any exception yields false.
        /// </summary>
        public bool IsFullFilled()
        {
            try
            {
                
                if ((AtomicElement.MenuTag != null) ||
                    (AtomicElement.MenuTag.Count() > 0))
                {
                    
                    if (AtomicElement.MenuTag.Count() != 0)
                    {
                        if (AtomicElement.MenuTag.ElementAt<string>(0).StartsWith("*"))
                        {
                            return IMenuModel.GetTags()[AtomicElement.MenuTag.ElementAt<string>(0).Substring(1)].Fullfilled;
                        }
                        else if (AtomicElement.MenuTag.Count() == 1)
                        {
                            if (!IMenuModel.GetTags().ContainsKey(AtomicElement.MenuTag.ElementAt<string>(0)))
                            {
                                return false;
                            }
                            else
                            {
                                return IMenuModel.GetTags()[AtomicElement.MenuTag.ElementAt<string>(0)].Fullfilled;
                            }
                        }
                        else
                        {
                            // Several tags means one tag per possible value. The value here is
                            // read from AtomicElement.DME, not from this object's fields.
                            UInt64 index;

                            // An unsigned 0..1 field with no SetOfValues is treated as the
                            // two-entry enumeration {0, 1}, so value 0 selects MenuTag[0] and
                            // value 1 selects MenuTag[1].
                            if ((AtomicElement.DME.Properties.SetOfValues.Count() == 0) &&
                                (AtomicElement.DME.Properties.Type == USettingsStruct.TYPE.UNSIGNED) &&
                                ((UInt64)AtomicElement.DME.Properties.Min == 0) &&
                                ((UInt64)AtomicElement.DME.Properties.Max == 1))
                            {
                                if (ElemProperties.Enumeration.GetIndexOfValue(out index,
                                        (UInt64)AtomicElement.DME.Properties.Value,
                                        new List<ElemProperties.Enumeration>()
                                        {
                                            ElemProperties.Enumeration.FactoryEnumeration("", (UInt64)0),
                                            ElemProperties.Enumeration.FactoryEnumeration("", (UInt64)1)
                                        }))
                                {
                                    if (!IMenuModel.GetTags().ContainsKey(AtomicElement.MenuTag[(int)index]))
                                    {
                                        return false;
                                    }
                                    else
                                    {
                                        return IMenuModel.GetTags()[AtomicElement.MenuTag[(int)index]].Fullfilled;
                                    }
                                }
                                else
                                {
                                    Tools.TSConsole.WriteLine("IsFullFilled KO");
                                }
                            }
                            else
                            {
                                // Otherwise the index that GetIndexOfValue finds for the value in
                                // SetOfValues selects the tag. A lookup miss is only logged and
                                // falls through to false.
                                if (ElemProperties.Enumeration.GetIndexOfValue(out index, Convert.ToUInt64(AtomicElement.DME.Properties.Value), AtomicElement.DME.Properties.SetOfValues))
                                {
                                    if (!IMenuModel.GetTags().ContainsKey(AtomicElement.MenuTag[(int)index]))
                                    {
                                        return false;
                                    }
                                    else
                                    {
                                        return IMenuModel.GetTags()[AtomicElement.MenuTag[(int)index]].Fullfilled;
                                    }
                                }
                                else
                                {
                                    Tools.TSConsole.WriteLine("IsFullFilled KO");
                                }
                            }
                        }
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Uses the same tag selection as IsFullFilled and calls InvalidateFullfilled on the chosen
        /// tag. Returns true only when a tag was invalidated. A tag missing from the table, an
        /// empty list, a lookup miss or an exception returns false. Keep its rules in step with
        /// IsFullFilled so that the tag invalidated is the same tag that is later checked.
        /// </summary>
        public bool UntagModified()
        {
            try
            {
                if ((AtomicElement.MenuTag != null) ||
                    (AtomicElement.MenuTag.Count() > 0))
                {

                    if (AtomicElement.MenuTag.Count() != 0)
                    {
                        if (AtomicElement.MenuTag.ElementAt<string>(0).StartsWith("*"))
                        {
                            IMenuModel.InvalidateFullfilled(AtomicElement.MenuTag.ElementAt<string>(0).Substring(1));
                            return true;
                        }
                        else if (AtomicElement.MenuTag.Count() == 1)
                        {
                            if (!IMenuModel.GetTags().ContainsKey(AtomicElement.MenuTag.ElementAt<string>(0)))
                            {
                                return false;
                            }
                            else
                            {
                                IMenuModel.InvalidateFullfilled(AtomicElement.MenuTag.ElementAt<string>(0));
                                return true;
                            }
                        }
                        else
                        {
                            UInt64 index;

                            if ((AtomicElement.DME.Properties.SetOfValues.Count() == 0) &&
                                (AtomicElement.DME.Properties.Type == USettingsStruct.TYPE.UNSIGNED) &&
                                 ((UInt64)AtomicElement.DME.Properties.Min == 0) &&
                                 ((UInt64)AtomicElement.DME.Properties.Max == 1))
                            {
                                if (ElemProperties.Enumeration.GetIndexOfValue(out index,
                                        (UInt64)AtomicElement.DME.Properties.Value,
                                        new List<ElemProperties.Enumeration>()
                                        {
                                            ElemProperties.Enumeration.FactoryEnumeration("", (UInt64)0),
                                            ElemProperties.Enumeration.FactoryEnumeration("", (UInt64)1)
                                        }))
                                {
                                    if (!IMenuModel.GetTags().ContainsKey(AtomicElement.MenuTag[(int)index]))
                                    {
                                        return false;
                                    }
                                    else
                                    {
                                        IMenuModel.InvalidateFullfilled(AtomicElement.MenuTag[(int)index]);
                                        return true;
                                    }
                                }
                                else
                                {
                                    Tools.TSConsole.WriteLine("IsFullFilled KO");
                                }
                            }
                            else
                            {

                                if (ElemProperties.Enumeration.GetIndexOfValue(out index, Convert.ToUInt64(AtomicElement.DME.Properties.Value), AtomicElement.DME.Properties.SetOfValues))
                                {
                                    if (!IMenuModel.GetTags().ContainsKey(AtomicElement.MenuTag[(int)index]))
                                    {
                                        return false;
                                    }
                                    else
                                    {
                                        IMenuModel.InvalidateFullfilled(AtomicElement.MenuTag[(int)index]);
                                        return true;
                                    }
                                }
                                else
                                {
                                    Tools.TSConsole.WriteLine("IsFullFilled KO");
                                }
                            }
                        }
                    }
                }

                return false;

            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Raises _Status with this element and a fresh IsFullFilled result. Setters call it after
        /// storing, so handlers see the fulfilment state that follows the change.
        /// </summary>
        private void ForwardModified()
        {               
            _Status(this, new ElementFormatEventArgs(this, IsFullFilled()));
        }
    }
}
