using System.Globalization;
using System.Linq;

using drarovel.Gnss;

namespace drarovel.Nmea.Messages.ST
{
    /// <summary>
    /// Time Marked DR Measurement and Filtered DR Position Block
    /// </summary>
    public class PSTMDRMMFB : Message
    {
        #region Gnss Timestamp

        /// <summary>
        /// Represents a GNSS Timestamp.
        /// </summary>
        public override GnssTimestamp Timestamp { get; set; }

        #endregion Gnss Timestamp

        #region Validity Fields

        /// <summary>
        /// Gets and sets whether the latitude is valid.
        /// </summary>
        public bool LatitudeValidity { get; set; }

        /// <summary>
        /// Gets and sets whether the longitude is valid.
        /// </summary>
        public bool LongitudeValidity { get; set; }

        /// <summary>
        /// Gets and sets whether the altitude is valid.
        /// </summary>
        public bool AltitudeValidity { get; set; }

        /// <summary>
        /// Gets and sets whether the height (altitude) is valid.
        /// </summary>
        public bool HeightValidity
        {
            // Alias of AltitudeValidity. Both names read and write the same flag, so setting one
            // changes the other.
            get { return AltitudeValidity; }
            set { AltitudeValidity = value; }
        }

        /// <summary>
        /// Gets and sets whether heading is valid.
        /// </summary>
        public bool HeadingValidity { get; set; }
        #endregion Validity Fields

        #region Position Fields

        /// <summary>
        /// Gets and sets the Position.
        /// </summary>
        public Gnss.Position<Gnss.DecimalDegreeCoordinate> Position { get; set; }

        /// <summary>
        /// Gets the decimal degree latitude.
        /// </summary>
        public Gnss.DecimalDegreeCoordinate Latitude
        {
            // Latitude, Longitude and Altitude read through Position. They throw until Parse or
            // the setter has assigned Position.
            get { return Position.Latitude; }
        }

        /// <summary>
        /// Gets the decimal degree longitude.
        /// </summary>
        public Gnss.DecimalDegreeCoordinate Longitude
        {
            get { return Position.Longitude; }
        }

        /// <summary>
        /// Gets the altitude above mean sea level.
        /// </summary>
        public double Altitude
        {
            get { return Position.Altitude; }
        }

        /// <summary>
        /// Gets and sets the heading from true north.
        /// </summary>
        public double Heading { get; set; }

        /// <summary>
        /// Gets and sets the latitude error in meters.
        /// </summary>
        public double LatitudeError { get; set; }

        /// <summary>
        /// Gets and sets the longitude error in meters.
        /// </summary>
        public double LongitudeError { get; set; }

        /// <summary>
        /// Gets and sets the altitude error in meters.
        /// </summary>
        public double AltitudeError { get; set; }

        /// <summary>
        /// Gets and sets the altitude error in meters.
        /// </summary>
        public double HeightError
        {
            // Alias of AltitudeError. Both names share one stored value.
            get { return AltitudeError; }
            set { AltitudeError = value; }
        }

        /// <summary>
        /// Gets and sets the heading error in degrees.
        /// </summary>
        public double HeadingError { get; set; }
        #endregion Position Fields

        #region Timestamp Overrides
        /// <summary>
        /// Gets whether or not this message contains a timestamp.
        /// </summary>
        public override bool ContainsTimestamp
        {
            // This sentence always carries a timestamp, taken from field 1 by Parse.
            get { return true; }
        }
        #endregion Timestamp Overrides

        /// <summary>
        /// Parses the array of parameters.
        /// </summary>
        /// <param name="pieces">The array of parameters to be parsed</param>
        public override void Parse(string[] pieces)
        {
            // Field order is fixed: pieces[0] is the sentence name and fields 1 to 13 follow in
            // this order. GetParameters writes them in the same order, so moving an index here
            // needs the matching move there. An array shorter than 14 elements throws
            // IndexOutOfRangeException.
            Timestamp = new GnssTimestamp(pieces[1]);
            LatitudeValidity = ParserUtils.ParseBool(pieces[2]);
            LongitudeValidity = ParserUtils.ParseBool(pieces[3]);
            AltitudeValidity = ParserUtils.ParseBool(pieces[4]);
            HeadingValidity = ParserUtils.ParseBool(pieces[5]);
            // The position is built from three text fields together: latitude (6), longitude (7)
            // and altitude (8).
            Position = new Gnss.Position<DecimalDegreeCoordinate>(pieces[6], pieces[7], pieces[8]);
            Heading = ParserUtils.ParseDouble(pieces[9]);
            LatitudeError = ParserUtils.ParseDouble(pieces[10]);
            LongitudeError = ParserUtils.ParseDouble(pieces[11]);
            AltitudeError = ParserUtils.ParseDouble(pieces[12]);
            HeadingError = ParserUtils.ParseDouble(pieces[13]);
        }

        /// <summary>
        /// Returns an array of strings that represent the message parameters.
        /// </summary>
        /// <returns>Returns a string array where each element is a parameter.</returns>
        public override object[] GetParameters()
        {
            // Flags are written as "1" or "0", matching what Parse reads. Numbers use the
            // invariant culture so the decimal mark is always '.', whatever the thread culture. A
            // culture comma would be mistaken for a field separator.
            return new object[]
                {
                    Timestamp.ToString(),
                    LatitudeValidity ? "1" : "0",
                    LongitudeValidity ? "1" : "0",
                    AltitudeValidity ? "1" : "0",
                    HeadingValidity ? "1" : "0",
                    Position.Latitude.ToString(),
                    Position.Longitude.ToString(),
                    Position.Altitude.ToString(CultureInfo.InvariantCulture),
                    Heading.ToString(CultureInfo.InvariantCulture),
                    LatitudeError.ToString(CultureInfo.InvariantCulture),
                    LongitudeError.ToString(CultureInfo.InvariantCulture),
                    AltitudeError.ToString(CultureInfo.InvariantCulture),
                    HeadingError.ToString(CultureInfo.InvariantCulture)
                };
        }
    }
}
