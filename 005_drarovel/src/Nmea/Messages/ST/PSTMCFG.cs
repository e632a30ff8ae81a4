namespace drarovel.Nmea.Messages.ST
{
	/// <summary>
	/// Not in documentation
	/// $PSTMCFG
	/// </summary>
	public class PSTMCFG : Message
	{
		/// <summary>
		/// Strings the message's elements(only used in ToString()).
		/// </summary>
		/// <returns>The message's elements.</returns>
		public override object[] GetParameters()
		{
			// Nothing is parsed, so this message formats with no parameters.
			return new object[] { };
		}
	}
}
