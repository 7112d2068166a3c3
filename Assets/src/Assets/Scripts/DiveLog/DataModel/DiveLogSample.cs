// Older callers call DiveLogSample DiveLogRecord.
global using DiveLogRecord = Assets.Scripts.DiveLog.DataModel.DiveLogSample;
using Assets.Scripts.DiveLog.DataModel.DiveLogCalcs;
using Newtonsoft.Json;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.Utility;

namespace Assets.Scripts.DiveLog.DataModel
{
    public class DiveLogSample
    {
        public const uint WAI_NOT_PAIRED = 255;
        public const uint WAI_NO_COMMUNICATION = 254;
        public const uint WAI_NOT_AVAILABLE_IN_CURRENT_MODE = 253;
        public const uint WAI_NOT_AVAILABLE_BECAUSE_OF_DECO = 252;
        public const uint WAI_TANK_SIZE_NOT_SET = 251;
        public const uint WAI_VALID_RANGE = 250;
        /// <summary>
        /// Multiply psi by this to get bar, e.g. 3000 psi × 0.0689476 ≈ 206.8 bar.
        /// </summary>
        public const float PSI_TO_BAR_RATE = 0.0689476f;

        /// <summary>
        /// Values for CircuitSwitchType; GetDiveMode looks at them only when the circuit is closed.
        /// </summary>
        public const int CIRCUITSWITCHTYPE_CC = 0;
        public const int CIRCUITSWITCHTYPE_SC = 1;

        /// <summary>
        /// Values for CircuitMode; CIRCUITMODE_OPEN overrides the switch type in GetDiveMode.
        /// </summary>
        public const int CIRCUITMODE_CLOSED = 0;
        public const int CIRCUITMODE_OPEN = 1;

        /// <summary>
        /// Dive modes derived from circuit mode and circuit switch type.
        /// </summary>
        public const int MODE_OC_BO = 0; 
        public const int MODE_CC_BO = 1; 
        public const int MODE_SC_BO = 2; 
        
        #region Class Properties

        #region Variables

        /// <summary>
        /// The attribute makes each use raise a compiler warning; the value is still stored and
        /// returned as given.
        /// </summary>
        [System.ObsoleteAttribute("not used")]
        public int DiveSampleIdentifier
        {
            get { return this.diveSampleIdentifier; }
            set { this.diveSampleIdentifier = value; }
        }
        private int diveSampleIdentifier;

        /// <summary>
        /// JsonIgnore keeps this out of Newtonsoft.Json output and input, so a sample loaded from
        /// JSON holds the initial 0 until it is set again.
        /// </summary>
        [JsonIgnore]
        public float TimeSinceStartInSeconds { get; set; } = 0;
        [System.ObsoleteAttribute("This is not time but index. Try not to use.")]
        public int Time
        {
            get
            {
                return time;
            }
            set
            {
                // Negative values are stored as 0, e.g. setting -3 stores 0; ToString prints this
                // value as the sample index.
                if (value < 0)
                {
                    value = 0;
                }
                time = value;
            }
        }
        private int time;

        /// <summary>
        /// Kept in the log's own depth unit; DiveLogFirstSurfaceRecordRetriever converts it with
        /// the header's DepthUnitSystem before its 0.9 test, but checks it unconverted when testing
        /// for non-negative.
        /// </summary>
        public float Depth
        {
            get { return this.depth; }
            set { this.depth = value; }
        }
        private float depth;

        public int NextStopDepth
        {
            get { return this.nextStopDepth; }
            set { this.nextStopDepth = value; }
        }
        private int nextStopDepth;

        public int TimeToSurface
        {
            get { return this.timeToSurface; }
            set { this.timeToSurface = value; }
        }
        private int timeToSurface;

        public float AveragePPO2
        {
            get { return this.averagePPO2; }
            set { this.averagePPO2 = value; }
        }
        private float averagePPO2;

        /// <summary>
        /// Whole percent, e.g. 32, read back as a fraction through FractionO2.
        /// </summary>
        public int CurrentGasO2Percent
        {
            get { return this.currentGasO2Percent; }
            set { this.currentGasO2Percent = value; }
        }
        private int currentGasO2Percent;

        public int CurrentGasHePercent
        {
            get { return this.currentGasHePercent; }
            set { this.currentGasHePercent = value; }
        }
        private int currentGasHePercent;

        public int NextStopTime
        {
            get { return this.nextStopTime; }
            set { this.nextStopTime = value; }
        }
        private int nextStopTime;

        public float BatteryVoltage
        {
            get { return this.batteryVoltage; }
            set { this.batteryVoltage = value; }
        }
        private float batteryVoltage;

        public int BatteryPercentRemaining { get; set; }

        public int CurrentNoDecoLimit
        {
            get { return this.currentNoDecoLimit; }
            set { this.currentNoDecoLimit = value; }
        }
        private int currentNoDecoLimit;

        public bool GasSwitchNeeded
        {
            get { return this.gasSwitchNeeded; }
            set { this.gasSwitchNeeded = value; }
        }
        private bool gasSwitchNeeded;

        public int ExternalPPO2
        {
            get { return this.externalPPO2; }
            set { this.externalPPO2 = value; }
        }
        private int externalPPO2;

        public int SetPointType
        {
            get { return this.setPointType; }
            set { this.setPointType = value; }
        }
        private int setPointType;

        public int SolenoidFiredCount
        {
            get { return this.solenoidFiredCount; }
            set { this.solenoidFiredCount = value; }
        }
        private int solenoidFiredCount;

        /// <summary>
        /// Set to CIRCUITMODE_CLOSED or CIRCUITMODE_OPEN and passed, with CircuitSwitchType, to
        /// GetDiveMode to get a MODE_ value.
        /// </summary>
        public int CircuitMode
        {
            get { return this.circuitMode; }
            set { this.circuitMode = value; }
        }
        /// <summary>
        /// Stored on its own; nothing in this class ties it to CircuitMode or to GetDiveMode.
        /// </summary>
        public int CcrMode { get; set; }

        private int circuitMode;

        public int CircuitSwitchType
        {
            get { return this.circuitSwitchType; }
            set { this.circuitSwitchType = value; }
        }
        private int circuitSwitchType;

        public int WaterTemperature
        {
            get { return this.waterTemperature; }
            set { this.waterTemperature = value; }
        }
        private int waterTemperature;

        public float Sensor1Millivolts
        {
            get { return this.sensor1Millivolts; }
            set { this.sensor1Millivolts = value; }
        }
        private float sensor1Millivolts;

        public float Sensor2Millivolts
        {
            get { return this.sensor2Millivolts; }
            set { this.sensor2Millivolts = value; }
        }
        private float sensor2Millivolts;

        public float Sensor3Millivolts
        {
            get { return this.sensor3Millivolts; }
            set { this.sensor3Millivolts = value; }
        }
        private float sensor3Millivolts;

        public int BacklightCurrent
        {
            get { return this.backlightCurrent; }
            set { this.backlightCurrent = value; }
        }
        private int backlightCurrent;

        public int CurrentPPO2SetPoint
        {
            get { return this.currentPPO2SetPoint; }
            set { this.currentPPO2SetPoint = value; }
        }
        private int currentPPO2SetPoint;

        public int LightLevelReading
        {
            get { return this.lightLevelReading; }
            set { this.lightLevelReading = value; }
        }
        private int lightLevelReading;

        public int CentralNervousSystemPercentage
        {
            get { return this.centralNervousSystemPercentage; }
            set { this.centralNervousSystemPercentage = value; }
        }
        private int centralNervousSystemPercentage;

        public int DecoCeiling
        {
            get { return this.decoCeiling; }
            set { this.decoCeiling = value; }
        }
        private int decoCeiling;

        public int Gf99
        {
            get { return this.gf99; }
            set { this.gf99 = value; }
        }
        private int gf99;

        public float SafeAscentDepth { get; set; }

        public int AtPlusFive
        {
            get { return this.atPlusFive; }
            set { this.atPlusFive = value; }
        }
        private int atPlusFive;
        #endregion
        /// <summary>
        /// The % Oxygen in decimal format converted from the integer percent format
        /// </summary>
        public float FractionO2
        {
            get
            {
                // Computed in double, then narrowed to float, e.g. 32 gives 0.32; there is no
                // setter, so change CurrentGasO2Percent instead.
                return (float)(this.currentGasO2Percent * 0.01);
            }
        }

        /// <summary>
        /// The % Helium in decimal format converted from the integer percent format
        /// </summary>
        public float FractionHe
        {
            get
            {
                // Same conversion for helium, e.g. 45 gives 0.45.
                return (float)(this.currentGasHePercent * 0.01);
            }
        }

        /// <summary>
        /// Each sensor's battery value is passed with the same sensor's pressure to DiveLogUtil,
        /// which builds that tank's message text.
        /// </summary>
        public int WAISensor0Battery
        {
            get { return this.wAISensor0Battery; }
            set { this.wAISensor0Battery = value; }
        }
        public int WAISensor1Battery
        {
            get { return this.wAISensor1Battery; }
            set { this.wAISensor1Battery = value; }
        }
        public int WAISensor2Battery
        {
            get { return this.wAISensor2Battery; }
            set { this.wAISensor2Battery = value; }
        }
        public int WAISensor3Battery
        {
            get { return this.wAISensor3Battery; }
            set { this.wAISensor3Battery = value; }
        }

        /// <summary>
        /// Raw pressure per sensor, returned by Get_Tank_Message when neither the override text nor
        /// the parsed text is available.
        /// </summary>
        public int WAISensor0Pressure
        {
            get { return this.wAISensor0Pressure; }
            set { this.wAISensor0Pressure = value; }
        }
        public int WAISensor1Pressure
        {
            get { return this.wAISensor1Pressure; }
            set { this.wAISensor1Pressure = value; }
        }
        public int WAISensor2Pressure
        {
            get { return this.wAISensor2Pressure; }
            set { this.wAISensor2Pressure = value; }
        }
        public int WAISensor3Pressure
        {
            get { return this.wAISensor3Pressure; }
            set { this.wAISensor3Pressure = value; }
        }
        public int HpDilPressure { get; set; }
        public int HpO2Pressure { get; set; }

        /// <summary>
        /// Raw gas time, shown as a plain number only when gasTimeData and the parsed message are
        /// both empty.
        /// </summary>
        public int WAISensorGasTimeRemaining
        {
            get { return this.wAISensorGasTimeRemaining; }
            set { this.wAISensorGasTimeRemaining = value; }
        }
        /// <summary>
        /// Raw SAC value; GetSacData falls back to it last and converts it only when unit
        /// preference is asked for.
        /// </summary>
        public float SAC
        {
            get { return this.sac; }
            set { this.sac = value; }
        }
        public float AscentRate
        {
            get { return this.ascentRate; }
            set { this.ascentRate = value; }
        }        

        /// <summary>
        /// Text overrides that win over everything else. When non-empty, sensorN_data replaces tank
        /// N's message, gasTimeData replaces the gas time and sac_data replaces the SAC message;
        /// null or empty lets the text be built from the numeric fields.
        /// </summary>
        public string sensor0_data = null;
        public string sensor1_data = null;
        public string sensor2_data = null;
        public string sensor3_data = null;
        public string gasTimeData = null;
        public string sac_data = null;

        #region variable declarations
        private int wAISensor0Battery;
        private int wAISensor1Battery;
        private int wAISensor2Battery;
        private int wAISensor3Battery;

        private int wAISensor0Pressure;
        private int wAISensor1Pressure;
        private int wAISensor2Pressure;
        private int wAISensor3Pressure;

        private int wAISensorGasTimeRemaining;

        private float sac;
        private float ascentRate;
        #endregion variable declarations

        /// <summary>
        /// Raw bytes of this sample.
        /// </summary>
        public byte[] RawBytes { get; set; }
        #endregion

        #region albeVia Transmitter values
        /// <summary>
        /// These fields are stored and returned as given, with no checks or conversion.
        /// </summary>
        private int _albeviaGasPercentRemaining;
        public int AlbeviaGasPercentRemaining
        {
            get { return _albeviaGasPercentRemaining; }
            set { _albeviaGasPercentRemaining = value; }
        }

        private int _albeviaBuoyancyGrams;
        public int AlbeviaBuoyancyGrams
        {
            get { return _albeviaBuoyancyGrams; }
            set { _albeviaBuoyancyGrams = value; }
        }

        private int _albeviaPumpingStatus;
        public int AlbeviaPumpingStatus
        {
            get { return _albeviaPumpingStatus; }
            set { _albeviaPumpingStatus = value; }
        }

        private int _albeviaRMV;
        public int AlbeviaRMV
        {
            get { return _albeviaRMV; }
            set { _albeviaRMV = value; }
        }
        #endregion albeVia Transmitter values

        #region Supporting Methods
        /// <summary>
        /// Uses the verbose tank 0 text without unit conversion; index and number run together,
        /// e.g. index 12 and depth 30.5 give "DiveLog , index12 - and Depth: 30.5 - ...".
        /// </summary>
        public override string ToString()
        {
            return "DiveLog , index" + Time.ToString() + " - and Depth: " + Depth.ToString() + " - and starting Tank Pressure: " + Get_Tank0_Message();
        }

        /// <summary>
        /// Open circuit wins over any switch type. A closed circuit gives MODE_SC_BO for the SC
        /// switch type and MODE_CC_BO for anything else, e.g. (0, 1) gives 2, (1, 1) gives 0 and
        /// (0, 0) gives 1.
        /// </summary>
        public static int GetDiveMode(int circuitMode, int circuitSwitchType)
        {
            if (circuitMode == CIRCUITMODE_OPEN)
                return MODE_OC_BO;
            if (circuitSwitchType == CIRCUITSWITCHTYPE_SC)
                return MODE_SC_BO;
            return MODE_CC_BO;
        }
        #endregion

        #region Get the string message to be shown to the users

        /// <summary>
        /// When showing a single message of tank pressure. Preference is 
        /// 1. sensor data text
        /// 2. parsed message from battery and pressure
        /// 3. integer pressure
        /// </summary>
        /// <returns></returns>
        public string Get_Tank0_Message(bool applyUnitPref = false)
        {
            // The plain form is the verbose one; the concise and verbose forms differ only in
            // which DiveLogUtil parser builds the fallback text.
            return Get_Tank0_Message_verbose(applyUnitPref);
        }
        public string Get_Tank0_Message_concise(bool applyUnitPref = false)
        {
            // Built from sensor 0's battery and pressure, but shown only when sensor0_data is
            // empty.
            string tankMessage = DiveLogUtil.ParseTankMessage_concise(this.wAISensor0Battery, this.wAISensor0Pressure);

            return Get_Tank_Message(sensor0_data, this.wAISensor0Pressure, tankMessage, applyUnitPref);
        }
        public string Get_Tank0_Message_verbose( bool applyUnitPref = false)
        {
            string tankMessage = DiveLogUtil.ParseTankMessage_verbose(this.wAISensor0Battery, this.wAISensor0Pressure);

            return Get_Tank_Message(sensor0_data, this.wAISensor0Pressure, tankMessage, applyUnitPref);
        }

        /// <summary>
        /// Tanks 1 to 3 mirror tank 0, each reading its own sensor data string, battery and
        /// pressure fields.
        /// </summary>
        public string Get_Tank1_Message(bool applyUnitPref = false)
        {
            return Get_Tank1_Message_verbose(applyUnitPref);
        }
        public string Get_Tank1_Message_concise(bool applyUnitPref = false)
        {
            string tankMessage = DiveLogUtil.ParseTankMessage_concise(this.wAISensor1Battery, this.wAISensor1Pressure);

            return Get_Tank_Message(sensor1_data, this.wAISensor1Pressure, tankMessage, applyUnitPref);
        }
        public string Get_Tank1_Message_verbose(bool applyUnitPref = false)
        {
            string tankMessage = DiveLogUtil.ParseTankMessage_verbose(this.wAISensor1Battery, this.wAISensor1Pressure);

            return Get_Tank_Message(sensor1_data, this.wAISensor1Pressure, tankMessage, applyUnitPref); 
        }

        public string Get_Tank2_Message(bool applyUnitPref = false)
        {
            return Get_Tank2_Message_verbose(applyUnitPref);
        }
        public string Get_Tank2_Message_concise(bool applyUnitPref = false)
        {
            string tankMessage = DiveLogUtil.ParseTankMessage_concise(this.wAISensor2Battery, this.wAISensor2Pressure);

            return Get_Tank_Message(sensor2_data, this.wAISensor2Pressure, tankMessage, applyUnitPref);
        }
        public string Get_Tank2_Message_verbose(bool applyUnitPref = false)
        {
            string tankMessage = DiveLogUtil.ParseTankMessage_verbose(this.wAISensor2Battery, this.wAISensor2Pressure);

            return Get_Tank_Message(sensor2_data, this.wAISensor2Pressure, tankMessage, applyUnitPref);
        }

        public string Get_Tank3_Message(bool applyUnitPref = false)
        {
            return Get_Tank3_Message_verbose(applyUnitPref);
        }
        public string Get_Tank3_Message_concise(bool applyUnitPref = false)
        {
            string tankMessage = DiveLogUtil.ParseTankMessage_concise(this.wAISensor3Battery, this.wAISensor3Pressure);

            return Get_Tank_Message(sensor3_data, this.wAISensor3Pressure, tankMessage, applyUnitPref);
        }
        public string Get_Tank3_Message_verbose(bool applyUnitPref = false)
        {
            string tankMessage = DiveLogUtil.ParseTankMessage_verbose(this.wAISensor3Battery, this.wAISensor3Pressure);

            return Get_Tank_Message(sensor3_data, this.wAISensor3Pressure, tankMessage, applyUnitPref);
        }

        /// <summary>
        /// Returns the first non-empty of the override text and the parsed message, otherwise the
        /// raw pressure, run through UnitConverter.ConvertTankUnits only when applyUnitPref is
        /// true; e.g. with both texts empty, pressure 3000 and no unit preference, the result is
        /// "3000".
        /// </summary>
        private string Get_Tank_Message(string sensorData, int sensorPressure, string tankMessage, bool applyUnitPref = false)
        {
            if (!string.IsNullOrEmpty(sensorData))
            {
                return sensorData;
            }

            if (!string.IsNullOrEmpty(tankMessage))
            {
                return tankMessage;
            }

            if (applyUnitPref)
            {
                return UnitConverter.ConvertTankUnits(sensorPressure).ToString();
            }
            return sensorPressure.ToString();
        }

        public string Get_GasTime_Message()
        {
            // Defaults to the verbose parser, like the tank and SAC messages.
            return Get_GasTime_Message_verbose();
        }

        public string Get_GasTime_Message_concise()
        {
            string gasTimeMessage = DiveLogUtil.ParseGasTimeMessage_concise(this.wAISensorGasTimeRemaining);

            return GetGasTimeData(gasTimeMessage);
        }

        public string Get_GasTime_Message_verbose()
        {
            string gasTimeMessage = DiveLogUtil.ParseGasTimeMessage_verbose(this.wAISensorGasTimeRemaining);

            return GetGasTimeData(gasTimeMessage);
        }

        /// <summary>
        /// Same order as the tank messages: gasTimeData, then the parsed message, then the raw
        /// number, but with no unit conversion step.
        /// </summary>
        private string GetGasTimeData(string gasMessage)
        {
            if (!string.IsNullOrEmpty(gasTimeData))
            {
                return gasTimeData;
            }

            if (!string.IsNullOrEmpty(gasMessage))
            {
                return gasMessage;
            }

            return this.wAISensorGasTimeRemaining.ToString();
        }

        public string Get_SAC_Message(bool applyUnitPref = false)
        {
            return Get_SAC_Message_verbose(applyUnitPref);
        }

        public string Get_SAC_Message_concise(bool applyUnitPref = false)
        {
            string sacMessage = DiveLogUtil.ParseSacMessage_concise(this.sac);

            return GetSacData(sacMessage, applyUnitPref);
        }

        public string Get_SAC_Message_verbose(bool applyUnitPref = false)
        {
            string sacMessage = DiveLogUtil.ParseSacMessage_verbose(this.sac);

            return GetSacData(sacMessage, applyUnitPref);
        }

        /// <summary>
        /// Public, so a caller may pass its own message; sac_data still wins over it, and the raw
        /// SAC value is the last resort, converted with ConvertTankUnits only when applyUnitPref is
        /// true.
        /// </summary>
        public string GetSacData(string sacMessage, bool applyUnitPref = false)
        {
            if (!string.IsNullOrEmpty(sac_data))
            {
                return sac_data;
            }

            if (!string.IsNullOrEmpty(sacMessage))
            {
                return sacMessage;
            }

            if (applyUnitPref)
            {
                return UnitConverter.ConvertTankUnits(sac).ToString();
            }
            return this.sac.ToString();
        }

        private const string PSI = " PSI";
        private const string BAR = " Bar";
        private const string NullResponse = "--";

        #endregion

    }
}
