/*
 * Single static ContextMenuStrip slot shared application-wide; starts null.
 */
using System.Windows.Forms;

namespace AlraLio
{
    static class CM
    {
        public static ContextMenuStrip CMS;
    }
}
