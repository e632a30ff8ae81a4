namespace drarovel.Nmea.Messages.ST
{
	using drarovel.Gnss;
	using System;
	using System.Globalization;
	using System.Linq;

	/// <summary>
	/// DGPS DELAYED solution information output.
	/// <para>$PSTMDRGPS,Latitude,Longitude,NorthVelocity,EastVelocity,PDOP,HDOP,VDOP,ResidualPosRMS,ResidualVelRMS[,VerticalVelocity]</para>
	/// </summary>
	public class PSTMDRGPS : Message
	{
		/// <summary>
		/// Gets or sets the position.
		/// </summary>
		public Position<DecimalDegreeCoordinate> Position { get; set; }

		/// <summary>
		/// Gets the latitude from the position.
		/// </summary>
		public DecimalDegreeCoordinate Latitude => Position.Latitude;

		/// <summary>
		/// Gets the longitude from the position.
		/// </summary>
		public DecimalDegreeCoordinate Longitude => Position.Longitude;

		/// <summary>
		/// Gets or sets the north velocity in m/s.
		/// </summary>
		public Double NorthVelocity { get; set; }

		/// <summary>
		/// Gets or sets the east velocity in m/s.
		/// </summary>
		public Double EastVelocity { get; set; }

		/// <summary>
		/// Gets or sets the vertical velocity in m/s.
		/// </summary>
		public Double VerticalVelocity { get; set; }

		/// <summary>
		/// Gets or sets the positional dilution of precision.
		/// </summary>
		public Double PDOP { get; set; }

		/// <summary>
		/// Gets or sets the horizontal dilution of precision.
		/// </summary>
		public Double HDOP { get; set; }

		/// <summary>
		/// Gets or sets the vertical dilution of precision.
		/// </summary>
		public Double VDOP { get; set; }

		/// <summary>
		/// Gets or sets the residual position root mean square.
		/// </summary>
		public Double ResidualPosRMS { get; set; }

		/// <summary>
		/// Gets or sets the residual velocity root mean square.
		/// </summary>
		public Double ResidualVelRMS { get; set; }

		/// <summary>
		/// Gets the speed.
		/// </summary>
		public Double Speed { get { return Math.Sqrt(Math.Pow(NorthVelocity, 2) + Math.Pow(EastVelocity, 2) + Math.Pow(VerticalVelocity, 2)); } }

		/// <summary>
		/// Converts the given sentence fragments to elements of the message.
		/// </summary>
		/// <param name="pieces">The sentence's pieces (string split by char ',').</param>
		public override void Parse(string[] pieces)
		{
			// No altitude is sent, so a fixed "0,M" fills it. Latitude and longitude are parsed by
			// the Position type.
			Position = new Position<DecimalDegreeCoordinate>(pieces[1], pieces[2], "0,M");
			NorthVelocity = ParserUtils.ParseDouble(pieces[3]);
			EastVelocity = ParserUtils.ParseDouble(pieces[4]);
			PDOP = ParserUtils.ParseDouble(pieces[5]);
			HDOP = ParserUtils.ParseDouble(pieces[6]);
			VDOP = ParserUtils.ParseDouble(pieces[7]);
			ResidualPosRMS = ParserUtils.ParseDouble(pieces[8]);
			ResidualVelRMS = ParserUtils.ParseDouble(pieces[9]);
			// The vertical velocity is optional and comes eleventh. Without it the value resets to
			// 0, so Speed becomes horizontal only; for example, north 3 and east 4 give 5.
			if (pieces.Length >= 11)
				VerticalVelocity = ParserUtils.ParseDouble(pieces[10]);
			else
				VerticalVelocity = 0;
		}

		/// <summary>
		/// Strings the message's elements(only used in ToString()).
		/// </summary>
		/// <returns>The message's elements.</returns>
		public override object[] GetParameters()
		{
			// Always lists ten values, including a vertical velocity of 0 when the sentence had
			// none.
			return new object[]{
				Position.Latitude.ToString(),
				Position.Longitude.ToString(),
				NorthVelocity.ToString(CultureInfo.InvariantCulture),
				EastVelocity.ToString(CultureInfo.InvariantCulture),
				PDOP.ToString(CultureInfo.InvariantCulture),
				HDOP.ToString(CultureInfo.InvariantCulture),
				VDOP.ToString(CultureInfo.InvariantCulture),
				ResidualPosRMS.ToString(CultureInfo.InvariantCulture),
				ResidualVelRMS.ToString(CultureInfo.InvariantCulture),
				VerticalVelocity.ToString(CultureInfo.InvariantCulture)
			};
		}
	}
}
