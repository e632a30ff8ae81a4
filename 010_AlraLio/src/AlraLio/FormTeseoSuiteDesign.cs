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
    }
}
