/*
 * Holds a device name and an inactivity wait value, starting empty and zero.
 */
namespace GNSSStationCore
{
	public class TWaitForInactivity
	{
		public string strDeviceName;
		public int nMsWaitForInactivity;

		public TWaitForInactivity()
			{
			strDeviceName = "";
			nMsWaitForInactivity = 0;
			}
	}
}
