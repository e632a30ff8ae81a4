namespace drarovel.Nmea.Messages.ST
{
	/// <summary>
	/// Not in documentation.
	/// $PSTMDIFF,t,SatelliteID,positionError,velocityError
	/// </summary>
	public class PSTMDIFF : Message
	{
		/// <summary>
		/// Strings the message's elements(only used in ToString()).
		/// </summary>
		/// <returns>The message's elements.</returns>
		public override object[] GetParameters()
		{
			// The listed fields are not parsed, so this message formats with no parameters.
			return new object[] { };
		}
	}
}
