using System;

namespace AlraLio.Utils
{
    public static class DateTimeUtils
    {
        /// <summary> Start of the GPS time scale </summary>
        public static readonly DateTime GPS_EPOCH = new DateTime(1980, 1, 6, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Seconds from 1970-01-01 (Unix time) to the date
        /// </summary>
        public static long ToTimestamp(DateTime date)
        {
            return ToTimestamp(date, 1970, 1, 1, 0, 0, 0);
        }

        /// <summary>
        /// Seconds from the given origin to the date
        /// </summary>
        public static long ToTimestamp(DateTime date, int year, int month, int day, int hour, int minute, int second)
        {
            return (long)(date - new DateTime(year, month, day, hour, minute, second)).TotalSeconds;
        }

        /// <summary>
        /// Seconds from the start of the GPS time scale (1980-01-06) to the date
        /// </summary>
        public static long ToGPSTimestamp(this DateTime date)
        {
            return (long)(date - GPS_EPOCH).TotalSeconds;
        }
    }
}
