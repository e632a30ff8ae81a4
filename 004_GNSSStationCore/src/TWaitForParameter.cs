/*
 * Holds a device name, a triggered frame and a parameter wait value, starting as empty strings and
 * zero.
 */
namespace GNSSStationCore
{
	public class TWaitForParameter
		{
		public string strDeviceName;
		public string TriggeredFrame;
		public int nMsWaitForParameter;

		public TWaitForParameter()
			{
				strDeviceName = "";
				nMsWaitForParameter = 0;
				TriggeredFrame = "";
			}
		}
	}
