namespace drarovel.Nmea.Messages.ST
{
	/// <summary>
	/// Unparsed message.
	/// </summary>
	public class PSTMADCDATA : Message
	{
		/// <summary>
		/// Strings the message's elements(only used in ToString()).
		/// </summary>
		/// <returns>The message's elements.</returns>
		public override object[] GetParameters()
		{
			// Fields are not parsed, so the message formats with no parameters.
			return new object[] { };
		}
	}
}
