/*
 * Converts one dive sample into metric depth and Celsius temperature, using the owning dive log's
 * header to tell which units the raw values are in. A new sample is built and returned; the input
 * sample's fields are read but never assigned.
 */
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.DiveLogs.Utils.DiveLogSampleUtils;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.Utility;
using CalraTo;
using static CalraTo.SettingDefinitions;
using static Settings;

namespace Assets.Scripts.DataModels.Extensions
{
    public static class DiveLogRecordExtensions
    {
        /// <summary>
        /// Both divelog and its DiveLogHeader must be non-null, because the temperature and
        /// next-stop conversions read DepthUnitSystem directly.
        /// </summary>
        public static DiveLogSample ToSIUnits(this DiveLogSample sample, DiveLog.DataModel.DiveLog divelog)
        {
            // Depth and DecoCeiling are converted only when the log is not metric. The water
            // temperature always goes through the byte correction and is then converted to Celsius
            // from the temperature unit paired with the log's depth unit system, so the depth
            // setting decides the source temperature unit. NextStopDepth is passed to ConvertDepth
            // with the raw unit system. Int casts truncate temperature, NextStopDepth and
            // DecoCeiling, so a ceiling that converts to 10.06 metres is stored as 10. Every other
            // field is copied unchanged.
            return new DiveLogSample
            {
                TimeSinceStartInSeconds = sample.TimeSinceStartInSeconds,
                Depth = divelog.DepthUnitsAreMetric() ? sample.Depth : sample.Depth.FeetToMeters(),
                Time = sample.Time,
                CentralNervousSystemPercentage = sample.CentralNervousSystemPercentage,
                WaterTemperature =
                    (int)UnitConverter.ConvertTemperature(ParsingUtil.CorrectByteForNegativeTemperature(sample.WaterTemperature),
                        Settings.ToTemperatureUnits((LengthUnits)divelog.DiveLogHeader.DepthUnitSystem), TemperatureUnits.Celcius),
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
                DecoCeiling = divelog.DepthUnitsAreMetric() ? sample.DecoCeiling : (int)((float)sample.DecoCeiling).FeetToMeters(),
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
