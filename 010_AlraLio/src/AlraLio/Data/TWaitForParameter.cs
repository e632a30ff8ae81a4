/*
 * Pairs a device name with a wait value; both start empty or zero.
 */
namespace AlraLio.Data
{
    public class TWaitForParameter
    {
        public TWaitForParameter()
        {
            strDeviceName = "";
            nMsWaitForParameter = 0;
        }

        public string    strDeviceName;
        public int       nMsWaitForParameter;
    }
}
