/*
 * Pairs a device name with a wait value; the constructor starts them empty and zero.
 */
namespace AlraLio.Data
{
    public class TWaitForAlmanac
    {
        public TWaitForAlmanac()
        {
            strDeviceName = "";
            nMsWaitForAlmanac = 0;
        }

        public string    strDeviceName;
        public int       nMsWaitForAlmanac;
    }
}
