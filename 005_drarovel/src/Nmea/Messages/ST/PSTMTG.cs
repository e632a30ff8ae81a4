namespace drarovel.Nmea.Messages.ST
{
	using System;
	using System.Globalization;
	using Gnss.Proprietary;

	/// <summary>
	/// Time and GNSS synchronisation.
	/// $PSTMTG,Week,TOW,TotSat,CPUTime,TimeValid,NCO,...
	/// </summary>
	public class PSTMTG : Message
	{
		/// <summary>
		/// Gets or sets the GPS week.
		/// </summary>
		public int Week { get; set; }

		/// <summary>
		/// Gets or sets the time of week (s).
		/// </summary>
		public Double TOW { get; set; }

		/// <summary>
		/// Gets or sets the number of satellites used.
		/// </summary>
		public int TotalSatellites { get; set; }

		/// <summary>
		/// Gets or sets the CPU time.
		/// </summary>
		public long CPUTime { get; set; }

		/// <summary>
		/// Gets or sets the time validity.
		/// </summary>
		public ETimeValidity TimeValid { get; set; }

		/// <summary>
		/// Gets or sets the NCO value (Hz).
		/// </summary>
		public Double NCO { get; set; }

		/// <summary>
		/// Converts the given sentence fragments to elements of the message.
		/// </summary>
		/// <param name="pieces">The sentence's pieces (string split by char ',').</param>
		public override void Parse(string[] pieces)
		{
			Week = ParserUtils.ParseInt(pieces[1]);
			TOW = ParserUtils.ParseDouble(pieces[2]);
			TotalSatellites = ParserUtils.ParseInt(pieces[3]);
			CPUTime = ParserUtils.ParseLong(pieces[4]);
			TimeValid = (ETimeValidity)ParserUtils.ParseInt(pieces[5]);
			NCO = ParserUtils.ParseDouble(pieces[6]);
		}

		/// <summary>
		/// Strings the message's elements(only used in ToString()).
		/// </summary>
		/// <returns>The message's elements.</returns>
		public override object[] GetParameters()
		{
			return new object[] {
				Week.ToString(CultureInfo.InvariantCulture),
				TOW.ToString(CultureInfo.InvariantCulture),
				TotalSatellites.ToString(CultureInfo.InvariantCulture),
				CPUTime.ToString(CultureInfo.InvariantCulture),
				((int)TimeValid).ToString(CultureInfo.InvariantCulture),
				NCO.ToString(CultureInfo.InvariantCulture)
			};
		}
	}
}
