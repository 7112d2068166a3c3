using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Assets.Scripts.Persistence.LocalCache.LogData;
using DiveLogModels;
using Newtonsoft.Json;

namespace Assets.Scripts.FileFormats.Export
{
    using DiveLog = DiveLog.DataModel.DiveLog;

    /// <summary>
    /// The JSON exchange form of a dive: the log and, beside it, its samples (JSONImporter reads it
    /// back and reattaches the samples).
    /// </summary>
    public class JSONExporter : IDiveExport
    {
        public class JsonExportModel
        {
            public DiveLog Log;
            public List<DiveLogSample> Samples;
        }

        public ExportDataType[] ExportDataTypes => new[] { ExportDataType.LogData };

        public void StartExportSession(string[] diveIds, string path)
        {
        }

        public void EndExportSession()
        {
        }

        public Task<string> ExportDive(object[] exportData, string fileNameWithPath)
        {
            if (exportData == null || exportData.Length != 1 || !(exportData[0] is log_data logData))
            {
                return Task.FromResult(ImportExport.DiveExportMessages.INVALID_EXPORT_DATA);
            }

            var handler = LogDataDiscriminator.GetFormatHandler(logData.format);
            var model = new JsonExportModel { Log = handler.GetDiveLogInfo(logData), Samples = handler.GetDiveLogSamples(logData).ToList() };
            model.Log.DiveLogSamples = new List<DiveLogSample>();
            File.WriteAllText(fileNameWithPath, JsonConvert.SerializeObject(model));
            return Task.FromResult(string.Empty);
        }
    }
}
