namespace drarovel.Nmea.Messages.ST
{
	using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// Ephemeris for one satellite. pieces[3] is a hex string with two characters per byte.
    /// </summary>
    public class PSTMEPHEM : Message
    {
		/// <summary>
		/// Gets or sets the Satellite ID.
		/// </summary>
		/// <value>The Satellite ID.</value>
		public int SatelliteID { get; set; }

		/// <summary>
		/// Gets or sets the number of ephemeris included.
		/// </summary>
		public int NumberOfEphemeris { get; set; }

		/// <summary>
		/// Gets the ephemeris bytes.
		/// </summary>
		public List<byte> EphemerisBytes { get; internal set; }

        public override void Parse(string[] pieces)
        {
            this.SatelliteID = ParserUtils.ParseInt(pieces[1]);
            this.NumberOfEphemeris = ParserUtils.ParseInt(pieces[2]);
            // The count is used only as the initial capacity. The actual length comes from the hex
            // string.
            this.EphemerisBytes = new List<byte>(this.NumberOfEphemeris);

            // An odd-length string makes the last Substring throw, and a non-hex pair makes
            // byte.Parse throw.
            for (int i = 0; i < pieces[3].Length; i += 2)
            {
                this.EphemerisBytes.Add(byte.Parse(pieces[3].Substring(i, 2), 
                                                   NumberStyles.HexNumber,
                                                   CultureInfo.InvariantCulture));
            }
        }

        public override object[] GetParameters()
        {
            return new object[]
		    {
                this.SatelliteID.ToString(CultureInfo.InvariantCulture), 
                this.NumberOfEphemeris.ToString(CultureInfo.InvariantCulture),
                this.EphemerisBytes.Join("")
		    };
        }
    }
}
