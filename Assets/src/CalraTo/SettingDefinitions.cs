using System;

namespace CalraTo
{
    /// <summary>
    /// The user-selectable units and sort orders. Several generations of the app name the same value
    /// differently, so those names stand as aliases of one value.
    /// </summary>
    public static class SettingDefinitions
    {
        public enum LengthUnits
        {
            Meters = 0,
            Feet = 1,
            METRIC = Meters,
            IMPERIAL = Feet,
            Imperial = Feet,
            DepthM = Meters,
            /// <summary>
            /// Depths logged as pressures in mbar (freediving), shown as meters of fresh water.
            /// </summary>
            FreshwaterMeters = 2,
        }

        public enum TemperatureUnits
        {
            Celcius = 0,
            Fahrenheit = 1,
            Celsius = Celcius,
            CELSIUS = Celcius,
        }

        public enum TankUnits
        {
            Bar = 0,
            Psi = 1,
            BAR = Bar,
            PSI = Psi,
        }

        /// <summary>Same order as the date format choices in the settings lists.</summary>
        public enum DateTimeUnits
        {
            YearMonthDay = 0,
            DayMonthYear = 1,
            MonthDayYear = 2,
            ISO_YYYY_MM_DD = YearMonthDay,
            USA_MM_DD_YYYY = MonthDayYear,
        }

        public enum TimeUnits
        {
            Units_12 = 0,
            Units_24 = 1,
            TIME_12_HR = Units_12,
        }

        /// <summary>
        /// The mobile feed pairs (SORT_x1 forward, SORT_x2 reversed) keep the forward order even and
        /// the reversed odd, as the feed reads the direction from the parity.
        /// </summary>
        public enum SORT_SETTINGS
        {
            // Legacy names, still restored from older preferences. DIVE_DATE_TIME, the stored default, is
            // the feed's date pair read reversed (its odd parity), so the feed's sort map holds it.
            DIVE_DEPTH = 0,
            DIVE_DATE_TIME = SORT_DATE2,
            DIVE_TIME = 2,
            NUMBER_GAS_CHANGES = 3,
            DIVER_HISTORY = 4,
            DIVE_DESCRIPTION = 5,
            LOCATION_DEPTH = 6,
            GAS_1 = 7,
            COMPUTER_NAME = 8,
            GAS_2 = 9,
            GAS_3 = 10,
            GAS_4 = 11,
            GAS_5 = 12,
            DILUENT = 13,
            MAX_CELL = 14,
            BAILOUT = 15,
            CCR_SETPOINT = 16,
            SCR_SETPOINT = 17,

            // Desktop dive list columns.
            TRIP_NUMBER_ASC = 40,
            TRIP_NUMBER_DES = 41,
            DATE_ASC = 42,
            DATE_DES = 43,
            COMPUTER_ASC = 44,
            COMPUTER_DES = 45,
            DIVE_TYPE_ASC = 46,
            DIVE_TYPE_DES = 47,
            LOCATION_ASC = 48,
            LOCATION_DES = 49,
            DEPTH_ASC = 50,
            DEPTH_DES = 51,
            DIVE_LENGTH_ASC = 52,
            DIVE_LENGTH_DES = 53,
            DEVICE_AND_SERIAL_ASC = 54,
            DEVICE_AND_SERIAL_DES = 55,
            BY_ID_ASC = TRIP_NUMBER_ASC,
            BY_ID_DES = TRIP_NUMBER_DES,
            BY_DATE_ASC = DATE_ASC,
            BY_DATE_DES = DATE_DES,
            BY_COMP_NAME_ASC = COMPUTER_ASC,
            BY_COMP_NAME_DES = COMPUTER_DES,
            BY_DIVE_TYPE_ASC = DIVE_TYPE_ASC,
            BY_DIVE_TYPE_DES = DIVE_TYPE_DES,
            BY_LOCATION_ASC = LOCATION_ASC,
            BY_LOCATION_DES = LOCATION_DES,
            BY_MAX_DEPTH_ASC = DEPTH_ASC,
            BY_MAX_DEPTH_DES = DEPTH_DES,
            BY_DURATION_ASC = DIVE_LENGTH_ASC,
            BY_DURATION_DES = DIVE_LENGTH_DES,

            // Mobile dive feed.
            SORT_DATE1 = 80,
            SORT_DATE2 = 81,
            SORT_DEPTH1 = 82,
            SORT_DEPTH2 = 83,
            SORT_TIME1 = 84,
            SORT_TIME2 = 85,
            SORT_NUMBER1 = 86,
            SORT_NUMBER2 = 87,
            SORT_SITE1 = 88,
            SORT_SITE2 = 89,
            COMPUTER = 90,
            COMPUTER_REV = 91,
            NEWEST_FIRST = SORT_DATE1,
            OLDEST_FIRST = SORT_DATE2,
            DEPTH_GREATEST_FIRST = SORT_DEPTH1,
            DEPTH_LEAST_FIRST = SORT_DEPTH2,
            LENGTH_LONGEST_FIRST = SORT_TIME1,
            LENGTH_SHORTEST_FIRST = SORT_TIME2,
            DIVE_NUMBER_HIGHEST_FIRST = SORT_NUMBER1,
            DIVE_NUMBER_LOWEST_FIRST = SORT_NUMBER2,
        }

        public static string FriendlyLengthUnit(LengthUnits units)
        {
            return units == LengthUnits.Feet ? "ft" : "m";
        }

        public static string FriendlyTankUnit(TankUnits units)
        {
            return units == TankUnits.Psi ? "psi" : "bar";
        }

        public static string FriendlyTemperatureUnit(TemperatureUnits units)
        {
            return units == TemperatureUnits.Fahrenheit ? "°F" : "°C";
        }

        /// <summary>
        /// Meters map to Celcius and Feet to Fahrenheit; any other value throws.
        /// </summary>
        public static TemperatureUnits ToTemperatureUnits(LengthUnits lengthUnits)
        {
            switch (lengthUnits)
            {
                case LengthUnits.Meters:
                    return TemperatureUnits.Celcius;
                case LengthUnits.Feet:
                    return TemperatureUnits.Fahrenheit;
            }

            throw new ArgumentOutOfRangeException("Length Units [" + lengthUnits + "] Not Supported");
        }
    }
}
