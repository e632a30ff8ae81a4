using System;

using AlraLio.Data;

namespace AlraLio.Utils
{
    /// <summary>
    /// Version requests of a device in binary mode, sent on its control port. A binary command is
    /// named as in the binary payload description (its NameCommand) and followed by its parameters,
    /// as SendPortCtrl takes it in binary mode.
    /// </summary>
    public static class STBinCmdUtils
    {
        public static void SendBinaryReadSWVersion(TDevice device, ushort Id)
        {
            device.SendPortCtrl("SW_VERSION_READ," + Id.ToString());
        }

        public static void SendBinaryReadAllSWVersion(TDevice device)
        {
            device.SendPortCtrl("SW_VERSION_READ_ALL");
        }
    }
}
