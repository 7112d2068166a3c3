using System;
using System.Threading.Tasks;
using Assets.Scripts.FileFormats.Export;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Persistence.LocalCache.LogData;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;

namespace Assets.Scripts.Printing.Controller
{
    /// <summary>
    /// Writes each exported dive as a one-page PDF summary of the dive.
    /// </summary>
    public class DiveLogPdfExporter : IDiveExport
    {
        private readonly ILocalCache _localCache;

        public DiveLogPdfExporter(ILocalCache localCache)
        {
            _localCache = localCache;
        }

        public ExportDataType[] ExportDataTypes => new[] { ExportDataType.LogData };

        public void PreFileBrowserDialogue(string[] diveIds, Action nextStepAction)
        {
            nextStepAction();
        }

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
                return Task.FromResult("INVALID_EXPORT_DATA");
            }

            var diveLog = _localCache.GetDiveLog(logData.log_id) ?? LogDataDiscriminator.GetFormatHandler(logData.format).GetDiveLogInfo(logData);
            var lines = new[]
            {
                diveLog.FileName,
                "Dive: " + diveLog.DiveID,
                "Average depth: " + diveLog.AverageDepth,
                "Temperature: " + diveLog.MinimumTemperature + " - " + diveLog.MaximumTemperature
            };

            using (var document = new PdfDocument())
            {
                var graphics = XGraphics.FromPdfPage(document.AddPage());
                var font = new XFont("DejaVu Sans", 12);
                for (int i = 0; i < lines.Length; i++)
                {
                    graphics.DrawString(lines[i] ?? string.Empty, font, XBrushes.Black, 40, 60 + i * 20);
                }
                document.Save(fileNameWithPath);
            }
            return Task.FromResult(string.Empty);
        }
    }
}
