using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Assets.QuabeRix.Modules.UDDF.UDDFExport;
using Assets.Scripts.Persistence.LocalCache.LogData;

namespace Assets.Scripts.FileFormats.Export
{
    /// <summary>
    /// Writes each exported dive as a UDDF file.
    /// </summary>
    public class UDDFExporter : IDiveExport
    {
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
            var uddf = UDDFDiveExportCreator.CreateUDDFFromSingleDive(handler.GetDiveLogInfo(logData), handler.GetDiveLogSamples(logData));
            using (var stream = File.Create(fileNameWithPath))
            {
                new XmlSerializer(typeof(uddf_3_2_3.uddf)).Serialize(stream, uddf);
            }
            return Task.FromResult(string.Empty);
        }
    }
}
