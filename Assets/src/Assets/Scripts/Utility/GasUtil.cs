/*
 * Converts depth, surface pressure and water density into absolute pressure, then uses that
 * pressure to derive surface air consumption (SAC), inert gas partial pressures in a loop, and CO2
 * partial pressure from logged samples. The constants below convert between millibar, pascal and
 * ATA, and imperial depths are turned into metres first. CalculateSacValueFromTankData chains the
 * average-pressure helper, the tank string parser and CalculateSAC. GetCo2Mbar chains a depth
 * conversion with ConvertCO2ToMBar, whose co2PPMx10 input comes from Co2Event29. Every member is
 * static and keeps no state.
 */
using System;
using System.Globalization;
using Assets.Scripts.QuabeRix.Modules.Gases.Util.Models;
using CoreParserUtilities;
using DiveLogModels;
using CalraTo;

namespace Assets.Scripts.Utility
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    /// <summary>Helper class with gas and depth formulas.</summary>
    public class GasUtil
    {
        /// <summary>
        /// One millibar is 100 pascals; this moves surface pressure into the pascal-based
        /// hydrostatic formulas.
        /// </summary>
        private const float MILLIBAR_TO_PASCAL = 100f;

        private const int PASCALS_AT_1_ATM = 101325;

        private const float MILLIBARS_PER_ATM = 1013.25f;

        private const float ACCEL_DUE_TO_GRAVITY_M_PER_S_SQUARED = 9.80665f;

        public const float PPM_TO_MBAR = 0.001f;

        public const float DensityOfO2_GL = 1.428f;

        public const float DensityOfN2_GL = 1.251f;

        public const float DensityOfHe_GL = 0.178f;

        public const int WaterDensityKgPerM3 = 1020;

        public static float GetAbsolutePressureATA(float surfacePressureMillibar, float depth, bool useImperialUnits)
        {
            var depthflht = useImperialUnits ? UnitConverter.FeetToMeters(depth) : depth;
            return AbsolutePressureATA(surfacePressureMillibar, depthflht);
        }

        public static float AbsolutePressureATA(float surfacePressureMillibar, float depthMetres)
        {
            // Assumes one atmosphere per 10 m of water whatever the density, so 20 m with a
            // 1013.25 mbar surface gives 2 + 1 = 3 ATA.
            var pressureFactorDepth = 10; //meter
            var pressureMbarToAtm = surfacePressureMillibar / MILLIBARS_PER_ATM;
            var ata = depthMetres / pressureFactorDepth + pressureMbarToAtm;
            return ata;
        }


        /// <param name="gaugeDepth">Gauge Depth; in (imperial units = feet, others = meters)</param>
        /// <param name="kgPerM3">(Salty = 1030.0, FreshWater = 1000.0 )</param>
        /// <returns>Absolute Pressure in mBars</returns>
        public static float ReverseDepthFormula(float gaugeDepth, float kgPerM3, bool useImperialUnits)
        {
            if (useImperialUnits)
                gaugeDepth = UnitConverter.FeetToMeters(gaugeDepth);

            // This is the water column alone (rho * g * h in pascals, divided by 100 to give
            // millibar); surface pressure is not added. For example, 10 m at 1030 kg/m3 gives 10 *
            // 1030 * 9.80665 / 100 ≈ 1010.1 mbar.
            var result = (gaugeDepth * kgPerM3 * ACCEL_DUE_TO_GRAVITY_M_PER_S_SQUARED) / MILLIBAR_TO_PASCAL;

            // A negative gauge depth would give a negative pressure, so it is clamped to 0.
            if (result < 0)
            {
                result = 0;
            }

            return result;
        }

        /// <summary>
        /// Calculate average Absolute pressure in Pascal 
        /// </summary>
        public static float AverageAbsolutePressure_Pascal(float averageDepth_metres, float surface_pressure_mBar, float water_density_kg_per_m_cubed)
        {
            var surfacePressurePascal = surface_pressure_mBar * MILLIBAR_TO_PASCAL;
            // Adds surface pressure and rho * g * depth, all in pascals: 10 m, 1013 mbar and 1020
            // kg/m3 give about 100028 + 101300 = 201328 Pa.
            return averageDepth_metres * ACCEL_DUE_TO_GRAVITY_M_PER_S_SQUARED * water_density_kg_per_m_cubed + surfacePressurePascal;
        }

        /// <summary>
        /// Calculate average Absolute pressure in ATA 
        /// </summary>
        public static float AverageAbsolutePressure_ATA(float averageDepth_metres, float surface_pressure_mBar, float water_density_kg_per_m_cubed)
        {
            var surfacePressurePascal = surface_pressure_mBar * MILLIBAR_TO_PASCAL;
            // This is the same sum as the pascal version divided by 101325, so the example above
            // comes to about 1.99 ATA.
            return ((averageDepth_metres * ACCEL_DUE_TO_GRAVITY_M_PER_S_SQUARED * water_density_kg_per_m_cubed) + surfacePressurePascal)
                   / PASCALS_AT_1_ATM;
        }

        public static float CalculateSAC(float tank_pressure_start, float tank_pressure_end, float startTime_minutes,
            float endTime_minutes, float average_absolute_dive_pressure_pascal, float surface_pressure_mBar)
        {
            // Gives the tank pressure drop per minute, in whatever unit the tank pressures use;
            // equal start and end times divide by zero and give infinity or NaN.
            var deltaPressure = (tank_pressure_start - tank_pressure_end) / (endTime_minutes - (startTime_minutes + 0));
            // The ratio of surface to average absolute pressure scales consumption at depth back
            // to the surface. A drop from 200 to 100 over 20 min is 5 per minute; at twice surface
            // pressure k is 0.5, giving 2.5.
            var k = (surface_pressure_mBar * MILLIBAR_TO_PASCAL) / average_absolute_dive_pressure_pascal;
            return deltaPressure * k;
        }

        public static float CalculateSACWithATA(float tank_pressure_start, float tank_pressure_end, float startTime_minutes,
            float endTime_minutes, float average_absolute_dive_pressure_ata, float surface_pressure_mBar)
        {
            var deltaPressure = (tank_pressure_start - tank_pressure_end) / (endTime_minutes - (startTime_minutes + 0));
            // 0.000986923 equals 1 / 1013.25, turning surface millibar into atmospheres so the
            // ratio with the ATA average has no unit.
            var k = ((surface_pressure_mBar * 0.000986923f) / average_absolute_dive_pressure_ata);

            return deltaPressure * k;
        }

        public static float CalculateSacValueFromTankData(DiveLogTankData tankData)
        {
            // Without a gas profile there is no depth or time window, so SAC is reported as 0.
            if (tankData.GasProfile == null)
                return 0;
            // Salinity is passed in as the water density in kg/m3.
            var absolute_pressure =
                AverageAbsolutePressure_Pascal(tankData.GasProfile.AverageDepthInMeters, tankData.SurfacePressureMBar, tankData.Salinity);

            var tankStart = ConvertPSIPressureStringToSettingsUnit(tankData.StartPressurePSI);
            var tankEnd = ConvertPSIPressureStringToSettingsUnit(tankData.EndPressurePSI);
            // The parser returns -1 for a string it cannot read, so a bad start or end pressure
            // gives 0.
            if (tankStart < 0 || tankEnd < 0)
                return 0;
            // Profile times are stored in seconds and divided by 60, so the result is pressure per
            // minute.
            var sac = CalculateSAC(tankStart, tankEnd, tankData.GasProfile.StartTimeInSeconds / 60f, tankData.GasProfile.EndTimeInSeconds / 60f,
                absolute_pressure, tankData.SurfacePressureMBar);
            // NaN, such as zero pressure drop over a zero-length window, is reported as 0.
            return float.IsNaN(sac) ? 0 : sac;
        }


        public static float ConvertPSIPressureStringToSettingsUnit(string pressureString)
        {
            // With the invariant culture, "3000.5" parses the same on every device locale.
            // NumberStyles.Any also accepts signs, thousands separators and currency symbols.
            if (float.TryParse(pressureString, NumberStyles.Any, CultureInfo.InvariantCulture, out var result))
            {
                return UnitConverter.ConvertTankUnits(result, Settings.TankUnit);
            }
            // -1 is the failure value that CalculateSacValueFromTankData checks for.
            return -1;
        }

        public static InertPartialPressureResult FindInertGasPartialPressures(float ppO2ATA, float absolutePressureATA, float fractionO2Dil,
            float fractionHeDil)
        {
            InertPartialPressureResult result = new InertPartialPressureResult();

            // if there is no inert gas in the diluant, no need to do any calculations
            bool zeroInertInDiluent = Math.Abs(fractionO2Dil - 1.0f) < 0.0001;

            // A pure oxygen diluent returns the default result, with both partial pressures at 0.
            // This also avoids dividing by a zero totalInert below.
            if (zeroInertInDiluent)
                return result;

            float pN2dil;
            float pHedil;
            float fN2atm;


            // This is the fraction of the loop gas that is oxygen at this ambient pressure.
            float dilPpO2ATA = ppO2ATA / absolutePressureATA;

            // Nitrogen is whatever part of the diluent is neither oxygen nor helium.
            fN2atm = (1 - (fractionO2Dil + fractionHeDil));

            var totalInert = fN2atm + fractionHeDil;

            // Splits the diluent's inert part between helium and nitrogen; the loop's inert gas is
            // given the same ratio.
            pHedil = fractionHeDil / totalInert;
            pN2dil = fN2atm / totalInert;

            var fInert = (1 - dilPpO2ATA);
            var helium = fInert * pHedil;
            var nitrogen = fInert * pN2dil;
            // Example: ppO2 1.3 at 4 ATA with a diluent of 0.21 O2 and 0.35 He gives fInert 0.675,
            // a helium share of 0.443 and a nitrogen share of 0.557. So ppHe ≈ 1.20 and ppN2 ≈
            // 1.50, which sum to 4 with the 1.3 of oxygen.
            result.ppN2ATA = nitrogen * absolutePressureATA;
            result.ppHeATA = helium * absolutePressureATA;

            return result;
        }

        /// <summary>
        /// Calculates the CO2 at the provided sample depth by first converting the meters back to an air pressure value and then converting the CO2 (Back to percent).
        /// </summary>
        public static float GetCo2Mbar(DiveLog diveLog, uint co2PPMx10, float sampleDepthMeters)
        {
            float sampleDepthAsMeters = sampleDepthMeters;
            // In freedive mode the sample value goes through the pressure-to-depth conversion,
            // using the header's surface pressure and salinity; other modes convert it from the
            // header's depth unit system.
            if (diveLog.DiveLogHeader.DisplayMode == CoreParserUtilities.Enums.DiveMode.Freedive)
            {
                sampleDepthAsMeters = UnitConverter.Convert_pressure_mBars_to_depth_m_f(sampleDepthAsMeters,
                    diveLog.DiveLogHeader.SurfacePressure,
                    diveLog.DiveLogHeader.Salinity);
            }
            else
            {
                sampleDepthAsMeters = UnitConverter.ConvertDepth(sampleDepthAsMeters, diveLog.DiveLogHeader.DepthUnitSystem);
            }

            return ConvertCO2ToMBar(
                    co2PPMx10,
                    diveLog.DiveLogHeader.SurfacePressure,
                    sampleDepthAsMeters,
                    diveLog.DiveLogHeader.Salinity);
        }

        public static float ConvertCO2ToMBar(uint co2PPMx10, int surfacePressure, float depthInMeters, int salinity)
        {
            // Despite its name, meters holds the ambient pressure in millibar, and mbar below
            // holds that pressure in atmospheres.
            var meters = UnitConverter.Convert_depth_m_to_pressure_mBars(depthInMeters, surfacePressure, salinity);
            var mbar = meters / MILLIBARS_PER_ATM; //convert current pressure from mbars to atm
            var decimalsOnly = co2PPMx10 / 10.0; //make 3 decimal values a strictly decimal based value by making it 0.XXX
            var ppmToPercent = decimalsOnly / 1000.0; //convert to percent
            // Example: a co2PPMx10 of 5000 becomes 500, then 0.5, and at 2 atm the result is 1.0.
            var result = ppmToPercent * mbar;
            // Math.Round with two digits uses the default round-half-to-even rule.
            var roundedResult = (float)Math.Round(result, 2);

            return roundedResult;
        }

        /// <summary>Class to parse log data for Co2 Data.</summary>
        public static class Co2Event29
        {
            public static bool IsCo2Reading(byte[] bytes)
            {
                // Byte 1 holds the event type, so an array shorter than two bytes throws here.
                return bytes[1] == (byte)Event.CO2;
            }

            /// <summary>Parse the co2 value of a co2 reading from the dive logs</summary>
            /// <param name="bytes">Co2 reading's byte array</param>
            /// <returns>Co2 value as a uint</returns>
            public static uint ParseCo2ReadingPpMx10(byte[] bytes)
            {
                // A null array and a non-CO2 event both return 0, the same as a zero reading.
                if (bytes == null)
                {
                    return 0;
                }
                if (!IsCo2Reading(bytes))
                {
                    return 0;
                }

                // The value is read from byte offset 8 through ParsingUtil.ParseQuad.
                return ParsingUtil.ParseQuad(bytes, 8u);
            }
        }
    }

    /// <summary>Struct to share gas data between two functions</summary>
    public struct InertPartialPressureResult
    {
        /// <summary>
        /// Both partial pressures are in ATA and stay 0 when FindInertGasPartialPressures finds no
        /// inert gas.
        /// </summary>
        public float ppN2ATA { get; set; }

        public float ppHeATA { get; set; }
    }
}
