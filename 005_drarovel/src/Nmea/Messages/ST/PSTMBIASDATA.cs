namespace drarovel.Nmea.Messages.ST
{
	/// <summary>
	/// Undocumented message.
	/// $PSTMBIASDATA,t,BiasType,Bias
	/// </summary>
	internal class PSTMBIASDATA : Message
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
