/*
 * Fix quality codes counting up from GPS = 1 (DeadReckoning = 6); the last three are aliases.
 */
namespace drarovel.Gnss
{
	public enum EFixQuality
	{
		Invalid = 0,
		GPS = 1,
		DGPS,
		PPS,
		RealTimeKinematic,
		FloatRTK,
		DeadReckoning,
		ManualInputMode,
		SimulationMode,
		undefined = 255,
		SPS = GPS,
		DGPS_SBAS = DGPS,
		Estimated = DeadReckoning
	}
}
