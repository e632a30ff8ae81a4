/*
 * Fills an RMC message from comma-split NMEA fields and turns it back into a list of parameters.
 * Parse reads every field by a fixed index: time at 1, status at 2, position at 3 to 6, speed at
 * 7, track at 8, date at 9, magnetic variation at 10 and 11, and an optional mode at 12.
 * GetParameters emits the same values in the same order. The Latitude, Longitude and Altitude
 * getters read through Position, so Position must be set, by Parse or the setter, before they are
 * used.
 */
using drarovel.Gnss;
using System.Globalization;

namespace drarovel.Nmea.Messages.GNSS
{
    public class RMC : Message
    {
        public override GnssTimestamp Timestamp { get; set; }
        public ERMCStatus Status { get; set; }
        public Position<DegreeMinuteCoordinate> Position { get; set; }
        public DegreeMinuteCoordinate Latitude { get { return Position.Latitude; } }
        public DegreeMinuteCoordinate Longitude { get { return Position.Longitude; } }
        public double Altitude { get { return Position.Altitude; } }
        public double Speed { get; set; }
        public double TrackGood { get; set; }
        public override GnssDate Date { get; set; }
        public double MagneticVar { get; set; }
        public ECoordinateDirection MagneticVarDir { get; set; }
        public EFAAMode FAAMode { get; set; }

        public override bool ContainsTimestamp { get { return true; } }
        public override bool ContainsDate { get { return true; } }

        #region implemented abstract members of Message

        public override void Parse(string[] pieces)
        {
            Timestamp = new GnssTimestamp(pieces[1]);
            // Only the first character of the status field is read, so this field must not be
            // empty.
            Status = ERMCStatusUtils.Parse(pieces[2][0]);
            // Value and hemisphere are joined as "value,hemisphere" for the coordinate parser; RMC
            // has no altitude, so a fixed zero in metres is passed. An empty position (no fix, as
            // in GGA) leaves the position at zero.
            if (pieces[3].Length > 0 && pieces[5].Length > 0)
                Position = new Position<DegreeMinuteCoordinate>(
                    string.Format(CultureInfo.InvariantCulture, "{0},{1}", pieces[3], pieces[4]),
                    string.Format(CultureInfo.InvariantCulture, "{0},{1}", pieces[5], pieces[6]),
                    "0,M"
                );
            else
                Position = new Position<DegreeMinuteCoordinate>();
            // Speed and track are converted by ParserUtils.ParseDouble; the date in field 9 is
            // handed whole to GnssDate.
            Speed = ParserUtils.ParseDouble(pieces[7]);
            TrackGood = ParserUtils.ParseDouble(pieces[8]);
            Date = new GnssDate(pieces[9]);
            MagneticVar = ParserUtils.ParseDouble(pieces[10]);
            // An empty direction field falls back to EAST instead of being parsed.
            if (pieces[11].Length > 0)
                MagneticVarDir = ECoordinateDirectionUtils.Parse(pieces[11][0]);
            else
                MagneticVarDir = ECoordinateDirection.EAST;
            // A sentence split into 12 pieces (indices 0 to 11) has no mode field, so the mode
            // becomes Autonomous.
            if (pieces.Length > 12)
                FAAMode = EFAAModeUtils.Parse(pieces[12]);
            else
                FAAMode = EFAAMode.Autonomous;
        }

        /// <summary>
        /// Latitude and longitude each become one string, so the 12 input fields after the sentence
        /// id map to 10 outputs; the mode is written even when it was defaulted.
        /// </summary>
        public override object[] GetParameters()
        {
            return new object[] {
                Timestamp.ToString(),
                ERMCStatusUtils.ToChar(Status).ToString(),
                Position.Latitude.ToString(),
                Position.Longitude.ToString(),
                Speed.ToString(CultureInfo.InvariantCulture),
                TrackGood.ToString(CultureInfo.InvariantCulture),
                Date.ToString(),
                MagneticVar.ToString(CultureInfo.InvariantCulture),
                ECoordinateDirectionUtils.ToChar(MagneticVarDir).ToString(),
                EFAAModeUtils.ToChar(FAAMode).ToString()
            };
        }

        #endregion
    }
}
