using System;
using System.Windows.Forms;
using FWDataModel;

namespace MenuLib
{
    /// <summary>
    /// This interface defines the API need by the SubMenu and other Widget to handle element
    /// </summary>
    public interface MenuElementInterface
    {
        #region Interface Methods
        /// <summary>
        /// Set of methods to drive element attached to the SubMenu instance
        /// </summary>

        // Methods for value handling
        // Check validity of a value
        bool CheckValue(string SValue);
        /// <summary>
        /// Set the value as defined by the SValue
        /// Beware of the Type of SValue <=> value.GetType()
        /// </summary>
        /// <param name="SValue">The new value to set</param>
        /// <returns>true is correctly set, else false</returns>
        bool SetValue(string SValue);
        /// <summary>
        /// Signed and unsigned overloads let a caller pass a number without going through text.
        /// </summary>
        bool SetValue(long Value);
        bool SetValue(ulong UValue);
        /// <summary>
        /// Get the value of element
        /// The format of the value is a string for display for example
        /// Beware of the Type of SValue <=> value.GetType()
        /// </summary>
        /// <param name="SValue">The value to return</param>
        /// <returns>True if correctly got, else false </returns>
        bool GetValue(ref string SValue);
        /// <summary>
        /// Get the hex value of element
        /// The format of the value is a string for display for example
        /// </summary>
        /// <param name="SValue">The value to return</param>
        /// <returns>True if correctly got, else false </returns>
        bool GetHexValue(ref string SValue);
        /// <summary>
        /// Get the index value of element
        /// </summary>
        /// <param name="index">The value to return</param>
        /// <returns>True if correctly got, else false </returns>
        bool GetIndexValue(ref ulong index);
        /// <summary>
        /// Return the Type of Element
        /// </summary>
        /// <returns></returns>
        ElementFormat.TYPE GetElementType();
        /// <summary>
        /// BIT Management
        /// </summary>
        /// <returns></returns>
        bool IsBit();
        /// <summary>
        /// Return true if bit is set else false
        /// </summary>
        /// <returns></returns>
        bool IsBitSet();
        /// <summary>
        /// Set ot not the BIT describe in the element according ot true or false
        /// </summary>
        /// <param name="bit">if true set else clear</param>
        void BitSet(bool bit);
        /// <summary>
        /// Typed getters for the value; which of them apply depends on GetElementType.
        /// </summary>
        ulong GetUnsignedValue();
        long GetSignedValue();
        string GetStringValue();
        double GetFloatValue();
        // Get for Name
        string GetName();
        // Get DisplayFormat
        int GetDisplayFormat();
        /// <summary>
        /// Change the display format onlyint this SubMenu while stil having the same value.
        /// We can't switch from Hexa to Decimal and vice versa as rounding error will occur.
        /// </summary>
        /// <param name="format">Format to be displayed</param>
        void SetDisplayFormat(int format);
        /// <summary>
        /// Those tips will be added to TextBox
        /// </summary>
        /// <param name="ctrl"></param>
        void Tips(Control ctrl);
        /// <summary>
        /// Scans the SubMenu content and inform the caller if
        /// all defined elements have a value set.
        /// empty string is invalid, else valid...
        /// This is the part where we do basic sanity control : Zero,
        /// positive...
        /// </summary>
        bool IsFullFilled();
        /// <summary>
        /// Registers the callback of type ElementFormat.Status on the element.
        /// </summary>
        void SetEventHandler(ElementFormat.Status fct);
        #endregion Interface Methods
    }
}
