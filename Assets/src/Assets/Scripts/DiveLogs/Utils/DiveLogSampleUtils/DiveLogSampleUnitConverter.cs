/*
 * Builds a copy of one dive sample with its length and temperature values in SI units, using the
 * log header to decide what to convert. Depth and deco ceiling are converted from feet to meters
 * only when the log's depth units are not metric. The water temperature byte is first corrected
 * for negative readings, then converted to the temperature units derived from the header's depth
 * unit system. Next stop depth is converted using that same unit system, and the other values are
 * copied across as they are.
 */
using DiveLogModels;
using CoreParserUtilities;
using CalraTo;

namespace Assets.Scripts.DiveLogs.Utils.DiveLogSampleUtils
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    /// <summary>
    /// Holds no state, so ToSIUnits can be called on each sample of a list on its own and in any
    /// order.
    /// </summary>
    public static class DiveLogSampleUnitConverter
    {
        /// <summary>
        /// The (int) casts on WaterTemperature, NextStopDepth and DecoCeiling drop the fractional
        /// part. For example, a 30 ft ceiling converts to about 9.14 m and is stored as 9. The
        /// divelog header must be present, because both unit decisions read from it.
        /// </summary>
        public static DiveLogSample ToSIUnits(DiveLogSample sample, DiveLog divelog)
        {

            // This builds a new sample instead of changing the input, so the source list keeps its
            // original units.
            return new DiveLogSample()
            {
                TimeSinceStartInSeconds = sample.TimeSinceStartInSeconds,
                Depth = DiveLogDepthUtil.DepthUnitsAreMetric(divelog) ? sample.Depth : UnitConverter.FeetToMeters(sample.Depth),
                Time = sample.Time,
                CentralNervousSystemPercentage = sample.CentralNervousSystemPercentage,
                WaterTemperature = (int)UnitConverter.ConvertTemperature(ParsingUtil.CorrectByteForNegativeTemperature(sample.WaterTemperature), SettingDefinitions.ToTemperatureUnits((SettingDefinitions.LengthUnits)divelog.DiveLogHeader.DepthUnitSystem)),
                CurrentPPO2SetPoint = sample.CurrentPPO2SetPoint,
                CurrentNoDecoLimit = sample.CurrentNoDecoLimit,
                SAC = sample.SAC,
                gasTimeData = sample.gasTimeData,
                NextStopDepth = (int)UnitConverter.ConvertDepth(sample.NextStopDepth, divelog.DiveLogHeader.DepthUnitSystem),
                SetPointType = sample.SetPointType,
                AtPlusFive = sample.AtPlusFive,
                TimeToSurface = sample.TimeToSurface,
                ExternalPPO2 = sample.ExternalPPO2,
                BacklightCurrent = sample.BacklightCurrent,
                AveragePPO2 = sample.AveragePPO2,
                BatteryVoltage = sample.BatteryVoltage,
                NextStopTime = sample.NextStopTime,
                WAISensor0Battery = sample.WAISensor0Battery,
                Sensor1Millivolts = sample.Sensor1Millivolts,
                CircuitMode = sample.CircuitMode,
                CcrMode = sample.CcrMode,
                DecoCeiling = DiveLogDepthUtil.DepthUnitsAreMetric(divelog) ? sample.DecoCeiling : (int)UnitConverter.FeetToMeters(sample.DecoCeiling),
                Gf99 = sample.Gf99,
                GasSwitchNeeded = sample.GasSwitchNeeded,
                CircuitSwitchType = sample.CircuitSwitchType,
                LightLevelReading = sample.LightLevelReading,
                WAISensor1Battery = sample.WAISensor1Battery,
                SolenoidFiredCount = sample.SolenoidFiredCount,
                Sensor2Millivolts = sample.Sensor2Millivolts,
                CurrentGasO2Percent = sample.CurrentGasO2Percent,
                DiveSampleIdentifier = sample.DiveSampleIdentifier,
                WAISensorGasTimeRemaining = sample.WAISensorGasTimeRemaining,
                WAISensor0Pressure = sample.WAISensor0Pressure,
                WAISensor1Pressure = sample.WAISensor1Pressure,
                WAISensor2Pressure = sample.WAISensor2Pressure,
                WAISensor3Pressure = sample.WAISensor3Pressure,
                CurrentGasHePercent = sample.CurrentGasHePercent,
                Sensor3Millivolts = sample.Sensor3Millivolts,
                sac_data = sample.sac_data,
                sensor0_data = sample.sensor0_data,
                sensor1_data = sample.sensor1_data
            };


        }
    }
}
