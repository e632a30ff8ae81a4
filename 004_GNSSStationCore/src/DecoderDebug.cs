/*
 * Accepts raw byte blocks and hands them unchanged to the debug sink taken from the metadata at
 * construction. String writes are only counted, and registering a service event does nothing but
 * report success.
 */
using System;
using System.Text;

namespace GNSSStationCore
{
    public class DecoderDebug : Decoder
    {
        private IMD_Debug Imd_Debug;

        public DecoderDebug(string DecoderName, IMetaData imd) : base(DecoderName, "Debug", MODE.NORMAL)
        {
            Imd_Debug = imd.GetDebug();
        }

        public override ulong Write(string data)
        {
            return (ulong)data.Length;
        }

        public override ulong Write(byte[] byteArray, ulong length)
        {
            // The whole requested length is always reported as consumed, whatever the sink does
            // with it.
            Imd_Debug.Write(byteArray, length);
            return length;
        }

        public override bool RegisterServiceEvent(Action act)
        {
            return true;
        }
    }
}
