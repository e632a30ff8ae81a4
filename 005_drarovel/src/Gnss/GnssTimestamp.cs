/*
 * Keeps a UTC time of day as a DateTime. It can be built from the clock, from a GNSS week and time
 * of week, from a microsecond count, or from hhmmss text with an optional fraction, and parsed
 * text takes today's UTC date. Equality and hashing look only at hour, minute, second and
 * millisecond, so timestamps on different days compare equal. ToString prints hh, mm and ss.fff
 * with an optional separator, and ToDateTime returns the stored value unchanged.
 */
using drarovel.Nmea;
using System.Linq;

namespace drarovel.Gnss
{
    public class GnssTimestamp
    {
        public static readonly System.DateTime Origin = new System.DateTime(1980, 1, 6, 0, 0, 0, 0, System.DateTimeKind.Utc);

        private System.DateTime _value;

        public int Hour
        {
            get { return _value.Hour; }
        }

        public int Minute
        {
            get { return _value.Minute; }
        }

        public int Second
        {
            get { return _value.Second; }
        }

        public int Millisecond
        {
            get { return _value.Millisecond; }
        }

        public long Microseconds
        {
            // Ticks are 100 ns units counted from DateTime.MinValue, so dividing by 10 gives
            // microseconds since then. The long constructor multiplies back, losing any
            // sub-microsecond ticks.
            get { return _value.Ticks / 10; }
        }

        public GnssTimestamp()
        {
            _value = System.DateTime.UtcNow;
        }

        public GnssTimestamp(int week, double timeOfWeek)
        {
            _value = Origin.AddSeconds(week * 604800d + timeOfWeek + 0.5);
        }

        public GnssTimestamp(string time)
        {
            Parse(time);
        }

        public GnssTimestamp(long microseconds)
        {
            // The DateTime(long) constructor leaves Kind as Unspecified, unlike the other
            // constructors.
            _value = new System.DateTime(microseconds * 10);
        }

        public void Parse(string time)
        {
            if (time == null)
                throw new System.ArgumentNullException("time");
            if (!time.Contains("."))
            {
                // Without a dot, the six digits hhmmss are read and milliseconds are zero.
                _value = new System.DateTime(System.DateTime.UtcNow.Year,
                    System.DateTime.UtcNow.Month,
                    System.DateTime.UtcNow.Day,
                    ParserUtils.ParseInt(time.Substring(0, 2)),
                    ParserUtils.ParseInt(time.Substring(2, 2)),
                    ParserUtils.ParseInt(time.Substring(4, 2)),
                    0, System.DateTimeKind.Utc);
                return;
            }
            //current format <hour><minute><second>.<milliseconds>
            int millisecond = ParserUtils.ParseInt(time.Substring(7));
            // The digits after the dot at index 6 are read as an integer and scaled up when there
            // are fewer than three: "123519.5" gives 5 × 100 = 500, and "123519.25" gives 250.
            if ((time.Substring(7)).Count() < 3)
                millisecond *= (int)System.Math.Pow(10, 3 - (time.Substring(7)).Count());
            _value = new System.DateTime(System.DateTime.UtcNow.Year,
                    System.DateTime.UtcNow.Month,
                    System.DateTime.UtcNow.Day,
                    ParserUtils.ParseInt(time.Substring(0, 2)),
                    ParserUtils.ParseInt(time.Substring(2, 2)),
                    ParserUtils.ParseInt(time.Substring(4, 2)),
                    millisecond,
                    System.DateTimeKind.Utc);
        }

        public override string ToString()
        {
            return ToString("");
        }

        public string ToString(string separator)
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:D2}{4}{1:D2}{4}{2:D2}.{3:D3}",
                _value.Hour, _value.Minute, _value.Second, _value.Millisecond, separator);
        }

        public static bool operator ==(GnssTimestamp t1, GnssTimestamp t2)
        {
            // The same reference, including both null, is equal, while exactly one null is not.
            if (object.ReferenceEquals(t1, t2))
                return true;
            if ((object)t1 == null || (object)t2 == null)
                return false;

            return t1._value.Millisecond == t2._value.Millisecond &&
                t1._value.Second == t2._value.Second &&
                t1._value.Minute == t2._value.Minute &&
                t1._value.Hour == t2._value.Hour;
        }

        public static bool operator !=(GnssTimestamp t1, GnssTimestamp t2)
        {
            return !(t1 == t2);
        }

        public override bool Equals(object obj)
        {
            return obj is GnssTimestamp && this == (obj as GnssTimestamp);
        }

        public override int GetHashCode()
        {
            // Milliseconds since midnight, built from the same fields that == compares, so equal
            // timestamps hash alike; for example, 12:35:19.500 gives 45319500.
            return ((_value.Hour * 60 + _value.Minute) * 60 + _value.Second) * 1000 + _value.Millisecond;
        }

        public System.DateTime ToDateTime()
        {
            return _value;
        }
    }
}
