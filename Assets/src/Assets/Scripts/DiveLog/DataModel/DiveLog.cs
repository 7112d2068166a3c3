using System.Collections.Generic;
using System.Linq;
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
        /// <summary>
        /// The samples; a log read from the database may hold a query that reads them when walked.
        /// </summary>
        public IEnumerable<DiveLogSample> DiveLogSamples = new List<DiveLogSample>();
        /// <summary>
        /// Values derived from the samples (DiveLogDetailsFromSamplesCacher) and kept with the log.
        /// </summary>
        public InterpretedLogData InterpretedLogData = new InterpretedLogData();

        /// <summary>
        /// The older name of the samples, as a list (read once where they are deferred).
        /// </summary>
        [JsonIgnore]
        public List<DiveLogSample> DiveLogRecords
        {
            get => DiveLogSamples == null || DiveLogSamples is List<DiveLogSample> ? (List<DiveLogSample>)DiveLogSamples : (List<DiveLogSample>)(DiveLogSamples = DiveLogSamples.ToList());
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
