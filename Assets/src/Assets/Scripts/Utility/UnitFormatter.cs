/*
 * Static helpers that turn raw numbers and dates into display text: unit suffixes picked by index,
 * durations in several styles, depths, surface pressure, dates laid out by the date setting, and
 * relative "ago" text built from localized terms. Unit conversion is left to UnitConverter. The
 * coloured variants wrap value and unit pieces separately through UIStandards so the two can be
 * styled apart. No member keeps state between calls.
 */
using System;
using Assets.Scripts.Extensions;
using Assets.Scripts.UI;
using I2.Loc;
using CalraTo;

namespace Assets.Scripts.Utility
{
    public class UnitFormatter
    {
        /// <summary>
        /// These are custom DateTime format strings: ddd is the abbreviated day name, MMMM the full
        /// month name, and "/" becomes the culture's date separator; the clock formats start with a
        /// space.
        /// </summary>
        public const string DAY = "ddd";
        public const string YEAR_MONTH_DAY = "yyyy-MM-dd";
        public const string MONTH_DAY_YEAR = "MM/dd/yyyy";
        public const string DAY_MONTH_YEAR = "dd/MM/yyyy";
        public const string LONG_YEAR_MONTH_DAY = "yyyy MMMM dd";
        public const string LONG_MONTH_DAY_YEAR = "MMMM dd yyyy";
        public const string LONG_DAY_MONTH_YEAR = "dd MMMM yyyy";
        public const string CLOCK_AMPM = " hh:mm";
        public const string CLOCK_HR24 = " HH:mm";

        public static float Round2DecimalPlaces(float value)
        {
            // The value goes through double and Math.Round's default round-half-to-even rule, so
            // 3.14159 gives 3.14 and 2.125 gives 2.12.
            return (float)System.Math.Round(value, 2);
        }

        public static string FormatDepth(float numberValue, int sourceUnits, int destinationUnits, string numberFormatString = "#.0")
        {
            var lengthUnitString = GetLengthUnitString(destinationUnits);
            // The depth is converted first and then formatted; with the default "#.0", a result
            // below 1 loses its leading zero, so a converted 0.46 in metres gives ".5m" and 12.34
            // gives "12.3m".
            return UnitConverter.ConvertDepth(numberValue, sourceUnits, destinationUnits).ToString(numberFormatString)
                + lengthUnitString;
        }

        /// <summary>
        /// Get the lenth unit string (ie m or ft) based on the given unit
        /// </summary>
        /// <param name="destinationUnits"></param>
        /// <returns></returns>
        public static string GetLengthUnitString(int destinationUnits)
        {
            // Index 0 is metric and 1 imperial, the same as in the weight, volume and flow helpers
            // below; any other index gives an empty suffix, not an error.
            return destinationUnits switch
            {
                0 => "m",
                1 => "ft",
                _ => ""
            };
        }

        /// <summary>
        /// Get the weight unit string (ie kg or lbs) based on the given unit
        /// </summary>
        /// <param name="destinationUnitIndex"></param>
        /// <returns></returns>
        public static string GetWeightUnitString(int destinationUnitIndex)
        {
            return destinationUnitIndex switch
            {
                0 => "kg",
                1 => "lbs",
                _ => ""
            };
        }

        public static string GetVolumeUnitString(int destinationUnitIndex)
        {
            return destinationUnitIndex switch
            {
                0 => "L",
                1 => "cu ft",
                _ => ""
            };
        }

        public static string GetVolumeFlowUnitString(int destinationUnitIndex)
        {
            return destinationUnitIndex switch
            {
                0 => "L/min",
                1 => "cu ft/min",
                _ => ""
            };
        }

        public static string FormatTimeFromSeconds(int seconds)
        {
            var time = TimeSpan.FromSeconds(seconds);
            // TotalHours is truncated, not rounded, and is not capped at 24, so 3725 s gives "01h
            // 02m" and 90000 s gives "25h 00m"; leftover seconds are dropped.
            return $"{(int) time.TotalHours:00}h {time.Minutes:00}m";
        }

        public static string FormatTimeFromMs(int milliseconds)
        {
            var time = TimeSpan.FromMilliseconds(milliseconds);
            // Subtracting the millisecond part truncates to whole seconds before the default
            // TimeSpan format, so 3723456 ms gives "01:02:03", and a day or more adds a prefix, as
            // in "1.02:00:00".
            time -= TimeSpan.FromMilliseconds(time.Milliseconds);
            return time.ToString();
        }
        
        /// <summary>
        /// Take some number of seconds and display it in a friendly manner, eg 2h 22min
        /// </summary>
        /// <param name="seconds"></param>
        /// <returns></returns>
        public static string FriendlyTimeFromSeconds(int seconds)
        {
            return FriendlyTimeFromSeconds((double)seconds);
        }

        /// <summary>
        /// Take some number of seconds and display it in a friendly manner, eg 2h 22min
        /// </summary>
        /// <param name="seconds"></param>
        /// <returns></returns>
        public static string FriendlyTimeFromSeconds(double seconds)
        {
            // Shows only the largest non-zero units: 0 gives "0min", 8520 gives "2h 22min" with
            // seconds dropped, 125 gives "2min 5s", 120 gives "2min" and 45 gives "45s";
            // fractional seconds are truncated.
            TimeSpan time = TimeSpan.FromSeconds(seconds);
            var hours = string.Format("{0:D1}h", (int) time.TotalHours);
            var minutes = string.Format("{0}min", time.Minutes);
            var lastSeconds = string.Format("{0}s", time.Seconds);
            if (seconds == 0)
            {
                return minutes;
            }

            if ((int) time.TotalHours > 0)
            {
                return hours + " " + minutes;
            }

            if (time.Minutes > 0)
            {
                if (time.Seconds <= 0)
                {
                    return minutes;
                }
                else
                {
                    return minutes + " " + lastSeconds;
                }
            }

            return lastSeconds;
        }

        public static string FriendlyTimeFromSecondsWithUIStandards(double seconds)
        {
            // The "NAN" result here comes before TimeSpan.FromSeconds, which throws
            // OverflowException for double.MaxValue.
            if (seconds == double.MaxValue)
            {
                return "NAN";
            }

            TimeSpan time = TimeSpan.FromSeconds(seconds);
            var days = string.Format("{0:D1}", (int)time.TotalDays);
            var hours = string.Format("{0:D1}", time.Hours);
            var minutes = string.Format("{0}", time.Minutes);
            var lastSeconds = string.Format("{0}", time.Seconds);
            
            
            var daysStr = UIStandards.ApplyValueColour(days);
            var hoursStr = UIStandards.ApplyValueColour(hours);
            var minutesStr = UIStandards.ApplyValueColour(minutes);
            var lastSecondsStr = UIStandards.ApplyValueColour(lastSeconds);
            
            var dStr = UIStandards.ApplyUnitsColour("d");
            var hStr = UIStandards.ApplyUnitsColour("h");
            var minStr = UIStandards.ApplyUnitsColour("min");
            var sStr = UIStandards.ApplyUnitsColour("s");
            
            if (seconds == 0)
            {
                return minutesStr + minStr;
            }

            // In the days branch, hours and minutes are shown but seconds are dropped, so 90061 s
            // gives 1d 1h 1min; under a day the output follows FriendlyTimeFromSeconds, and 5400 s
            // gives 1h 30min.
            if ((int) time.TotalDays > 0)
            {
                return daysStr + dStr + " " + hoursStr + hStr + " " + minutesStr + minStr;
            }
            
            if ((int) time.TotalHours > 0)
            {
                return hoursStr + hStr + " " + minutesStr + minStr;
            }

            if (time.Minutes > 0)
            {
                if (time.Seconds <= 0)
                {
                    return minutesStr + minStr;
                }
                else
                {
                    return minutesStr + minStr + " " + lastSecondsStr + sStr;
                }
            }
            return lastSecondsStr + sStr;
        }

        public static string SecondsToIsoTime(int timeInSeconds)
        {
            // Uses the default TimeSpan format: 3661 gives "01:01:01" and 90000 gives
            // "1.01:00:00", with the day count before a dot.
            return TimeSpan.FromSeconds(timeInSeconds).ToString();
        }

        public static string SecondsToIsoTime(double timeInSeconds)
        {
            // Unlike the int overload, this custom format has no day field and no fraction, so
            // 90000 gives "01:00:00".
            return TimeSpan.FromSeconds(timeInSeconds).ToString("hh\\:mm\\:ss");
        }

        public static string FriendlyDepthWithUIStandardsFrom(double value, SettingDefinitions.LengthUnits units)
        {
            return FriendlyDepthWithUIStandardsFrom((float)value, units);
        }

        public static string FriendlyDepthWithUIStandardsFrom(float value, SettingDefinitions.LengthUnits units)
        {
            // The "0.0" format keeps one digit on each side of the point, so 0.46 gives "0.5" and
            // 12.34 gives "12.3"; the value is only labelled with the unit, not converted.
            var depthValue = value.ToString($"0.0");
            var depthUnitValue = SettingDefinitions.FriendlyLengthUnit(units);
            return UIStandards.ApplyValueColour(depthValue) + UIStandards.ApplyUnitsColour(depthUnitValue);
        }

        public static Func<double, string> GetFriendlyDepthWithUIStandardsFrom(SettingDefinitions.LengthUnits units)
        {
            // Binds the unit now, so a caller that needs a plain double-to-string function gets
            // depth text in that unit.
            return (val) => FriendlyDepthWithUIStandardsFrom(val, units);
        }

        public static string FormatDateString(DateTime value, SettingDefinitions.DateTimeUnits dateFormat)
        {
            // Any setting other than the ISO and USA ones falls back to day-first order; no
            // culture is passed, so the current thread culture supplies the separator.
            return dateFormat switch
            {
                SettingDefinitions.DateTimeUnits.ISO_YYYY_MM_DD => value.ToString(YEAR_MONTH_DAY),
                SettingDefinitions.DateTimeUnits.USA_MM_DD_YYYY => value.ToString(MONTH_DAY_YEAR),
                _ => value.ToString(DAY_MONTH_YEAR)
            };
        }
        
        /// <summary>
        /// Gets the date and time as a string device settings for date and time
        /// </summary>
        /// <param name="value"></param>
        /// <param name="units"></param>
        /// <param name="dateFormat"></param>
        /// <returns></returns>
        public static string FormatDateTimeString(DateTime value, SettingDefinitions.TimeUnits units, SettingDefinitions.DateTimeUnits dateFormat)
        {
            var timeString = FormatTime(value, units);
            var dateString = FormatDateString(value, dateFormat);

            // Each arm joins date and time the same way, so the date setting changes only the date
            // part, through FormatDateString.
            return dateFormat switch
            {
                SettingDefinitions.DateTimeUnits.ISO_YYYY_MM_DD => dateString + " " + timeString,
                SettingDefinitions.DateTimeUnits.USA_MM_DD_YYYY => dateString + " " + timeString,
                _ => dateString + " " + timeString
            };
        }

        /// <summary>  
        /// Gets the date and time as a string device settings for date and time
        /// </summary>
        /// <param name="value"></param>
        /// <param name="units"></param>
        /// <param name="dateFormat"></param>
        /// <returns></returns>
        public static string FormatLongDateTimeString(DateTime value, SettingDefinitions.TimeUnits units, SettingDefinitions.DateTimeUnits dateFormat)
        {
            var timeString = FormatTime(value, units);
            // The day name and long date use the localization culture, while the time from
            // FormatTime uses the current thread culture, so the two can differ when those
            // cultures differ.
            var dayString = value.ToString(DAY, LocalizationManager.CurrentCulture);
            
            return dateFormat switch
            {
                SettingDefinitions.DateTimeUnits.ISO_YYYY_MM_DD => dayString + ", " + value.ToString(LONG_YEAR_MONTH_DAY, LocalizationManager.CurrentCulture) + " " + timeString,
                SettingDefinitions.DateTimeUnits.USA_MM_DD_YYYY => dayString + ", " + value.ToString(LONG_MONTH_DAY_YEAR, LocalizationManager.CurrentCulture)  + " " + timeString,
                _ => dayString + ", " + value.ToString(LONG_DAY_MONTH_YEAR, LocalizationManager.CurrentCulture) + " " + timeString
            };
        }

        
        public static string FormatTime(DateTime time, SettingDefinitions.TimeUnits timeUnits)
        {
            // The 12-hour mode shows 14:05 as "2:05 PM" in an English culture, and the 24-hour
            // mode as "14:05"; neither pads the hour.
            return timeUnits == SettingDefinitions.TimeUnits.TIME_12_HR ? time.ToString("h:mm tt") : time.ToString("H:mm");
        }
        
        public static string GetDepthStringInColour(float depth, int diveLogLengthUnit, int settingsLengthUnit)
        {
            // Uses the same conversion and "#.0" format as FormatDepth, with the coloured unit
            // suffix nested inside the value colour call.
            return UIStandards.ApplyValueColour(UnitConverter.ConvertDepth(depth, diveLogLengthUnit, settingsLengthUnit).ToString("#.0") + UIStandards.ApplyUnitsColour(GetLengthUnitString(settingsLengthUnit)));
        }

        public static string GetFormattedTimeInColour(double diveTimeInSeconds)
        {
            TimeSpan time = TimeSpan.FromSeconds(diveTimeInSeconds);
            // Shows whole hours and two-digit minutes, so 3900 s gives 1h 05min; when the hours
            // part is zero only minutes appear, so 600 s gives 10min.
            var hoursString = string.Format("{0:#}", (int)time.TotalHours) + UIStandards.ApplyUnitsColour("h") + " " + string.Format("{0:00}", time.Minutes) + UIStandards.ApplyUnitsColour("min");
            if (time.Hours == 0)
            {
                hoursString = string.Format("{0:#}", time.Minutes) + UIStandards.ApplyUnitsColour("min");
            }
            return hoursString;
        }

        public static string GetFormattedTimeString(double diveTimeInSeconds)
        {
            TimeSpan time = TimeSpan.FromSeconds(diveTimeInSeconds);
            var hoursString = string.Format("{0:#}h ", (int)time.TotalHours) + string.Format("{0:00}min", time.Minutes);
            if (time.Hours == 0)
            {
                hoursString = string.Format("{0:#}min", time.Minutes);
            }
            return hoursString;
        }

        public static string GetSurfaceIntervalStringInColour(float minutes)
        {
            double seconds = TimeSpan.FromMinutes(minutes).TotalSeconds;
            string surfaceInterval = FriendlyTimeFromSecondsWithUIStandards(seconds);

            // 3888000 s is 45 days; at or past it the computed text is replaced, so 90 minutes
            // shows as 1h 30min but 70000 minutes as >45 days.
            if (seconds >= 3888000)
            {
                surfaceInterval = UIStandards.ApplyValueColour(">45") + " " + UIStandards.ApplyUnitsColour("days");
            }

            return surfaceInterval;
        }

        public static string ToRelativeFriendlyTime(DateTime time, DateTime? startTime = null)
        {
            DateTime now = DateTime.Now;
            // When startTime is given it replaces the clock, so the result is measured against a
            // fixed moment; a time after that moment gives a negative diff and lands in the
            // seconds branch.
            if (startTime != null)
            {
                now = startTime.Value;
            }
            
            TimeSpan diff = now - time;

            // Each later branch truncates its count and uses the singular term when the count is
            // 1.
            if (diff.TotalSeconds < 60)
            {
                return ScriptLocalization.datetime_numbers.ago_seconds;
            }

            if (diff.TotalMinutes < 60)
            {
                var minutes = (int)diff.TotalMinutes;

                return minutes == 1 ? ScriptLocalization.datetime_numbers.ago_minute :
                    ScriptLocalization.datetime_numbers.f_ago_minutes.EFormat(minutes);
            }
            
            if(diff.TotalHours < 24)
            {
                var hours = (int)diff.TotalHours;
                return hours == 1 ? ScriptLocalization.datetime_numbers.ago_hour :
                    ScriptLocalization.datetime_numbers.f_ago_hours.EFormat(hours);
            }
            
            if(diff.TotalDays < 7)
            {
                var days = (int)diff.TotalDays;

                return days == 1 ? ScriptLocalization.datetime_numbers.ago_day :
                    ScriptLocalization.datetime_numbers.f_ago_days.EFormat(days);
            }
            
            if(diff.TotalDays < 30)
            {
                // Weeks cover 7 to 29 days, so 20 days gives 2 weeks and 29 days gives 4.
                var weeks = (int)(diff.TotalDays / 7);

                return weeks == 1 ? ScriptLocalization.datetime_numbers.ago_week :
                    ScriptLocalization.datetime_numbers.f_ago_weeks.EFormat(weeks);
            }
            
            if(diff.TotalDays < 365)
            {
                // Months are 30-day blocks, so 200 days gives 6 months and 364 days gives 12.
                var months = (int)(diff.TotalDays / 30);

                return months == 1 ? ScriptLocalization.datetime_numbers.ago_month :
                    ScriptLocalization.datetime_numbers.f_ago_months.EFormat(months);
            }

            // Years are 365-day blocks, so 800 days gives 2 years.
            var yearCount = (int)(diff.TotalDays / 365);

            return yearCount == 1 ? ScriptLocalization.datetime_numbers.ago_year :
                ScriptLocalization.datetime_numbers.f_ago_years.EFormat(yearCount);
        }

        public static string GetSurfacePressure(float surfacePressuremBar)
        {
            // Zero or negative pressure shows as a coloured "--" with no unit.
            if (surfacePressuremBar <= 0) 
            {
                return UIStandards.ApplyValueColour("--");
            }
            // The value is printed in its default float form with a trailing space before the
            // coloured unit, so 1013 gives "1013 mBar".
            return UIStandards.ApplyValueColour(string.Format("{0} ", surfacePressuremBar)) + UIStandards.ApplyUnitsColour("mBar");
        }
    }
}
