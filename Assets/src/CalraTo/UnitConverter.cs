// Older callers reach UnitConverter through Assets.Scripts.Utility; it stands here.
global using UnitConverter = CalraTo.UnitConverter;
using System;
using System.Globalization;
using static CalraTo.SettingDefinitions;

namespace CalraTo
{
    /// <summary>
    /// Conversions between the units dives are logged in and the units the user chose in
    /// Settings. Depth unit systems: 0 metric (m), 1 imperial (ft). Tank pressures are stored in
    /// PSI. Freedive depths are logged as pressures in mbar.
    /// </summary>
    public static class UnitConverter
    {
        public enum SystemOfMeasurement
        {
            Metric = 0,
            Imperial = 1
        }

        private const float METERS_PER_FOOT = 0.3048f;
        private const float BAR_PER_PSI = 0.0689476f;
        private const float PASCAL_PER_PSI = 6894.757f;
        private const float POUNDS_PER_KG = 2.20462f;
        private const float CUFT_PER_LITER = 0.0353147f;
        private const float KELVIN_AT_ZERO_CELSIUS = 273.15f;
        private const float GRAVITY = 9.80665f;
        /// <summary>
        /// Water density (kg/m³) used where the log gives no salinity: the EN13319 value.
        /// </summary>
        private const int DEFAULT_SALINITY = 1020;

        public static float FeetToMeters(this float feet) => feet * METERS_PER_FOOT;
        public static float MetersToFeet(float meters) => meters / METERS_PER_FOOT;

        /// <summary>
        /// A depth from one unit system to another (to metric where none is given).
        /// </summary>
        public static float ConvertDepth(float depth, int fromUnitSystem, int toUnitSystem = (int)SystemOfMeasurement.Metric)
        {
            bool fromImperial = fromUnitSystem == (int)SystemOfMeasurement.Imperial;
            bool toImperial = toUnitSystem == (int)SystemOfMeasurement.Imperial;
            if (fromImperial == toImperial)
            {
                return depth;
            }
            return toImperial ? MetersToFeet(depth) : FeetToMeters(depth);
        }

        public static float ConvertDepth(float depth, SystemOfMeasurement from, SystemOfMeasurement to)
        {
            return ConvertDepth(depth, (int)from, (int)to);
        }

        /// <summary>
        /// Meters into the user's length unit.
        /// </summary>
        public static float FromMeters(float meters) => FromMeters(meters, Settings.LengthUnit);

        public static float FromMeters(float meters, LengthUnits unit) => unit == LengthUnits.Feet ? MetersToFeet(meters) : meters;

        /// <summary>
        /// A length in the user's unit into meters.
        /// </summary>
        public static float ToMeters(float value) => ToMeters(value, Settings.LengthUnit);

        public static float ToMeters(float value, LengthUnits unit) => unit == LengthUnits.Feet ? FeetToMeters(value) : value;

        /// <summary>
        /// A PSI pressure into the user's tank unit.
        /// </summary>
        public static float ConvertTankUnits(float psi) => ConvertTankUnits(psi, Settings.TankUnit);

        public static float ConvertTankUnits(float psi, TankUnits unit) => unit == TankUnits.Bar ? psi * BAR_PER_PSI : psi;

        public static float ConvertTankUnitsToPSIFromSource(float value, TankUnits sourceUnit) => sourceUnit == TankUnits.Bar ? value / BAR_PER_PSI : value;

        public static float ConvertTemperature(float value, TemperatureUnits from, TemperatureUnits to)
        {
            if (from == to)
            {
                return value;
            }
            return to == TemperatureUnits.Fahrenheit ? CelsiusToFahrenheit(value) : (value - 32f) * 5f / 9f;
        }

        /// <summary>
        /// A temperature into Celsius.
        /// </summary>
        public static float ConvertTemperature(float value, TemperatureUnits from) => ConvertTemperature(value, from, TemperatureUnits.Celcius);

        public static float CelsiusToFahrenheit(float celsius) => celsius * 9f / 5f + 32f;
        public static float CelsiusToKelvin(float celsius) => celsius + KELVIN_AT_ZERO_CELSIUS;
        public static float KelvinToCelcius(this float kelvin) => kelvin - KELVIN_AT_ZERO_CELSIUS;

        public static float KgToPounds(float kg) => kg * POUNDS_PER_KG;
        public static float LitersToCuft(float liters) => liters * CUFT_PER_LITER;

        public static float PsiToPascal(float psi) => psi * PASCAL_PER_PSI;
        public static int PascalToPsi(float pascal) => (int)Math.Round(pascal / PASCAL_PER_PSI);
        public static float mBarToPascal(float mbar) => mbar * 100f;

        public static float MsToSeconds(float milliseconds) => milliseconds / 1000f;
        public static float SecondsToMinutes(float seconds) => seconds / 60f;
        public static float SecondsToHours(float seconds) => seconds / 3600f;
        public static float MinutesToSeconds(float minutes) => minutes * 60f;
        public static float HoursToSeconds(float hours) => hours * 3600f;

        public static float PreciseRound(float value, int decimals) => (float)Math.Round(value, decimals, MidpointRounding.AwayFromZero);

        /// <summary>
        /// The water depth (m) at an absolute pressure (mbar), over the surface pressure, for water
        /// of the given density (kg/m³). With a surface pressure of 0 a pressure difference becomes
        /// a depth difference.
        /// </summary>
        public static float Convert_pressure_mBars_to_depth_m_f(float pressureMbar, int surfacePressureMbar, int salinity)
        {
            return mBarToPascal(pressureMbar - surfacePressureMbar) / (Density(salinity) * GRAVITY);
        }

        public static float Convert_depth_m_to_pressure_mBars(float depthMeters, int surfacePressureMbar, int salinity)
        {
            return depthMeters * Density(salinity) * GRAVITY / 100f + surfacePressureMbar;
        }

        private static float Density(int salinity) => salinity > 0 ? salinity : DEFAULT_SALINITY;

        /// <summary>
        /// A stored tank pressure (PSI, invariant culture) as a number; false where it holds none.
        /// </summary>
        public static bool ConvertUserGasInput_FromStorage_ToPsi(string storedPsi, out float psi)
        {
            return ConvertUserGasStringToValue(storedPsi, out psi);
        }

        public static bool ConvertUserGasStringToValue(string value, out float result)
        {
            return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
        }

        /// <summary>
        /// A pressure the user typed in their tank unit and culture, as the PSI text stored;
        /// empty where the text is no number.
        /// </summary>
        public static string ConvertUserGasInput_ToCultureInvariantPsiStringForStorage(string userValue, TankUnits userUnit, CultureInfo userCulture)
        {
            if (!float.TryParse(userValue, NumberStyles.Float, userCulture, out float value))
            {
                return "";
            }
            return ConvertTankUnitsToPSIFromSource(value, userUnit).ToString(CultureInfo.InvariantCulture);
        }
    }
}
