/*
 * Holds a device name, a wait value for tracked satellites and a satellite count, starting empty
 * and zero.
 */
namespace GNSSStationCore
{
    public class TWaitForSatTracked
    {
        public string strDeviceName;
        public int nMsWaitForSatTracked;
        public int NumberOfSatellites;

        public TWaitForSatTracked()
        {
            strDeviceName = "";
            nMsWaitForSatTracked = 0;
            NumberOfSatellites = 0;
        }
    }
}
