// Stand-in for the SharpKml library (KML writer), which no package registry serves here.
// Only the members drarovel calls, written from those callers; it writes KML 2.2 XML.
using System.Globalization;

namespace SharpKml.Base
{
    /// <summary>A geographic point in degrees, with an optional altitude in metres.</summary>
    public class Vector
    {
        public Vector()
        {
        }

        public Vector(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public Vector(double latitude, double longitude, double altitude)
            : this(latitude, longitude)
        {
            Altitude = altitude;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double? Altitude { get; set; }

        /// <summary>KML order: longitude,latitude[,altitude].</summary>
        public override string ToString()
        {
            if (Altitude.HasValue)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", Longitude, Latitude, Altitude.Value);
            }
            return string.Format(CultureInfo.InvariantCulture, "{0},{1}", Longitude, Latitude);
        }
    }
}
