/*
 * Decides whether the device accepts a given UTC offset for a firmware version by matching the
 * TimeSpan's text form against fixed lists. "v06" uses the shorter list. "v07" and every other
 * string, including unknown versions, use the v7 list.
 */
namespace Assets.Scripts.Communication.Legacy.DeviceConnector
{
    public class TericSupportedTimezone
    {
        public static bool IsThisTimeZoneSupported(System.TimeSpan timeSpan, string firmwareVersion)
        {
            // The cases compare exact strings, so a value such as "v6" or "V06" falls to the
            // default and gets the v7 rules.
            switch (firmwareVersion)
            {
                case "v06":
                    return IsThisTimeZoneSupportedv6(timeSpan);
                case "v07":
                    return IsThisTimeZoneSupportedv7(timeSpan);
                default:
                    return IsThisTimeZoneSupportedv7(timeSpan);
            }
        }
        public static bool IsThisTimeZoneSupportedv6(System.TimeSpan timeSpan)
        {
            // TimeSpan.ToString gives the constant format, so 5 h 45 min becomes "05:45:00" and
            // minus 3 h becomes "-03:00:00"; an offset carrying seconds never matches any case.
            switch (timeSpan.ToString())
            {
                case "13:00:00":
                case "12:00:00":
                case "11:00:00":
                case "10:00:00":
                case "09:00:00":
                case "08:30:00":
                case "08:00:00":
                case "07:00:00":
                case "06:00:00":
                case "05:45:00":
                case "05:30:00":
                case "05:00:00":
                case "04:30:00":
                case "04:00:00":
                case "03:30:00":
                case "03:00:00":
                case "02:00:00":
                case "01:00:00":
                case "-01:00:00":
                case "-02:00:00":
                case "-03:00:00":
                case "-04:00:00":
                case "-05:00:00":
                case "-06:00:00":
                case "-07:00:00":
                case "-08:00:00":
                case "-09:00:00":
                case "-10:00:00":
                case "-11:00:00":
                    //supported. 
                    return true;
            }
            // Anything not listed returns false, including a zero offset ("00:00:00") and any
            // offset above 13 hours.
            return false;
        }

        /// <summary>
        /// Accepts the same offsets as the v6 list, plus 09:30, 06:30 and -03:30.
        /// </summary>
        public static bool IsThisTimeZoneSupportedv7(System.TimeSpan timeSpan)
        {
            switch (timeSpan.ToString())
            {
                case "13:00:00":
                case "12:00:00":
                case "11:00:00":
                case "10:00:00":
                case "09:30:00":
                case "09:00:00":
                case "08:30:00":
                case "08:00:00":
                case "07:00:00":
                case "06:30:00":
                case "06:00:00":
                case "05:45:00":
                case "05:30:00":
                case "05:00:00":
                case "04:30:00":
                case "04:00:00":
                case "03:30:00":
                case "03:00:00":
                case "02:00:00":
                case "01:00:00":
                case "-01:00:00":
                case "-02:00:00":
                case "-03:00:00":
                case "-03:30:00":
                case "-04:00:00":
                case "-05:00:00":
                case "-06:00:00":
                case "-07:00:00":
                case "-08:00:00":
                case "-09:00:00":
                case "-10:00:00":
                case "-11:00:00":
                    //supported. 
                    return true;
            }
            return false;
        }
    }
}
