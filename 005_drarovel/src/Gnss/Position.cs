/*
 * Groups latitude, longitude and altitude for any ICoordinate type that has a parameterless
 * constructor. Parse fills all of them from NMEA field strings, and ToString writes them back
 * comma-separated.
 */
using drarovel.Nmea;
using System;

namespace drarovel.Gnss
{
	/// <summary>
	/// Represent a 3D position with latitude, longitude and altitude.
	/// </summary>
	public class Position<Coordinate> where Coordinate : ICoordinate, new()
	{
		public Position()
		{
			// The default constructor leaves AltitudeUnit as the null character, because only
			// Parse sets it.
			Latitude = new Coordinate();
			Longitude = new Coordinate();

			Altitude = 0.0;

			//Set the direction for the longitude.
			if (Longitude is DegreeMinuteCoordinate)
			{
				// AsDegreeMinute returns the stored instance itself, so this sets the real
				// longitude's direction to EAST in place.
				Longitude.AsDegreeMinute().Direction = ECoordinateDirection.EAST;
			}
		}

		public Position(String latitude, String longitude, String altitude)
		{
			this.Parse(latitude, longitude, altitude);
		}

		public Coordinate Latitude
		{
			get;
			set;
		}

		public Coordinate Longitude
		{
			get;
			set;
		}

		public double Altitude
		{
			get;
			set;
		}

		public char AltitudeUnit
		{
			get;
			set;
		}

		public void Parse(String latitude, String longitude, String altitude)
		{

			// Fresh coordinates replace the old ones before parsing, so earlier values are not
			// kept.
			Latitude = new Coordinate();
			Latitude.Parse(latitude);

			Longitude = new Coordinate();
			Longitude.Parse(longitude);

			// For example, "545.4,M" gives Altitude 545.4 and unit 'M', and "545.4" alone defaults
			// the unit to 'M'. An empty unit field after the comma throws
			// IndexOutOfRangeException.
			String[] splittedAltitude = altitude.Split(',');
			Altitude = ParserUtils.ParseDouble(splittedAltitude[0]);

			if (splittedAltitude.Length > 1) {
				AltitudeUnit = splittedAltitude[1][0];
			} else {
				AltitudeUnit = 'M';
			}
		}

		public override String ToString()
		{
			return String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2},{3}", Latitude.ToString(), Longitude.ToString(), Altitude.ToString(System.Globalization.CultureInfo.InvariantCulture), AltitudeUnit.ToString());
		}
	}
}
