using System;
using System.Linq;
using System.Globalization;

namespace Tools
{
    /// <summary>
    /// Turns degree differences between a measured position and the reference antenna into metres,
    /// using radii taken at the reference latitude.
    /// </summary>
    public class TPositionAccuracy
    {
        private static ErrorIO log = new ErrorIO((int)ApplicationSystem.GroupID.GNSS, (int)ApplicationSystem.ID.POSITION, Vortex.Collect);

        /// <summary>
        /// WGS84 semi-major axis in metres.
        /// </summary>
        private const double SemiMajorAxis = 6378137.0;
        private const double Flattening = 0.0033528106647474805;
        private const double Eccentricity = 0.0066943799901413165;

        /// <summary>
        /// fi is the reference latitude in radians. r and r_lon are derived from it in
        /// initConverter and scale the latitude and longitude differences.
        /// </summary>
        double fi, r, r_lon;
        double dRefAntLatDegrees, dRefAntLonDegrees, dRefAntHeiMeters;

        private object thisLock;

        /// <summary>
        /// Latitude is expected as DDMM.mmm with two degree digits and longitude as DDDMM.mmm with
        /// three, with no hemisphere sign: "4530.000" gives 45 + 30/60 = 45.5. A parse failure is
        /// ignored, so fields not yet parsed stay 0 and the radii are still computed.
        /// </summary>
        public TPositionAccuracy(string antenna_latitude, string antenna_longitude, string antenna_heigth)
        {
            thisLock = new object();

            fi = r = r_lon=0;
            dRefAntLatDegrees = dRefAntLonDegrees=0;

            try
            {
                // en-US parsing so '.' is the decimal separator on any machine culture.
                dRefAntLatDegrees = double.Parse(antenna_latitude.Substring(0, 2), System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) + (double.Parse(antenna_latitude.Substring(2), System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) / 60);
                dRefAntLonDegrees = double.Parse(antenna_longitude.Substring(0, 3), System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) + (double.Parse(antenna_longitude.Substring(3), System.Globalization.CultureInfo.CreateSpecificCulture("en-US")) / 60);
                dRefAntHeiMeters = double.Parse(antenna_heigth, System.Globalization.CultureInfo.CreateSpecificCulture("en-US"));
            }
            catch
            {
                // do nothing
            }

            initConverter();
        }

        /// <summary>
        /// Must run again whenever the reference latitude changes, because r and r_lon depend on
        /// it. At 45.5 degrees cos(fi) is about 0.70, so r_lon is about 0.70 r.
        /// </summary>
        public void initConverter()
        {
            try
            {
                fi = dRefAntLatDegrees * (Math.PI / 180);
                r = SemiMajorAxis / Math.Sqrt(1 - (Math.Pow(Eccentricity, 2) * Math.Pow(Math.Sin(fi), 2)));
                // Degrees of longitude shrink towards the poles, so longitude differences use the
                // radius of the parallel.
                r_lon = r * Math.Cos(fi);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Reset the antenna position coordinates after first calculation
        /// </summary>
        /// <param name="latIn">in Degrees (deg.14567)</param>
        /// <param name="lonIn">in Degrees (deg.14567)</param>
        /// <param name="heiIn">in Meters</param>
        public void SetNewAntRefPosition(double latIn, double lonIn, double heiIn)
        {
            // The new reference and its radii are updated under one lock so readers never combine
            // a new position with old radii.
            lock (thisLock)
            {
                dRefAntLatDegrees = latIn;
                dRefAntLonDegrees = lonIn;
                dRefAntHeiMeters = heiIn;

                initConverter();
            }
        }

        /// <summary>
        /// Compute Accuracy between Antenna position from :
        /// - RtkLib RTK position computation
        /// - huge Statistical measure (6hours) obtained by scilab.    
        /// </summary>
        /// <param name="dLatDegreesIn">antenna latitude in degrees</param>
        /// <param name="dLonDegreesIn">antenna longitude in degrees</param>
        public void calcErrorInMeters(double dLatDegreesIn, double dLonDegreesIn, ref double dLatMetersInOut, ref double dLonMetersInOut)
        {
            // Outputs are signed north and east offsets in metres, zeroed first. About 111 km per
            // degree, so 0.00001 degrees of latitude is about 1.11 m.
            dLatMetersInOut = 0;
            dLonMetersInOut = 0;

            try
            {
                dLatMetersInOut = (dLatDegreesIn - dRefAntLatDegrees) * Math.PI *r/ 180;
                dLonMetersInOut = (dLonDegreesIn - dRefAntLonDegrees) * Math.PI * r_lon / 180;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Compute Accuracy between Antenna position from :
        /// - RtkLib RTK position computation
        /// - huge Statistical measure (6hours) obtained by scilab.    
        /// </summary>
        /// <param name="strLatDegreesIn">antenna latitude in degrees</param>
        /// <param name="strLonDegreesIn">antenna longitude in degrees</param>
        /// <returns>Return the 2D error position Vector Length between Reference and Current position</returns>
        public double calcError2DInMeters(string strLatDegreesIn, string strLonDegreesIn)
        {
            double dLatMetersInOut = 0;
            double dLonMetersInOut = 0;

            double dLatDegreesIn;
            double dLonDegreesIn;

            double dLatLonVectorLenInOut = 0;

            // Decimal degrees with '.' are expected here, not DDMM. A bad string throws
            // FormatException before the lock is taken.
            dLatDegreesIn = double.Parse(strLatDegreesIn, System.Globalization.CultureInfo.InvariantCulture);
            dLonDegreesIn = double.Parse(strLonDegreesIn, System.Globalization.CultureInfo.InvariantCulture);

            try
            {
                // Only reads of the reference state are locked. The length is computed afterwards
                // from locals.
                lock (thisLock)
                {
                    dLatMetersInOut = (dLatDegreesIn - dRefAntLatDegrees) * Math.PI * r / 180;
                    dLonMetersInOut = (dLonDegreesIn - dRefAntLonDegrees) * Math.PI * r_lon / 180;
                }

                // Horizontal distance: 3 m north and 4 m east gives 5 m.
                dLatLonVectorLenInOut = Math.Sqrt(Math.Pow(dLatMetersInOut, 2) + Math.Pow(dLonMetersInOut, 2));
            }
            catch (Exception)
            {
                throw;
            }
            return dLatLonVectorLenInOut;
        }

        /// <summary>
        /// Compute Accuracy between Antenna position from :
        /// - RtkLib RTK position computation
        /// - huge Statistical measure (6hours) obtained by scilab.    
        /// </summary>
        /// <param name="dLatDegreesIn">antenna latitude in degrees</param>
        /// <param name="dLonDegreesIn">antenna longitude in degrees</param>
        /// <returns>Return the 2D error position Vector Length between Reference and Current position</returns>
        public double calcError2DInMeters(double dLatDegreesIn, double dLonDegreesIn)
        {
            double dLatMetersInOut = 0;
            double dLonMetersInOut = 0;

            double dLatLonVectorLenInOut = 0;

            try
            {
                lock (thisLock)
                {
                    dLatMetersInOut = (dLatDegreesIn - dRefAntLatDegrees) * Math.PI * r / 180;
                    dLonMetersInOut = (dLonDegreesIn - dRefAntLonDegrees) * Math.PI * r_lon / 180;
                }

                dLatLonVectorLenInOut = Math.Sqrt(Math.Pow(dLatMetersInOut, 2) + Math.Pow(dLonMetersInOut, 2));
            }
            catch (Exception)
            {
                throw;
            }
            return dLatLonVectorLenInOut;
        }

        /// <summary>
        /// Compute the Error 3D between Antenna position from :
        /// - RTKLIB RTK Position
        /// - Reference Huge Statistical Calculation Position (Long-Term 6-hours Averaging)  
        /// </summary>
        /// <param name="strLatDegreesIn">String antenna latitude in degrees</param>
        /// <param name="strLonDegreesIn">string antenna longitude in degrees</param>
        /// <param name="strHeiMetersIn">String antenna height in meters</param>
        /// <returns>Return the 3D error position Vector Length between Reference and Current position</returns>
        public double calcError3DInMeters(string strLatDegreesIn, string strLonDegreesIn, string strHeiMetersIn)
        {
            double dLatMetersInOut = 0;
            double dLonMetersInOut = 0;
            double dHeiMetersInOut = 0;

            double dLatDegreesIn;
            double dLonDegreesIn;
            double dHeiMetersIn;

            double dVectorLenInOut = 0;

            dLatDegreesIn = double.Parse(strLatDegreesIn, System.Globalization.CultureInfo.InvariantCulture); 
            dLonDegreesIn = double.Parse(strLonDegreesIn, System.Globalization.CultureInfo.InvariantCulture); 
            dHeiMetersIn = double.Parse(strHeiMetersIn, System.Globalization.CultureInfo.InvariantCulture); 

            try
            {
                lock (thisLock)
                {
                    dLatMetersInOut = (dLatDegreesIn - dRefAntLatDegrees) * Math.PI * r / 180;
                    dLonMetersInOut = (dLonDegreesIn - dRefAntLonDegrees) * Math.PI * r_lon / 180;
                    // Height is already in metres, so its difference is used directly: offsets of
                    // 3, 4 and 12 m give 13 m.
                    dHeiMetersInOut = dHeiMetersIn - dRefAntHeiMeters;
                }

                dVectorLenInOut = Math.Sqrt(Math.Pow(dLatMetersInOut, 2) + Math.Pow(dLonMetersInOut, 2) + Math.Pow(dHeiMetersInOut, 2));
            }
            catch (Exception)
            {
                throw;
            }

            return dVectorLenInOut;
        }

        /// <summary>
        /// Compute the Error 3D between Antenna position from :
        /// - RTKLIB RTK Position
        /// - Reference Huge Statistical Calculation Position (Long-Term 6-hours Averaging)       
        /// </summary>
        /// <param name="dLatDegreesIn">double antenna latitude in degrees</param>
        /// <param name="dLonDegreesIn">double antenna longitude in degrees</param>
        /// <param name="dHeiMetersIn">double antenna height in meters</param>
        /// <returns>Return the 3D error position Vector Length between Reference and Current position</returns>
        public double calcError3DInMeters(double dLatDegreesIn, double dLonDegreesIn, double dHeiMetersIn)
        {
            double dLatMetersInOut = 0;
            double dLonMetersInOut = 0;
            double dHeiMetersInOut = 0;

            double dVectorLenInOut = 0;

            try
            {
                lock (thisLock)
                {
                    dLatMetersInOut = (dLatDegreesIn - dRefAntLatDegrees) * Math.PI * r / 180;
                    dLonMetersInOut = (dLonDegreesIn - dRefAntLonDegrees) * Math.PI * r_lon / 180;
                    dHeiMetersInOut = dHeiMetersIn - dRefAntHeiMeters;
                }

                dVectorLenInOut = Math.Sqrt(Math.Pow(dLatMetersInOut, 2) + Math.Pow(dLonMetersInOut, 2) + Math.Pow(dHeiMetersInOut, 2));
            }
            catch (Exception)
            {
                throw;
            }

            return dVectorLenInOut;
        }
    }
}
