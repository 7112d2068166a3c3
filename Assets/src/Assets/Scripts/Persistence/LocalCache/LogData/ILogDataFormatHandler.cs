namespace Assets.Scripts.Persistence.LocalCache.LogData
{
    using DiveLog = DiveLog.DataModel.DiveLog;

    /// <summary>
    /// Reads and writes the log_data rows of one source format (LogDataDiscriminator picks it by
    /// the row's format).
    /// </summary>
    public interface ILogDataFormatHandler
    {
        string FormatName { get; }
        int Version { get; }
        DiveLog GetDiveLogInfo(log_data logData);
        DiveLogSample[] GetDiveLogSamples(log_data logData);
        DiveLogDetails GetDiveDetails(log_data logData);
        string PopulateLogDataWithDataBytes(byte[] dataBytes, log_data logData, object otherData);
        ExtractLogDataResult ExtractLogDataForFile(log_data logData);
    }
}
