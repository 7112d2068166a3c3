/*
 * Holds the user-written details of one dive, next to the identifying fields of the dive it
 * belongs to. Every editable entry is an XMLNode created with the object, so none starts null.
 * UpdateMainTimestamp stamps the whole record and marks whether that time can be relied on. Saving
 * goes through a delegate set by whoever loaded the details, and that delegate is kept out of XML
 * and JSON.
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Assets.Scripts.DiveLog.DataModel
{
    /// <summary>
    /// What the user writes about a dive. Each editable entry is a public XMLNode field carrying
    /// its own timestamp (found by reflection in DiveLogDetailsTimeStampUtil); all start non-null.
    /// </summary>
    public class DiveLogDetails
    {
        /// <summary>
        /// Set by the one-argument constructor; the parameterless one leaves it null.
        /// </summary>
        public string DiveID;
        public string FileName;
        public string SerialNumber;
        public string Depth;
        public string DiveLengthTime;
        public DateTime DiveDate;
        public uint DataVersion;
        /// <summary>
        /// Null until a load fills it or UpdateMainTimestamp is called.
        /// </summary>
        public DateTime? Timestamp;
        /// <summary>
        /// Kept as the strings "true" or "false", not as a bool.
        /// </summary>
        public string MainTimestampReliable;

        /// <summary>
        /// Set by the data service that loaded the details; saves them back.
        /// </summary>
        [XmlIgnore, JsonIgnore]
        public Action SaveDiveLogDetails;

        public XMLNode Location = new XMLNode();
        public XMLNode Site = new XMLNode();
        public XMLNode Buddy = new XMLNode();
        public XMLNode DateAndTime = new XMLNode();
        public XMLNode DiveNumber = new XMLNode();
        public XMLNode Notes = new XMLNode();
        public XMLNode Environment = new XMLNode();
        public XMLNode Visibility = new XMLNode();
        public XMLNode Weather = new XMLNode();
        public XMLNode Conditions = new XMLNode();
        public XMLNode AirTemperature = new XMLNode();
        public XMLNode Platform = new XMLNode();
        public XMLNode EnvironmentNotes = new XMLNode();
        public XMLNode GnssEntryLocation = new XMLNode();
        public XMLNode GnssExitLocation = new XMLNode();
        public XMLNode GeolocationWaypoints = new XMLNode();
        public XMLNode TankProfileData = new XMLNode();
        public XMLNode Tank1PressureStart = new XMLNode();
        public XMLNode Tank1PressureEnd = new XMLNode();
        public XMLNode Tank2PressureStart = new XMLNode();
        public XMLNode Tank2PressureEnd = new XMLNode();
        public XMLNode Tank3PressureStart = new XMLNode();
        public XMLNode Tank3PressureEnd = new XMLNode();
        public XMLNode Tank4PressureStart = new XMLNode();
        public XMLNode Tank4PressureEnd = new XMLNode();
        public XMLNode AverageSAC = new XMLNode();
        public XMLNode TankSize = new XMLNode();
        public XMLNode GasNotes = new XMLNode();
        public XMLNode Dress = new XMLNode();
        public XMLNode Weight = new XMLNode();
        public XMLNode Apparatus = new XMLNode();
        public XMLNode BreathingGas = new XMLNode();
        public XMLNode Decompression = new XMLNode();
        public XMLNode GearNotes = new XMLNode();
        public XMLNode ThermalComfort = new XMLNode();
        public XMLNode Workload = new XMLNode();
        public XMLNode Problems = new XMLNode();
        public XMLNode Malfunctions = new XMLNode();
        public XMLNode Symptoms = new XMLNode();
        public XMLNode ExposureToAltitude = new XMLNode();
        public XMLNode IssueNotes = new XMLNode();
        public XMLNode AlbeviaNotes = new XMLNode();
        public XMLNode Other1 = new XMLNode();
        public XMLNode Other2 = new XMLNode();
        public XMLNode Other3 = new XMLNode();

        /// <summary>
        /// The parameterless constructor that XmlSerializer needs; all node fields are still
        /// created by their initializers.
        /// </summary>
        public DiveLogDetails()
        {
        }

        public DiveLogDetails(string diveId)
        {
            DiveID = diveId;
        }

        /// <summary>
        /// Stamps the details as changed at the given time; the time counts as reliable when the
        /// server's clock is known.
        /// </summary>
        public void UpdateMainTimestamp(DateTime timestamp)
        {
            Timestamp = timestamp;
            // A remote offset of exactly 0 gives "false". Any other offset, positive or negative,
            // gives "true". An offset of -1500 ms, for example, marks the time reliable.
            MainTimestampReliable = QUARITOR.RemoteTime.RemoteDateTime.GetOffsetMs() == 0 ? "false" : "true";
        }
    }
}
