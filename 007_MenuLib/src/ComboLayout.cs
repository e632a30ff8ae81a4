using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FWDataModel;

namespace MenuLib
{
    /// <summary>
    /// Drop-down list bound to an element with a set of values: one item a value, in the order
    /// of the set; choosing an item stores its value in the element.
    /// </summary>
    public class ComboLayout : ComboBox
    {
        MenuElementInterface _ELi;
        List<ElemProperties.Enumeration> _LEnum;

        public ComboLayout(MenuElementInterface ELi, List<ElemProperties.Enumeration> LEnum)
        {
            _ELi = ELi;
            _LEnum = LEnum;
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (ElemProperties.Enumeration en in LEnum)
            {
                this.Items.Add(en.Label);
            }
            ELi.Tips(this);
            this.SelectedIndexChanged += ComboLayout_SelectedIndexChanged;
        }

        /// <summary>
        /// Selects the item of the element's current value.
        /// </summary>
        public void UpdateValue()
        {
            UInt64 index = 0;
            if (_ELi.GetIndexValue(ref index) && (int)index < this.Items.Count)
            {
                this.SelectedIndex = (int)index;
            }
        }

        void ComboLayout_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.SelectedIndex >= 0)
            {
                _ELi.SetValue(_LEnum[this.SelectedIndex].Value);
            }
        }
    } // class
} // namespace
