namespace drarovel.Nmea.Messages.ST
{
	using System;
	using System.Globalization;

	/// <summary>
	/// Not in documentation.
	/// $PSTMCPU,t,CPUUsage,PLLState,CPUSpeed
	/// </summary>
	public class PSTMCPU : Message
	{
		/// <summary>
		/// Gets or sets the CPU usage.
		/// </summary>
		public Double CPUUsage { get; set; }

		/// <summary>
		/// Gets or sets the state of the PLL.
		/// </summary>
		public Boolean PLLState { get; set; }

		/// <summary>
		/// Gets or sets the CPU speed.
		/// </summary>
		public Double CPUSpeed { get; set; }

		/// <summary>
		/// Converts the given sentence fragments to elements of the message.
		/// </summary>
		/// <param name="pieces">The sentence's pieces (string split by char ',').</param>
		public override void Parse(string[] pieces)
		{
			// Fragment 1 is read as CPU usage, so the leading t in the documented layout is not
			// consumed here.
			CPUUsage = ParserUtils.ParseDouble(pieces[1]);
			// PLLState is parsed as a boolean, so its text must be one ParserUtils.ParseBool
			// accepts.
			PLLState = ParserUtils.ParseBool(pieces[2]);
			CPUSpeed = ParserUtils.ParseDouble(pieces[3]);
		}

		/// <summary>
		/// Strings the message's elements(only used in ToString()).
		/// </summary>
		/// <returns>The message's elements.</returns>
		public override object[] GetParameters()
		{
			// The booleans print through bool.ToString, which is already culture-independent
			// ("True" or "False").
			return new object[] {
				CPUUsage.ToString(CultureInfo.InvariantCulture),
				PLLState.ToString(),
				CPUSpeed.ToString(CultureInfo.InvariantCulture)
			};
		}
	}
}
