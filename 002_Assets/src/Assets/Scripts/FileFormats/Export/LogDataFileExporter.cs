using System.IO;
using System.Threading.Tasks;
using Assets.Scripts.Persistence.LocalCache.LogData;
using DiveLogModels;

namespace Assets.Scripts.FileFormats.Export
{
    using DiveLog = DiveLog.DataModel.DiveLog;

    /// <summary>
    /// An exporter that writes one text file a dive from the dive's stored log data and details (the CSV, XML,
    /// ZXU and JSON formats of the export menu).
    /// </summary>
    public abstract class LogDataFileExporter : IDiveExport
    {
        public ExportDataType[] ExportDataTypes => new[] { ExportDataType.LogData, ExportDataType.DiveLog };

        public void StartExportSession(string[] diveIds, string path)
        {
        }

        public void EndExportSession()
        {
        }

        public Task<string> ExportDive(object[] exportData, string fileNameWithPath)
        {
            if (exportData == null || exportData.Length != 2 || !(exportData[0] is log_data logData) || !(exportData[1] is DiveLog storedDive))
            {
                return Task.FromResult(ImportExport.DiveExportMessages.INVALID_EXPORT_DATA);
            }

            var handler = LogDataDiscriminator.GetFormatHandler(logData.format);
            var diveLog = handler.GetDiveLogInfo(logData);
            // The details the app stores (the dive's id and computer, the user's edits), which the log data alone lacks.
            diveLog.DiveLogDetails = storedDive.DiveLogDetails;
            File.WriteAllText(fileNameWithPath, ToText(diveLog, handler.GetDiveLogSamples(logData)));
            return Task.FromResult(string.Empty);
        }

        protected abstract string ToText(DiveLog diveLog, DiveLogSample[] samples);
    }

    /// <summary>
    /// The dive's summary and its samples (DiveLogToCsv).
    /// </summary>
    public class CSVExporter : LogDataFileExporter
    {
        protected override string ToText(DiveLog diveLog, DiveLogSample[] samples) => DiveLogToCsv.ConvertToCsvString(diveLog, samples);
    }

    /// <summary>
    /// The dive's summary row under the summary header.
    /// </summary>
    public class CSVSummaryExporter : LogDataFileExporter
    {
        protected override string ToText(DiveLog diveLog, DiveLogSample[] samples) => DiveLogToCsv.ToSummaryCsvString(new[] { diveLog });
    }
}
