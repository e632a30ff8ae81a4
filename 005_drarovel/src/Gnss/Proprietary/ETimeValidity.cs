/*
 * Time validity levels with explicit values 0 through 10, from no time to ephemeris time.
 */
namespace drarovel.Gnss.Proprietary
{
	public enum ETimeValidity
	{
		NoTime			 = 0,
		Flash			 = 1,
		User			 = 2,
		UserRTC			 = 3,
		RTC				 = 4,
		RTCAccurate		 = 5,
		Approximate		 = 6,
		NotUsed			 = 7,
		TimeAccurate	 = 8,
		PositionTime	 = 9,
		EphemerisTime	 = 10
	}
}
