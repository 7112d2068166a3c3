using System;

namespace CalraTo
{
    /// <summary>
    /// Conversions between DateTime and the Unix times (seconds or milliseconds since 1970-01-01
    /// UTC) that logs and sync records store.
    /// </summary>
    public static class DateTimeExtensions
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// The same time with its milliseconds (and finer ticks) dropped.
        /// </summary>
        public static DateTime RemoveMs(this DateTime dateTime)
        {
            return new DateTime(dateTime.Ticks - dateTime.Ticks % TimeSpan.TicksPerSecond, dateTime.Kind);
        }

        public static long EpochTotalMilliseconds(this DateTime dateTime)
        {
            return (long)(dateTime - Epoch).TotalMilliseconds;
        }

        public static DateTime EpochMsToDateTime(this DateTime dateTime, long epochMilliseconds)
        {
            return Epoch.AddMilliseconds(epochMilliseconds);
        }

        public static DateTime FromUnixTimeStamp(this DateTime dateTime, uint unixTimeStamp)
        {
            return Epoch.AddSeconds(unixTimeStamp);
        }

        public static DateTime FromUnixTime(this long unixTime)
        {
            return Epoch.AddSeconds(unixTime);
        }

        /// <summary>
        /// 0 for a time before 1970 (such as DateTime.MinValue, which stands for no time).
        /// </summary>
        public static uint ToUnixTimeStamp(this DateTime dateTime)
        {
            return dateTime <= Epoch ? 0 : (uint)(dateTime - Epoch).TotalSeconds;
        }

        /// <summary>
        /// The wall-clock time of a local DateTime counted as if it were UTC.
        /// </summary>
        public static uint ToLocalUnixTimeStamp(this DateTime dateTime)
        {
            return (uint)(DateTime.SpecifyKind(dateTime, DateTimeKind.Utc) - Epoch).TotalSeconds;
        }

        /// <summary>
        /// The time as text that every file system accepts in a file name, e.g. 2024-03-05_14-07-09.
        /// </summary>
        public static string ToFileSafeDate(this DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd_HH-mm-ss", System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
