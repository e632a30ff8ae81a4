/*
 * Holds a single wait value, nMsWaitForRTC, which starts at zero.
 */
namespace AlraLio.Data
{
    public class TWaitForRTC
    {
        public TWaitForRTC()
        {
            nMsWaitForRTC = 0;
        }
        public int nMsWaitForRTC;
    }
}
