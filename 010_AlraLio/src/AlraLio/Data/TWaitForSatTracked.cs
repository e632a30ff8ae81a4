/*
 * Holds a device name, a wait value and a satellite count as public fields; the constructor starts
 * them empty and zero.
 */
namespace AlraLio.Data
{
    public class TWaitForSatTracked
    {
        public TWaitForSatTracked()
        {
            strDeviceName = "";
            nMsWaitForSatTracked = 0;
            NumberOfSatellites = 0;
        }

        public string               strDeviceName;
        public int                  nMsWaitForSatTracked;
        public int                  NumberOfSatellites;
    }
}
