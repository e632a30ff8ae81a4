namespace drarovel.Nmea.Messages.ST
{
	using System;
	using System.Globalization;
	using System.Linq;

	/// <summary>
	/// Gets the data from the DRAHRS module.
	/// <para>$PSTMDRAHRS,t,Pitch,Roll,Yaw,Slope,SlopeAccuracy,Reserved</para>
	/// </summary>
	public class PSTMDRAHRS : Message
	{
		/// <summary>
		/// Gets or sets the pitch in degrees.
		/// </summary>
		public Double Pitch { get; set; }

		/// <summary>
		/// Gets or sets the roll in degrees.
		/// </summary>
		public Double Roll { get; set; }

		/// <summary>
		/// Gets or sets the yaw in degrees.
		/// </summary>
		public Double Yaw { get; set; }

		/// <summary>
		/// Gets or sets the slope (in tenth degrees?).
		/// </summary>
		public Double Slope { get; set; }

		/// <summary>
		/// Gets or sets the slope accuracy (in tenth degrees?).
		/// </summary>
		public Double SlopeAccuracy { get; set; }

		/// <summary>
		/// Gets or sets the reserved field.
		/// </summary>
		public String Reserved { get; set; }

		/// <summary>
		/// Converts the given sentence fragments to elements of the message.
		/// </summary>
		/// <param name="pieces">The sentence's pieces (string split by char ',').</param>
		public override void Parse(string[] pieces)
		{
			// Needs seven fragments. The angles are taken from fragments 1 to 5 with no unit
			// conversion.
			Pitch = ParserUtils.ParseDouble(pieces[1]);
			Roll = ParserUtils.ParseDouble(pieces[2]);
			Yaw = ParserUtils.ParseDouble(pieces[3]);
			Slope = ParserUtils.ParseDouble(pieces[4]);
			SlopeAccuracy = ParserUtils.ParseDouble(pieces[5]);
			// Reserved is kept as raw text, so it round-trips unchanged through GetParameters.
			Reserved = pieces[6];
		}

		/// <summary>
		/// Strings the message's elements(only used in ToString()).
		/// </summary>
		/// <returns>The message's elements.</returns>
		public override object[] GetParameters()
		{
			// Six values in sentence order, with the numbers in invariant culture.
			return new object[] {
				Pitch.ToString(CultureInfo.InvariantCulture),
				Roll.ToString(CultureInfo.InvariantCulture),
				Yaw.ToString(CultureInfo.InvariantCulture),
				Slope.ToString(CultureInfo.InvariantCulture),
				SlopeAccuracy.ToString(CultureInfo.InvariantCulture),
				Reserved
			};
		}
	}
}
