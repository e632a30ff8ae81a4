using System.Linq;
using System.Globalization;

using drarovel.Gnss;

namespace drarovel.Nmea.Messages.ST
{
    /// <summary>
    /// ST Micro Specific NMEA sentence that is a raw gyroscope and odometer output from an IMU product.
    /// </summary>
    public class PSTMDRSAM : Message
    {
        /// <summary>
        /// Gets and sets the CPU timestamp.
        /// </summary>
        public long CPUTimestamp { get; set; }

        /// <summary>
        /// Gets and sets the gyro rate.
        /// </summary>
        public double GyroRate { get; set; }

        /// <summary>
        /// Gets and sets the odometer output.
        /// </summary>
        public ulong Odometer { get; set; }

        /// <summary>
        /// Gets and sets whether the vehicle is in reverse.
        /// </summary>
        public bool Reverse { get; set; }

        /// <summary>
        /// Gets and sets whether the vehicle is moving forward.
        /// </summary>
        public bool Forward
        {
            // Forward has no storage of its own; it is the negation of Reverse.
            get { return !Reverse; }
            set { Reverse = !value; }
        }

        #region Timestamp Overrides
        /// <summary>
        /// Gets whether or not this message contains a timestamp.
        /// </summary>
        public override bool ContainsTimestamp
        {
            get { return true; }
        }

        /// <summary>
        /// Represents a GNSS Timestamp.
        /// </summary>
        public override GnssTimestamp Timestamp
        {
            // The getter builds a new GnssTimestamp on every read. The setter keeps only its
            // Microseconds, so CPUTimestamp is the single stored value.
            get { return new GnssTimestamp(CPUTimestamp); }
            set { CPUTimestamp = value.Microseconds; }
        }
        #endregion Timestamp Overrides

        /// <summary>
        /// Parses the array of parameters.
        /// </summary>
        /// <param name="pieces">The array of parameters to be parsed</param>
        public override void Parse(string[] pieces)
        {
            // Field order is pieces[1] timestamp, [2] gyro rate, [3] odometer, [4] reverse flag.
            // GetParameters must keep the same order.
            CPUTimestamp = ParserUtils.ParseLong(pieces[1]);
            GyroRate = ParserUtils.ParseDouble(pieces[2]);
            Odometer = ParserUtils.ParseULong(pieces[3]);
            Reverse = ParserUtils.ParseBool(pieces[4]);
        }

        /// <summary>
        /// Returns an array of strings that represent the message parameters.
        /// </summary>
        /// <returns>Returns a string array where each element is a parameter.</returns>
        public override object[] GetParameters()
        {
            // Written in the same order Parse reads. The invariant culture keeps '.' as the
            // decimal mark, and Reverse is written as "1" or "0".
            return new object[] { CPUTimestamp.ToString(CultureInfo.InvariantCulture), GyroRate.ToString(CultureInfo.InvariantCulture), Odometer.ToString(CultureInfo.InvariantCulture), Reverse ? "1" : "0" };
        }
    }
}
