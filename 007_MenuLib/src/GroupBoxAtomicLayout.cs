using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FWDataModel;

namespace MenuLib
{
    /// <summary>
    /// Group box of radio buttons for one element with a set of values: one button a value;
    /// checking a button stores its value in the element. DBL is the layout holding the box,
    /// the control to put on the page.
    /// </summary>
    public class GroupBoxAtomicLayout : GroupBox
    {
        public MenuTableLayout DBL;
        MenuElementInterface _ELi;
        List<ElemProperties.Enumeration> _LEnum;

        public GroupBoxAtomicLayout(MenuElementInterface ELi, List<ElemProperties.Enumeration> LEnum)
        {
            _ELi = ELi;
            _LEnum = LEnum;
            this.Text = ELi.GetName();
            this.AutoSize = true;

            UInt64 index = 0;
            bool found = ELi.GetIndexValue(ref index);

            FlowLayoutPanel flp = new FlowLayoutPanel();
            flp.FlowDirection = FlowDirection.TopDown;
            flp.AutoSize = true;
            flp.Location = this.DisplayRectangle.Location;
            for (int i = 0; i < LEnum.Count; i++)
            {
                RadioButton rb = new RadioButton();
                rb.Text = LEnum[i].Label;
                rb.Tag = i;
                rb.AutoSize = true;
                rb.Checked = found && ((int)index == i);
                rb.CheckedChanged += Rb_CheckedChanged;
                flp.Controls.Add(rb);
            }
            this.Controls.Add(flp);
            ELi.Tips(this);

            DBL = new MenuTableLayout();
            DBL.AddColumnAuto(true);
            DBL.AddRowAuto();
            DBL.Controls.Add(this, 0, 0);
        }

        void Rb_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rb = (RadioButton)sender;
            if (rb.Checked)
            {
                _ELi.SetValue(_LEnum[(int)rb.Tag].Value);
            }
        }
    } // class
} // namespace
