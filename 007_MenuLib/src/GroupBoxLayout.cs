using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MenuLib
{
    /// <summary>
    /// Group box of the bit elements of one menu group: a check box each (CHECKBOX), or a radio
    /// button each where checking one sets it and clears the others (RADIO_BOX). DBL is the
    /// layout holding the box, the control to put on the page.
    /// </summary>
    public class GroupBoxLayout : GroupBox
    {
        public enum MODEL
        {
            CHECKBOX,
            RADIO_BOX
        }

        public MenuTableLayout DBL;

        public GroupBoxLayout(List<MenuElementInterface> LELi, MODEL model)
        {
            this.AutoSize = true;

            FlowLayoutPanel flp = new FlowLayoutPanel();
            flp.FlowDirection = FlowDirection.TopDown;
            flp.AutoSize = true;
            flp.Location = this.DisplayRectangle.Location;
            foreach (MenuElementInterface ELi in LELi)
            {
                switch (model)
                {
                    case MODEL.CHECKBOX:
                        flp.Controls.Add(new CheckBoxWizard(ELi, true));
                        break;
                    case MODEL.RADIO_BOX:
                        RadioButton rb = new RadioButton();
                        rb.Text = ELi.GetName();
                        rb.AutoSize = true;
                        rb.Checked = ELi.IsBitSet();
                        rb.Tag = ELi;
                        rb.CheckedChanged += Rb_CheckedChanged;
                        ELi.Tips(rb);
                        flp.Controls.Add(rb);
                        break;
                }
            }
            this.Controls.Add(flp);

            DBL = new MenuTableLayout();
            DBL.AddColumnAuto(true);
            DBL.AddRowAuto();
            DBL.Controls.Add(this, 0, 0);
        }

        void Rb_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rb = (RadioButton)sender;
            ((MenuElementInterface)rb.Tag).BitSet(rb.Checked);
        }
    } // class
} // namespace
