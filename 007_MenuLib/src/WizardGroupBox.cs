using System.Drawing;
using System.Windows.Forms;

namespace MenuLib
{
    /// <summary>
    /// Group box of a wizard page, holding the layout of one menu group.
    /// </summary>
    public class WizardGroupBox : GroupBox
    {
        /// <summary>
        /// Lets the page's background (its wallpaper) show through the box.
        /// </summary>
        public void Transparency()
        {
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.BackColor = Color.Transparent;
        }
    } // class
} // namespace
