using System;
using System.Collections.Generic;

namespace Tools.GNSS
{
    public class Geometry
    {
        #region Class Position
        public class Position
        {
            public double latitude { get; set; }
            public double longitude { get; set; }

            public Position(double lat, double lon)
            {
                this.latitude = lat;
                this.longitude = lon;
            }
        }
        #endregion

        #region Class Line
        public class Line
        {
            public Position Start { get; set; }
            public Position Stop { get; set; }

            public Line(Position start, Position stop)
            {
                this.Start = start;
                this.Stop = stop;
            }
        }
        #endregion


        /// <summary>
        /// Degrees of latitude per metre, about 1 / 111,180 m, used at any latitude.
        /// </summary>
        private double M_TO_LAT = 8.994423457456377e-06; //Conversion meter to latitude
        /// <summary>
        /// In degrees; each barb leans this far off the heading.
        /// </summary>
        private double ARROW_TIP_ANGLE = 30;
        private const double PI = 3.1415926535898;

        #region Class helpers

        /// <summary>
        /// Converts an angle measured in degrees to an approximately equivalent angle measured in radians.
        /// </summary>
        /// <param name="deg">The angle to convert, in degrees.</param>
        /// <returns>The converted angle.</returns>
        private double Deg2Rad(double deg)
        {
            return deg * PI / 180.0;
        }


        #endregion


        /// <summary>
        /// Calculate conversion coefficient to degree depending of latitude
        /// </summary>
        /// <param name="latitude"></param>
        /// <returns></returns>
        public double ComputeMToLon(double latitude)
        {
            // Grows as 1 / cos(latitude), so at 60° one metre spans twice the longitude degrees it
            // spans at the equator; it has no finite value at the poles.
            return M_TO_LAT / Math.Cos(Deg2Rad(latitude));
        }

        /// <summary>
        /// calculate an arrow depending of length parameter and heading angle of the arrow
        /// </summary>
        /// <param name="length">length in meter of the arrow</param>
        /// <param name="heading">arrow rotate angle</param>
        /// <param name="Start">Start position</param>
        /// <returns>Arrow represent by 3 lines</returns>
        public List<Line> ComputeArrow(double length,
                                        double heading,
                                        Position Start)
        {
            // build the arrow body in the heading direction
            Position Stop = new Position( Start.latitude + length * Math.Cos(Deg2Rad(heading)) * M_TO_LAT, Start.longitude + length * Math.Sin(Deg2Rad(heading)) * ComputeMToLon(Start.latitude));
            // Heading is measured clockwise from north: heading 0 moves only latitude and heading
            // 90 only longitude. For example, 100 m at heading 0 adds about 0.0009° of latitude.
            Position ArrowTipMinus;
            Position ArrowTipPlus;
            ComputeArrowTipVectors(Start, Stop,out ArrowTipPlus,out ArrowTipMinus,heading);


            // Both barbs end at Stop, so all three lines meet at the arrow point.
            return new List<Line> { new Line(Start, Stop), new Line(ArrowTipMinus,Stop), new Line(ArrowTipPlus,Stop) };

        }

        #region Class arrow

        /// <summary>
        /// Compute arrow 
        /// </summary>
        /// <param name="Start">Position Start</param>
        /// <param name="Stop">Position arrow top</param>
        /// <param name="ArrowTipPlus">out ArrowTipPlus vector</param>
        /// <param name="ArrowTipMinus">out ArrowTipMinus vector</param>
        /// <param name="heading">Angle of our graph</param>
        private void ComputeArrowTipVectors(Position Start,
                                            Position Stop,
                                            out Position ArrowTipPlus,
                                            out Position ArrowTipMinus,
                                            double heading)
        {
            // The tip is a quarter of the body length, measured in degrees rather than metres.
            double arrow_tip_size = Math.Sqrt(Math.Pow(Stop.latitude - Start.latitude,2) + Math.Pow(Stop.longitude - Start.longitude,2))/4;
            ArrowTipPlus = GetArrowTipPlusVector(arrow_tip_size, Stop, heading);
            ArrowTipMinus = GetArrowTipMinusVector(arrow_tip_size, Stop, heading);
        }

        private Position GetArrowTipPlusVector(double tipSize, Position Stop, double heading)
        {
            // This steps back from Stop along heading + 30°, so at heading 0 the barb ends
            // tipSize·cos30 south and tipSize·sin30 west.
            double opp = tipSize * Math.Cos(Deg2Rad(ARROW_TIP_ANGLE + heading));
            double hex = tipSize * Math.Sin(Deg2Rad(ARROW_TIP_ANGLE + heading));
            return new Position(Stop.latitude - opp, Stop.longitude - hex);
        }

        private Position GetArrowTipMinusVector(double tipSize, Position Stop, double heading)
        {
            // Using 30° − heading with the longitude sign flipped equals stepping back along
            // heading − 30°, which mirrors the other barb; at heading 0 this one goes east.
            double opp = tipSize * Math.Cos(Deg2Rad(ARROW_TIP_ANGLE - heading));
            double hex = tipSize * Math.Sin(Deg2Rad(ARROW_TIP_ANGLE - heading));
            return new Position(Stop.latitude - opp, Stop.longitude + hex);
        }
    }

    #endregion

}
