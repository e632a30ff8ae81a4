using System;
using System.Windows.Forms;

namespace AlraLio
{
    /// <summary>
    /// Base window of the session views (positioning, map, sky view).
    /// </summary>
    public class FormTeseoSuiteDesign : Form
    {
        public FormTeseoSuiteDesign()
        {
        }

        /// <summary>
        /// Shows the window in the main window, or hides it when it is shown
        /// </summary>
        public void ToggleView(Form parent)
        {
            if (this.Visible)
            {
                this.Hide();
            }
            else
            {
                this.MdiParent = parent;
                this.Show();
                this.Activate();
            }
        }
    }
}
