using System;
using System.Windows.Forms;
using AlraLio.Serialization;

namespace AlraLio.Utils
{
    public static class WinFormComponentUtils
    {
        /// <summary>
        /// Stops the layout and painting of the control until ResumeDrawing.
        /// </summary>
        public static void SuspendDrawing(Control control)
        {
            if (control == null)
                return;
            control.SuspendLayout();
        }

        /// <summary>
        /// Lays out and repaints the control and its children again.
        /// </summary>
        public static void ResumeDrawing(Control control)
        {
            if (control == null)
                return;
            control.ResumeLayout(true);
            control.Invalidate(true);
        }

        /// <summary>
        /// Gives the form the size, place, state and visibility saved in the layout.
        /// </summary>
        public static void DeserializeLayout(Form form, TLayoutFormSer layout)
        {
            if (form == null || layout == null)
                return;
            form.Size = layout.size;
            form.Location = layout.location;
            form.WindowState = layout.windowState;
            form.Visible = layout.visible;
        }
    }
}
