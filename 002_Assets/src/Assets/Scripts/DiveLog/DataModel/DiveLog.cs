using System.Collections.Generic;
using Newtonsoft.Json;

namespace Assets.Scripts.DiveLog.DataModel
{
    /// <summary>
    /// One dive as read from a computer's log: its opening and closing records, the samples
    /// between them, the computer's final log record and the user's details.
    /// </summary>
    public class DiveLog
    {
        public string DiveID;
        public uint DbVersion;
        public string FileName;
        public DiveLogHeader DiveLogHeader = new DiveLogHeader();
        public DiveLogFooter DiveLogFooter = new DiveLogFooter();
        public FinalLog FinalLog = new FinalLog();
        public DiveLogDetails DiveLogDetails = new DiveLogDetails();
        public List<DiveLogSample> DiveLogSamples = new List<DiveLogSample>();
        /// <summary>
        /// Values derived from the samples (DiveLogDetailsFromSamplesCacher) and kept with the log.
        /// </summary>
        public InterpretedLogData InterpretedLogData = new InterpretedLogData();

        /// <summary>
        /// The older name of the sample list.
        /// </summary>
        [JsonIgnore]
        public List<DiveLogSample> DiveLogRecords
        {
            get => DiveLogSamples;
            set => DiveLogSamples = value;
        }

        [JsonIgnore] public float AverageDepth => InterpretedLogData.AverageDepth;
        [JsonIgnore] public float AverageTemperature => InterpretedLogData.AverageTemp;
        [JsonIgnore] public float MinimumTemperature => InterpretedLogData.MinTemp;
        [JsonIgnore] public float MaximumTemperature => InterpretedLogData.MaxTemp;
        [JsonIgnore] public string DiveLogDataFormat => InterpretedLogData.DiveLogDataFormat;
    }

    public class InterpretedLogData
    {
        public float AverageDepth;
        public float AverageTemp;
        public float MinTemp;
        public float MaxTemp;
        public float PeakEndGF99;
        public float LowestNDL;
        public float MaxDecoObligation;
        public int AlbeviaMaxPressure;
        public int AlbeviaMinBuoyancy;
        public int AlbeviaMaxBuoyancy;
        public int AlbeviaAverageBuoyancy;
        public float AlbeviaMinRMV;
        public float AlbeviaMaxRMV;
        /// <summary>
        /// Name of the format the log was read from (log_data's format), shown in the details.
        /// </summary>
        public string DiveLogDataFormat;
    }
}
