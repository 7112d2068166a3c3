/*
 * sqlite-net row for one stored dive log, keyed by the string diveId, with one column per public
 * property. The columns fall into groups: summary values such as number, gfMin, gfMax, max depth
 * and max time; matching start* and end* settings; and two parallel blocks of Header* and Footer*
 * columns that mostly mirror each other name for name. Types are not always the same across a
 * pair, so code that moves values between a Header and a Footer column must convert them. ToString
 * is the only member that reads any field.
 */
using System;

namespace Assets.Scripts.Persistence.LocalCache.Schema
{
  public class dive_logs
	{
		/// <summary>
		/// id carries no key or AutoIncrement attribute, so it is an ordinary integer column that
		/// stays 0 unless a caller sets it; ToString prints it as Id.
		/// </summary>
		public int id { get; set; }
    /// <summary>
    /// diveId, not id, is the table key: sqlite-net uses it to find rows for update and delete, and
    /// two logs with the same diveId cannot be stored as separate rows.
    /// </summary>
    [SQLite.PrimaryKey]
		public string diveId { get; set; }
    /// <summary>
    /// Despite its name this is an ordinary text column; the attribute on diveId decides the key.
    /// sqlite-net matches columns by property name, so renaming any property here changes which
    /// column it reads.
    /// </summary>
    public string PrimaryKey { get; set; }
    /// <summary>
    /// Without an AutoIncrement attribute SQLite does not number this column, so it holds whatever
    /// value the caller assigns, 0 by default.
    /// </summary>
    public int DiveAutoInc { get; set; }
		public int number { get; set; }
		public int gfMin { get; set; }
		public int gfMax { get; set; }
		public int surfaceMins { get; set; }
		/// <summary>
		/// Stored as an int rather than a bool, so any integer can appear here, not only 0 and 1.
		/// </summary>
		public int imperialUnits { get; set; }
		public float startBatteryVoltage { get; set; }
		public int startCNS { get; set; }
		/// <summary>
		/// Start and end dates are text, while startTimestamp and endTimeStamp are separate integer
		/// columns; nothing here keeps the two forms in agreement.
		/// </summary>
		public string startDate { get; set; }
		public int startO2SensorStatus { get; set; }
		public int startLowSetPoint { get; set; }
		public int startHighSetPoint { get; set; }
		public int computerFirmware { get; set; }
    /// <summary>
    /// The property is still mapped as a column; Obsolete only raises compiler warnings where it is
    /// used. ToString reads this value and not maxDepthFloat, so a row with maxDepthFloat 30.5 and
    /// maxDepth 0 prints MaxDepth=0.
    /// </summary>
    [Obsolete("replaced with maxDepthFloat")]
		public int  maxDepth { get; set; }
    public float maxDepthFloat { get; set; }
    public int maxTime { get; set; }
		public int errorHistory { get; set; }
		public float endBatteryVoltage { get; set; }
		public int endCNS { get; set; }
		public string endDate { get; set; }
		public int endO2SensorStatus { get; set; }
		public int endLowSetPoint { get; set; }
		public int endHighSetPoint { get; set; }
		/// <summary>
		/// computerSerial is an int, while startComputerSerialNumber further down is a long; they
		/// are separate columns, and a serial above int.MaxValue (2,147,483,647) fits only the long
		/// one.
		/// </summary>
		public int computerSerial { get; set; }
		public int computerSoftwareVersion { get; set; }
		public int computerModel { get; set; }
		public int logVersion { get; set; }
		public int dbVersion { get; set; }
		/// <summary>
		/// The casing differs between startTimestamp and endTimeStamp; column names follow property
		/// names exactly, so refer to each as written.
		/// </summary>
		public int startTimestamp { get; set; }
		public int endTimeStamp { get; set; }
		public int decoModel { get; set; }
		public int vpmbConservatism { get; set; }
		public int startSurfacePressure { get; set; }
		public int endSurfacePressure { get; set; }
		public int sensorDisplay { get; set; }
		public int product { get; set; }
		public int features { get; set; }
		public int startGFS { get; set; }
		/// <summary>
		/// The start sensor columns come in threes, numbered 1 to 3, and the casing differs between
		/// them, as in startsensor1Calibrated against startSensor2Calibrated; each name is its own
		/// column and should be kept as written.
		/// </summary>
		public bool startsensor1Calibrated { get; set; }
		public bool startSensor2Calibrated { get; set; }
		public bool startSensor3Calibrated { get; set; }
		public int startsensor1CalibrationValue { get; set; }
		public int startsensor2CalibrationValue { get; set; }
		public int startsensor3CalibrationValue { get; set; }
		public float startsensor1ADCOffset { get; set; }
		public float startsensor2ADCOffset { get; set; }
		public float startsensor3ADCOffset { get; set; }
		public int startO2DecoMode { get; set; }
		public bool startO2TempGender { get; set; }
		public int startO2TempWeight { get; set; }
		public bool startBatteryGuageAvailable { get; set; }
		public int startBatteryPercentage { get; set; }
		public int startBatteryType { get; set; }
		public int startBatterySetting { get; set; }
		public int startBatteryWarningLevel { get; set; }
		public int startBatteryCriticalLevel { get; set; }
		public int startHSI_Trim_Location { get; set; }
		public int startLogVersion { get; set; }
		/// <summary>
		/// The end* columns mirror the start* ones one for one, from sensor calibration through
		/// endLogVersion, with the same type on each side; startGFS has no end twin.
		/// </summary>
		public bool endsensor1Calibrated { get; set; }
		public bool endsensor2Calibrated { get; set; }
		public bool endsensor3Calibrated { get; set; }
		public int endsensor1CalibrationValue { get; set; }
		public int endsensor2CalibrationValue { get; set; }
		public int endsensor3CalibrationValue { get; set; }
		public float endsensor1ADCOffset { get; set; }
		public float endsensor2ADCOffset { get; set; }
		public float endsensor3ADCOffset { get; set; }
		public int endO2DecoMode { get; set; }
		public bool endO2TempGender { get; set; }
		public int endO2TempWeight { get; set; }
		public bool endBatteryGuageAvailable { get; set; }
		public int endBatteryPercentage { get; set; }
		public int endBatteryType { get; set; }
		public int endBatterySetting { get; set; }
		public int endBatteryWarningLevel { get; set; }
		public int endBatteryCriticalLevel { get; set; }
		public int endHSI_Trim_Location { get; set; }
		public int endLogVersion { get; set; }
		/// <summary>
		/// Four independent float rate columns named in millibar per minute; nothing here derives
		/// one from another.
		/// </summary>
		public float maxDescentRateMbarPerMinute { get; set; }
		public float maxAscentRateMbarPerMinute { get; set; }
		public float avgDescentRateMbarPerMinute { get; set; }
		public float avgAscentRateMbarPerMinute { get; set; }
		/// <summary>
		/// A long, so unlike computerSerial it can hold serial values above int.MaxValue.
		/// </summary>
		public long startComputerSerialNumber { get; set; }
		/// <summary>
		/// A signed int, so negative offsets such as -300 fit; daylightSavings is a separate flag
		/// that is not folded into this value.
		/// </summary>
		public int timeZoneOffsetInMinutes { get; set; }
		public bool daylightSavings { get; set; }
		/// <summary>
		/// The Header* block starts here, and the Footer* block below mirrors it. Gases take five
		/// slots, 0 to 4, for each of Oc and Cc, with O2 and He percents in separate columns, so Cc
		/// gas 2 is HeaderCcGas2O2Percent together with HeaderCcGas2HePercent.
		/// </summary>
		public int HeaderSurfaceTime { get; set; }
		public bool HeaderO2Sensor1Status { get; set; }
		public bool HeaderO2Sensor2Status { get; set; }
		public bool HeaderO2Sensor3Status { get; set; }
		public int HeaderOcGas0O2Percent { get; set; }
		public int HeaderOcGas1O2Percent { get; set; }
		public int HeaderOcGas2O2Percent { get; set; }
		public int HeaderOcGas3O2Percent { get; set; }
		public int HeaderOcGas4O2Percent { get; set; }
		public int HeaderOcGas0HePercent { get; set; }
		public int HeaderOcGas1HePercent { get; set; }
		public int HeaderOcGas2HePercent { get; set; }
		public int HeaderOcGas3HePercent { get; set; }
		public int HeaderOcGas4HePercent { get; set; }
		public int HeaderCcGas0O2Percent { get; set; }
		public int HeaderCcGas1O2Percent { get; set; }
		public int HeaderCcGas2O2Percent { get; set; }
		public int HeaderCcGas3O2Percent { get; set; }
		public int HeaderCcGas4O2Percent { get; set; }
		public int HeaderCcGas0HePercent { get; set; }
		public int HeaderCcGas1HePercent { get; set; }
		public int HeaderCcGas2HePercent { get; set; }
		public int HeaderCcGas3HePercent { get; set; }
		public int HeaderCcGas4HePercent { get; set; }
		public int HeaderSwitchUpSetting { get; set; }
		public int HeaderSwitchUpDepth { get; set; }
		public int HeaderSwitchDownSetting { get; set; }
		public int HeaderSwitchDownDepth { get; set; }
		public int HeaderO2SensorMode { get; set; }
		/// <summary>
		/// Error flags and acknowledgements take four text columns each, indexed 0 to 3, rather
		/// than numeric columns.
		/// </summary>
		public string HeaderErrorFlags0 { get; set; }
		public string HeaderErrorFlags1 { get; set; }
		public string HeaderErrorFlags2 { get; set; }
		public string HeaderErrorFlags3 { get; set; }
		public string HeaderErrorAcks0 { get; set; }
		public string HeaderErrorAcks1 { get; set; }
		public string HeaderErrorAcks2 { get; set; }
		public string HeaderErrorAcks3 { get; set; }
		public int HeaderCurrentEventLogNumber { get; set; }
		public bool HeaderSolenoidDepthCompensation { get; set; }
		/// <summary>
		/// These Header PPO2 limits are double, but their Footer twins are int, so copying 1.4 from
		/// a Header column into the matching Footer column needs an explicit cast and stores 1.
		/// </summary>
		public double HeaderOcMinimumPPO2 { get; set; }
		public double HeaderOcMaximumPPO2 { get; set; }
		public double HeaderOcDecoPPO2 { get; set; }
		public double HeaderCcMinimumPPO2 { get; set; }
		public double HeaderCcMaximumPPO2 { get; set; }
		public bool HeaderDecoViolatedDisplayed { get; set; }
		public int HeaderLastStopDepth { get; set; }
		public int HeaderEndDiveDelay { get; set; }
		public int HeaderClockFormat { get; set; }
		public int HeaderTitleColor { get; set; }
		public bool HeaderShowOCOnlyPPO2 { get; set; }
		public int HeaderSalinity { get; set; }
		public int HeaderCo2TempEnabled { get; set; }
		public int HeaderCo2TempWarmupFlags { get; set; }
		public int HeaderCo2TempReadyFlags { get; set; }
		public int HeaderCo2TempScrubberState { get; set; }
		public int HeaderCo2TempCurrentRct { get; set; }
		public int HeaderCo2TempCurrentRst { get; set; }
		public int HeaderCo2TempMinimumRct { get; set; }
		public int HeaderCo2TempMinimumRctDiveMinutes { get; set; }
		public int HeaderCo2TempMinimumRst { get; set; }
		public int HeaderCo2TempMinimumRstDiveMinutes { get; set; }
		public int HeaderMode { get; set; }
		public int HeaderGasState { get; set; }
		public int HeaderAI_Mode { get; set; }
		public int HeaderGTR_Mode { get; set; }
		public int HeaderAI_Unit { get; set; }
		/// <summary>
		/// Four tank slots, T1 to T4, each with a serial number, max and reserve pressures, an on
		/// flag and a name. Only T1 and T2 have a TankSize column in the Header block, while the
		/// Footer block has one for all four.
		/// </summary>
		public string HeaderAI_T1_SerialNumber { get; set; }
		public int HeaderAI_T1_TankSize { get; set; }
		public int HeaderAI_T1_MaxPressure { get; set; }
		public int HeaderAI_T1_ReservePressure { get; set; }
		public bool HeaderAI_T1_On { get; set; }
		public string HeaderAI_T1_Name { get; set; }
		public string HeaderAI_T2_SerialNumber { get; set; }
		public int HeaderAI_T2_TankSize { get; set; }
		public int HeaderAI_T2_MaxPressure { get; set; }
		public int HeaderAI_T2_ReservePressure { get; set; }
		public bool HeaderAI_T2_On { get; set; }
		public string HeaderAI_T2_Name { get; set; }
		public string HeaderAI_T3_SerialNumber { get; set; }
		public int HeaderAI_T3_MaxPressure { get; set; }
		public int HeaderAI_T3_ReservePressure { get; set; }
		public bool HeaderAI_T3_On { get; set; }
		public string HeaderAI_T3_Name { get; set; }
		public string HeaderAI_T4_SerialNumber { get; set; }
		public int HeaderAI_T4_MaxPressure { get; set; }
		public int HeaderAI_T4_ReservePressure { get; set; }
		public bool HeaderAI_T4_On { get; set; }
		public string HeaderAI_T4_Name { get; set; }
		public int HeaderSideMountSwitchPressure { get; set; }
		public int HeaderExtendedDiveSampleIndicator { get; set; }
		public int HeaderOem { get; set; }
		public int HeaderLang { get; set; }
		public int HeaderOCRecSubMode { get; set; }
		/// <summary>
		/// The stack and on-time values are whole seconds in int columns, so they cannot hold
		/// fractions of a second.
		/// </summary>
		public int HeaderTotalStackTimeInSeconds { get; set; }
		public int HeaderRemainingStackTimeInSeconds { get; set; }
		public int HeaderTotalOnTimeInSeconds { get; set; }
		public int HeaderDepthAlertEnabled { get; set; }
		public float HeaderDepthAlertValue { get; set; }
		public int HeaderTimeAlertEnabled { get; set; }
		public int HeaderTimeAlertValueInMinutes { get; set; }
		public int HeaderLowNdlAlertEnabled { get; set; }
		public int HeaderLowNdlAlertValueInMinutes { get; set; }
		/// <summary>
		/// The Footer block begins here. Besides the mirrored names it adds columns with no Header
		/// twin, such as FooterTempUnitSystem, FooterSurfacePressure, FooterGfs,
		/// FooterAverageDiveDepth, FooterDiveTimeInSeconds and FooterAverageSacPSIPerMin.
		/// </summary>
		public int FooterSurfaceTime { get; set; }
		public int FooterTempUnitSystem { get; set; }
		/// <summary>
		/// Three separate battery voltage columns sit here: a double InternalBatteryVoltage and two
		/// floats with a _d100 suffix, one of them without the Footer prefix. None is computed from
		/// another.
		/// </summary>
		public double InternalBatteryVoltage { get; set; }
		public float InternalBatteryVoltage_d100 { get; set; }
		public float FooterInternalBatteryVoltage_d100 { get; set; }
		public bool FooterO2Sensor1Status { get; set; }
		public bool FooterO2Sensor2Status { get; set; }
		public bool FooterO2Sensor3Status { get; set; }
		public int FooterOcGas0O2Percent { get; set; }
		public int FooterOcGas1O2Percent { get; set; }
		public int FooterOcGas2O2Percent { get; set; }
		public int FooterOcGas3O2Percent { get; set; }
		public int FooterOcGas4O2Percent { get; set; }
		public int FooterOcGas0HePercent { get; set; }
		public int FooterOcGas1HePercent { get; set; }
		public int FooterOcGas2HePercent { get; set; }
		public int FooterOcGas3HePercent { get; set; }
		public int FooterOcGas4HePercent { get; set; }
		public int FooterCcGas0O2Percent { get; set; }
		public int FooterCcGas1O2Percent { get; set; }
		public int FooterCcGas2O2Percent { get; set; }
		public int FooterCcGas3O2Percent { get; set; }
		public int FooterCcGas4O2Percent { get; set; }
		public int FooterCcGas0HePercent { get; set; }
		public int FooterCcGas1HePercent { get; set; }
		public int FooterCcGas2HePercent { get; set; }
		public int FooterCcGas3HePercent { get; set; }
		public int FooterCcGas4HePercent { get; set; }
		public int FooterSwitchUpSetting { get; set; }
		public int FooterSwitchUpDepth { get; set; }
		public int FooterSwitchDownSetting { get; set; }
		public int FooterSwitchDownDepth { get; set; }
		public int FooterO2SensorMode { get; set; }
		public int FooterSurfacePressure { get; set; }
		public string FooterErrorFlags0 { get; set; }
		public string FooterErrorFlags1 { get; set; }
		public string FooterErrorFlags2 { get; set; }
		public string FooterErrorFlags3 { get; set; }
		public string FooterErrorAcks0 { get; set; }
		public string FooterErrorAcks1 { get; set; }
		public string FooterErrorAcks2 { get; set; }
		public string FooterErrorAcks3 { get; set; }
		public int FooterCurrentEventLogNumber { get; set; }
		public bool FooterSolenoidDepthCompensation { get; set; }
		/// <summary>
		/// Footer PPO2 limits are int, unlike the double Header columns above, so any fractional
		/// part is not kept.
		/// </summary>
		public int FooterOcMinimumPPO2 { get; set; }
		public int FooterOcMaximumPPO2 { get; set; }
		public int FooterOcDecoPPO2 { get; set; }
		public int FooterCcMinimumPPO2 { get; set; }
		public int FooterCcMaximumPPO2 { get; set; }
		public bool FooterDecoViolatedDisplayed { get; set; }
		public int FooterLastStopDepth { get; set; }
		public int FooterEndDiveDelay { get; set; }
		public int FooterClockFormat { get; set; }
		public int FooterTitleColor { get; set; }
		public bool FooterShowOCOnlyPPO2 { get; set; }
		public int FooterSalinity { get; set; }
		public int FooterGfs { get; set; }
		public int FooterCo2TempEnabled { get; set; }
		public int FooterCo2TempWarmupFlags { get; set; }
		public int FooterCo2TempReadyFlags { get; set; }
		public int FooterCo2TempScrubberState { get; set; }
		public int FooterCo2TempCurrentRct { get; set; }
		public int FooterCo2TempCurrentRst { get; set; }
		public int FooterCo2TempMinimumRct { get; set; }
		public int FooterCo2TempMinimumRctDiveMinutes { get; set; }
		public int FooterCo2TempMinimumRst { get; set; }
		public int FooterCo2TempMinimumRstDiveMinutes { get; set; }
		public int FooterMode { get; set; }
		public int FooterGasState { get; set; }
		public int FooterAI_Mode { get; set; }
		public int FooterGTR_Mode { get; set; }
		public int FooterAI_Unit { get; set; }
		public string FooterAI_T1_SerialNumber { get; set; }
		public int FooterAI_T1_TankSize { get; set; }
		public int FooterAI_T1_MaxPressure { get; set; }
		public int FooterAI_T1_ReservePressure { get; set; }
		public bool FooterAI_T1_On { get; set; }
		public string FooterAI_T1_Name { get; set; }
		public string FooterAI_T2_SerialNumber { get; set; }
		public int FooterAI_T2_TankSize { get; set; }
		public int FooterAI_T2_MaxPressure { get; set; }
		public int FooterAI_T2_ReservePressure { get; set; }
		public bool FooterAI_T2_On { get; set; }
		public string FooterAI_T2_Name { get; set; }
		public string FooterAI_T3_SerialNumber { get; set; }
		public int FooterAI_T3_TankSize { get; set; }
		public int FooterAI_T3_MaxPressure { get; set; }
		public int FooterAI_T3_ReservePressure { get; set; }
		public bool FooterAI_T3_On { get; set; }
		public string FooterAI_T3_Name { get; set; }
		public string FooterAI_T4_SerialNumber { get; set; }
		public int FooterAI_T4_TankSize { get; set; }
		public int FooterAI_T4_MaxPressure { get; set; }
		public int FooterAI_T4_ReservePressure { get; set; }
		public bool FooterAI_T4_On { get; set; }
		public string FooterAI_T4_Name { get; set; }
		public int FooterSideMountSwitchPressure { get; set; }
		public int FooterExtendedDiveSampleIndicator { get; set; }
		public int FooterAverageDiveDepth { get; set; }
		public int FooterDiveTimeInSeconds { get; set; }
		/// <summary>
		/// LogChecksum has no Header or Footer prefix and is a plain int column; nothing in this
		/// class computes or checks it.
		/// </summary>
		public int LogChecksum { get; set; }
		public int FooterOem { get; set; }
		public int FooterLang { get; set; }
		public float FooterAverageSacPSIPerMin { get; set; }
		public int FooterOCRecSubMode { get; set; }
		public int FooterTotalStackTimeInSeconds { get; set; }
		public int FooterRemainingStackTimeInSeconds { get; set; }
		public int FooterTotalOnTimeInSeconds { get; set; }
		public int FooterDepthAlertEnabled { get; set; }
		public float FooterDepthAlertValue { get; set; }
		public int FooterTimeAlertEnabled { get; set; }
		public int FooterTimeAlertValueInMinutes { get; set; }
		public int FooterLowNdlAlertEnabled { get; set; }
		public int FooterLowNdlAlertValueInMinutes { get; set; }
		/// <summary>
		/// sampleRateMs is a plain int column; nothing in this class reads it.
		/// </summary>
		public int sampleRateMs { get; set; }

		/// <summary>
		/// Builds a short label from only four columns. For id 5, number 12, maxDepth 30 and
		/// maxTime 2400 it returns "[Dive Log: Id=5, Number=12,  MaxDepth=30, MaxTime=2400]", with
		/// two spaces after the second comma as the format string has them.
		/// </summary>
		public override string ToString ()
		{
			return string.Format("[Dive Log: Id={0}, Number={1},  MaxDepth={2}, MaxTime={3}]", id, number, maxDepth, maxTime);
		}
	}
}
