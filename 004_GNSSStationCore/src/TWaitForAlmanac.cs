/*
 * Holds a device name and an almanac wait value, starting empty and zero.
 */
namespace GNSSStationCore
{
	public class TWaitForAlmanac
		{
		public string strDeviceName;
		public int nMsWaitForAlmanac;

		public TWaitForAlmanac()
			{
			strDeviceName = "";
			nMsWaitForAlmanac = 0;
			}
		}
}
