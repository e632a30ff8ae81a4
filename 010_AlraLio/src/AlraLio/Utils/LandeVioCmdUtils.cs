using System;

using AlraLio.Data;

namespace AlraLio.Utils
{
    /// <summary>
    /// Configuration commands of a device in binary mode, the binary twins of NMEACmdUtils. A binary
    /// command is named as in the binary payload description (its NameCommand) and followed by its
    /// parameters, as SendPortCtrl takes it in binary mode; the parameter id is prefixed with "1",
    /// the current configuration, as in text mode.
    /// </summary>
    public static class LandeVioCmdUtils
    {
        public static void SendBinaryWriteCommand(TDevice device, ushort Id, uint value)
        {
            device.SendPortCtrl("PARAM_WRITE,1" + Id.ToString() + "," + value.ToString());
        }

        public static void SendBinaryReadCommand(TDevice device, ushort Id)
        {
            device.SendPortCtrl("PARAM_READ,1" + Id.ToString());
        }

        public static void SendSaveCommand(TDevice device)
        {
            device.SendPortCtrl("PARAM_SAVE");
        }

        public static void SendResetCommand(TDevice device)
        {
            device.SendPortCtrl("SYSTEM_RESET");
        }
    }
}
