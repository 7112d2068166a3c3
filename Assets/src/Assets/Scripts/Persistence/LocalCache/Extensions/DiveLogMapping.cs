/*
 * Converts dive logs between the in-memory DiveLog model (header, footer, final log, samples and
 * user-entered details) and the flat local-cache rows dive_logs, dive_details, dive_info and
 * dive_log_records, in both directions. Writing goes through ToDBLogs, ToDBDetails and
 * ToDBRecords. These flatten header and footer values into prefixed columns, scale setpoints to
 * hundredths and join error flag lists into comma text. Reading goes through ToDiveLog, the
 * ToDiveLogDetails overloads and the two sample converters, which undo those encodings and fill
 * gaps with defaults or fallback columns. GetPreferedSerialNumber and decideTempUnitSystem serve
 * both directions, and the lookup arrays at the end turn stored numeric choices into display text.
 */
using System;
using System.Linq;
using Assets.Scripts.Persistence.LocalCache.Schema;
using Assets.Scripts.DataModels.Extensions;
using DiveLogModels;
using ExtendedCoreParserUtilities;
using CalraTo;

namespace Assets.Scripts.Persistence.LocalCache.Extensions
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    using System.Collections.Generic;

    /// <summary>
    /// Static holder for extension methods; it keeps no state beyond the constants and the readonly
    /// lookup arrays. The row-to-model methods here are meant as the inverse of the model-to-row
    /// methods, so a column added on one side needs a matching assignment on the other or the value
    /// is lost on a save and reload.
    /// </summary>
    public static class DiveLogMapping
    {
        #region Constants

        /// <summary>
        /// Header mode value that ToDiveLog compares against HeaderMode. A match switches
        /// DiveSampleUnitSystem to DEPTH_UNITS_MILLIBARS instead of the dive's stored imperialUnits
        /// value.
        /// </summary>
        private const int FREE_DIVE_MODE = 7;
        /// <summary>
        /// Unit system code given to DiveSampleUnitSystem for dives whose HeaderMode equals
        /// FREE_DIVE_MODE; every other mode takes the value of imperialUnits unchanged.
        /// </summary>
        private const int DEPTH_UNITS_MILLIBARS = 2;

        #endregion

        #region Log Extensions
        public static dive_logs ToDBLogs(this DiveLog diveLog)
        {
            // Captured before the local function is declared so that ProcessErrorResults can test
            // the header's ErrorFlags0. That single header list decides whether any error column,
            // header or footer, gets text.
            DiveLogHeader diveHeader = diveLog.DiveLogHeader;

            // Local function that turns one error flag or acknowledgement list into comma text for
            // a string column. Its null-or-text choice depends only on diveHeader.ErrorFlags0, not
            // on the list passed in, so when the header list is missing every one of the sixteen
            // error columns is null. ToDiveLog parses the text back with Split(',') and
            // bool.Parse.
            string ProcessErrorResults(List<bool> errorList)
            {

                // A null header list marks a log without error flag data. Such logs get null
                // columns, which ToDiveLog turns back into empty lists rather than nulls.
                if (diveHeader.ErrorFlags0 != null)//this tell's if older missing this error flags
                {
                    // bool.ToString yields "True" or "False", so a list of true, false, false
                    // becomes "True,False,False". An empty list becomes an empty string, which
                    // ToDiveLog also reads back as an empty list because of its Length > 1 check.
                    return string.Join(",", errorList.ToArray().Select(d => d.ToString()).ToArray());
                }

                else
                {
                    // Returning null rather than empty text keeps "no data" apart from "empty
                    // list" in the row itself, although ToDiveLog maps both cases to an empty list
                    // on reading.
                    return null;
                }
            }

            // Footer and final log are read once here and shared by the initializer below; none of
            // the three parts is null-checked, so a missing part throws NullReferenceException at
            // the first use.
            DiveLogFooter diveFooter = diveLog.DiveLogFooter;
            // FinalLog supplies the computer-wide values (software version, model, product,
            // features, checksum). ToDiveLog later rebuilds them into a new FinalLog, with the
            // serial chosen by GetPreferedSerialNumber rather than taken from computerSerial
            // alone.
            FinalLog finalLog = diveLog.FinalLog;
            // Numeric rules in this initializer: setpoints are multiplied by 100 and truncated by
            // the int cast, so a product such as 129.99 is stored as 129. Timestamps and firmware
            // are cast to int, and Co2TempGender is kept only as "equals 1". FooterTempUnitSystem
            // is computed from the header via decideTempUnitSystem, so a header value below 2
            // becomes 2 or 3 depending on DepthUnitSystem. maxDepth keeps a truncated int copy,
            // while maxDepthFloat keeps the exact depth that ToDiveLog prefers when positive.
            return new dive_logs
            {

                dbVersion = (int)diveLog.DbVersion,
                DiveAutoInc = diveHeader.DiveAutoIncValue,
                PrimaryKey = diveLog.GetPrimaryKey(),
                diveId = DiveLogSerialNumberUtil.GetDiveID(diveLog),
                number = diveHeader.DiveNumber,
                gfMin = diveFooter.GradientFactorLow,
                gfMax = diveFooter.GradientFactorHigh,
                surfaceMins = diveHeader.SurfaceTime, //no surface minutes in the footer
                imperialUnits = diveHeader.DepthUnitSystem,
				startBatteryVoltage = diveHeader.InternalBatteryVoltage, // shearwater database want byte value for start battery voltage. Using InternalBatteryVoltage_d100 we ignore the precision loss
				InternalBatteryVoltage_d100 = diveHeader.InternalBatteryVoltage_d100,
				startCNS = diveHeader.CnsPercent,
                startDate = diveHeader.Timestamp.ToString(),
                startO2SensorStatus = diveHeader.O2SensorMode,
                startLowSetPoint = (int)(diveHeader.LowPPO2Setpoint * 100),
                startHighSetPoint = (int)(diveHeader.HighPPO2Setpoint * 100),
                computerFirmware = (int)diveHeader.FirmwareVersion,
                maxDepth = (int)diveFooter.MaxDiveDepth,
                maxDepthFloat = diveFooter.MaxDiveDepth,

                maxTime = (int)diveFooter.Timestamp,
                errorHistory = 0,
                endBatteryVoltage = diveFooter.InternalBatteryVoltage,
                endCNS = diveFooter.CnsPercent,
                endDate = diveFooter.Timestamp.ToString(),
                endO2SensorStatus = diveFooter.O2SensorMode,
                endLowSetPoint = (int)(diveFooter.LowPPO2Setpoint * 100),
                endHighSetPoint = (int)(diveFooter.HighPPO2Setpoint * 100),
                computerSerial = (int)DiveLogSerialNumberUtil.GetSerialNumber(diveLog),
                computerSoftwareVersion = finalLog.SoftwareVersion,
                computerModel = finalLog.ComputerModel,
                logVersion = DiveLogMetaDataResolver.GetLogVersion(diveLog),
                startTimestamp = (int)diveHeader.Timestamp,
                endTimeStamp = (int)diveFooter.Timestamp,
                decoModel = diveHeader.DecoModel,
                vpmbConservatism = diveHeader.VpmbConservatism,
                startSurfacePressure = diveHeader.SurfacePressure,
                endSurfacePressure = diveFooter.SurfacePressure,
                sensorDisplay = diveHeader.SensorDisplay,
                product = finalLog.Product,
                features = finalLog.Features,
                startGFS = diveHeader.Gfs,
                startsensor1Calibrated = diveHeader.Sensor1Calibrated,
                startSensor2Calibrated = diveHeader.Sensor2Calibrated,
                startSensor3Calibrated = diveHeader.Sensor3Calibrated,
                startsensor1CalibrationValue = diveHeader.Sensor1CalibrationValue,
                startsensor2CalibrationValue = diveHeader.Sensor2CalibrationValue,
                startsensor3CalibrationValue = diveHeader.Sensor3CalibrationValue,
                startsensor1ADCOffset = diveHeader.Sensor1ADCOffset,
                startsensor2ADCOffset = diveHeader.Sensor2ADCOffset,
                startsensor3ADCOffset = diveHeader.Sensor3ADCOffset,
                startO2DecoMode = diveHeader.O2DecoMode,
                startO2TempGender = diveHeader.Co2TempGender == 1,
                startO2TempWeight = diveHeader.Co2TempWeight,
                startBatteryGuageAvailable = diveHeader.BatteryGuageAvailable,
                startBatteryPercentage = diveHeader.BatteryPercentage,
                startBatteryType = diveHeader.BatteryType,
                startBatterySetting = diveHeader.BatterySetting,
                startBatteryWarningLevel = diveHeader.BatteryWarningLevel,
                startBatteryCriticalLevel = diveHeader.BatteryCriticalLevel,
                startHSI_Trim_Location = diveHeader.HSI_Trim_Location,
                startLogVersion = DiveLogMetaDataResolver.GetLogVersion(diveLog),

                endsensor1Calibrated = diveFooter.Sensor1Calibrated,
                endsensor2Calibrated = diveFooter.Sensor2Calibrated,
                endsensor3Calibrated = diveFooter.Sensor3Calibrated,
                endsensor1CalibrationValue = diveFooter.Sensor1CalibrationValue,
                endsensor2CalibrationValue = diveFooter.Sensor2CalibrationValue,
                endsensor3CalibrationValue = diveFooter.Sensor3CalibrationValue,
                endsensor1ADCOffset = diveFooter.Sensor1ADCOffset,
                endsensor2ADCOffset = diveFooter.Sensor2ADCOffset,
                endsensor3ADCOffset = diveFooter.Sensor3ADCOffset,
                endO2DecoMode = diveFooter.O2DecoMode,
                endO2TempGender = diveFooter.Co2TempGender == 1,
                endO2TempWeight = diveFooter.Co2TempWeight,
                endBatteryGuageAvailable = diveFooter.BatteryGuageAvailable,
                endBatteryPercentage = diveFooter.BatteryPercentage,
                endBatteryType = diveFooter.BatteryType,
                endBatterySetting = diveFooter.BatterySetting,
                endBatteryWarningLevel = diveFooter.BatteryWarningLevel,
                endBatteryCriticalLevel = diveFooter.BatteryCriticalLevel,
                endHSI_Trim_Location = diveFooter.HSI_Trim_Location,
                endLogVersion = DiveLogMetaDataResolver.GetLogVersion(diveLog),

                HeaderSurfaceTime = diveHeader.SurfaceTime,
                HeaderO2Sensor1Status = diveHeader.O2Sensor1Status,
                HeaderO2Sensor2Status = diveHeader.O2Sensor2Status,
                HeaderO2Sensor3Status = diveHeader.O2Sensor3Status,
                HeaderOcGas0O2Percent = diveHeader.OcGas0O2Percent,
                HeaderOcGas1O2Percent = diveHeader.OcGas1O2Percent,
                HeaderOcGas2O2Percent = diveHeader.OcGas2O2Percent,
                HeaderOcGas3O2Percent = diveHeader.OcGas3O2Percent,
                HeaderOcGas4O2Percent = diveHeader.OcGas4O2Percent,

                HeaderOcGas0HePercent = diveHeader.OcGas0HePercent,
                HeaderOcGas1HePercent = diveHeader.OcGas1HePercent,
                HeaderOcGas2HePercent = diveHeader.OcGas2HePercent,
                HeaderOcGas3HePercent = diveHeader.OcGas3HePercent,
                HeaderOcGas4HePercent = diveHeader.OcGas4HePercent,
                HeaderCcGas0O2Percent = diveHeader.CcGas0O2Percent,
                HeaderCcGas1O2Percent = diveHeader.CcGas1O2Percent,
                HeaderCcGas2O2Percent = diveHeader.CcGas2O2Percent,
                HeaderCcGas3O2Percent = diveHeader.CcGas3O2Percent,
                HeaderCcGas4O2Percent = diveHeader.CcGas4O2Percent,
                HeaderCcGas0HePercent = diveHeader.CcGas0HePercent,
                HeaderCcGas1HePercent = diveHeader.CcGas1HePercent,
                HeaderCcGas2HePercent = diveHeader.CcGas2HePercent,
                HeaderCcGas3HePercent = diveHeader.CcGas3HePercent,
                HeaderCcGas4HePercent = diveHeader.CcGas4HePercent,
                HeaderSwitchUpSetting = diveHeader.SwitchUpSetting,
                HeaderSwitchUpDepth = diveHeader.SwitchUpDepth,
                HeaderSwitchDownSetting = diveHeader.SwitchDownSetting,
                HeaderSwitchDownDepth = diveHeader.SwitchDownDepth,
                HeaderO2SensorMode = diveHeader.O2SensorMode,
                HeaderErrorFlags0 = ProcessErrorResults(diveHeader.ErrorFlags0),
                HeaderErrorFlags1 = ProcessErrorResults(diveHeader.ErrorFlags1),
                HeaderErrorFlags2 = ProcessErrorResults(diveHeader.ErrorFlags2),
                HeaderErrorFlags3 = ProcessErrorResults(diveHeader.ErrorFlags3),
                HeaderErrorAcks0 = ProcessErrorResults(diveHeader.ErrorAcks0),
                HeaderErrorAcks1 = ProcessErrorResults(diveHeader.ErrorAcks1),
                HeaderErrorAcks2 = ProcessErrorResults(diveHeader.ErrorAcks2),
                HeaderErrorAcks3 = ProcessErrorResults(diveHeader.ErrorAcks3),
                HeaderCurrentEventLogNumber = diveHeader.CurrentEventLogNumber,
                HeaderSolenoidDepthCompensation = diveHeader.SolenoidDepthCompensation,
                HeaderOcMinimumPPO2 = diveHeader.OcMinimumPPO2,
                HeaderOcMaximumPPO2 = diveHeader.OcMaximumPPO2,
                HeaderOcDecoPPO2 = diveHeader.OcDecoPPO2,
                HeaderCcMinimumPPO2 = diveHeader.CcMinimumPPO2,
                HeaderCcMaximumPPO2 = diveHeader.CcMaximumPPO2,
                HeaderDecoViolatedDisplayed = diveHeader.DecoViolatedDisplayed,
                HeaderLastStopDepth = diveHeader.LastStopDepth,
                HeaderEndDiveDelay = diveHeader.EndDiveDelay,
                HeaderClockFormat = diveHeader.ClockFormat,
                HeaderTitleColor = diveHeader.TitleColor,
                HeaderShowOCOnlyPPO2 = diveHeader.ShowOCOnlyPPO2,
                HeaderSalinity = diveHeader.Salinity,
                HeaderCo2TempEnabled = diveHeader.Co2TempEnabled,
                HeaderCo2TempWarmupFlags = diveHeader.Co2TempWarmupFlags,
                HeaderCo2TempReadyFlags = diveHeader.Co2TempReadyFlags,
                HeaderCo2TempScrubberState = diveHeader.Co2TempScrubberState,
                HeaderCo2TempCurrentRct = diveHeader.Co2TempCurrentRct,
                HeaderCo2TempCurrentRst = diveHeader.Co2TempCurrentRst,
                HeaderCo2TempMinimumRct = diveHeader.Co2TempMinimumRct,
                HeaderCo2TempMinimumRctDiveMinutes = diveHeader.Co2TempMinimumRctDiveMinutes,
                HeaderCo2TempMinimumRst = diveHeader.Co2TempMinimumRst,
                HeaderCo2TempMinimumRstDiveMinutes = diveHeader.Co2TempMinimumRstDiveMinutes,
                HeaderMode = diveHeader.Mode,
                HeaderGasState = diveHeader.GasState,
                HeaderAI_Mode = diveHeader.AI_Mode,
                HeaderGTR_Mode = diveHeader.GTR_Mode,
                HeaderAI_Unit = diveHeader.AI_Unit,
                HeaderAI_T1_SerialNumber = diveHeader.AI_T1_SerialNumber,
                HeaderAI_T1_TankSize = diveHeader.AI_T1_TankSize,
                HeaderAI_T1_MaxPressure = diveHeader.AI_T1_MaxPressure,
                HeaderAI_T1_ReservePressure = diveHeader.AI_T1_ReservePressure,
                HeaderAI_T1_On = diveHeader.AI_T1_On,
                HeaderAI_T1_Name = diveHeader.AI_T1_Name,
                HeaderAI_T2_SerialNumber = diveHeader.AI_T2_SerialNumber,
                HeaderAI_T2_TankSize = diveHeader.AI_T2_TankSize,
                HeaderAI_T2_MaxPressure = diveHeader.AI_T2_MaxPressure,
                HeaderAI_T2_ReservePressure = diveHeader.AI_T2_ReservePressure,
                HeaderAI_T2_On = diveHeader.AI_T2_On,
                HeaderAI_T2_Name = diveHeader.AI_T2_Name,
                HeaderAI_T3_SerialNumber = diveHeader.AI_T3_SerialNumber,
                HeaderAI_T3_MaxPressure = diveHeader.AI_T3_MaxPressure,
                HeaderAI_T3_ReservePressure = diveHeader.AI_T3_ReservePressure,
                HeaderAI_T3_On = diveHeader.AI_T3_On,
                HeaderAI_T3_Name = diveHeader.AI_T3_Name,
                HeaderAI_T4_SerialNumber = diveHeader.AI_T4_SerialNumber,
                HeaderAI_T4_MaxPressure = diveHeader.AI_T4_MaxPressure,
                HeaderAI_T4_ReservePressure = diveHeader.AI_T4_ReservePressure,
                HeaderAI_T4_On = diveHeader.AI_T4_On,
                HeaderAI_T4_Name = diveHeader.AI_T4_Name,
                HeaderSideMountSwitchPressure = diveHeader.SideMountSwitchPressure,
                HeaderExtendedDiveSampleIndicator = diveHeader.ExtendedDiveSampleIndicator,
                HeaderOem = diveHeader.Oem,
                HeaderLang = diveHeader.Language,
                HeaderOCRecSubMode = diveHeader.OCRecSubMode,
                HeaderTotalStackTimeInSeconds = diveHeader.TotalStackTimeInSeconds,
                HeaderRemainingStackTimeInSeconds = diveHeader.RemainingStackTimeInSeconds,
                HeaderTotalOnTimeInSeconds = diveHeader.TotalOnTimeInSeconds,
                HeaderDepthAlertEnabled = diveHeader.DepthAlertEnabled,
                HeaderDepthAlertValue = diveHeader.DepthAlertValue,
                HeaderTimeAlertEnabled = diveHeader.TimeAlertEnabled,
                HeaderTimeAlertValueInMinutes = diveHeader.TimeAlertValueInMinutes,
                HeaderLowNdlAlertEnabled = diveHeader.LowNdlAlertEnabled,
                HeaderLowNdlAlertValueInMinutes = diveHeader.LowNdlAlertValueInMinutes,
                FooterLang = diveFooter.Language,
                FooterOem = diveFooter.Oem,
                FooterTempUnitSystem = decideTempUnitSystem(diveHeader.TempUnitSystem, diveHeader.DepthUnitSystem),
                FooterSurfaceTime = diveFooter.SurfaceTime,
                FooterInternalBatteryVoltage_d100 = diveFooter.InternalBatteryVoltage_d100,
                FooterO2Sensor1Status = diveFooter.O2Sensor1Status,
                FooterO2Sensor2Status = diveFooter.O2Sensor2Status,
                FooterO2Sensor3Status = diveFooter.O2Sensor3Status,
                FooterOcGas0O2Percent = diveFooter.OcGas0O2Percent,
                FooterOcGas1O2Percent = diveFooter.OcGas1O2Percent,
                FooterOcGas2O2Percent = diveFooter.OcGas2O2Percent,
                FooterOcGas3O2Percent = diveFooter.OcGas3O2Percent,
                FooterOcGas4O2Percent = diveFooter.OcGas4O2Percent,
                FooterOcGas0HePercent = diveFooter.OcGas0HePercent,
                FooterOcGas1HePercent = diveFooter.OcGas1HePercent,
                FooterOcGas2HePercent = diveFooter.OcGas2HePercent,
                FooterOcGas3HePercent = diveFooter.OcGas3HePercent,
                FooterOcGas4HePercent = diveFooter.OcGas4HePercent,
                FooterCcGas0O2Percent = diveFooter.CcGas0O2Percent,
                FooterCcGas1O2Percent = diveFooter.CcGas1O2Percent,
                FooterCcGas2O2Percent = diveFooter.CcGas2O2Percent,
                FooterCcGas3O2Percent = diveFooter.CcGas3O2Percent,
                FooterCcGas4O2Percent = diveFooter.CcGas4O2Percent,
                FooterCcGas0HePercent = diveFooter.CcGas0HePercent,
                FooterCcGas1HePercent = diveFooter.CcGas1HePercent,
                FooterCcGas2HePercent = diveFooter.CcGas2HePercent,
                FooterCcGas3HePercent = diveFooter.CcGas3HePercent,
                FooterCcGas4HePercent = diveFooter.CcGas4HePercent,
                FooterSwitchUpSetting = diveFooter.SwitchUpSetting,
                FooterSwitchUpDepth = diveFooter.SwitchUpDepth,
                FooterSwitchDownSetting = diveFooter.SwitchDownSetting,
                FooterSwitchDownDepth = diveFooter.SwitchDownDepth,
                FooterO2SensorMode = diveFooter.O2SensorMode,
                FooterSurfacePressure = diveFooter.SurfacePressure,
                FooterErrorFlags0 = ProcessErrorResults(diveFooter.ErrorFlags0),
                FooterErrorFlags1 = ProcessErrorResults(diveFooter.ErrorFlags1),
                FooterErrorFlags2 = ProcessErrorResults(diveFooter.ErrorFlags2),
                FooterErrorFlags3 = ProcessErrorResults(diveFooter.ErrorFlags3),
                FooterErrorAcks0 = ProcessErrorResults(diveFooter.ErrorAcks0),
                FooterErrorAcks1 = ProcessErrorResults(diveFooter.ErrorAcks1),
                FooterErrorAcks2 = ProcessErrorResults(diveFooter.ErrorAcks2),
                FooterErrorAcks3 = ProcessErrorResults(diveFooter.ErrorAcks3),
                FooterCurrentEventLogNumber = diveFooter.CurrentEventLogNumber,
                FooterSolenoidDepthCompensation = diveFooter.SolenoidDepthCompensation,
                FooterOcMinimumPPO2 = diveFooter.OcMinimumPPO2,
                FooterOcMaximumPPO2 = diveFooter.OcMaximumPPO2,
                FooterOcDecoPPO2 = diveFooter.OcDecoPPO2,
                FooterCcMinimumPPO2 = diveFooter.CcMinimumPPO2,
                FooterCcMaximumPPO2 = diveFooter.CcMaximumPPO2,
                FooterDecoViolatedDisplayed = diveFooter.DecoViolatedDisplayed,
                FooterLastStopDepth = diveFooter.LastStopDepth,
                FooterEndDiveDelay = diveFooter.EndDiveDelay,
                FooterClockFormat = diveFooter.ClockFormat,
                FooterTitleColor = diveFooter.TitleColor,
                FooterShowOCOnlyPPO2 = diveFooter.ShowOCOnlyPPO2,
                FooterSalinity = diveFooter.Salinity,
                FooterGfs = diveFooter.Gfs,
                FooterCo2TempEnabled = diveFooter.Co2TempEnabled,
                FooterCo2TempWarmupFlags = diveFooter.Co2TempWarmupFlags,
                FooterCo2TempReadyFlags = diveFooter.Co2TempReadyFlags,
                FooterCo2TempScrubberState = diveFooter.Co2TempScrubberState,
                FooterCo2TempCurrentRct = diveFooter.Co2TempCurrentRct,
                FooterCo2TempCurrentRst = diveFooter.Co2TempCurrentRst,
                FooterCo2TempMinimumRct = diveFooter.Co2TempMinimumRct,
                FooterCo2TempMinimumRctDiveMinutes = diveFooter.Co2TempMinimumRctDiveMinutes,
                FooterCo2TempMinimumRst = diveFooter.Co2TempMinimumRst,
                FooterCo2TempMinimumRstDiveMinutes = diveFooter.Co2TempMinimumRstDiveMinutes,
                FooterMode = diveFooter.Mode,
                FooterGasState = diveFooter.GasState,
                FooterAI_Mode = diveFooter.AI_Mode,
                FooterGTR_Mode = diveFooter.GTR_Mode,
                FooterAI_Unit = diveFooter.AI_Unit,
                FooterAI_T1_SerialNumber = diveFooter.AI_T1_SerialNumber,
                FooterAI_T1_TankSize = diveFooter.AI_T1_TankSize,
                FooterAI_T1_MaxPressure = diveFooter.AI_T1_MaxPressure,
                FooterAI_T1_ReservePressure = diveFooter.AI_T1_ReservePressure,
                FooterAI_T1_On = diveFooter.AI_T1_On,
                FooterAI_T1_Name = diveFooter.AI_T1_Name,
                FooterAI_T2_SerialNumber = diveFooter.AI_T2_SerialNumber,
                FooterAI_T2_TankSize = diveFooter.AI_T2_TankSize,
                FooterAI_T2_MaxPressure = diveFooter.AI_T2_MaxPressure,
                FooterAI_T2_ReservePressure = diveFooter.AI_T2_ReservePressure,
                FooterAI_T2_On = diveFooter.AI_T2_On,
                FooterAI_T2_Name = diveFooter.AI_T2_Name,
                FooterAI_T3_SerialNumber = diveFooter.AI_T3_SerialNumber,
                FooterAI_T3_MaxPressure = diveFooter.AI_T3_MaxPressure,
                FooterAI_T3_ReservePressure = diveFooter.AI_T3_ReservePressure,
                FooterAI_T3_On = diveFooter.AI_T3_On,
                FooterAI_T3_Name = diveFooter.AI_T3_Name,
                FooterAI_T4_SerialNumber = diveFooter.AI_T4_SerialNumber,
                FooterAI_T4_MaxPressure = diveFooter.AI_T4_MaxPressure,
                FooterAI_T4_ReservePressure = diveFooter.AI_T4_ReservePressure,
                FooterAI_T4_On = diveFooter.AI_T4_On,
                FooterAI_T4_Name = diveFooter.AI_T4_Name,
                FooterSideMountSwitchPressure = diveFooter.SideMountSwitchPressure,
                FooterExtendedDiveSampleIndicator = diveFooter.ExtendedDiveSampleIndicator,
                FooterAverageDiveDepth = diveFooter.AverageDiveDepth,
                FooterDiveTimeInSeconds = diveFooter.DiveTimeInSeconds,
                LogChecksum = finalLog.LogChecksum,
                sampleRateMs = diveLog.DiveLogHeader.SampleRateMs,
                maxAscentRateMbarPerMinute = diveLog.DiveLogFooter.MaxAscentMbarPerMinute,
                maxDescentRateMbarPerMinute = diveLog.DiveLogFooter.MaxDescentMbarPerMinute,
                avgAscentRateMbarPerMinute = diveLog.DiveLogFooter.AverageAscentMbarPerMinute,
                avgDescentRateMbarPerMinute = diveLog.DiveLogFooter.AverageDescentMbarPerMinute,
                startComputerSerialNumber = diveLog.DiveLogHeader.ComputerSerialNumber,
                timeZoneOffsetInMinutes = diveLog.DiveLogHeader.TimeZoneOffsetInMinutes,
                daylightSavings = diveLog.DiveLogHeader.DayLightSavings,
                FooterOCRecSubMode = diveFooter.OCRecSubMode,
                FooterTotalStackTimeInSeconds = diveFooter.TotalStackTimeInSeconds,
                FooterRemainingStackTimeInSeconds = diveFooter.RemainingStackTimeInSeconds,
                FooterTotalOnTimeInSeconds = diveFooter.TotalOnTimeInSeconds,
                FooterDepthAlertEnabled = diveFooter.DepthAlertEnabled,
                FooterDepthAlertValue = diveFooter.DepthAlertValue,
                FooterTimeAlertEnabled = diveFooter.TimeAlertEnabled,
                FooterTimeAlertValueInMinutes = diveFooter.TimeAlertValueInMinutes,
                FooterLowNdlAlertEnabled = diveFooter.LowNdlAlertEnabled,
                FooterLowNdlAlertValueInMinutes = diveFooter.LowNdlAlertValueInMinutes,
                FooterAverageSacPSIPerMin = diveFooter.AverageSacPSIPerMin,
            };
        }

        /// <summary>
        /// Reads a row from the desktop schema through ToDiveLog, then adjusts two footer values on
        /// the result: the dive duration when it is missing, and the end timestamp.
        /// </summary>
        public static DiveLog ToShearwaterDiveLog(this Schema.shearwaterDesktop.dive_logs diveLog)
        {
            // ToDiveLog has already run EnsureDiveTimeIsInSeconds by the time it returns, so the
            // fallback below sees the footer duration after that step.
            DiveLog log = ToDiveLog(diveLog);
            // A zero or negative duration is treated as missing. Because the check comes after the
            // conversion, a valid stored duration is left as it is.
            if (log.DiveLogFooter.DiveTimeInSeconds <= 0)
            {
                // maxTime is multiplied by 60 here, so 45 becomes 2700 seconds. Only the footer on
                // the returned model changes; the row's FooterDiveTimeInSeconds column is not
                // touched.
                log.DiveLogFooter.DiveTimeInSeconds = diveLog.maxTime * 60;
            }

            // Overwrites the footer timestamp that ToDiveLog set from endTimeStamp with this row's
            // endTimestamp column. The uint cast turns a negative stored value into a large
            // unsigned number instead of failing.
            log.DiveLogFooter.Timestamp = (uint)diveLog.endTimestamp;
            return log;
        }

        public static DiveLog ToDiveLog(this dive_logs diveLog)
        {
            // Header setpoints divide the stored hundredths by 100f, so 130 returns as 1.3.
            // TempUnitSystem goes through decideTempUnitSystem, so a stored value below 2 is
            // derived from imperialUnits. Each error column yields an empty list when null or
            // shorter than two characters; otherwise every comma-separated item must parse with
            // bool.Parse, or FormatException is thrown. Co2TempGender returns as 1 or 0, so a
            // value other than 1 in the model written by ToDBLogs comes back as 0. A sampleRateMs
            // of 0 becomes 10000.
            DiveLogHeader header = new DiveLogHeader
            {
                DiveAutoIncValue = diveLog.DiveAutoInc,
                DiveNumber = diveLog.number,
                GradientFactorLow = diveLog.gfMin,
                GradientFactorHigh = diveLog.gfMax,
                SurfaceTime = diveLog.surfaceMins,
                DepthUnitSystem = diveLog.imperialUnits,
                TempUnitSystem = decideTempUnitSystem(diveLog.FooterTempUnitSystem, diveLog.imperialUnits),
                InternalBatteryVoltage = diveLog.startBatteryVoltage,
                InternalBatteryVoltage_d100 = diveLog.InternalBatteryVoltage_d100,
                CnsPercent = diveLog.startCNS,
                Timestamp = (uint)diveLog.startTimestamp,
                O2Sensor1Status = diveLog.HeaderO2Sensor1Status,
                O2Sensor2Status = diveLog.HeaderO2Sensor2Status,
                O2Sensor3Status = diveLog.HeaderO2Sensor3Status,
                LowPPO2Setpoint = diveLog.startLowSetPoint / 100f,
                HighPPO2Setpoint = diveLog.startHighSetPoint / 100f,
                FirmwareVersion = (uint)diveLog.computerFirmware,
                OcGas0O2Percent = diveLog.HeaderOcGas0O2Percent,
                OcGas1O2Percent = diveLog.HeaderOcGas1O2Percent,
                OcGas2O2Percent = diveLog.HeaderOcGas2O2Percent,
                OcGas3O2Percent = diveLog.HeaderOcGas3O2Percent,
                OcGas4O2Percent = diveLog.HeaderOcGas4O2Percent,
                OcGas0HePercent = diveLog.HeaderOcGas0HePercent,
                OcGas1HePercent = diveLog.HeaderOcGas1HePercent,
                OcGas2HePercent = diveLog.HeaderOcGas2HePercent,
                OcGas3HePercent = diveLog.HeaderOcGas3HePercent,
                OcGas4HePercent = diveLog.HeaderOcGas4HePercent,
                CcGas0O2Percent = diveLog.HeaderCcGas0O2Percent,
                CcGas1O2Percent = diveLog.HeaderCcGas1O2Percent,
                CcGas2O2Percent = diveLog.HeaderCcGas2O2Percent,
                CcGas3O2Percent = diveLog.HeaderCcGas3O2Percent,
                CcGas4O2Percent = diveLog.HeaderCcGas4O2Percent,
                CcGas0HePercent = diveLog.HeaderCcGas0HePercent,
                CcGas1HePercent = diveLog.HeaderCcGas1HePercent,
                CcGas2HePercent = diveLog.HeaderCcGas2HePercent,
                CcGas3HePercent = diveLog.HeaderCcGas3HePercent,
                CcGas4HePercent = diveLog.HeaderCcGas4HePercent,
                SwitchUpSetting = diveLog.HeaderSwitchUpSetting,
                SwitchUpDepth = diveLog.HeaderSwitchUpDepth,
                SwitchDownSetting = diveLog.HeaderSwitchDownSetting,
                SwitchDownDepth = diveLog.HeaderSwitchDownDepth,
                O2SensorMode = diveLog.HeaderO2SensorMode,
                SurfacePressure = diveLog.startSurfacePressure,
                ErrorFlags0 = diveLog.HeaderErrorFlags0 != null && diveLog.HeaderErrorFlags0.Length > 1 ? diveLog.HeaderErrorFlags0.Split(',').Select(x => bool.Parse(x)).ToList() : new List<bool>(),
                ErrorFlags1 = diveLog.HeaderErrorFlags1 != null && diveLog.HeaderErrorFlags1.Length > 1 ? diveLog.HeaderErrorFlags1.Split(',').Select(x => bool.Parse(x)).ToList() : new List<bool>(),
                ErrorFlags2 = diveLog.HeaderErrorFlags2 != null && diveLog.HeaderErrorFlags2.Length > 1 ? diveLog.HeaderErrorFlags2.Split(',').Select(x => bool.Parse(x)).ToList() : new List<bool>(),
                ErrorFlags3 = diveLog.HeaderErrorFlags3 != null && diveLog.HeaderErrorFlags3.Length > 1 ? diveLog.HeaderErrorFlags3.Split(',').Select(x => bool.Parse(x)).ToList() : new List<bool>(),
                ErrorAcks0 = diveLog.HeaderErrorAcks0 != null && diveLog.HeaderErrorAcks0.Length > 1 ? diveLog.HeaderErrorAcks0.Split(',').Select(x => bool.Parse(x)).ToList(): new List<bool>(),
                ErrorAcks1 = diveLog.HeaderErrorAcks1 != null && diveLog.HeaderErrorAcks1.Length > 1 ? diveLog.HeaderErrorAcks1.Split(',').Select(x => bool.Parse(x)).ToList() : new List<bool>(),
                ErrorAcks2 = diveLog.HeaderErrorAcks2 != null && diveLog.HeaderErrorAcks2.Length > 1 ? diveLog.HeaderErrorAcks2.Split(',').Select(x => bool.Parse(x)).ToList() : new List<bool>(),
                ErrorAcks3 = diveLog.HeaderErrorAcks3 != null && diveLog.HeaderErrorAcks3.Length > 1 ? diveLog.HeaderErrorAcks3.Split(',').Select(x => bool.Parse(x)).ToList() : new List<bool>(),
                CurrentEventLogNumber = diveLog.HeaderCurrentEventLogNumber,
                DecoModel = diveLog.decoModel,
                VpmbConservatism = diveLog.vpmbConservatism,
                SolenoidDepthCompensation = diveLog.HeaderSolenoidDepthCompensation,
                OcMinimumPPO2 = diveLog.HeaderOcMinimumPPO2,
                OcMaximumPPO2 = diveLog.HeaderOcMaximumPPO2,
                OcDecoPPO2 = diveLog.HeaderOcDecoPPO2,
                CcMinimumPPO2 = diveLog.HeaderCcMinimumPPO2,
                CcMaximumPPO2 = diveLog.HeaderCcMaximumPPO2,
                SensorDisplay = diveLog.sensorDisplay,
                DecoViolatedDisplayed = diveLog.HeaderDecoViolatedDisplayed,
                LastStopDepth = diveLog.HeaderLastStopDepth,
                EndDiveDelay = diveLog.HeaderEndDiveDelay,
                ClockFormat = diveLog.HeaderClockFormat,
                TitleColor = diveLog.HeaderTitleColor,
                ShowOCOnlyPPO2 = diveLog.HeaderShowOCOnlyPPO2,
                Salinity = diveLog.HeaderSalinity,
                Gfs = diveLog.startGFS,
                Sensor1Calibrated = diveLog.startsensor1Calibrated,
                Sensor2Calibrated = diveLog.startSensor2Calibrated,
                Sensor3Calibrated = diveLog.startSensor3Calibrated,
                Sensor1CalibrationValue = diveLog.startsensor1CalibrationValue,
                Sensor2CalibrationValue = diveLog.startsensor2CalibrationValue,
                Sensor3CalibrationValue = diveLog.startsensor3CalibrationValue,
                Sensor1ADCOffset = diveLog.startsensor1ADCOffset,
                Sensor2ADCOffset = diveLog.startsensor2ADCOffset,
                Sensor3ADCOffset = diveLog.startsensor3ADCOffset,
            
                Co2TempEnabled = diveLog.HeaderCo2TempEnabled,
                Co2TempWarmupFlags = diveLog.HeaderCo2TempWarmupFlags,
                Co2TempReadyFlags = diveLog.HeaderCo2TempReadyFlags,
                Co2TempScrubberState = diveLog.HeaderCo2TempScrubberState,
                Co2TempCurrentRct = diveLog.HeaderCo2TempCurrentRct,
                Co2TempCurrentRst = diveLog.HeaderCo2TempCurrentRst,
                Co2TempMinimumRct = diveLog.HeaderCo2TempMinimumRct,
                Co2TempMinimumRctDiveMinutes = diveLog.HeaderCo2TempMinimumRctDiveMinutes,
                Co2TempMinimumRst = diveLog.HeaderCo2TempMinimumRst,
                Co2TempMinimumRstDiveMinutes = diveLog.HeaderCo2TempMinimumRstDiveMinutes,
                O2DecoMode = diveLog.startO2DecoMode,
                Co2TempGender = diveLog.startO2TempGender ? 1 : 0,
                Co2TempWeight = diveLog.startO2TempWeight,
                BatteryGuageAvailable = diveLog.startBatteryGuageAvailable,
                BatteryPercentage = diveLog.startBatteryPercentage,
                BatteryType = diveLog.startBatteryType,
                BatterySetting = diveLog.startBatterySetting,
                BatteryWarningLevel = diveLog.startBatteryWarningLevel,
                BatteryCriticalLevel = diveLog.startBatteryCriticalLevel,
                HSI_Trim_Location = diveLog.startHSI_Trim_Location,
                LogVersion = diveLog.startLogVersion,
                
                Mode = diveLog.HeaderMode,
                GasState = diveLog.HeaderGasState,
                AI_Mode = diveLog.HeaderAI_Mode,
                GTR_Mode = diveLog.HeaderGTR_Mode,
                AI_Unit = diveLog.HeaderAI_Unit,
                AI_T1_SerialNumber = diveLog.HeaderAI_T1_SerialNumber,
                AI_T1_TankSize = diveLog.HeaderAI_T1_TankSize,
                AI_T1_MaxPressure = diveLog.HeaderAI_T1_MaxPressure,
                AI_T1_ReservePressure = diveLog.HeaderAI_T1_ReservePressure,
                AI_T1_On = diveLog.HeaderAI_T1_On,
                AI_T1_Name = diveLog.HeaderAI_T1_Name,
                AI_T2_SerialNumber = diveLog.HeaderAI_T2_SerialNumber,
                AI_T2_TankSize = diveLog.HeaderAI_T2_TankSize,
                AI_T2_MaxPressure = diveLog.HeaderAI_T2_MaxPressure,
                AI_T2_ReservePressure = diveLog.HeaderAI_T2_ReservePressure,
                AI_T2_On = diveLog.HeaderAI_T2_On,
                AI_T2_Name = diveLog.HeaderAI_T2_Name,
                AI_T3_SerialNumber = diveLog.HeaderAI_T3_SerialNumber,
                AI_T3_MaxPressure = diveLog.HeaderAI_T3_MaxPressure,
                AI_T3_ReservePressure = diveLog.HeaderAI_T3_ReservePressure,
                AI_T3_On = diveLog.HeaderAI_T3_On,
                AI_T3_Name = diveLog.HeaderAI_T3_Name,
                AI_T4_SerialNumber = diveLog.HeaderAI_T4_SerialNumber,
                AI_T4_MaxPressure = diveLog.HeaderAI_T4_MaxPressure,
                AI_T4_ReservePressure = diveLog.HeaderAI_T4_ReservePressure,
                AI_T4_On = diveLog.HeaderAI_T4_On,
                AI_T4_Name = diveLog.HeaderAI_T4_Name,
                ExtendedDiveSampleIndicator = diveLog.HeaderExtendedDiveSampleIndicator,
                SideMountSwitchPressure = diveLog.HeaderSideMountSwitchPressure,
                SampleRateMs = diveLog.sampleRateMs == 0 ? 10000 : diveLog.sampleRateMs,
                DiveSampleUnitSystem = (diveLog.HeaderMode == FREE_DIVE_MODE) ? DEPTH_UNITS_MILLIBARS : diveLog.imperialUnits,
                ComputerSerialNumber = diveLog.startComputerSerialNumber,
                DayLightSavings = diveLog.daylightSavings,
                TimeZoneOffsetInMinutes = diveLog.timeZoneOffsetInMinutes,
                Oem = diveLog.HeaderOem,
                Language = diveLog.HeaderLang,
                OCRecSubMode = diveLog.HeaderOCRecSubMode,
                TotalStackTimeInSeconds = diveLog.HeaderTotalStackTimeInSeconds,
                RemainingStackTimeInSeconds = diveLog.HeaderRemainingStackTimeInSeconds,
                TotalOnTimeInSeconds = diveLog.HeaderTotalOnTimeInSeconds,
                DepthAlertEnabled = diveLog.HeaderDepthAlertEnabled,
                DepthAlertValue = diveLog.HeaderDepthAlertValue,
                TimeAlertEnabled = diveLog.HeaderTimeAlertEnabled,
                TimeAlertValueInMinutes = diveLog.HeaderTimeAlertValueInMinutes,
                LowNdlAlertEnabled = diveLog.HeaderLowNdlAlertEnabled,
                LowNdlAlertValueInMinutes = diveLog.HeaderLowNdlAlertValueInMinutes,
            };

            DiveLogFooter footer = new DiveLogFooter
            {
                GradientFactorLow = diveLog.gfMin,
                GradientFactorHigh = diveLog.gfMax,
                SurfaceTime = diveLog.FooterSurfaceTime,
                TempUnitSystem = diveLog.FooterTempUnitSystem,
               
                InternalBatteryVoltage = diveLog.endBatteryVoltage,
                InternalBatteryVoltage_d100 = diveLog.FooterInternalBatteryVoltage_d100,
                CnsPercent = diveLog.endCNS,
                Timestamp = (uint)diveLog.endTimeStamp,
                O2Sensor1Status = diveLog.FooterO2Sensor1Status,
                O2Sensor2Status = diveLog.FooterO2Sensor2Status,
                O2Sensor3Status = diveLog.FooterO2Sensor3Status,
                LowPPO2Setpoint = diveLog.endLowSetPoint / 100f,
                HighPPO2Setpoint = diveLog.endHighSetPoint / 100f,
                OcGas0O2Percent = diveLog.FooterOcGas0O2Percent,
                OcGas1O2Percent = diveLog.FooterOcGas1O2Percent,
                OcGas2O2Percent = diveLog.FooterOcGas2O2Percent,
                OcGas3O2Percent = diveLog.FooterOcGas3O2Percent,
                OcGas4O2Percent = diveLog.FooterOcGas4O2Percent,
                OcGas0HePercent = diveLog.FooterOcGas0HePercent,
                OcGas1HePercent = diveLog.FooterOcGas1HePercent,
                OcGas2HePercent = diveLog.FooterOcGas2HePercent,
                OcGas3HePercent = diveLog.FooterOcGas3HePercent,
                OcGas4HePercent = diveLog.FooterOcGas4HePercent,
                CcGas0O2Percent = diveLog.FooterCcGas0O2Percent,
                CcGas1O2Percent = diveLog.FooterCcGas1O2Percent,
                CcGas2O2Percent = diveLog.FooterCcGas2O2Percent,
                CcGas3O2Percent = diveLog.FooterCcGas3O2Percent,
                CcGas4O2Percent = diveLog.FooterCcGas4O2Percent,
                CcGas0HePercent = diveLog.FooterCcGas0HePercent,
                CcGas1HePercent = diveLog.FooterCcGas1HePercent,
                CcGas2HePercent = diveLog.FooterCcGas2HePercent,
                CcGas3HePercent = diveLog.FooterCcGas3HePercent,
                CcGas4HePercent = diveLog.FooterCcGas4HePercent,
                SwitchUpSetting = diveLog.FooterSwitchUpSetting,
                SwitchUpDepth = diveLog.FooterSwitchUpDepth,
                SwitchDownSetting = diveLog.FooterSwitchDownSetting,
                SwitchDownDepth = diveLog.FooterSwitchDownDepth,
                O2SensorMode = diveLog.FooterO2SensorMode,
                SurfacePressure = diveLog.endSurfacePressure,
                ErrorFlags0 = diveLog.FooterErrorFlags0 != null && diveLog.FooterErrorFlags0.Length > 1 ? diveLog.FooterErrorFlags0.Split(',').Select(x => bool.Parse(x)).ToList() : new List<bool>(),
                ErrorFlags1 = diveLog.FooterErrorFlags1 != null && diveLog.FooterErrorFlags1.Length > 1 ? diveLog.FooterErrorFlags1.Split(',').Select(x => bool.Parse(x)).ToList() : new List<bool>(),
                ErrorFlags2 = diveLog.FooterErrorFlags2 != null && diveLog.FooterErrorFlags2.Length > 1 ? diveLog.FooterErrorFlags2.Split(',').Select(x => bool.Parse(x)).ToList() : new List<bool>(),
                ErrorFlags3 = diveLog.FooterErrorFlags3 != null && diveLog.FooterErrorFlags3.Length > 1 ? diveLog.FooterErrorFlags3.Split(',').Select(x => bool.Parse(x)).ToList() : new List<bool>(),
                ErrorAcks0 = diveLog.FooterErrorAcks0 != null && diveLog.FooterErrorAcks0.Length > 1 ? diveLog.FooterErrorAcks0.Split(',').Select(x => bool.Parse(x)).ToList() : new List<bool>(),
                ErrorAcks1 = diveLog.FooterErrorAcks1 != null && diveLog.FooterErrorAcks1.Length > 1 ? diveLog.FooterErrorAcks1.Split(',').Select(x => bool.Parse(x)).ToList() : new List<bool>(),
                ErrorAcks2 = diveLog.FooterErrorAcks2 != null && diveLog.FooterErrorAcks2.Length > 1 ? diveLog.FooterErrorAcks2.Split(',').Select(x => bool.Parse(x)).ToList() : new List<bool>(),
                ErrorAcks3 = diveLog.FooterErrorAcks3 != null && diveLog.FooterErrorAcks3.Length > 1 ? diveLog.FooterErrorAcks3.Split(',').Select(x => bool.Parse(x)).ToList() : new List<bool>(),
                CurrentEventLogNumber = diveLog.FooterCurrentEventLogNumber,
                DecoModel = diveLog.decoModel,
                SolenoidDepthCompensation = diveLog.FooterSolenoidDepthCompensation,
                OcMinimumPPO2 = diveLog.FooterOcMinimumPPO2,
                OcMaximumPPO2 = diveLog.FooterOcMaximumPPO2,
                OcDecoPPO2 = diveLog.FooterOcDecoPPO2,
                CcMinimumPPO2 = diveLog.FooterCcMinimumPPO2,
                CcMaximumPPO2 = diveLog.FooterCcMaximumPPO2,
                SensorDisplay = diveLog.sensorDisplay,
                DecoViolatedDisplayed = diveLog.FooterDecoViolatedDisplayed,
                LastStopDepth = diveLog.FooterLastStopDepth,
                EndDiveDelay = diveLog.FooterEndDiveDelay,
                ClockFormat = diveLog.FooterClockFormat,
                TitleColor = diveLog.FooterTitleColor,
                ShowOCOnlyPPO2 = diveLog.FooterShowOCOnlyPPO2,
                Salinity = diveLog.FooterSalinity,
                Gfs = diveLog.startGFS,
                Sensor1Calibrated = diveLog.endsensor1Calibrated,
                Sensor2Calibrated = diveLog.endsensor2Calibrated,
                Sensor3Calibrated = diveLog.endsensor3Calibrated,
                Sensor1CalibrationValue = diveLog.endsensor1CalibrationValue,
                Sensor2CalibrationValue = diveLog.endsensor2CalibrationValue,
                Sensor3CalibrationValue = diveLog.endsensor3CalibrationValue,
                Sensor1ADCOffset = diveLog.endsensor1ADCOffset,
                Sensor2ADCOffset = diveLog.endsensor2ADCOffset,
                Sensor3ADCOffset = diveLog.endsensor3ADCOffset,
                Co2TempEnabled = diveLog.FooterCo2TempEnabled,
                Co2TempWarmupFlags = diveLog.FooterCo2TempWarmupFlags,
                Co2TempReadyFlags = diveLog.FooterCo2TempReadyFlags,
                Co2TempScrubberState = diveLog.FooterCo2TempScrubberState,
                Co2TempCurrentRct = diveLog.FooterCo2TempCurrentRct,
                Co2TempCurrentRst = diveLog.FooterCo2TempCurrentRst,
                Co2TempMinimumRct = diveLog.FooterCo2TempMinimumRct,
                Co2TempMinimumRctDiveMinutes = diveLog.FooterCo2TempMinimumRctDiveMinutes,
                Co2TempMinimumRst = diveLog.FooterCo2TempMinimumRst,
                Co2TempMinimumRstDiveMinutes = diveLog.FooterCo2TempMinimumRstDiveMinutes,
                O2DecoMode = diveLog.endO2DecoMode,
                Co2TempGender = diveLog.endO2TempGender ? 1 : 0,
                Co2TempWeight = diveLog.endO2TempWeight,
                BatteryGuageAvailable = diveLog.endBatteryGuageAvailable,
                BatteryPercentage = diveLog.endBatteryPercentage,
                BatteryType = diveLog.endBatteryType,
                BatterySetting = diveLog.endBatterySetting,
                BatteryWarningLevel = diveLog.endBatteryWarningLevel,
                BatteryCriticalLevel = diveLog.endBatteryCriticalLevel,
                HSI_Trim_Location = diveLog.endHSI_Trim_Location,
                LogVersion = diveLog.endLogVersion,
                
                Mode = diveLog.FooterMode,
                GasState = diveLog.FooterGasState,
                AI_Mode = diveLog.FooterAI_Mode,
                GTR_Mode = diveLog.FooterGTR_Mode,
                AI_Unit = diveLog.FooterAI_Unit,
                AI_T1_SerialNumber = diveLog.FooterAI_T1_SerialNumber,
                AI_T1_TankSize = diveLog.FooterAI_T1_TankSize,
                AI_T1_MaxPressure = diveLog.FooterAI_T1_MaxPressure,
                AI_T1_ReservePressure = diveLog.FooterAI_T1_ReservePressure,
                AI_T1_On = diveLog.FooterAI_T1_On,
                AI_T1_Name = diveLog.FooterAI_T1_Name,
                AI_T2_SerialNumber = diveLog.FooterAI_T2_SerialNumber,
                AI_T2_TankSize = diveLog.FooterAI_T2_TankSize,
                AI_T2_MaxPressure = diveLog.FooterAI_T2_MaxPressure,
                AI_T2_ReservePressure = diveLog.FooterAI_T2_ReservePressure,
                AI_T2_On = diveLog.FooterAI_T2_On,
                AI_T2_Name = diveLog.FooterAI_T2_Name,
                AI_T3_SerialNumber = diveLog.FooterAI_T3_SerialNumber,
                AI_T3_MaxPressure = diveLog.FooterAI_T3_MaxPressure,
                AI_T3_ReservePressure = diveLog.FooterAI_T3_ReservePressure,
                AI_T3_On = diveLog.FooterAI_T3_On,
                AI_T3_Name = diveLog.FooterAI_T3_Name,
                AI_T4_SerialNumber = diveLog.FooterAI_T4_SerialNumber,
                AI_T4_MaxPressure = diveLog.FooterAI_T4_MaxPressure,
                AI_T4_ReservePressure = diveLog.FooterAI_T4_ReservePressure,
                AI_T4_On = diveLog.FooterAI_T4_On,
                AI_T4_Name = diveLog.FooterAI_T4_Name,
                ExtendedDiveSampleIndicator = diveLog.FooterExtendedDiveSampleIndicator,
                SideMountSwitchPressure = diveLog.FooterSideMountSwitchPressure,
                AverageDiveDepth = diveLog.FooterAverageDiveDepth,
                DiveTimeInSeconds = diveLog.FooterDiveTimeInSeconds,
                AverageDescentMbarPerMinute = diveLog.avgDescentRateMbarPerMinute,
                AverageAscentMbarPerMinute = diveLog.avgAscentRateMbarPerMinute,
                MaxAscentMbarPerMinute = diveLog.maxAscentRateMbarPerMinute,
                MaxDescentMbarPerMinute = diveLog.maxDescentRateMbarPerMinute,

                DiveNumber = 0,
                VpmbConservatism = 0,
                FirmwareVersion = "",
                MaxDiveDepth = diveLog.maxDepthFloat > 0 ? diveLog.maxDepthFloat : diveLog.maxDepth, //maxDepth is the old int version, maxDepthfloat is the new version
                Oem = diveLog.FooterOem,
                Language = diveLog.FooterLang,
                TotalStackTimeInSeconds = diveLog.FooterTotalStackTimeInSeconds,
                RemainingStackTimeInSeconds = diveLog.FooterRemainingStackTimeInSeconds,
                TotalOnTimeInSeconds = diveLog.FooterTotalOnTimeInSeconds,
                DepthAlertEnabled = diveLog.FooterDepthAlertEnabled,
                DepthAlertValue = diveLog.FooterDepthAlertValue,
                TimeAlertEnabled = diveLog.FooterTimeAlertEnabled,
                TimeAlertValueInMinutes = diveLog.FooterTimeAlertValueInMinutes,
                LowNdlAlertEnabled = diveLog.FooterLowNdlAlertEnabled,
                LowNdlAlertValueInMinutes = diveLog.FooterLowNdlAlertValueInMinutes,
                AverageSacPSIPerMin = diveLog.FooterAverageSacPSIPerMin
            };

            // ComputerSerialNum goes through GetPreferedSerialNumber, so its missing-value and
            // byte-order rules apply. Product keeps its stored value when either product or
            // computerSoftwareVersion is positive, and becomes -1 only when both are zero or less.
            // For example, product 0 with software version 0 yields -1, while product 0 with
            // software version 5 keeps 0.
            FinalLog finalLog = new FinalLog()
            {
                SoftwareVersion = diveLog.computerSoftwareVersion,
                LogVersion = diveLog.logVersion,
                ComputerModel = diveLog.computerModel,
                ComputerSerialNum = GetPreferedSerialNumber(diveLog),
                Features = diveLog.features,
                LogChecksum = diveLog.LogChecksum,
                Product = (diveLog.product > 0 || diveLog.computerSoftwareVersion > 0) ? diveLog.product : -1, // network parsers wrote wrong version of dive `number`.  Request header's product value for computer so that we don't have detailed diveLogs with Product==0
            };

            // Wraps the newly created header, footer and final log into one model; DbVersion is
            // cast from the stored int to uint, so a negative value wraps to a large number.
            var diveLogModel = new DiveLog
            {
                DiveLogHeader = header,
                DiveLogFooter = footer,
                FinalLog = finalLog,
                DbVersion = (uint)diveLog.dbVersion,
            };

            // Called last, on the fully assembled model, so the resolver sees header, footer and
            // final log together. ToShearwaterDiveLog applies its own duration fallback only after
            // this call has run.
            DiveLogMetaDataResolver.EnsureDiveTimeIsInSeconds(diveLogModel);
            return diveLogModel;
        }

        /// <summary>
        /// Picks the computer serial used for FinalLog.ComputerSerialNum and for the hex serial in
        /// InjectWithDiveLogInfo. It prefers startComputerSerialNumber and falls back to
        /// computerSerial when that is zero or negative. For product 8 with logVersion below 10, it
        /// reverses the byte order of the start serial.
        /// </summary>
        private static uint GetPreferedSerialNumber(dive_logs dive_log)
        {
            // A zero or negative start serial counts as absent, so computerSerial is returned
            // instead, cast to uint without further checks.
            if (dive_log.startComputerSerialNumber <= 0)
            {
                // Nemo Wide2s did not write start computer serial number in these dives
                return (uint)dive_log.computerSerial;
            }
            else if (dive_log.product == 8 && dive_log.logVersion < 10) //nemo wide2 on firmware version earlier than logversion 10.  When wide2 switched to logverion 10, serial was written corerctly in startcomputerserialnumber
            {
                    // Nemo Wide2s should do not write this value over so we need to swap it
                    uint serialNum = (uint)dive_log.startComputerSerialNumber;
                    // Reverses the four bytes: each mask isolates one byte and each shift moves it
                    // to the mirrored position, so 0x12345678 becomes 0x78563412. Addition acts
                    // like OR here because the shifted bytes never overlap.
                    return ((serialNum & 0xFF) << 24) + ((serialNum & 0xFF00) << 8) + ((serialNum & 0xFF0000) >> 8) + ((serialNum & 0xFF000000) >> 24);
            }
            else
            {
                // Any other product, or product 8 with logVersion 10 or later, uses the positive
                // start serial unchanged.
                return (uint)dive_log.startComputerSerialNumber;
            }
        }

        /// <summary>
        /// Resolves a temperature unit code: a stored code of 2 or more is kept, otherwise the code
        /// is derived from the depth unit flag. ToDBLogs uses it when writing FooterTempUnitSystem,
        /// and ToDiveLog uses it when filling the header's TempUnitSystem.
        /// </summary>
        private static int decideTempUnitSystem(int diveLogFooterTempUnitSystem, int diveLogImperialUnits)
        {
            // Values of 2 and above count as already set and are returned untouched, so a stored 3
            // stays 3; only 0, 1 and negative values fall through.
            if (diveLogFooterTempUnitSystem >= 2)
                return diveLogFooterTempUnitSystem;

            // With the stored code below 2, imperialUnits 0 maps to 2 and any other value,
            // including 1, maps to 3. For example, inputs (0, 0) give 2 and (1, 1) give 3.
            return diveLogImperialUnits == 0
                ? 2
                : 3;
        }
        #endregion


        #region Details Extensions
        /// <summary>
        /// Fills derived fields of an existing DiveLogDetails from its dive_logs row and returns
        /// the same instance, so the call changes its argument in place. Depth and SerialNumber are
        /// always rewritten, while DiveNumber is written only when empty.
        /// </summary>
        public static DiveLogDetails InjectWithDiveLogInfo(this DiveLogDetails diveLogDetails, dive_logs dive_log)
        {
            // maxDepthFloat wins when positive; otherwise the int maxDepth is widened to float, so
            // a row holding 0 and 42 yields 42.
            float finalDepth = dive_log.maxDepthFloat > 0 ? dive_log.maxDepthFloat : dive_log.maxDepth;
            //MaxDiveDepth uses Depth units.We can't trust dive_log.imperialUnits (empty in some imports)
            diveLogDetails.Depth = UnitConverter.ConvertDepth(finalDepth, dive_log.imperialUnits).ToString();

            // Only an empty DiveNumber is replaced, so a number the details already carry
            // survives. The replacement is the row's number as text, wrapped in a new XMLNode.
            if (diveLogDetails.DiveNumber.ValueOrEmpty() == string.Empty)
                diveLogDetails.DiveNumber = new XMLNode(dive_log.number.ToString());

            // X8 formats the chosen serial as eight upper-case hex digits with leading zeros, so
            // 0x1A2B becomes "00001A2B". Unlike DiveNumber, this value is overwritten every time.
            diveLogDetails.SerialNumber = GetPreferedSerialNumber(dive_log).ToString("X8");

            return diveLogDetails;
        }

        /// <summary>
        /// Builds DiveLogDetails from a dive_info row. Numeric choice columns index the lookup
        /// arrays at the end of this class, and an index at or past the array length gives an empty
        /// string. Fields with no dive_info source are set to empty strings, and DiveNumber is
        /// fixed to "1".
        /// </summary>
        public static DiveLogDetails ToDiveLogDetails(this dive_info diveInfo, string diveId)
        {
            // A missing row still yields a usable object keyed by the caller's diveId, with only
            // Timestamp set to the current UTC time.
            if (diveInfo == null)
                return new DiveLogDetails(diveId)
                {
                    Timestamp = DateTime.UtcNow
                };

            // The id comes from diveInfo.diveId; the diveId argument is used only when the row is
            // null. The { Value = ... } form sets Value on nodes the constructor already created,
            // so they must be non-null. DateAndTime is formatted with the invariant culture, so it
            // does not depend on device locale. With ENVIRONMENT, a stored 8 gives "Other" and 9
            // gives an empty string. Notes joins notes and the three custom fields with newlines,
            // so "reef", "a", "", "" becomes "reef\na\n\n".
            var diveLogDetails = new DiveLogDetails(diveInfo.diveId.ToString())
            {
                Timestamp = DateTime.UtcNow,
                DiveDate = default(DateTime).FromUnixTimeStamp((uint)diveInfo.timestamp),
                Location = { Value = diveInfo.location },
                Site = { Value = diveInfo.site },
                Buddy = { Value = diveInfo.buddy },
                DateAndTime = { Value = default(DateTime).FromUnixTimeStamp((uint)diveInfo.timestamp).ToString(System.Globalization.CultureInfo.InvariantCulture) },
                DiveNumber = { Value = "1" },
                Environment = { Value = diveInfo.environment < ENVIRONMENT.Length ? ENVIRONMENT[diveInfo.environment] : "" },
                Visibility = { Value = "" },
                Weather = { Value = "" },
                Conditions = { Value = "" },
                AirTemperature = { Value = "" },
                TankProfileData = { Value = "" },
                Tank1PressureStart = { Value = "" },
                Tank1PressureEnd = { Value = "" },
                Tank2PressureStart = { Value = "" },
                Tank2PressureEnd = { Value = "" },
                Tank3PressureStart = { Value = "" },
                Tank3PressureEnd = { Value = "" },
                Tank4PressureStart = { Value = "" },
                Tank4PressureEnd = { Value = "" },
                AverageSAC = { Value = "" },
                TankSize = { Value = "" },
                GasNotes = { Value = "" },
                Platform = { Value = diveInfo.platform < PLATFORM.Length ? PLATFORM[diveInfo.platform] : "" },
                Dress = { Value = "" },
                Weight = { Value = "" },
                Apparatus = { Value = diveInfo.apparatus < APPARATUS.Length ? APPARATUS[diveInfo.apparatus] : "" },
                GearNotes = { Value = "" },
                BreathingGas = { Value = diveInfo.breathingGas < BREATHING_GAS.Length ? BREATHING_GAS[diveInfo.breathingGas] : "" },
                Decompression = { Value = diveInfo.decompression < DECOMPRESSION.Length ? DECOMPRESSION[diveInfo.decompression] : "" },
                ThermalComfort = { Value = diveInfo.thermalComfort < THERMAL_COMFORT.Length ? THERMAL_COMFORT[diveInfo.thermalComfort] : "" },
                Workload = { Value = diveInfo.workload < WORKLOAD.Length ? WORKLOAD[diveInfo.workload] : "" },
                Problems = { Value = diveInfo.problems < PROBLEMS.Length ? PROBLEMS[diveInfo.problems] : "" },
                Malfunctions = { Value = diveInfo.equipmentMalfunctions < EQUIPMENT_MALFUNCTIONS.Length ? EQUIPMENT_MALFUNCTIONS[diveInfo.equipmentMalfunctions] : "" },
                Symptoms = { Value = diveInfo.anySymptoms < ANY_SYMPTONS.Length ? ANY_SYMPTONS[diveInfo.anySymptoms] : "" },
                ExposureToAltitude = { Value = diveInfo.exposureToAltitude < EXPOSURE_TO_ALTITUDE.Length ? EXPOSURE_TO_ALTITUDE[diveInfo.exposureToAltitude] : "" },
                Notes = { Value = diveInfo.notes + "\n" + diveInfo.custom1 + "\n" + diveInfo.custom2 + "\n" + diveInfo.custom3 },
                Other1 = { Value = diveInfo.custom1 },
                Other2 = { Value = diveInfo.custom2 },
                Other3 = { Value = diveInfo.custom3 },
                IssueNotes = { Value = "" },
                EnvironmentNotes = { Value = "" },
                AlbeviaNotes = { Value = "" },
            };

            return diveLogDetails;
        }


        /// <summary>
        /// Null-tolerant entry point. With no details row it returns a bare DiveLogDetails;
        /// otherwise it delegates to the overload below, passing the log's start timestamp as the
        /// date fallback.
        /// </summary>
        public static DiveLogDetails ToDiveLogDetails(this dive_details diveDetails, dive_logs dive_log, string diveId)
        {
            //BUGPT-1868
            if (diveDetails == null)
            {
                // With neither row available, the caller's diveId is the only identity left for
                // the returned object.
                if (dive_log == null)
                {
                    return new DiveLogDetails(diveId);
                }
                else
                {
                    // With a log but no details, the log's own diveId is used instead of the
                    // argument, so the result matches the stored log.
                    return new DiveLogDetails(dive_log.diveId);
                }
            }

            // The start timestamp is cast to uint. Without a log the fallback is 0, which the
            // overload below uses only when the details row has no DiveDate.
            return ToDiveLogDetails(diveDetails, diveId, dive_log != null ? (uint)dive_log.startTimestamp : 0u);
        }

        /// <summary>
        /// Converts a dive_details row to DiveLogDetails, taking DiveDate from the row or, failing
        /// that, from unixStartTimeStamp. Most text columns are copied one to one into node values.
        /// BreathingGas and Decompression are set to empty strings whatever the row holds.
        /// </summary>
        public static DiveLogDetails ToDiveLogDetails(this dive_details diveDetails, string diveId, uint unixStartTimeStamp = 0)
        {
            // Writes diveId into the passed row before use. The caller's dive_details object is
            // changed, and the result is keyed by diveId rather than any id the row held.
            diveDetails.DiveId = diveId;

            // Assigned in both branches below, so the compiler's definite-assignment rule holds
            // without an initial value.
            DateTime diveDate;


            // DateTime.MinValue is the default of an unset DateTime, so only a row with a real
            // date takes this branch; any later value, even one tick, counts as set.
            if (diveDetails.DiveDate > DateTime.MinValue)
            {
                // Rebuilding from components keeps the wall-clock value to the millisecond and
                // marks it UTC without any time-zone conversion; ticks below a millisecond are
                // dropped.
                diveDate = DateTime.SpecifyKind(new DateTime(diveDetails.DiveDate.Year, diveDetails.DiveDate.Month,
                    diveDetails.DiveDate.Day, diveDetails.DiveDate.Hour, diveDetails.DiveDate.Minute,
                    diveDetails.DiveDate.Second, diveDetails.DiveDate.Millisecond), DateTimeKind.Utc);
            }
            else
            {
                // Fallback for rows without a date: the log's start timestamp, or 0 when the
                // caller had no log.
                DateTime unixEntryTime = default(DateTime).FromUnixTimeStamp(unixStartTimeStamp);
                // Same rebuild as the first branch, so both paths give a UTC-kind value truncated
                // to whole milliseconds.
                diveDate = DateTime.SpecifyKind(new DateTime(unixEntryTime.Year, unixEntryTime.Month,
                    unixEntryTime.Day, unixEntryTime.Hour, unixEntryTime.Minute,
                    unixEntryTime.Second, unixEntryTime.Millisecond), DateTimeKind.Utc);
            }
            // Timestamp takes the row's LastModified, which ToDBDetails fills with the save time
            // when details had none. SerialNumber, Depth and DiveLengthTime are copied as stored,
            // not recomputed. The { Value = ... } initializers write into nodes created by the
            // constructor.
            return new DiveLogDetails(diveDetails.DiveId)
            {
                FileName = diveDetails.FileName,
                Timestamp = diveDetails.LastModified,
                SerialNumber = diveDetails.SerialNumber,
                Depth = diveDetails.Depth,
                DiveLengthTime = diveDetails.DiveLengthTime,
                DiveDate = diveDate,
                DataVersion = diveDetails.DataVersion,
                Location = { Value = diveDetails.Location },
                Site = { Value = diveDetails.Site },
                Buddy = { Value = diveDetails.Buddy },
                DateAndTime = { Value = diveDetails.DateAndTime },
                DiveNumber = { Value = diveDetails.DiveNumber },
                Notes = { Value = diveDetails.Notes },
                Environment = { Value = diveDetails.Environment },
                Visibility = { Value = diveDetails.Visibility },
                Weather = { Value = diveDetails.Weather },
                Conditions = { Value = diveDetails.Conditions },
                AirTemperature = { Value = diveDetails.AirTemperature },
                Platform = { Value = diveDetails.Platform },
                EnvironmentNotes = { Value = diveDetails.EnvironmentNotes },
                GnssEntryLocation = { Value = diveDetails.GnssEntryLocation },
                GnssExitLocation = { Value = diveDetails.GnssExitLocation },
                TankProfileData = { Value = diveDetails.TankProfileData },
                Tank1PressureStart = { Value = diveDetails.Tank1PressureStart },
                Tank1PressureEnd = { Value = diveDetails.Tank1PressureEnd },
                Tank2PressureStart = { Value = diveDetails.Tank2PressureStart },
                Tank2PressureEnd = { Value = diveDetails.Tank2PressureEnd },
                Tank3PressureStart = { Value = diveDetails.Tank3PressureStart },
                Tank3PressureEnd = { Value = diveDetails.Tank3PressureEnd },
                Tank4PressureStart = { Value = diveDetails.Tank4PressureStart },
                Tank4PressureEnd = { Value = diveDetails.Tank4PressureEnd },
                AverageSAC = { Value = diveDetails.AverageSAC },
                TankSize = { Value = diveDetails.TankSize },
                GasNotes = { Value = diveDetails.GasNotes },
                Dress = { Value = diveDetails.Dress },
                Weight = { Value = diveDetails.Weight },
                Apparatus = { Value = diveDetails.Apparatus },
                BreathingGas = { Value = "" },
                Decompression = { Value = "" },
                GearNotes = { Value = diveDetails.GearNotes },
                ThermalComfort = { Value = diveDetails.ThermalComfort },
                Workload = { Value = diveDetails.Workload },
                Problems = { Value = diveDetails.Problems },
                Malfunctions = { Value = diveDetails.Malfunctions },
                Symptoms = { Value = diveDetails.Symptoms },
                ExposureToAltitude = { Value = diveDetails.ExposureToAltitude },
                IssueNotes = { Value = diveDetails.IssueNotes },
                AlbeviaNotes = { Value = diveDetails.AlbeviaNotes },
                Other1 = { Value = diveDetails.Other1 },
                Other2 = { Value = diveDetails.Other2 },
                Other3 = { Value = diveDetails.Other3 },
            };
        }

        /// <summary>
        /// Prepares the log's attached DiveLogDetails and converts them to a dive_details row.
        /// FileName and DiveID are written back into diveLog.DiveLogDetails before converting, so
        /// the in-memory details match the saved row. DiveLogDetails must not be null.
        /// </summary>
        public static dive_details ToDBDetails(this DiveLog diveLog)
        {
            // The details' own FileName wins; the log's FileName is used only when the details
            // value is null or empty.
            string fileName = !string.IsNullOrEmpty(diveLog.DiveLogDetails.FileName) ? diveLog.DiveLogDetails.FileName : diveLog.FileName;
            diveLog.DiveLogDetails.FileName = fileName; //inject for future use
            // DiveID is recomputed with the same DiveLogSerialNumberUtil.GetDiveID call that
            // ToDBLogs uses for diveId. This replaces any value the details held, so the details
            // row links to its log row.
            diveLog.DiveLogDetails.DiveID = DiveLogSerialNumberUtil.GetDiveID(diveLog);
            // Hands off to the DiveLogDetails overload below, now carrying the updated FileName
            // and DiveID.
            return diveLog.DiveLogDetails.ToDBDetails();
        }

        /// <summary>
        /// Flattens DiveLogDetails into a dive_details row, reading node fields through
        /// ValueOrEmpty. BreathingGas and Decompression are not written here, and ToDiveLogDetails
        /// sets them to empty strings on reading. Their text therefore does not survive a trip
        /// through dive_details.
        /// </summary>
        public static dive_details ToDBDetails(this DiveLogDetails diveLogDetails)
        {
            // A null Timestamp becomes the current UTC time, so saving an undated record stamps
            // LastModified with the save time. ToDiveLogDetails maps LastModified back to
            // Timestamp.
            return new dive_details
            {
                DataVersion = diveLogDetails.DataVersion,
                FileName = diveLogDetails.FileName,
                LastModified = diveLogDetails.Timestamp ?? DateTime.UtcNow,
                MainTimestampReliable = diveLogDetails.MainTimestampReliable,
                DiveDate = diveLogDetails.DiveDate,
                Depth = diveLogDetails.Depth,
                SerialNumber = diveLogDetails.SerialNumber,
                DiveLengthTime = diveLogDetails.DiveLengthTime,
                Location = diveLogDetails.Location.ValueOrEmpty(),
                Site = diveLogDetails.Site.ValueOrEmpty(),
                Buddy = diveLogDetails.Buddy.ValueOrEmpty(),
                DateAndTime = diveLogDetails.DateAndTime.ValueOrEmpty(),
                DiveNumber = diveLogDetails.DiveNumber.ValueOrEmpty(),
                Environment = diveLogDetails.Environment.ValueOrEmpty(),
                Visibility = diveLogDetails.Visibility.ValueOrEmpty(),
                Weather = diveLogDetails.Weather.ValueOrEmpty(),
                Conditions = diveLogDetails.Conditions.ValueOrEmpty(),
                Platform = diveLogDetails.Platform.ValueOrEmpty(),
                AirTemperature = diveLogDetails.AirTemperature.ValueOrEmpty(),
                GnssEntryLocation = diveLogDetails.GnssEntryLocation.ValueOrEmpty(),
                GnssExitLocation = diveLogDetails.GnssExitLocation.ValueOrEmpty(),
                TankProfileData = diveLogDetails.TankProfileData.ValueOrEmpty(),
                Tank1PressureStart = diveLogDetails.Tank1PressureStart.ValueOrEmpty(),
                Tank1PressureEnd = diveLogDetails.Tank1PressureEnd.ValueOrEmpty(),
                Tank2PressureStart = diveLogDetails.Tank2PressureStart.ValueOrEmpty(),
                Tank2PressureEnd = diveLogDetails.Tank2PressureEnd.ValueOrEmpty(),
                Tank3PressureStart = diveLogDetails.Tank3PressureStart.ValueOrEmpty(),
                Tank3PressureEnd = diveLogDetails.Tank3PressureEnd.ValueOrEmpty(),
                Tank4PressureStart = diveLogDetails.Tank4PressureStart.ValueOrEmpty(),
                Tank4PressureEnd = diveLogDetails.Tank4PressureEnd.ValueOrEmpty(),
                AverageSAC = diveLogDetails.AverageSAC.ValueOrEmpty(),
                TankSize = diveLogDetails.TankSize.ValueOrEmpty(),
                GasNotes = diveLogDetails.GasNotes.ValueOrEmpty(),
                Weight = diveLogDetails.Weight.ValueOrEmpty(),
                GearNotes = diveLogDetails.GearNotes.ValueOrEmpty(),
                Dress = diveLogDetails.Dress.ValueOrEmpty(),
                Apparatus = diveLogDetails.Apparatus.ValueOrEmpty(),
                ThermalComfort = diveLogDetails.ThermalComfort.ValueOrEmpty(),
                Workload = diveLogDetails.Workload.ValueOrEmpty(),
                Problems = diveLogDetails.Problems.ValueOrEmpty(),
                Malfunctions = diveLogDetails.Malfunctions.ValueOrEmpty(),
                Symptoms = diveLogDetails.Symptoms.ValueOrEmpty(),
                ExposureToAltitude = diveLogDetails.ExposureToAltitude.ValueOrEmpty(),
                Notes = diveLogDetails.Notes.ValueOrEmpty(),
                Other1 = diveLogDetails.Other1.ValueOrEmpty(),
                Other2 = diveLogDetails.Other2.ValueOrEmpty(),
                Other3 = diveLogDetails.Other3.ValueOrEmpty(),
                IssueNotes = diveLogDetails.IssueNotes.ValueOrEmpty(),

                DiveId = diveLogDetails.DiveID,
                EnvironmentNotes = diveLogDetails.EnvironmentNotes.ValueOrEmpty(),
                AlbeviaNotes = diveLogDetails.AlbeviaNotes.ValueOrEmpty()
            };
        }
        #endregion

        #region Records Extensions
        /// <summary>
        /// Maps every sample of the log to a dive_log_records row keyed by the log's dive id. The
        /// query is deferred, so nothing is converted until the result is enumerated. GetDiveID
        /// runs once per sample during each enumeration, and a later enumeration sees later changes
        /// to DiveLogSamples.
        /// </summary>
        public static IEnumerable<dive_log_records> ToDBRecords(this DiveLog diveLog)
        {
            // The @ prefix allows record to be used as a range variable name despite being a
            // contextual keyword.
            return from @record
                   in diveLog.DiveLogSamples
                   select @record.ToDBRecord(diveLog.GetDiveID());
        }

        /// <summary>
        /// Copies one sample into a dive_log_records row. systemByte, errorAcks and errorFlags are
        /// fixed to 0, GasSwitchNeeded becomes 1 or 0, and the three millivolt values are truncated
        /// by the int cast, so 12.9 becomes 12. Values are written unscaled: ToDiveLogRecord reads
        /// them back directly, while ToDiveLogRecordFromShearwaterDesktop applies its own scaling.
        /// </summary>
        public static dive_log_records ToDBRecord(this DiveLogSample sample, string diveId)
        {
            return new dive_log_records
            {

                diveLogId = diveId,
                currentTime = sample.Time,
                currentDepth = sample.Depth,
                firstStopDepth = sample.NextStopDepth,
                ttsMins = sample.TimeToSurface,
                averagePPO2 = sample.AveragePPO2,
                fractionO2 = sample.CurrentGasO2Percent,
                fractionHe = sample.CurrentGasHePercent,
                firstStopTime = sample.NextStopTime,
                currentNdl = sample.CurrentNoDecoLimit,
                systemByte = 0,
                currentCircuitSetting = sample.CircuitMode,
                currentCcrMode = sample.CcrMode,
                waterTemp = sample.WaterTemperature,
                errorAcks = 0,
                errorFlags = 0,
                gasSwitchNeeded = sample.GasSwitchNeeded ? 1 : 0,
                externalPPO2 = sample.ExternalPPO2,
                setPointType = sample.SetPointType,
                circuitSwitchType = sample.CircuitSwitchType,
                sensor1Millivolts = (int)sample.Sensor1Millivolts,
                sensor2Millivolts = (int)sample.Sensor2Millivolts,
                sensor3Millivolts = (int)sample.Sensor3Millivolts,
                batteryVoltage = sample.BatteryVoltage,
                backlightCurrent = sample.BacklightCurrent,
                currentPPO2SetPoint = sample.CurrentPPO2SetPoint,
                lightLevelReading = sample.LightLevelReading,
                CNSPercent = sample.CentralNervousSystemPercentage,
                decoCeiling = sample.DecoCeiling,
                gf99 = sample.Gf99,
                safeAscentDepth = sample.SafeAscentDepth,
                atPlusFive = sample.AtPlusFive,

                //Wireless data
                aiSensor0_BatteryLevel = sample.WAISensor0Battery,
                aiSensor0_PressurePSI = sample.WAISensor0Pressure,
                aiSensor1_BatteryLevel = sample.WAISensor1Battery,
                aiSensor1_PressurePSI = sample.WAISensor1Pressure,
                aiSensor2_BatteryLevel = sample.WAISensor2Battery,
                aiSensor2_PressurePSI = sample.WAISensor2Pressure,
                aiSensor3_BatteryLevel = sample.WAISensor3Battery,
                aiSensor3_PressurePSI = sample.WAISensor3Pressure,
                gasTime = sample.WAISensorGasTimeRemaining,
                RespiratoryMinuteVolume = sample.SAC,
                ascentRate = sample.AscentRate,
                BatteryPercentRemaining = sample.BatteryPercentRemaining,
                HpDilPressure = sample.HpDilPressure,
                HpO2Pressure = sample.HpO2Pressure,
                RawBytes = sample.RawBytes
            };
        }

        /// <summary>
        /// Reads a sample row in the desktop scale. Time is multiplied by 1000, gas fractions
        /// become whole percentages by multiplying by 100 and rounding, SAC is scaled by 0.01, and
        /// tank pressures are doubled. Packed tank, gas-time and SAC messages are decoded through
        /// DiveLogUtil. Unlike ToDiveLogRecord, it does not copy BatteryPercentRemaining,
        /// HpDilPressure, HpO2Pressure or RawBytes.
        /// </summary>
        public static DiveLogSample ToDiveLogRecordFromShearwaterDesktop(this dive_log_records diveLogRecord)
        {
            //DEPTHTOOL-283 split conversion, 2 sensors with 8 bit data each
            int sensorData = diveLogRecord.aiSensor0_BatteryLevel | (diveLogRecord.aiSensor0_PressurePSI / 2);
            // Each packed value ORs the battery level with half the pressure under integer
            // division, so battery 3 and pressure 400 give 3 | 200 = 203. The same pattern repeats
            // for every sensor before ParseTankMessage reads it.
            int sensor1Data = diveLogRecord.aiSensor1_BatteryLevel | (diveLogRecord.aiSensor1_PressurePSI / 2);
            // Integer division drops an odd pressure's last unit before the OR, so pressures 401
            // and 400 pack to the same value.
            int sensor2Data = diveLogRecord.aiSensor2_BatteryLevel | (diveLogRecord.aiSensor2_PressurePSI / 2);
            int sensor3Data = diveLogRecord.aiSensor3_BatteryLevel | (diveLogRecord.aiSensor3_PressurePSI / 2);
            //keeping values in PSI because ios and android wouldn't support it with old format
            int sacData = (int)Math.Round(diveLogRecord.RespiratoryMinuteVolume / 0.01f);

            // sacData divides RespiratoryMinuteVolume by 0.01 and rounds, so 12.34 gives 1234 for
            // ParseSacMessage, while SAC itself gets the value times 0.01, here 0.1234. Tank
            // pressures are doubled with rounding, so 1500 gives 3000. A fractionO2 of 0.21 gives
            // CurrentGasO2Percent 21. GasSwitchNeeded is true only for exactly 1, and
            // DiveSampleIdentifier and SolenoidFiredCount are fixed to 0.
            return new DiveLogSample()
            {
                CurrentPPO2SetPoint = diveLogRecord.currentPPO2SetPoint,
                NextStopDepth = diveLogRecord.firstStopDepth,
                SetPointType = diveLogRecord.setPointType,
                AtPlusFive = diveLogRecord.atPlusFive,
                SAC = diveLogRecord.RespiratoryMinuteVolume * 0.01f,
                CentralNervousSystemPercentage = diveLogRecord.CNSPercent,
                TimeToSurface = diveLogRecord.ttsMins,
                CurrentNoDecoLimit = diveLogRecord.currentNdl,
                ExternalPPO2 = diveLogRecord.externalPPO2,
                Depth = diveLogRecord.currentDepth,
                BacklightCurrent = diveLogRecord.backlightCurrent,
                AveragePPO2 = diveLogRecord.averagePPO2,
                WAISensorGasTimeRemaining = diveLogRecord.gasTime,
                BatteryVoltage = diveLogRecord.batteryVoltage,
                WaterTemperature = diveLogRecord.waterTemp,
                NextStopTime = diveLogRecord.firstStopTime,
                Sensor1Millivolts = diveLogRecord.sensor1Millivolts,
                CircuitMode = diveLogRecord.currentCircuitSetting,
                CcrMode = diveLogRecord.currentCcrMode,
                DecoCeiling = diveLogRecord.decoCeiling,
                Time = diveLogRecord.currentTime * 1000,
                Gf99 = diveLogRecord.gf99,
                SafeAscentDepth = diveLogRecord.safeAscentDepth,
                GasSwitchNeeded = diveLogRecord.gasSwitchNeeded == 1,
                CircuitSwitchType = diveLogRecord.circuitSwitchType,
                LightLevelReading = diveLogRecord.lightLevelReading,
                CurrentGasHePercent = (int)Math.Round(diveLogRecord.fractionHe * 100),
                CurrentGasO2Percent = (int)Math.Round(diveLogRecord.fractionO2 * 100),
                DiveSampleIdentifier = 0, //BUGPT-1868 DiveSampleIdentifier is not used anymore, but we will keep it zero.  We'll remove it's usage later if unused long term
                Sensor2Millivolts = diveLogRecord.sensor2Millivolts,
                Sensor3Millivolts = diveLogRecord.sensor3Millivolts,
                SolenoidFiredCount = 0, //BUGPT-1868 removed this because we don't care about soelnoids and it was left at zero.
                WAISensor0Battery = diveLogRecord.aiSensor0_BatteryLevel,
                WAISensor0Pressure = (int)Math.Round((double)diveLogRecord.aiSensor0_PressurePSI * 2),
                WAISensor1Battery = diveLogRecord.aiSensor1_BatteryLevel,
                WAISensor1Pressure = (int)Math.Round((double)diveLogRecord.aiSensor1_PressurePSI * 2),
                WAISensor2Battery = diveLogRecord.aiSensor2_BatteryLevel,
                WAISensor2Pressure = (int)Math.Round((double)diveLogRecord.aiSensor2_PressurePSI * 2),
                WAISensor3Battery = diveLogRecord.aiSensor3_BatteryLevel,
                WAISensor3Pressure = (int)Math.Round((double)diveLogRecord.aiSensor3_PressurePSI * 2),

                sensor0_data = DiveLogUtil.ParseTankMessage(sensorData),
                sensor1_data = DiveLogUtil.ParseTankMessage(sensor1Data),
                sensor2_data = DiveLogUtil.ParseTankMessage(sensor2Data),
                sensor3_data = DiveLogUtil.ParseTankMessage(sensor3Data),
                gasTimeData = DiveLogUtil.ParseGasTimeMessage(diveLogRecord.gasTime),
                sac_data = DiveLogUtil.ParseSacMessage(sacData),
                AscentRate = diveLogRecord.ascentRate,
            };
        }

        /// <summary>
        /// Reads a sample row written by ToDBRecord, so most values are copied unscaled. Time is
        /// not multiplied, gas fractions are cast straight to int, and pressures and SAC are taken
        /// as stored. Packed tank, gas-time and SAC messages are decoded the same way as in
        /// ToDiveLogRecordFromShearwaterDesktop. BatteryPercentRemaining, HpDilPressure,
        /// HpO2Pressure and RawBytes are restored as well.
        /// </summary>
        public static DiveLogSample ToDiveLogRecord(this dive_log_records diveLogRecord)
        {
            //DEPTHTOOL-283 split conversion, 2 sensors with 8 bit data each
            int sensorData = diveLogRecord.aiSensor0_BatteryLevel | (diveLogRecord.aiSensor0_PressurePSI / 2);
            // Same packing as sensor 0, the battery level ORed with half the stored pressure under
            // integer division. For example, battery 1 and pressure 300 give 1 | 150 = 151.
            int sensor1Data = diveLogRecord.aiSensor1_BatteryLevel | (diveLogRecord.aiSensor1_PressurePSI / 2);
            int sensor2Data = diveLogRecord.aiSensor2_BatteryLevel | (diveLogRecord.aiSensor2_PressurePSI / 2);
            int sensor3Data = diveLogRecord.aiSensor3_BatteryLevel | (diveLogRecord.aiSensor3_PressurePSI / 2);
            //keeping values in PSI because ios and android wouldn't support it with old format
            int sacData = (int)Math.Round(diveLogRecord.RespiratoryMinuteVolume / 0.01f, 0); //0.01 to deal with use scale of 0-2000 instead of full 0-65,535 required for 3 decimal places

            // CurrentGasHePercent and CurrentGasO2Percent truncate rather than round, so a stored
            // 20.9 becomes 20. GasSwitchNeeded is true only for exactly 1, so ToDBRecord's 1/0
            // encoding round-trips. DiveSampleIdentifier and SolenoidFiredCount are fixed to 0,
            // and WAISensor pressures are taken without the doubling used for desktop rows.
            return new DiveLogSample()
            {
                CurrentPPO2SetPoint = diveLogRecord.currentPPO2SetPoint,
                NextStopDepth = diveLogRecord.firstStopDepth,
                SetPointType = diveLogRecord.setPointType,
                AtPlusFive = diveLogRecord.atPlusFive,
                SAC = diveLogRecord.RespiratoryMinuteVolume,
                CentralNervousSystemPercentage = diveLogRecord.CNSPercent,
                TimeToSurface = diveLogRecord.ttsMins,
                CurrentNoDecoLimit = diveLogRecord.currentNdl,
                ExternalPPO2 = diveLogRecord.externalPPO2,
                Depth = diveLogRecord.currentDepth,
                BacklightCurrent = diveLogRecord.backlightCurrent,
                AveragePPO2 = diveLogRecord.averagePPO2,
                BatteryVoltage = diveLogRecord.batteryVoltage,
                WaterTemperature = diveLogRecord.waterTemp,
                NextStopTime = diveLogRecord.firstStopTime,
                WAISensor0Battery = diveLogRecord.aiSensor0_BatteryLevel,
                Sensor1Millivolts = diveLogRecord.sensor1Millivolts,
                CircuitMode = diveLogRecord.currentCircuitSetting,
                CcrMode = diveLogRecord.currentCcrMode,
                DecoCeiling = diveLogRecord.decoCeiling,
                Time = diveLogRecord.currentTime,
                Gf99 = diveLogRecord.gf99,
                SafeAscentDepth = diveLogRecord.safeAscentDepth,
                GasSwitchNeeded = diveLogRecord.gasSwitchNeeded == 1,
                CircuitSwitchType = diveLogRecord.circuitSwitchType,
                LightLevelReading = diveLogRecord.lightLevelReading,
                CurrentGasHePercent = (int)diveLogRecord.fractionHe,
                CurrentGasO2Percent = (int)diveLogRecord.fractionO2,
                DiveSampleIdentifier = 0,
                Sensor2Millivolts = diveLogRecord.sensor2Millivolts,
                Sensor3Millivolts = diveLogRecord.sensor3Millivolts,
                SolenoidFiredCount = 0,
                WAISensor0Pressure = diveLogRecord.aiSensor0_PressurePSI,
                WAISensorGasTimeRemaining = diveLogRecord.gasTime,

                WAISensor1Battery = diveLogRecord.aiSensor1_BatteryLevel,
                WAISensor1Pressure = diveLogRecord.aiSensor1_PressurePSI,
                WAISensor2Battery = diveLogRecord.aiSensor2_BatteryLevel,
                WAISensor2Pressure = diveLogRecord.aiSensor2_PressurePSI,
                WAISensor3Battery = diveLogRecord.aiSensor3_BatteryLevel,
                WAISensor3Pressure = diveLogRecord.aiSensor3_PressurePSI,

                sensor0_data = DiveLogUtil.ParseTankMessage(sensorData),
                sensor1_data = DiveLogUtil.ParseTankMessage(sensor1Data),
                sensor2_data = DiveLogUtil.ParseTankMessage(sensor2Data),
                sensor3_data = DiveLogUtil.ParseTankMessage(sensor3Data),
                gasTimeData = DiveLogUtil.ParseGasTimeMessage(diveLogRecord.gasTime),
                sac_data = DiveLogUtil.ParseSacMessage(sacData),
                AscentRate = diveLogRecord.ascentRate,
                BatteryPercentRemaining = diveLogRecord.BatteryPercentRemaining,
                HpDilPressure = diveLogRecord.HpDilPressure,
                HpO2Pressure = diveLogRecord.HpO2Pressure,
                RawBytes = diveLogRecord.RawBytes
            };
        }
        #endregion

        #region Constants
        /// <summary>
        /// Lookup text for dive_info.environment. The stored number is the index and index 0 is
        /// empty; the 9 entries cover 0 to 8, so 8 is "Other". Entry order is the stored encoding,
        /// so inserting or reordering entries changes the meaning of existing rows.
        /// </summary>
        public static readonly string[] ENVIRONMENT = { String.Empty, "Ocean/Sea", "Lake/Quarry", "River/Spring", "Cave/Cavern", "Pool", "Chamber", "Under Ice", "Other" };
        /// <summary>
        /// Lookup text for dive_info.platform, indexed by the stored number; 10 entries cover 0 to
        /// 9, with 0 empty and 9 "Other". Order must stay fixed for the same reason as ENVIRONMENT.
        /// </summary>
        public static readonly string[] PLATFORM = { String.Empty, "Beach/Shore", "Pier", "Small boat", "Charter boat", "Live-aboard", "Barge", "Landside", "Hyperbaric Facility", "Other" };
        /// <summary>
        /// Dress choices with index 0 empty and 6 entries. ToDiveLogDetails for dive_info does not
        /// read this array and sets Dress to an empty string.
        /// </summary>
        public static readonly string[] DRESS = { String.Empty, "Dive Skin", "Wet Suit", "Dry Suit", "Hot water suit", "Other" };
        /// <summary>
        /// Lookup text for dive_info.apparatus; 7 entries cover 0 to 6, with 0 empty and 6 "Other".
        /// </summary>
        public static readonly string[] APPARATUS = { String.Empty, "SCUBA Open", "Rebreather", "Surface supplied", "Chamber", "Experimental", "Other" };
        /// <summary>
        /// Lookup text for dive_info.breathingGas; 8 entries cover 0 to 7, so 1 is "Air" and 7 is
        /// "Other".
        /// </summary>
        public static readonly string[] BREATHING_GAS = { String.Empty, "Air", "Nitrox", "Heliox", "Trimix", "Oxygen", "Combination", "Other" };
        /// <summary>
        /// Lookup text for dive_info.decompression; 6 entries cover 0 to 5, with "Other" at 4 and
        /// "None" last at 5.
        /// </summary>
        public static readonly string[] DECOMPRESSION = { String.Empty, "Safety stop", "In Water", "In Chamber", "Other", "None" };
        /// <summary>
        /// Lookup text for dive_info.thermalComfort; 5 entries cover 0 to 4, so any stored value of
        /// 5 or more yields an empty string.
        /// </summary>
        public static readonly string[] THERMAL_COMFORT = { String.Empty, "Comfortable", "Cold", "Very cold", "Hot" };
        /// <summary>
        /// Lookup text for dive_info.workload; 6 entries cover 0 to 5, from empty through
        /// "Exhausting".
        /// </summary>
        public static readonly string[] WORKLOAD = { String.Empty, "Resting", "Light", "Moderate", "Severe", "Exhausting" };
        /// <summary>
        /// Lookup text for dive_info.problems; 10 entries cover 0 to 9, with "Other" at 8 and
        /// "None" at 9.
        /// </summary>
        public static readonly string[] PROBLEMS = { String.Empty, "Equalization", "Vertigo", "Out of air", "Buoyancy", "Shared air", "Rapid ascent", "Sea Sickness", "Other", "None" };
        /// <summary>
        /// Lookup text for dive_info.equipmentMalfunctions; 13 entries cover 0 to 12, with "None"
        /// at 10, "Other" at 11 and "Deco reel" at 12.
        /// </summary>
        public static readonly string[] EQUIPMENT_MALFUNCTIONS = { String.Empty, "Face mask", "Fins", "Weight belt", "BC", "Thermal protection", "Dive computer", "Depth gauge", "Pressure Gauge", "Breathing Apparatus", "None", "Other", "Deco reel" };
        /// <summary>
        /// Lookup text for dive_info.anySymptoms; 3 entries, so 1 gives "Yes", 2 gives "No", and 0
        /// or anything from 3 upward gives an empty string.
        /// </summary>
        public static readonly string[] ANY_SYMPTONS = { String.Empty, "Yes", "No" };
        /// <summary>
        /// Lookup text for dive_info.exposureToAltitude; 7 entries cover 0 to 6, with 0 empty and 6
        /// "None".
        /// </summary>
        public static readonly string[] EXPOSURE_TO_ALTITUDE = { String.Empty, "Commercial aircraft", "Unpressurized aircraft", "MedEvac aircraft", "Ground transportation", "Helicopter", "None" };
        #endregion
    }
}
