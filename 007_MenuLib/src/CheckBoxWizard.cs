using System;
using System.Windows.Forms;

namespace MenuLib
{
    /// <summary>
    /// Check box bound to a bit element (range 0 to 1): checked is 1.
    /// </summary>
    public class CheckBoxWizard : CheckBox
    {
        MenuElementInterface _ELi;

        /// <summary>
        /// With ShowName the box carries the element's name as text.
        /// </summary>
        public CheckBoxWizard(MenuElementInterface ELi, bool ShowName)
        {
            _ELi = ELi;
            if (ShowName)
            {
                this.Text = ELi.GetName();
            }
            this.AutoSize = true;
            this.Checked = ELi.IsBitSet();
            this.CheckedChanged += CheckBoxWizard_CheckedChanged;
            ELi.Tips(this);
        }

        void CheckBoxWizard_CheckedChanged(object sender, EventArgs e)
        {
            _ELi.BitSet(this.Checked);
        }
    } // class
} // namespace
