using System;
using System.Windows.Forms;

namespace AlraLio
{
    /// <summary>
    /// Binary decoding window of a device. Its callers use only the acknowledge state of a
    /// binary command.
    /// </summary>
    public partial class FormBinaryDecoding : Form
    {
        /// <summary>
        /// Answer of the device to a binary command.
        /// </summary>
        public enum EAckNack
        {
            E_UNDEFINED = 0,
            E_ACK = 1,
            E_NACK = 2
        }
    }
}
