#if DIVE_LOG_CACHE_IN_BUILD
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.FileFormats.Export;
using Assets.Scripts.ImportExport;
using Assets.Scripts.ImportExport.Import;
using Assets.Scripts.Persistence.LocalCache;
using ExtendedCoreParserUtilities;
using Xunit;

namespace Enterprise.Tests
{
    // The .db export and import rest on DataService, which builds once Settings compiles; define
    // DIVE_LOG_CACHE_IN_BUILD then.
    [Collection("Engine")]
    public class FileImportExportTests
    {
        private static DataService NewDatabase(string dir, string name)
        {
            var dataService = new DataService(Path.Combine(dir, name));
            dataService.UpdateDbToMinVersion();
            return dataService;
        }

        private static string AddDive(DataService dataService, int number, string notes)
        {
            var diveLog = new DiveLog();
            diveLog.DiveLogHeader.ComputerSerialNumber = 0x1234;
            diveLog.DiveLogHeader.Timestamp = 1704067200u + (uint)number * 7200u;
            diveLog.DiveLogHeader.DiveNumber = number;
            diveLog.DiveLogSamples = Enumerable.Range(1, 3).Select(i => new DiveLogSample { Depth = i * 4 }).ToList();
            diveLog.DiveLogDetails = new DiveLogDetails(diveLog.GetDiveID());
            diveLog.DiveLogDetails.Notes.Value = notes;
            dataService.AddOrUpdateDiveLogAndDetailsWithUTCNow(diveLog);
            return diveLog.GetDiveID();
        }

        [Fact]
        public void SelectedDivesExportedAsDatabaseImportIntoAnotherLogbook()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            var source = NewDatabase(dir, "source.db");
            var kept = AddDive(source, 1, "wreck");
            AddDive(source, 2, "reef");
            var exportPath = Path.Combine(dir, "export.db");

            DiveLogExternalDatabaseUtil.ExportDivesAsDatabase(exportPath, source, new[] { kept });
            source.CloseConnection();

            var tempPath = FileImportSanitizer.CopyFileForSanitizing(exportPath);
            FileImportSanitizer.SanitizeQuabeRixDB(tempPath);
            var target = NewDatabase(dir, "target.db");
            var cache = new LocalCache(target);
            var progress = 0;
            var task = DiveLogExternalDatabaseUtil.ImportSwcDatabaseAsync(tempPath, cache, CancellationToken.None,
                DiveLogExternalDatabaseUtil.BuildImportType, (id, index, total) => progress = index + 1);
            while (!task.IsCompleted) UnityEngine.EngineLoop.RunFrame();
            FileImportSanitizer.RemoveFileIfExisting(tempPath);

            var report = task.Result;
            Assert.Empty(report.Exceptions);
            Assert.Equal(new[] { kept }, report.IdsImported);
            Assert.Equal(1, progress);
            Assert.Equal(new[] { kept }, target.GetAllIds());
            Assert.Equal("wreck", target.GetDiveLog(kept).DiveLogDetails.Notes.Value);
            Assert.Equal(new[] { 4f, 8f, 12f }, target.GetDiveLogRecordsWithRaw(kept).Select(s => s.Depth));
            Assert.False(File.Exists(tempPath));
            target.CloseConnection();
        }

        [Fact]
        public void JsonExportOfAStoredDiveReadsBackThroughTheImport()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            var dataService = NewDatabase(dir, "dives.db");
            var id = AddDive(dataService, 3, "cave");
            DiveLogExternalDatabaseUtil.ExportDivesAsDatabase(Path.Combine(dir, "logdata.db"), dataService, new[] { id });
            dataService.CloseConnection();
            var getter = new ExportFormatGetter(new LocalCache(new DataService(Path.Combine(dir, "logdata.db"))));
            var exporter = getter.GetExporterForFileType(ExportFormat.JSON);
            var file = Path.Combine(dir, "dive.json");

            Assert.Equal(string.Empty, exporter.ExportDive(getter.GetExportData(exporter.ExportDataTypes, id), file).Result);

            var dive = Assert.Single(new JSONImporter().ImportDives(file));
            Assert.Equal(id, dive.GetDiveID());
            Assert.Equal(new[] { 4f, 8f, 12f }, dive.DiveLogSamples.Select(s => s.Depth));
            Assert.Throws<NotSupportedException>(() => getter.GetExporterForFileType(ExportFormat.Albevia));
        }
    }
}
#endif
