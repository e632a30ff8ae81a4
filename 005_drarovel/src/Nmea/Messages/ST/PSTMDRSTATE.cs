/*
 * Holds a dead-reckoning state report. Parse maps fields 1 to 9 onto typed properties, and
 * GetParameters writes them back in the same order, numbers as invariant-culture text. Latitude
 * and Longitude are views onto Position, so Position must be set, by Parse or directly, before
 * they are used. The message reports its own timestamp, derived from CPUTimestamp.
 */
namespace drarovel.Nmea.Messages.ST
{
    using System.Globalization;
    using drarovel.Gnss;

    public class PSTMDRSTATE : Message
    {
        public long CPUTimestamp { get; set; }
        public Position<DecimalDegreeCoordinate> Position { get; set; }
        public DecimalDegreeCoordinate Latitude { get { return this.Position.Latitude; } set { this.Position.Latitude = value; } }
        public DecimalDegreeCoordinate Longitude { get { return this.Position.Longitude; } set { this.Position.Longitude = value; } }
        public double Heading { get; set; }
        public double Speed { get; set; }
        public double GyroOffset { get; set; }
        public double GyroGain { get; set; }
        public double OdoScale { get; set; }
        public double GyroOVST { get; set; }

        /// <summary>
        /// The setter stores value.Microseconds into CPUTimestamp, and the getter builds a new
        /// GnssTimestamp from that number on each call.
        /// </summary>
        public override GnssTimestamp Timestamp
        {
            get { return new GnssTimestamp(this.CPUTimestamp); }
            set{ this.CPUTimestamp = value.Microseconds; }
        }

        public override bool ContainsTimestamp
        {
            get { return true; }
        }

        public override void Parse(string[] pieces)
        {
            this.CPUTimestamp = ParserUtils.ParseLong(pieces[1]);
            // Latitude and longitude come from fields 2 and 3; the altitude is always built from
            // the fixed text "0,M", not from a field.
            this.Position = new Position<DecimalDegreeCoordinate>(pieces[2], pieces[3], "0,M");
            this.Heading = ParserUtils.ParseDouble(pieces[4]);
            this.Speed = ParserUtils.ParseDouble(pieces[5]);
            this.GyroOffset = ParserUtils.ParseDouble(pieces[6]);
            this.GyroGain = ParserUtils.ParseDouble(pieces[7]);
            this.OdoScale = ParserUtils.ParseDouble(pieces[8]);
            // Field 9 is optional: a sentence with only indexes 0 to 8 leaves GyroOVST at 0
            // instead of keeping an earlier value.
            if (pieces.Length >= 10)
            {
                this.GyroOVST = ParserUtils.ParseDouble(pieces[9]);
            }
            else
            {
                this.GyroOVST = 0;
            }
        }

        public override object[] GetParameters()
        {
            return new object[]
		    {
                CPUTimestamp.ToString(CultureInfo.InvariantCulture),
			    this.Position.Latitude.ToString(),
			    this.Position.Longitude.ToString(),
			    this.Heading.ToString(CultureInfo.InvariantCulture),
			    this.Speed.ToString(CultureInfo.InvariantCulture),
			    this.GyroOffset.ToString(CultureInfo.InvariantCulture),
			    this.GyroGain.ToString(CultureInfo.InvariantCulture),
			    this.OdoScale.ToString(CultureInfo.InvariantCulture),
			    this.GyroOVST.ToString(CultureInfo.InvariantCulture)
		    };
        }
    }
}
