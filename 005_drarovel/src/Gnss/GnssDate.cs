/*
 * Stores a calendar date as a UTC DateTime. It can be built from the current clock, from a GNSS
 * week and time of week, from seconds after the GPS epoch, or from DDMMYY or DDMMYYYY text. Only
 * day, month and year are exposed, and parsed or rebuilt values take their time of day from the
 * current UTC clock.
 */
using drarovel.Nmea;

namespace drarovel.Gnss
{

    public class GnssDate
    {
        /// <summary>
        /// Start of GPS time, from which the week and seconds constructors count.
        /// </summary>
        public static readonly System.DateTime Origin = new System.DateTime(1980, 1, 6, 0, 0, 0, 0, System.DateTimeKind.Utc);

        private System.DateTime _value;

        public int Day
        {
            get { return _value.Day; }
        }

        public int Month
        {
            get { return _value.Month; }
        }

        public int Year
        {
            get { return _value.Year; }
        }

        public GnssDate()
        {
            _value = System.DateTime.UtcNow;
        }

        public GnssDate(int week, double timeOfWeek)
        {
            // A week is 604800 seconds, and the extra half second rolls a time within half a
            // second of midnight into the next day: week 1 with 86399.6 gives 604800 + 86400.1
            // seconds, the start of that week's second day.
            _value = Origin.AddSeconds(week * 604800d + timeOfWeek + 0.5);
        }

        public GnssDate(double timestamp)
        {
            _value = Origin.AddSeconds(timestamp);
        }

        public GnssDate(string date)
        {
            Parse(date);
        }

        public void Parse(string date)
        {
            if (date == null)
                throw new System.ArgumentNullException("date");
            //current format <DD><MM><YY>
            string year = date.Substring(4);
            int y;
            if (year.Length > 2)
            {
                y = ParserUtils.ParseInt(year);
            }
            else
            {
                int currcent = System.DateTime.UtcNow.Year;
                // Two year digits go into the current century: with current year c, y = c - c %
                // 100 + yy.
                y = currcent - currcent % 100 + ParserUtils.ParseInt(year);
            }
            try
            {
                _value = new System.DateTime(y,
                    ParserUtils.ParseInt(date.Substring(2, 2)),
                    ParserUtils.ParseInt(date.Substring(0, 2)),
                    System.DateTime.UtcNow.Hour,
                    System.DateTime.UtcNow.Minute,
                    System.DateTime.UtcNow.Second,
                    System.DateTime.UtcNow.Millisecond,
                    System.DateTimeKind.Utc);
            }
            catch (System.Exception)
            {
                // Any failure while building the DateTime, such as a month of 13, is reported as
                // this exception type.
                throw new System.ArgumentNullException("date");
            }
        }

        public override string ToString()
        {
            return ToString("");
        }

        public string ToString(string separator)
        {
            // Prints day, month and a four-digit year joined by the separator, which is empty by
            // default.
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:D2}{3}{1:D2}{3}{2:D4}",
                _value.Day, _value.Month, _value.Year, separator);
        }

        internal System.DateTime ToDateTime()
        {
            return new System.DateTime(Year, Month, Day,
                    System.DateTime.UtcNow.Hour,
                    System.DateTime.UtcNow.Minute,
                    System.DateTime.UtcNow.Second,
                    System.DateTime.UtcNow.Millisecond,
                    System.DateTimeKind.Utc);
        }
    }
}
