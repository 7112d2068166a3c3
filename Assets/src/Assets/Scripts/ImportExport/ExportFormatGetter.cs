/*
 * Maps each export format to a single exporter instance and gathers the stored data each exporter
 * asks for. The data array follows the order of the exporter's ExportDataTypes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.FileFormats.Export;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Printing.Controller;

namespace Assets.Scripts.ImportExport
{
    /// <summary>
    /// Gives the exporter for an export format and the stored data that exporter asks for.
    /// </summary>
    public class ExportFormatGetter
    {
        private readonly ILocalCache _localCache;
        private readonly Dictionary<ExportFormat, IDiveExport> _exporters;

        public ExportFormatGetter(ILocalCache localCache)
        {
            _localCache = localCache;
            // Each exporter is built once and the same instance is returned on every lookup, so an
            // exporter that keeps state between calls keeps it across exports. Only the PDF
            // exporter is handed the cache.
            _exporters = new Dictionary<ExportFormat, IDiveExport>()
            {
                { ExportFormat.CSV, new CSVExporter() },
                { ExportFormat.CSV_SUMMARY, new CSVSummaryExporter() },
                { ExportFormat.CSV_Albevia, new CSVAlbeviaExporter() },
                { ExportFormat.UDDF, new UDDFExporter() },
                { ExportFormat.XML, new XMLExporter() },
                { ExportFormat.ZXU, new ZXUExporter() },
                { ExportFormat.JSON, new JSONExporter() },
                { ExportFormat.SOURCE, new SourceFileExporter() },
                { ExportFormat.PDF, new DiveLogPdfExporter(localCache) }
            };
        }

        public IDiveExport GetExporterForFileType(ExportFormat exportFormat)
        {
            // A format missing from the table throws NotSupportedException rather than returning
            // null.
            if (!_exporters.TryGetValue(exportFormat, out var exporter))
                throw new NotSupportedException("No exporter for " + exportFormat);
            return exporter;
        }

        public object[] GetExportData(ExportDataType[] exportDataTypes, string diveId)
        {
            // The result lines up with exportDataTypes. A DiveLog entry gets the cached dive, and
            // any other type gets the dive's log_data row from the active data service, which is
            // null when the dive has none. For example, [LogData] gives a one-element array
            // holding that row.
            return exportDataTypes.Select(type => type == ExportDataType.DiveLog
                ? _localCache.GetDiveLog(diveId)
                : (object)_localCache.GetActiveDataService().LogDataTablePersistence.GetLogData(diveId)).ToArray();
        }
    }
}
