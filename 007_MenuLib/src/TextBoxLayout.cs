/*
 * A WinForms text box that edits one element through MenuElementInterface, with a right-click menu
 * to switch between hexadecimal and decimal display. The constructor takes the starting format
 * from the element, wires up the menu and the box events, and fills the box with the element's
 * current value. Each text change checks the text and turns the box red when the element rejects
 * it, but an accepted text is only written back once validation fires. Choosing a format passes it
 * to the element and then reads the value back, so the element does all the formatting.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Tools;

namespace MenuLib
{
    class TextBoxLayout : TextBox
    {
        #region Members
        public enum FORMAT
        {
            DECIMAL, HEXA
        }

        MenuElementInterface _ELi;
        /// <summary>
        /// Setting this property only stores the format. Unlike the context menu, it neither tells
        /// the element nor refreshes the text.
        /// </summary>
        public FORMAT ElemDisplayFormat
        {
            get
            {
                return _DisplayFormat;
            }
            set
            {
                if (_DisplayFormat != value)
                {
                    _DisplayFormat = value;
                }
            }
        }
        ContextMenuStrip CMSOutputFormat;
        /// <summary>
        /// The constructor overwrites this with the element's format, so HEXA only holds until
        /// then.
        /// </summary>
        FORMAT _DisplayFormat = FORMAT.HEXA;
        #endregion Members

        #region Methods
        public TextBoxLayout(MenuElementInterface ELi)
        {
            // We need to know:
            // - Display Format HEXA
            // - Checked HEXA
            _ELi = ELi;
            // Create a new ContextMenuStrip control.
            CMSOutputFormat = new ContextMenuStrip();
            ToolStripMenuItem hexMenu = new ToolStripMenuItem("Hexa");
            hexMenu.Name = "Hexa";
            ToolStripMenuItem decMenu = new ToolStripMenuItem("Decimal");
            decMenu.Name = "Decimal";
            // Set state of values
            if (_ELi.GetDisplayFormat() == (int)FORMAT.DECIMAL)
            {
                // Only a stored format equal to DECIMAL (0) selects decimal; any other number
                // falls to the HEXA branch.
                _DisplayFormat = FORMAT.DECIMAL;
                hexMenu.Checked = false;
                decMenu.Checked = true;
            }
            else
            {
                _DisplayFormat = FORMAT.HEXA;
                hexMenu.Checked = true;
                decMenu.Checked = false;
            }
            // Populate the ContextMenuStrip control with its default items.
            CMSOutputFormat.Items.Add(hexMenu);
            CMSOutputFormat.Items.Add(decMenu);
            // Add ClickedItem handler to our menu
            CMSOutputFormat.ItemClicked += new ToolStripItemClickedEventHandler(CMSOutputFormat_Click);

            // Set ContextMenuStrip to box
            this.ContextMenuStrip = CMSOutputFormat;

            // Handle box events
            // LostFocus or Enter event for value
            this.Validated += TextBoxLayout_Validated;
            this.TextChanged += new EventHandler(TextBoxLayout_TextChanged);
            // Update Box value
            string value = "";
            ELi.GetValue(ref value);
            this.Text = value;
            // Tips
            ELi.Tips(this);
        }

        void CMSOutputFormat_Click(object sender, ToolStripItemClickedEventArgs e)
        {
            TSConsole.WriteLine("ItemClicked {0}", e.ClickedItem.Name);
            // Toggle the check state of all items
            foreach (ToolStripMenuItem tsMenu in CMSOutputFormat.Items.Cast<ToolStripMenuItem>())
            {
                // Select unchecked items
                if (tsMenu.CheckState == CheckState.Unchecked)
                {
                    // Check the selected value
                    tsMenu.CheckState = CheckState.Checked;
                    // With two items, the loop swaps the checks: the unchecked item becomes
                    // checked and sets the format, and the checked item is cleared. So clicking
                    // either item, even the one already checked, switches the format.
                    if (tsMenu.Name == "Hexa")
                    {
                        _DisplayFormat = FORMAT.HEXA;
                        _ELi.SetDisplayFormat((int)FORMAT.HEXA);
                    }
                    else
                    {
                        _DisplayFormat = FORMAT.DECIMAL;
                        _ELi.SetDisplayFormat((int)FORMAT.DECIMAL);
                    }
                }
                else
                {
                    // Uncheck checked items
                    tsMenu.CheckState = CheckState.Unchecked;
                }
            }
            // Update value
            string value = "";
            // The element returns its value in the new format; the box itself does no conversion.
            _ELi.GetValue(ref value);
            this.Text = value;
        }
        void TextBoxLayout_Validated(object sender, EventArgs e)
        {
            // Text that fails the check stays in the box but is not stored.
            if (_ELi.CheckValue(this.Text))
            {
                _ELi.SetValue(this.Text);
            }
        }
        void TextBoxLayout_TextChanged(object sender, EventArgs e)
        {
            // This only colours the box; nothing is stored until Validated fires.
            if (!_ELi.CheckValue(this.Text))
            {
                this.BackColor = Color.Red;
            }
            else
            {
                this.BackColor = Color.White;
            }
        }
        #endregion Methods
    }
}
