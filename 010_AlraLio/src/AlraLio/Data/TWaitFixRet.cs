/*
 * Mutable record of public fields: a device name, a GPGGA sentence, a wait value, a failure flag
 * and a time-out count, all reset by the constructor.
 */
namespace AlraLio.Data
{
    public class TWaitFixRet
    {
        public TWaitFixRet()
        {
            strDeviceName = "";
            strGPGGASentence = "";
            nMsWaitFix = 0;
            Failure = false;
            TimeOutNumber = 0;
        }

        public string strDeviceName;
        public string strGPGGASentence;
        public int    nMsWaitFix;
        public bool   Failure;
        public int    TimeOutNumber;
    }
}
