using System;
using System.Windows.Forms;

namespace AlraLio.Utils
{
    /// <summary>
    /// Help text shown over a control when the mouse rests on it.
    /// </summary>
    public static class HelpOnLine
    {
        private static ToolTip _toolTip = new ToolTip();

        public static void Help(Control control, string text)
        {
            _toolTip.SetToolTip(control, text);
        }
    }
}
