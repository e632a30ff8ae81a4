/*
 * Converts differences between latitude/longitude positions and a reference antenna position into
 * metres. It uses the WGS-84 equatorial radius and eccentricity to get radii of curvature at the
 * reference latitude. The reference comes from the user settings when the object is built, or
 * later from SetNewAntRefPosition, which RegisterOnEvent attaches to a FormPVT event. Both paths
 * end in initConverter, which must run after the reference latitude changes because r and r_lon
 * depend on it. The calc methods scale degree differences by those radii and combine them into 2D
 * or 3D distances, reading the shared reference fields and radii under thisLock.
 */
using System;
using System.IO.Ports;
using System.Globalization;

namespace AlraLio
{//This code returns the distance in meters between two coordinates.
    class TPositionAccuracy
    {
        /// <summary>
        /// Settings object read once here; the reference antenna strings are taken from it only in
        /// the constructor.
        /// </summary>
        private Tools.UserSettings _User;
        /// <summary>
        /// WGS-84 semi-major axis; together with e it gives the radius used for both horizontal
        /// distance components.
        /// </summary>
        private const double a = 6378137.0; // [m]
        private const double f = 1 / 298.257223563;
        private const double e = 0.0066943799901413165; //e^2 = 2f - f^2
        /// <summary>
        /// fi is the reference latitude in radians, r the prime-vertical radius at that latitude
        /// and r_lon the radius of its parallel; initConverter is the only method that recomputes
        /// them.
        /// </summary>
        private double fi = 0.0, r = 0.0, r_lon = 0.0;
        double dRefAntLatDegrees = 0.0;
        double dRefAntLonDegrees = 0.0;
        double dRefAntHeiMeters = 0.0;
        /// <summary>
        /// Guards the reference coordinates and radii together, so a locked reader never pairs an
        /// old radius with a new reference point.
        /// </summary>
        private object thisLock;

        public TPositionAccuracy()
        {
           
            _User = Tools.AppSettings.Settings.User;
            thisLock = new Object();
            fi = 0.0; r = 0.0; r_lon = 0.0;
            dRefAntLatDegrees = 0.0;
            dRefAntLonDegrees = 0.0;

            // Without a stored antenna longitude the reference stays 0/0/0 and r and r_lon stay 0.
            // Until SetNewAntRefPosition is called, the 2D results are then 0 and the 3D results
            // equal the input height.
            if (Tools.AppSettings.Settings.User.strLongitudeAnt != null)
            {
                try
                {
                    // The strings hold degrees followed by decimal minutes, with two degree digits
                    // for latitude and three for longitude: "4530.0" gives 45 + 30.0/60 = 45.5,
                    // and "01215.0" gives 12 + 15.0/60 = 12.25. The en-US culture makes '.' the
                    // decimal separator whatever the system locale.
                    dRefAntLatDegrees = Double.Parse(_User.strLatitudeAnt.Substring(0, 2),
                            CultureInfo.CreateSpecificCulture("en-US")) + Double.Parse(_User.strLatitudeAnt.Substring(2),
                            CultureInfo.CreateSpecificCulture("en-US")) / 60;
                    dRefAntLonDegrees = Double.Parse(_User.strLongitudeAnt.Substring(0, 3),
                            CultureInfo.CreateSpecificCulture("en-US")) + Double.Parse(_User.strLongitudeAnt.Substring(3),
                            CultureInfo.CreateSpecificCulture("en-US")) / 60;
                    dRefAntHeiMeters = Double.Parse(_User.strHeightAnt,
                            CultureInfo.CreateSpecificCulture("en-US"));
                }
                catch { }
                // Runs even if parsing above threw; values parsed before the failure are kept and
                // the rest stay 0.
                initConverter();
            }
            else
            {
                AppSettings.News(AppEnv.AppModule.SYSTEM, "TPosAcc - No default ref ant position: please reload user settings");              
            }
        }
        
        public void initConverter()
        {
            try
            {
                fi = dRefAntLatDegrees * (Math.PI / 180);
                // Prime-vertical radius N = a / sqrt(1 - e² sin²φ); at the equator sin φ = 0, so r
                // = a = 6378137 m.
                r = a / Math.Sqrt((1 - e * Math.Pow(Math.Sin(fi), 2)));
                // Radius of the circle of latitude, so a longitude degree shrinks toward the
                // poles: at 60° cos φ = 0.5 and a longitude degree is about half a latitude
                // degree.
                r_lon = r * Math.Cos(fi);
            }
            catch (Exception)
            { throw; }
           
        }

        public void RegisterOnEvent(FormPVT form_inst)
        {
            // Each time the form raises NewAntPosEvent, this handler replaces the reference
            // position.
            form_inst.NewAntPosEvent += new FormPVT.NewAntPos(SetNewAntRefPosition);
        }

        public void SetNewAntRefPosition(double latIn, double lonIn, double heiIn)
        {
            // The lock covers the three assignments and the recomputation, so a locked calc call
            // sees either the old reference with old radii or the new reference with new radii.
            lock (thisLock)
            {
                dRefAntLatDegrees = latIn;
                dRefAntLonDegrees = lonIn;
                dRefAntHeiMeters = heiIn;
                initConverter();
            }
        }

        /// <summary>
        /// Returns signed latitude and longitude offsets separately through the ref parameters,
        /// each positive when the input exceeds the reference coordinate.
        /// </summary>
        public void calcErrorInMeters(double dLatDegreesIn, double dLonDegreesIn, ref double dLatMetersInOut, ref double dLonMetersInOut)
        {
            dLatMetersInOut = 0;
            dLonMetersInOut = 0;
            try
            {
                // Arc length is the angle in radians times the radius: at the equator a 0.001°
                // difference gives 0.001 × π × 6378137 / 180 ≈ 111.3 m.
                dLatMetersInOut = (dLatDegreesIn - dRefAntLatDegrees) * Math.PI * r / 180;
                dLonMetersInOut = (dLonDegreesIn - dRefAntLonDegrees) * Math.PI * r_lon / 180;  
            }
            catch (Exception) { throw;  }

        }

        public double calcError2DInMeters(string strLatDegreesIn, string strLonDegreesIn)
        {
            double dLatDifference = 0, dLonDifference = 0, error = 0;
            double dLatDegreesIn, dLonDegreesIn;
            
            // Inputs are decimal degrees parsed with the invariant culture, so '.' is the
            // separator; a malformed string throws here, before the lock is taken.
            dLatDegreesIn = double.Parse(strLatDegreesIn, CultureInfo.InvariantCulture);
            dLonDegreesIn = double.Parse(strLonDegreesIn, CultureInfo.InvariantCulture);
            
            try
            {
                lock (thisLock)
                {
                    dLatDifference = (dLatDegreesIn - dRefAntLatDegrees) * Math.PI * r / 180;
                    dLonDifference = (dLonDegreesIn - dRefAntLonDegrees) * Math.PI * r_lon / 180;
                }
                // Treats the two offsets as legs of a flat right triangle: 3 m and 4 m give 5 m.
                error = Math.Sqrt(Math.Pow(dLatDifference, 2) + Math.Pow(dLonDifference, 2));
               
            }
            catch (Exception)
            { throw; }

            return error;
        }

        /// <summary>
        /// Same computation as the string overload, for values already in decimal degrees.
        /// </summary>
        public double calcError2DInMeters(double dLatDegreesIn, double dLonDegreesIn)
        {
            double dLatDifference = 0, dLonDifference = 0, error = 0;
            
            try
            {
                lock (thisLock)
                {
                    dLatDifference = (dLatDegreesIn - dRefAntLatDegrees) * Math.PI * r / 180;
                    dLonDifference = (dLonDegreesIn - dRefAntLonDegrees) * Math.PI * r_lon / 180;
                }
                error = Math.Sqrt(Math.Pow(dLatDifference, 2) + Math.Pow(dLonDifference, 2));

            }
            catch (Exception)
            { throw; }

            return error;
        }

        /// <summary>
        /// Adds the height difference in metres as a third axis perpendicular to the two horizontal
        /// offsets.
        /// </summary>
        public double calcError3DInMeters(string strLatDegreesIn, string strLonDegreesIn, string strHeiMetersIn)
        {
            double dLatDifference = 0, dLonDifference = 0, dHeiDifference = 0, error = 0;
            double dLatDegreesIn, dLonDegreesIn, dHeiMetersIn;

            dLatDegreesIn = double.Parse(strLatDegreesIn, CultureInfo.InvariantCulture);
            dLonDegreesIn = double.Parse(strLonDegreesIn, CultureInfo.InvariantCulture);
            dHeiMetersIn = double.Parse(strHeiMetersIn, CultureInfo.InvariantCulture);
            try
            {
                lock (thisLock)
                {
                    dLatDifference = (dLatDegreesIn - dRefAntLatDegrees) * Math.PI * r / 180;
                    dLonDifference = (dLonDegreesIn - dRefAntLonDegrees) * Math.PI * r_lon / 180;
                    dHeiDifference = dHeiMetersIn - dRefAntHeiMeters;
                }
                // For example, offsets of 3 m, 4 m and 12 m give sqrt(9 + 16 + 144) = 13 m.
                error = Math.Sqrt(Math.Pow(dLatDifference, 2) + Math.Pow(dLonDifference, 2) + Math.Pow(dHeiDifference, 2));
            }
            catch (Exception)
            { throw; }

            return error;
        }

        public double calcError3DInMeters(double dLatDegreesIn, double dLonDegreesIn, double dHeiMetersIn)
        {
            double dLatDifference = 0, dLonDifference = 0, dHeiDifference = 0, error = 0;
            
            try
            {
                lock (thisLock)
                {
                    dLatDifference = (dLatDegreesIn - dRefAntLatDegrees) * Math.PI * r / 180;
                    dLonDifference = (dLonDegreesIn - dRefAntLonDegrees) * Math.PI * r_lon / 180;
                    dHeiDifference = dHeiMetersIn - dRefAntHeiMeters;
                }
                error = Math.Sqrt(Math.Pow(dLatDifference, 2) + Math.Pow(dLonDifference, 2) + Math.Pow(dHeiDifference, 2));
            }
            catch (Exception)
            { throw; }

            return error;
        }
        
}
}
