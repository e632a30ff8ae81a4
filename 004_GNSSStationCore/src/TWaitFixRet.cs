/*
 * Mutable result record holding a device name, a GPGGA sentence, a wait value, a failure flag and
 * a time-out count, starting as empty strings, zeros and false.
 */
namespace GNSSStationCore
{
    public class TWaitFixRet
    {
        public string strDeviceName;
        public string strGPGGASentence;
        public int nMsWaitFix;
        public bool Failure;
        public int TimeOutNumber;

        public TWaitFixRet()
        {
            strDeviceName = "";
            strGPGGASentence = "";
            nMsWaitFix = 0;
            Failure = false;
            TimeOutNumber = 0;
        }

    }
}
