/*
 * Holds a latitude or longitude as whole degrees, decimal minutes and a compass direction. Parse
 * reads the NMEA "ddmm.mmmm,N" or "dddmm.mmmm,E" form into these fields. AsDecimalDegree converts
 * to signed decimal degrees, and ToString writes the fields back as text.
 */
using System;

namespace drarovel.Gnss
{
	public class DegreeMinuteCoordinate : ICoordinate
	{
		public DegreeMinuteCoordinate()
		{
			Degrees = 0;
			Minutes = 0.0;
			Direction = ECoordinateDirection.NORTH;
		}

		public DegreeMinuteCoordinate(int degrees, double minutes)
		{
			Degrees = degrees;
			Minutes = minutes;
			Direction = ECoordinateDirection.NORTH;
		}

		public DegreeMinuteCoordinate(int degrees, double minutes, ECoordinateDirection direction)
		{
			Degrees = degrees;
			Minutes = minutes;
			Direction = direction;
		}

		#region implementing ICoordinate interface

		public int Degrees {get;set;}
		public double Minutes{get;set;}
		public ECoordinateDirection Direction{get;set;}

		public void Parse(String coordinate)
		{
			if (coordinate == null) {
				throw new System.ArgumentNullException("coordinate");
			}

			String[] splittedCoordinate = coordinate.Split(',');

			if (splittedCoordinate == null || splittedCoordinate.Length != 2) {
				throw new System.FormatException();
			}

			// Only the first character of the direction field is read, and an empty field throws
			// IndexOutOfRangeException.
			Direction = ECoordinateDirectionUtils.Parse(splittedCoordinate[1][0]);

			// The digits before the point tell the layout apart. "4807.038" has 4 digits, so
			// degrees are "48" and minutes are "07.038". "01131.000" has 5 digits, so degrees are
			// "011" and minutes are "31.000".
			if (splittedCoordinate[0].Split('.')[0].Length > 4) {
				Degrees = Nmea.ParserUtils.ParseInt(splittedCoordinate[0].Substring(0, 3));
				Minutes = Nmea.ParserUtils.ParseDouble(splittedCoordinate[0].Substring(3));
			} else {
				Degrees = Nmea.ParserUtils.ParseInt(splittedCoordinate[0].Substring(0, 2));
				Minutes = Nmea.ParserUtils.ParseDouble(splittedCoordinate[0].Substring(2));
			}

		}

		public DegreeMinuteCoordinate AsDegreeMinute()
		{
			// Returns this same instance, so changes made through the result change this
			// coordinate.
			return this;
		}

		public DecimalDegreeCoordinate AsDecimalDegree()
		{
			double dec;

			if (Direction == ECoordinateDirection.NORTH || Direction == ECoordinateDirection.EAST) {
				// For example, 48 degrees 7.038 minutes gives 48 + 0.1173 = 48.1173.
				dec = Degrees + Minutes / 60.0;
			} else {
				// SOUTH, WEST and any other direction, UNKNOWN included, give a negative value.
				dec = - (Degrees + Minutes / 60.0);
			}

			return new DecimalDegreeCoordinate(dec);
		}

		public override String ToString()
		{
			// Degrees and minutes are written back to back with no zero padding.
			return String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1},{2}", this.Degrees, this.Minutes, ECoordinateDirectionUtils.ToChar(this.Direction));
		}

		#endregion

	}
}
