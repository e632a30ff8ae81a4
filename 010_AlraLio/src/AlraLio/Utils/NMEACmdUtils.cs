using System;
using System.Text;

using AlraLio.Data;

namespace AlraLio.Utils
{
    /// <summary>
    /// Configuration commands of a device in text (NMEA) mode, sent on its control port. The
    /// parameter id is prefixed with "1", the current configuration: id 201 with value 255 gives
    /// "$PSTMSETPAR,1201,FF".
    /// </summary>
    public static class NMEACmdUtils
    {
        public static void SendNMEAWriteCommand(TDevice device, ushort Id, uint value)
        {
            StringBuilder sb = new StringBuilder("$PSTMSETPAR,");
            sb.Append("1").Append(Id.ToString()).Append(",").Append(value.ToString("X"));
            device.SendPortCtrl(sb.ToString());
        }

        public static void SendNMEAReadCommand(TDevice device, ushort Id)
        {
            StringBuilder sb = new StringBuilder("$PSTMGETPAR,");
            sb.Append("1").Append(Id.ToString());
            device.SendPortCtrl(sb.ToString());
        }

        public static void SendSaveParCommand(TDevice device)
        {
            device.SendPortCtrl("$PSTMSAVEPAR");
        }

        public static void SendResetCommand(TDevice device)
        {
            device.SendPortCtrl("$PSTMSRR");
        }

        /// <summary>
        /// Asks for every version string ($PSTMVER answers)
        /// </summary>
        public static void SendRequestSWVersion(TDevice device)
        {
            device.SendPortCtrl("$PSTMGETSWVER,255");
        }
    }
}
