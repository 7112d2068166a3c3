using CalraTo;
using UnityEngine;
using I2.Loc;

namespace Assets.Scripts.DiveLogs.Utils.DiveLogUtils
{
    /// <summary>
    /// Maps salinity to labels and checks that temperatures fall within the sensor limits.
    /// </summary>
    public static class DiveLogEnvironmentUtils
    {
        #region Constants

        /// <summary>
        /// Sensor range is -40 to 100 Celsius. In imperial mode the same bounds become -40 to 212
        /// Fahrenheit.
        /// </summary>
        private const float MinDiveComputerTempCelcius = -40;
        private const float MaxDiveComputerTempCelcius = 100;

        #endregion

        /// <summary>
        /// Converts the salinity integer into a formatted string.
        /// </summary>
        public static string GetSalinityString(this int salinity)
        {
            // Salinity appears to be a density-like value. 1000 to 1019 gives "Fresh" and 1020 to
            // 1029 gives "EN13319".
            if (salinity >= 1000 && salinity <= 1019)
                return "Fresh";

            if (salinity >= 1020 && salinity <= 1029)
                return "EN13319";

            // The salt check must stay at or above 1030, the same as IsSaltWater.
            if (salinity >= 1030)
                return $"Salt";

            // 0 means no value and shows as not applicable. Other values below 1000 are shown as
            // the raw number.
            if (salinity == 0)
                return I2.Loc.ScriptLocalization.dive_computer.not_applicable_abbreviation;

            return salinity.ToString();
        }

        /// <summary>
        /// Indicates whether the salinity denotes a saltwater environment.
        /// </summary>
        public static bool IsSaltWater(int salinity)
        {
            return salinity >= 1030;
        }

        /// <summary>
        /// Indicates whether the temperature falls within the sensor's guidelines as documented in the dive log.
        /// </summary>
        public static bool TemperatureIsWithinSensorRange(float recordedTemperature, bool isMetric)
        {
            // Both bounds are exclusive, so exactly -40 or 100 C counts as out of range.
            bool minBoundCheck = isMetric
                ? recordedTemperature > MinDiveComputerTempCelcius
                : recordedTemperature > UnitConverter.CelsiusToFahrenheit(MinDiveComputerTempCelcius);
            bool maxBoundCheck = isMetric
                ? recordedTemperature < MaxDiveComputerTempCelcius
                : recordedTemperature < UnitConverter.CelsiusToFahrenheit(MaxDiveComputerTempCelcius);

            return minBoundCheck && maxBoundCheck;
        }
    }
}
