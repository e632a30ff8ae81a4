/*
 * Holds a latitude or longitude as one signed double in degrees. The value is set directly,
 * defaults to zero, or is parsed from text with ParserUtils.ParseDouble. It converts to
 * degree-minute form, or to text in the invariant culture.
 */
namespace drarovel.Gnss
{
    public class DecimalDegreeCoordinate : ICoordinate
    {
        public DecimalDegreeCoordinate()
        {
            Value = 0;
        }

        public DecimalDegreeCoordinate(string coordinate)
        {
            Parse(coordinate);
        }

        public DecimalDegreeCoordinate(double value)
        {
            Value = value;
        }

        public double Value { get; set; }

        public void Parse(string coordinate)
        {
            Value = Nmea.ParserUtils.ParseDouble(coordinate);
        }

        /// <summary>
        /// Negative values give SOUTH, others NORTH; the value alone cannot tell a longitude.
        /// </summary>
        public DegreeMinuteCoordinate AsDegreeMinute()
        {
            // Degrees are the whole part of the absolute value and minutes are its fraction times
            // 60, so -12.5 gives 12 degrees, 30 minutes, SOUTH.
            double abs = System.Math.Abs(Value);
            return new DegreeMinuteCoordinate((int)abs, (abs - (int)abs) * 60.0, Value < 0 ? ECoordinateDirection.SOUTH : ECoordinateDirection.NORTH);
        }

        public DecimalDegreeCoordinate AsDecimalDegree()
        {
            return this;
        }

        public override string ToString()
        {
            return Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
