/*
 * Base snapshot of a form's size, location, window state and visibility, which the form-specific
 * serializers extend. The parameterless constructor gives an empty size, the origin as location,
 * the Normal state and not visible.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace AlraLio.Serialization
{
    [Serializable]
    public class TLayoutFormSer
    {
        public Size size;

        public Point location;

        public FormWindowState windowState;

        public bool visible;

        public TLayoutFormSer()
        {
            size = new Size();
            location = new Point();
            windowState = FormWindowState.Normal;
            visible = false;
        }

        public TLayoutFormSer(Form form)
        {
            size = form.Size;
            location = form.Location;
            windowState = form.WindowState;
            visible = form.Visible;
        }

        /// <summary>
        /// Returns this same instance typed as the base, not a copy.
        /// </summary>
        public TLayoutFormSer Layout
        {
            get
            {
                return this;
            }
        }
    }
}
