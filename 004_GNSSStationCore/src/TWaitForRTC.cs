/*
 * Holds a single RTC wait value, which starts at zero.
 */
namespace GNSSStationCore
	{
	public class TWaitForRTC
		{
		public int nMsWaitForRTC;

		public TWaitForRTC ()
			{
			nMsWaitForRTC = 0;
			}
		}
	}
