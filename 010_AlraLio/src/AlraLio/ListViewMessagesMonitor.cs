/*
 * Message codes from base 0x1000: SetExtendedStyle is 0x1036, GetExtendedStyle 0x1037.
 */
using System.Windows.Forms;

namespace AlraLio
{
    enum ListViewMessagesMonitor
    {
        First = 0x1000,
        SetExtendedStyle = (First + 54),
        GetExtendedStyle = (First + 55),
    };    
}
