using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Assets.Scripts.DiveLogs.Utils.DiveLogSampleUtils;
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
            var samples = handler.GetDiveLogSamples(logData);
            // The stored dive's id and the details the app stores (its computer, the user's edits), which the log data alone
            // lacks, and the values the app derives from the samples (average depth, temperatures, deco), as it does on storing.
            diveLog.DiveID = storedDive.DiveID;
            diveLog.DiveLogDetails = storedDive.DiveLogDetails;
            DiveLogDetailsFromSamplesCacher.CacheDiveLogDataFromSamples(diveLog, samples.ToList());
            File.WriteAllText(fileNameWithPath, ToText(diveLog, samples));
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
