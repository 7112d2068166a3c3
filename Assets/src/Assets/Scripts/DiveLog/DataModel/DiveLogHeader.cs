/*
 * Holds the dive computer's state at dive start as flat public fields. It covers units, battery,
 * oxygen sensors, gas mixes, decompression settings, CO2 monitoring, air-integrated tanks, alerts,
 * identity and position. It has no logic: loaders fill it, and readers such as GasProfileRetriever
 * use fields like SampleRateMs and DepthUnitSystem. Flags are a mix of bools and ints, so each
 * field must be read with its own type. The error lists are created empty and are never null.
 */
using System.Collections.Generic;

namespace Assets.Scripts.DiveLog.DataModel
{
    /// <summary>
    /// The opening record of a dive log: the computer's settings when the dive began. Fields match the Header/start columns of dive_logs.
    /// </summary>
    public class DiveLogHeader
    {
        /// <summary>
        /// Values of AI_Mode.
        /// </summary>
        public enum AiMode
        {
            /// <summary>
            /// The only named AI_Mode value; AI_Mode itself is stored as an int, so other values
            /// can appear without a name.
            /// </summary>
            ai_off = 0
        }

        /// <summary>
        /// Values of Oem: 0 is the maker's own brand, NORMOXIC the first partner brand.
        /// </summary>
        public enum OEM_TYPE
        {
            NORMOXIC = 1
        }

        /// <summary>
        /// Two separate counters for the dive, kept side by side.
        /// </summary>
        public int DiveAutoIncValue;
        public int DiveNumber;
        public int SurfaceTime;
        /// <summary>
        /// Passed by GasProfileRetriever to UnitConverter.ConvertDepth to turn sample depths into
        /// meters.
        /// </summary>
        public int DepthUnitSystem;
        public float InternalBatteryVoltage;
        /// <summary>
        /// A second battery voltage field next to InternalBatteryVoltage; both are floats and are
        /// filled independently.
        /// </summary>
        public float InternalBatteryVoltage_d100;
        public int CnsPercent;
        public int O2SensorMode;
        public int DecoModel;
        public int VpmbConservatism;
        public int SurfacePressure;
        public int SensorDisplay;
        public int Gfs;
        /// <summary>
        /// Sensors 1 to 3 each have a calibrated flag, a calibration value, a status and an ADC
        /// offset, all in separate numbered fields.
        /// </summary>
        public bool Sensor1Calibrated;
        public bool Sensor2Calibrated;
        public bool Sensor3Calibrated;
        public int Sensor1CalibrationValue;
        public int Sensor2CalibrationValue;
        public int Sensor3CalibrationValue;
        public int O2DecoMode;
        public int Co2TempWeight;
        public bool BatteryGuageAvailable;
        public int BatteryPercentage;
        public int BatteryType;
        public int BatterySetting;
        public int BatteryWarningLevel;
        public int BatteryCriticalLevel;
        public int HSI_Trim_Location;
        public bool O2Sensor1Status;
        public bool O2Sensor2Status;
        public bool O2Sensor3Status;
        /// <summary>
        /// Five open-circuit and five closed-circuit gas slots, numbered 0 to 4, each with separate
        /// O2 and He percentages held as ints.
        /// </summary>
        public int OcGas0O2Percent;
        public int OcGas1O2Percent;
        public int OcGas2O2Percent;
        public int OcGas3O2Percent;
        public int OcGas4O2Percent;
        public int OcGas0HePercent;
        public int OcGas1HePercent;
        public int OcGas2HePercent;
        public int OcGas3HePercent;
        public int OcGas4HePercent;
        public int CcGas0O2Percent;
        public int CcGas1O2Percent;
        public int CcGas2O2Percent;
        public int CcGas3O2Percent;
        public int CcGas4O2Percent;
        public int CcGas0HePercent;
        public int CcGas1HePercent;
        public int CcGas2HePercent;
        public int CcGas3HePercent;
        public int CcGas4HePercent;
        public int SwitchUpSetting;
        public int SwitchUpDepth;
        public int SwitchDownSetting;
        public int SwitchDownDepth;
        public int CurrentEventLogNumber;
        public bool SolenoidDepthCompensation;
        /// <summary>
        /// Partial pressure limits are doubles, while the two setpoints further down are floats.
        /// </summary>
        public double OcMinimumPPO2;
        public double OcMaximumPPO2;
        public double OcDecoPPO2;
        public double CcMinimumPPO2;
        public double CcMaximumPPO2;
        public bool DecoViolatedDisplayed;
        public int LastStopDepth;
        public int EndDiveDelay;
        public int ClockFormat;
        public int TitleColor;
        public bool ShowOCOnlyPPO2;
        public int Salinity;
        /// <summary>
        /// CO2 monitoring state, all stored as ints, including its enabled flag.
        /// </summary>
        public int Co2TempEnabled;
        public int Co2TempWarmupFlags;
        public int Co2TempReadyFlags;
        public int Co2TempScrubberState;
        public int Co2TempCurrentRct;
        public int Co2TempCurrentRst;
        public int Co2TempMinimumRct;
        public int Co2TempMinimumRctDiveMinutes;
        public int Co2TempMinimumRst;
        public int Co2TempMinimumRstDiveMinutes;
        public int Mode;
        public int GasState;
        public int AI_Mode;
        public int GTR_Mode;
        public int AI_Unit;
        /// <summary>
        /// Tanks 1 to 4 each have a serial, pressures, an on flag and a name. Only tanks 1 and 2
        /// also carry a tank size.
        /// </summary>
        public string AI_T1_SerialNumber;
        public int AI_T1_TankSize;
        public int AI_T1_MaxPressure;
        public int AI_T1_ReservePressure;
        public bool AI_T1_On;
        public string AI_T1_Name;
        public string AI_T2_SerialNumber;
        public int AI_T2_TankSize;
        public int AI_T2_MaxPressure;
        public int AI_T2_ReservePressure;
        public bool AI_T2_On;
        public string AI_T2_Name;
        public string AI_T3_SerialNumber;
        public int AI_T3_MaxPressure;
        public int AI_T3_ReservePressure;
        public bool AI_T3_On;
        public string AI_T3_Name;
        public string AI_T4_SerialNumber;
        public int AI_T4_MaxPressure;
        public int AI_T4_ReservePressure;
        public bool AI_T4_On;
        public string AI_T4_Name;
        public int SideMountSwitchPressure;
        public int ExtendedDiveSampleIndicator;
        /// <summary>
        /// Compared against OEM_TYPE; 0 has no enum name.
        /// </summary>
        public int Oem;
        public int Language;
        public int OCRecSubMode;
        public int TotalOnTimeInSeconds;
        public int TotalStackTimeInSeconds;
        public int DepthAlertEnabled;
        public int TimeAlertEnabled;
        public int TimeAlertValueInMinutes;
        public int LowNdlAlertEnabled;
        public int LowNdlAlertValueInMinutes;
        /// <summary>
        /// GasProfileRetriever divides this by 1000 to get seconds per sample: 2000 gives 2 s.
        /// </summary>
        public int SampleRateMs;
        /// <summary>
        /// The serial is held both as a number and as a string; each is filled on its own.
        /// </summary>
        public long ComputerSerialNumber;
        public string ComputerSerialString;
        public int TimeZoneOffsetInMinutes;
        public bool DayLightSavings;
        public int GradientFactorLow;
        public int GradientFactorHigh;
        /// <summary>
        /// A raw unsigned value, unlike the DateTime stamps in DiveLogDetails.
        /// </summary>
        public uint Timestamp;
        public float LowPPO2Setpoint;
        public float HighPPO2Setpoint;
        public uint FirmwareVersion;
        /// <summary>
        /// Four flag lists and four acknowledgement lists, numbered 0 to 3, all created empty.
        /// </summary>
        public List<bool> ErrorFlags0 = new List<bool>();
        public List<bool> ErrorFlags1 = new List<bool>();
        public List<bool> ErrorFlags2 = new List<bool>();
        public List<bool> ErrorFlags3 = new List<bool>();
        public List<bool> ErrorAcks0 = new List<bool>();
        public List<bool> ErrorAcks1 = new List<bool>();
        public List<bool> ErrorAcks2 = new List<bool>();
        public List<bool> ErrorAcks3 = new List<bool>();
        public float Sensor1ADCOffset;
        public float Sensor2ADCOffset;
        public float Sensor3ADCOffset;
        public int Co2TempGender;
        public int LogVersion;
        public int RemainingStackTimeInSeconds;
        public float DepthAlertValue;
        public int TempUnitSystem;
        public int DiveSampleUnitSystem;
        public int DisplayMode;
        public int ProductVersion;
        public float AlbeviaAdditionalWeight;
        public float AlbeviaBodyWeight;
        public float AlbeviaExposureSuitBuoyancy;
        public float AlbeviaTankSize;
        public int GnssStatus;
        /// <summary>
        /// Position held as double latitude and longitude, alongside a GnssStatus int.
        /// </summary>
        public double GnssLatitude;
        public double GnssLongitude;
    }
}
