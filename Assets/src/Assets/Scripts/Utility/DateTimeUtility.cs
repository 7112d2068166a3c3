/*
 * Small DateTime helpers: lenient parsing to a nullable value, the latest of several values, and
 * turning values read from outside sources into UTC.
 */
using System;
using System.Linq;

namespace Assets.Scripts.Utility
{
    public static class DateTimeUtility
    {
        public static DateTime? ParseDateTimeFromCommonString(string sDate)
        {
            DateTime parsed;
            // TryParse uses the current culture; null or unparseable text gives null instead of
            // throwing.
            if (DateTime.TryParse(sDate, out parsed))
            {
                return parsed;
            }
            else
            {
                return null;
            }
        }

        public static DateTime Max(params DateTime[] dateTimes)
        {
            // An empty argument list makes Max throw InvalidOperationException.
            return dateTimes.Max();
        }

        /// <summary>
        /// Unspecified values are relabelled as UTC and keep the same clock time. Local values are
        /// shifted, so 14:00 local at UTC+2 becomes 12:00 UTC. UTC values pass through unchanged.
        /// </summary>
        public static DateTime HandleDateTimeKindForUtcFromExternalSource(DateTime dateTime)
        {
            switch (dateTime.Kind)
            {
                //Handle as UTC. SQLite database loses DateTimeKind information
                case DateTimeKind.Unspecified:
                    dateTime = DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
                    break;
                case DateTimeKind.Local:
                    dateTime = dateTime.ToUniversalTime();
                    break;
            }

            return dateTime;
        }
    }
}
