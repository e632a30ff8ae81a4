namespace drarovel.Gnss
{
    /// <summary>
    /// Plain decimal-degree value with no hemisphere or unit conversion; a new instance holds zero.
    /// </summary>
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

        public DecimalDegreeCoordinate AsDecimalDegree()
        {
            // Returns this same instance, so changes made through the result also change this
            // coordinate.
            return this;
        }

        public override string ToString()
        {
            // Invariant culture keeps a '.' decimal separator whatever the thread culture is.
            return Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
