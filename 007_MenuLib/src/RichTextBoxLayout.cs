using System;
using System.Windows.Forms;

namespace MenuLib
{
    /// <summary>
    /// Multi-line text bound to an element; valid text is written back when focus leaves.
    /// </summary>
    public class RichTextBoxLayout : RichTextBox
    {
        MenuElementInterface _ELi;

        public RichTextBoxLayout(MenuElementInterface ELi)
        {
            _ELi = ELi;
            string value = "";
            ELi.GetValue(ref value);
            this.Text = value;
            this.Dock = DockStyle.Fill;
            this.Validated += RichTextBoxLayout_Validated;
            ELi.Tips(this);
        }

        void RichTextBoxLayout_Validated(object sender, EventArgs e)
        {
            if (_ELi.CheckValue(this.Text))
            {
                _ELi.SetValue(this.Text);
            }
        }
    } // class
} // namespace
