using System;
using System.Windows.Forms;

namespace AlraLio
{
    /// <summary>
    /// Base control of the graphic compositions (signal view, signal bars) placed in the views.
    /// </summary>
    public class FormExtendedComposition : UserControl
    {
        public FormExtendedComposition()
        {
        }
    }
}
