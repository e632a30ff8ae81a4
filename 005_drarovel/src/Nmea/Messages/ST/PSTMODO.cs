namespace drarovel.Nmea.Messages.ST
{
    using System.Globalization;

    using drarovel.Gnss;

    /// <summary>
    /// PSTMODO stores odometer count over time for integration into GPS engine, and
    /// outputs the count to the Host.
    /// 
    /// time stamp (float in seconds): UTC timestamp of the odometer information
    /// </summary>
    public class PSTMODO : Message
    {
		/// <summary>
		/// Gets or sets the Satellite ID.
		/// </summary>
		/// <value>
		/// The Satellite Identifier.
		/// </value>
		public int SatelliteID { get; set; }

		/// <summary>
		/// Gets or sets the UTC time (hhmmss.sss).
		/// </summary>
		/// <value>
		/// The UTC time.
		/// </value>
		public GnssTimestamp UtcTime { get; set; }

		/// <summary>
		/// Gets or sets odometric counter .
		/// </summary>
		/// <value>
		/// The Odometric counter.
		/// </value>
		public uint Counter { get; set; }

		/// <summary>
		/// Gets or sets the counter delta between this odometer state
		/// and the last odometer update given by the host .
		/// </summary>
		/// <value>
		/// The Odometric delta counter.
		/// </value>
		public uint DeltaCounter { get; set; }

		/// <summary>
		/// Gets or sets GPS timestamp of this odometer state .
		/// </summary>
		/// <value>
		/// The GPS timestamp.
		/// </value>
		public uint GpsTimestamp { get; set; }

        /// <summary>
        /// Only fields 1, 2 and 10 to 12 are read. Fields 3 to 9 are skipped, so the input needs at
        /// least 13 pieces.
        /// </summary>
        public override void Parse(string[] pieces)
        {
            this.SatelliteID =  ParserUtils.ParseInt(pieces[2]);
            this.UtcTime = new GnssTimestamp(pieces[1]);
            this.Counter = ParserUtils.ParseUInt(pieces[10]);
            this.DeltaCounter = ParserUtils.ParseUInt(pieces[11]);
            this.GpsTimestamp = ParserUtils.ParseUInt(pieces[12]);
        }

        public override object[] GetParameters()
        {
            // Seven empty strings keep the counter fields at the same positions as in the parsed
            // input.
            return new object[]
            {
                this.UtcTime.ToString(),
                this.SatelliteID.ToString(CultureInfo.InvariantCulture),
                "",
                "",
                "",
                "",
                "",
                "",
                "",
                this.Counter.ToString(CultureInfo.InvariantCulture),
                this.DeltaCounter.ToString(CultureInfo.InvariantCulture),
                this.GpsTimestamp.ToString(CultureInfo.InvariantCulture)
			};
        }
    }
}
