namespace drarovel.Nmea.Messages.ST
{
	using System.Globalization;

	using drarovel.Gnss;

    /// <summary>
    /// This message stores the results of position computation from the satellite signals. Users can refine the results by using the other messages.
    /// </summary>
    public class PSTMPVRAW : Message
    {
        /// <summary>
        /// Holds only values 0 to 2; the setter enforces this.
        /// </summary>
        private EFixQuality _GPSQuality;

        public override GnssTimestamp Timestamp { get; set; }

        public Position<DegreeMinuteCoordinate> Position { get; set; }

		public DegreeMinuteCoordinate Latitude 
		{ 
			get 
			{ 
				return this.Position.Latitude; 
			} 
		} 
		
		public DegreeMinuteCoordinate Longitude 
		{ 
			get 
			{ 
				return this.Position.Longitude; 
			} 
		}
		
		public double Altitude 
		{ 
			get 
			{ 
				return this.Position.Altitude; 
			} 
		}

		/// <summary>
        /// Gets or sets the GPS quality.
		/// 0: INVALID, 1: GPS Fix, 2: DGPS, Fix
        /// </summary>
        public EFixQuality GPSQuality
        {
            get { return this._GPSQuality; }
            set
            {
                int val = (int)value;
                // Only Invalid, GPS and DGPS (0 to 2) are kept. Anything else throws, including
                // values that reach it from Parse.
                if (val > -1 && val < 3)
                {
                    this._GPSQuality = value;
                }
                else
                {
                    throw new System.ArgumentOutOfRangeException("Bad value for PSTMPVRAW.GPSQuality. Only Invalid, GPS and DGPS are supported.", "value");
                }
            }
        }

		/// <summary>
        /// Gets or sets the number of satellites used to compute the current location and speed.
		/// </summary>
        public uint SatellitesInUse { get; set; }

		/// <summary>
        /// Gets or sets The horizontal dilution of precision(Horizontal position precision).
		/// </summary>
        public double HDOP { get; set; }

		/// <summary>
        /// Gets or sets the geoidal separation
		/// </summary>
        public double GeoSep { get; set; }

		/// <summary>
        /// Gets or sets the geoidal separation unit.
		/// </summary>
        public char GeoSepUnit { get; set; }

		/// <summary>
        /// Gets or sets the North velocity.
		/// </summary>
        public double NorthVelocity { get; set; }

		/// <summary>
        /// Gets or sets the East velocity.
		/// </summary>
        public double EastVelocity { get; set; }

		/// <summary>
        /// Gets or sets the Vertical velocity
        /// </summary>
        public double VerticalVelocity { get; set; }
    
        public override bool ContainsTimestamp { get { return true; } }

        public override void Parse(string[] pieces)
		{
            this.Timestamp = new GnssTimestamp(pieces[1]);
            // Each coordinate is rebuilt as "value,hemisphere" and altitude as "value,unit". The
            // pairs are pieces 2–3, 4–5 and 9–10.
            this.Position = new Position<DegreeMinuteCoordinate>(string.Format(CultureInfo.InvariantCulture, "{0},{1}", pieces[2], pieces[3]),
                                           string.Format(CultureInfo.InvariantCulture, "{0},{1}", pieces[4], pieces[5]),
                                           string.Format(CultureInfo.InvariantCulture, "{0},{1}", pieces[9], pieces[10]));
            // A fix quality outside 0 to 2 in the text makes Parse throw through the GPSQuality
            // setter.
            this.GPSQuality = EFixQualityUtils.Parse(ParserUtils.ParseInt(pieces[6]));
            this.SatellitesInUse = ParserUtils.ParseUInt(pieces[7]);
            this.HDOP = ParserUtils.ParseDouble(pieces[8]);
            this.GeoSep = ParserUtils.ParseDouble(pieces[11]);
            // Only the first character of the unit field is kept. An empty field throws here.
            this.GeoSepUnit = pieces[12][0];
            this.NorthVelocity = ParserUtils.ParseDouble(pieces[13]);
            this.EastVelocity = ParserUtils.ParseDouble(pieces[14]);
            this.VerticalVelocity = ParserUtils.ParseDouble(pieces[15]);
        }

        public override object[] GetParameters()
        {
            // Written in input order. Altitude and its unit come between HDOP and the geoidal
            // separation, just as pieces 9 and 10 do.
            return new object[]
		    {
                this.Timestamp.ToString(),
                this.Position.Latitude.ToString(), 
                this.Position.Longitude.ToString(), 
			    EFixQualityUtils.ToString(this.GPSQuality), 
                this.SatellitesInUse.ToString(CultureInfo.InvariantCulture),
                this.HDOP.ToString(CultureInfo.InvariantCulture),
                this.Position.Altitude.ToString(CultureInfo.InvariantCulture), 
                this.Position.AltitudeUnit.ToString(), 
                this.GeoSep.ToString(CultureInfo.InvariantCulture), 
			    this.GeoSepUnit.ToString(), 
                this.NorthVelocity.ToString(CultureInfo.InvariantCulture), 
                this.EastVelocity.ToString(CultureInfo.InvariantCulture), 
                this.VerticalVelocity.ToString(CultureInfo.InvariantCulture)
		    };
        }
    }
}
