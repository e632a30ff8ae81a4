namespace drarovel.Nmea.Messages.ST
{
	using Gnss;

	/// <summary>
	/// Not in documentation.
	/// $PSTMAGPS,t,SatelliteID,azimuth,elevation,snr,Status,Used
	/// </summary>
	public class PSTMAGPS : Message
	{
		/// <summary>
		/// Strings the message's elements(only used in ToString()).
		/// </summary>
		/// <returns>The message's elements.</returns>
		public override object[] GetParameters()
		{
			// The fields listed above are not parsed, so this message always formats with no
			// parameters.
			return new object[] { };
		}
	}
}
