/*
 * Holds one GGA fix sentence: time, position with altitude, fix quality, satellites in use, HDOP
 * and geoid separation. Parse fills the properties from the split fields, and GetParameters writes
 * them back in field order. Latitude, Longitude and Altitude read through Position, so Parse or
 * the Position setter must run before them.
 */
using drarovel.Gnss;
using System.Globalization;

namespace drarovel.Nmea.Messages.GNSS
{
    public class GGA : Message
    {
        public override GnssTimestamp Timestamp { get; set; }
        public Position<DegreeMinuteCoordinate> Position { get; set; }
        public DegreeMinuteCoordinate Latitude { get { return Position.Latitude; } }
        public DegreeMinuteCoordinate Longitude { get { return Position.Longitude; } }
        public double Altitude { get { return Position.Altitude; } }
        public EFixQuality FixQuality { get; set; }
        public string FixQualityLabel { get { return EFixQualityUtils.ToLabel(FixQuality); } }
        public int SatellitesInUse { get; set; }
        public double HDOP { get; set; }
        public double GeoidSeparation { get; set; }

        public override bool ContainsTimestamp { get { return true; } }

        #region implemented abstract members of Message

        /// <summary>
        /// Reads fields by fixed position, with the sentence tag at index 0; at least 12 pieces are
        /// required. An empty position (no fix yet) leaves the position at zero.
        /// </summary>
        public override void Parse(string[] pieces)
        {
            Timestamp = new GnssTimestamp(pieces[1]);
            // Latitude and longitude are each joined with their hemisphere field, e.g. "4807.038"
            // and "N" into "4807.038,N", and altitude with its unit from fields 9 and 10. If
            // either coordinate field is empty (no fix), the default Position is used.
            if (pieces[2].Length > 0 && pieces[4].Length > 0)
                Position = new Position<DegreeMinuteCoordinate>(
                    string.Format(CultureInfo.InvariantCulture, "{0},{1}", pieces[2], pieces[3]),
                    string.Format(CultureInfo.InvariantCulture, "{0},{1}", pieces[4], pieces[5]),
                    string.Format(CultureInfo.InvariantCulture, "{0},{1}", pieces[9], pieces[10])
                );
            else
                Position = new Position<DegreeMinuteCoordinate>();
            FixQuality = EFixQualityUtils.Parse(ParserUtils.ParseInt(pieces[6]));
            SatellitesInUse = ParserUtils.ParseInt(pieces[7]);
            HDOP = ParserUtils.ParseDouble(pieces[8]);
            // Field 11 holds the geoid separation; its unit field 12 is not read.
            GeoidSeparation = ParserUtils.ParseDouble(pieces[11]);
        }

        public override object[] GetParameters()
        {
            // Both unit fields are written as "M", and the last two fields are left empty.
            return new object[] {
                Timestamp.ToString(),
                Position.Latitude.ToString(),
                Position.Longitude.ToString(),
                EFixQualityUtils.ToString(FixQuality),
                SatellitesInUse.ToString(CultureInfo.InvariantCulture),
                HDOP.ToString(CultureInfo.InvariantCulture),
                Altitude.ToString(CultureInfo.InvariantCulture), "M",
                GeoidSeparation.ToString(CultureInfo.InvariantCulture), "M",
                "", ""
            };
        }

        #endregion
    }
}
