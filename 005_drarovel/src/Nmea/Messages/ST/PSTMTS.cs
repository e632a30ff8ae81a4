namespace drarovel.Nmea.Messages.ST
{
	using System;
	using System.Globalization;

	/// <summary>
	/// Tracked satellite data, one sentence per satellite.
	/// $PSTMTS,DSPdat,SatID,PsR,Freq,plf,CN0,...
	/// </summary>
	public class PSTMTS : Message
	{
		/// <summary>
		/// Gets or sets whether the DSP data are valid.
		/// </summary>
		public Boolean DSPData { get; set; }

		/// <summary>
		/// Gets or sets the satellite ID.
		/// </summary>
		public int SatID { get; set; }

		/// <summary>
		/// Gets or sets the carrier to noise ratio (dB-Hz).
		/// </summary>
		public int CN0 { get; set; }

		/// <summary>
		/// Converts the given sentence fragments to elements of the message.
		/// </summary>
		/// <param name="pieces">The sentence's pieces (string split by char ',').</param>
		public override void Parse(string[] pieces)
		{
			DSPData = ParserUtils.ParseBool(pieces[1]);
			SatID = ParserUtils.ParseInt(pieces[2]);
			CN0 = ParserUtils.ParseInt(pieces[6]);
		}

		/// <summary>
		/// Strings the message's elements(only used in ToString()).
		/// </summary>
		/// <returns>The message's elements.</returns>
		public override object[] GetParameters()
		{
			// The fields between SatID and CN0 are not kept, so they are written empty.
			return new object[] {
				DSPData ? "1" : "0",
				SatID.ToString(CultureInfo.InvariantCulture),
				"", "", "",
				CN0.ToString(CultureInfo.InvariantCulture)
			};
		}
	}
}
