/*
 * sqlite-net row for one sample reading, with an auto-increment id, a string diveLogId, one column
 * per reading and the sample's raw bytes.
 */
namespace Assets.Scripts.Persistence.LocalCache.Schema
{
  public class dive_log_records
	{
    [SQLite.PrimaryKey, SQLite.AutoIncrement]
		public int id { get; set; }
		/// <summary>
		/// diveLogId has no key or index attribute, so any number of rows can share one value, and
		/// nothing here checks that it names an existing log.
		/// </summary>
		public string diveLogId { get; set; }
		public int currentTime { get; set; }
		/// <summary>
		/// Readings mix types: currentDepth is a float but firstStopDepth is an int, so comparing
		/// the two needs a cast.
		/// </summary>
		public float currentDepth { get; set; }
		public int firstStopDepth { get; set; }
		public int ttsMins { get; set; }
		public float averagePPO2 { get; set; }
		public float fractionO2 { get; set; }
		public float fractionHe { get; set; }
		public int firstStopTime { get; set; }
		public int currentNdl { get; set; }
		public int systemByte { get; set; }
		public int currentCircuitSetting { get; set; }
		public int currentCcrMode { get; set; }
		public int waterTemp { get; set; }
		public int errorAcks { get; set; }
		public int errorFlags { get; set; }
		public int gasSwitchNeeded { get; set; }
		public int externalPPO2 { get; set; }
		public int setPointType { get; set; }
		public int circuitSwitchType { get; set; }
		public int sensor1Millivolts { get; set; }
		public int sensor2Millivolts { get; set; }
		public int sensor3Millivolts { get; set; }
		public float batteryVoltage { get; set; }
		public int backlightCurrent { get; set; }
		public int currentPPO2SetPoint { get; set; }
		public int lightLevelReading { get; set; }
		public int CNSPercent { get; set; }
		public int decoCeiling { get; set; }
		public int gf99 { get; set; }
		public float safeAscentDepth { get; set; }
		public int atPlusFive { get; set; }
		/// <summary>
		/// aiSensor0 to aiSensor3 are four slots, each with a battery level and a pressure column;
		/// PSI in the names marks the unit the pressure columns are named for.
		/// </summary>
		public int aiSensor0_BatteryLevel { get; set; }
		public int aiSensor0_PressurePSI { get; set; }
		public int aiSensor1_BatteryLevel { get; set; }
		public int aiSensor1_PressurePSI { get; set; }
		public int aiSensor2_BatteryLevel { get; set; }
		public int aiSensor2_PressurePSI { get; set; }
		public int aiSensor3_BatteryLevel { get; set; }
		public int aiSensor3_PressurePSI { get; set; }
		public int gasTime { get; set; }
		public float RespiratoryMinuteVolume { get; set; }
		public float ascentRate { get; set; }
		public int BatteryPercentRemaining { get; set; }
		public int HpDilPressure { get; set; }
		public int HpO2Pressure { get; set; }
		/// <summary>
		/// sqlite-net stores a byte array as a BLOB column; nothing in this class parses it back
		/// into the fields above.
		/// </summary>
		public byte[] RawBytes { get; set; }
	}
}
