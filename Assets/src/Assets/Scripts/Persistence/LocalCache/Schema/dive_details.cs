/*
 * sqlite-net row of per-dive detail and log fields keyed by the string DiveId. Most fields are
 * free text even where they hold numbers, such as Depth, the tank pressures and AverageSAC. Only
 * the average depth and temperature statistics and EndGF99 are floats.
 */
using System;
using SQLite;

namespace Assets.Scripts.Persistence.LocalCache.Schema
{
  public class dive_details
  {
    /// <summary>
    /// sqlite-net makes this the table key, so each DiveId has at most one row.
    /// </summary>
    [PrimaryKey]
    public string DiveId { get; set; }
    /// <summary>
    /// DataVersion is unsigned, so it can never hold a negative value.
    /// </summary>
    public uint DataVersion { get; set; }
    public string FileName { get; set; }
    public DateTime LastModified { get; set; }
    /// <summary>
    /// Stored as text, not as a bool, so it holds whatever string the writing code puts there.
    /// </summary>
    public string MainTimestampReliable { get; set; }
    /// <summary>
    /// DiveDate is a DateTime, while DateAndTime further down is a separate text column; nothing
    /// here keeps the two in agreement.
    /// </summary>
    public DateTime DiveDate { get; set; }
    public string Depth { get; set; }
    public string SerialNumber { get; set; }
    public float AverageDepth { get; set; }
    public float AverageTemp { get; set; }
    public float MinTemp { get; set; }
    public float MaxTemp { get; set; }
    public float EndGF99 { get; set; }
    public string DiveLengthTime { get; set; }
    public string Location { get; set; }
    public string Site { get; set; }
    public string Buddy { get; set; }
    public string DateAndTime { get; set; }
    public string DiveNumber { get; set; }
    public string Environment { get; set; }
    public string EnvironmentNotes { get; set; }
    public string Visibility { get; set; }
    public string Weather { get; set; }
    public string Conditions { get; set; }
    public string Platform { get; set; }
    public string AirTemperature { get; set; }
    /// <summary>
    /// GNSS entry, exit and waypoint data each take one text column, so any structure inside them
    /// is set by the code that writes them.
    /// </summary>
    public string GnssEntryLocation { get; set; }
    public string GnssExitLocation { get; set; }
    public string GnssCustomWaypoints { get; set; }
    public string TankProfileData { get; set; }
    /// <summary>
    /// Four tank slots, each with a start and an end pressure kept as text; there is no column for
    /// a fifth tank.
    /// </summary>
    public string Tank1PressureStart { get; set; }
    public string Tank1PressureEnd { get; set; }
    public string Tank2PressureStart { get; set; }
    public string Tank2PressureEnd { get; set; }
    public string Tank3PressureStart { get; set; }
    public string Tank3PressureEnd { get; set; }
    public string Tank4PressureStart { get; set; }
    public string Tank4PressureEnd { get; set; }
    public string AverageSAC { get; set; }
    public string TankSize { get; set; }
    public string GasNotes { get; set; }
    public string Weight { get; set; }
    public string GearNotes { get; set; }
    public string Dress { get; set; }
    public string Apparatus { get; set; }
    public string ThermalComfort { get; set; }
    public string Workload { get; set; }
    public string Problems { get; set; }
    public string Malfunctions { get; set; }
    public string Symptoms { get; set; }
    public string ExposureToAltitude { get; set; }
    public string Notes { get; set; }
    public string Other1 { get; set; }
    public string Other2 { get; set; }
    public string Other3 { get; set; }
    public string IssueNotes { get; set; }
    public string AlbeviaNotes { get; set; }
  }
}
