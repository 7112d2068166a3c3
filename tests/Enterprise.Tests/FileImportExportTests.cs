#if DIVE_LOG_CACHE_IN_BUILD
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Assets.PygmyMonkey.FileBrowser.Scripts;
using Assets.Scripts.UI.ViewState;
using Newtonsoft.Json;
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
        // Two dives stored from their JSON log data, loaded into a cache.
        private static (LocalCache cache, string[] ids) StoredDives(string dir)
        {
            Directory.CreateDirectory(dir);
            var dataService = NewDatabase(dir, "dives.db");
            var ids = new[] { 4, 5 }.Select(number =>
            {
                var diveLog = new DiveLog();
                diveLog.DiveLogHeader.ComputerSerialNumber = 0x1234;
                diveLog.DiveLogHeader.Timestamp = 1704067200u + (uint)number * 7200u;
                diveLog.DiveLogHeader.DiveNumber = number;
                diveLog.DiveLogHeader.SampleRateMs = 10000;
                diveLog.DiveLogFooter.Timestamp = diveLog.DiveLogHeader.Timestamp + 30;
                diveLog.DiveLogFooter.MaxDiveDepth = 12;
                diveLog.DiveLogFooter.DiveTimeInSeconds = 30;
                diveLog.DiveLogDetails.Notes.Value = "dive " + number;
                diveLog.DiveLogSamples = Enumerable.Range(1, 3).Select(i => new DiveLogSample
                    { Depth = i * 4, WaterTemperature = 20 }).ToList();
                return dataService.UpsertLogData("sw-clouddb", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(diveLog)), "dive.json");
            }).ToArray();
            var cache = new LocalCache(dataService);
            var load = cache.LoadAllDivesAsync();
            while (!load.IsCompleted) UnityEngine.EngineLoop.RunFrame();
            return (cache, ids);
        }

        // Exports the selected dives the way the file menu does: the file browser answers with the folder.
        private static string[] ExportToFolder(ExportFormat format, LocalCache cache, string[] ids, string folder)
        {
            Directory.CreateDirectory(folder);
            var selection = new SelectionState { SelectedDives = ids.ToList() };
            var exporter = new DiveFileExporter(new ExportFormatGetter(cache), cache, selection);
            var done = new TaskCompletionSource<DiveExportResult[]>();
            FileBrowserConsolePrompt.ReadLine = () => folder;
            exporter.ExportDives(format, (path, results) => done.SetResult(results), (path, exception) => done.SetException(exception));
            while (!done.Task.IsCompleted) UnityEngine.EngineLoop.RunFrame();
            FileBrowserConsolePrompt.ReadLine = Console.ReadLine;
            return done.Task.Result.Select(result => result.FileName).ToArray();
        }

        [Fact]
        public void CsvFormatsWriteOneCsvFileADive()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var (cache, ids) = StoredDives(dir);

            var csv = ExportToFolder(ExportFormat.CSV, cache, ids, Path.Combine(dir, "csv"));
            var summary = ExportToFolder(ExportFormat.CSV_SUMMARY, cache, ids, Path.Combine(dir, "summary"));
            var albevia = ExportToFolder(ExportFormat.CSV_Albevia, cache, ids, Path.Combine(dir, "albevia"));

            Assert.All(csv.Concat(summary).Concat(albevia), file => Assert.Equal(".csv", Path.GetExtension(file)));
            var lines = File.ReadAllLines(csv[0]);
            Assert.StartsWith("Dive Number,GF Minimum", lines[0]);
            Assert.StartsWith("4,", lines[1]);
            Assert.Equal(new[] { "4", "8", "12" }, lines.Skip(3).Select(line => line.Split(',')[1]));
            var summaryLines = File.ReadAllLines(summary[1]);
            Assert.Equal(2, summaryLines.Length);
            Assert.StartsWith("5,", summaryLines[1]);
            var albeviaLines = File.ReadAllLines(albevia[0]);
            Assert.Equal(CSVAlbeviaExporter.HEADER_ROW, albeviaLines[0]);
            Assert.Equal(new[] { "0,4,", "10,8,", "20,12," }, albeviaLines.Skip(1).Select(line => line.Substring(0, line.IndexOf(',', line.IndexOf(',') + 1) + 1)));
            Assert.All(albeviaLines.Skip(1), line => Assert.Equal("20", line.Split(',')[3]));
        }

        [Fact]
        public void XmlExportHoldsTheDiveDetailsRecord()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var (cache, ids) = StoredDives(dir);

            var file = Assert.Single(ExportToFolder(ExportFormat.XML, cache, ids.Take(1).ToArray(), dir));

            var record = Assert.Single(System.Xml.Linq.XDocument.Load(file).Root.Elements("Records"));
            Assert.Equal("dive 4", record.Element("Notes").Element("Value").Value);
        }

        [Fact]
        public void ZxuExportHoldsTheProfile()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var (cache, ids) = StoredDives(dir);

            var lines = File.ReadAllLines(Assert.Single(ExportToFolder(ExportFormat.ZXU, cache, ids.Take(1).ToArray(), dir)));

            Assert.StartsWith("FSH|", lines[0]);
            Assert.Equal("ZDH|1|4|I|Q10S|20240101080000|", lines[3]);
            var profile = lines.SkipWhile(line => line != "ZDP{").Skip(1).TakeWhile(line => line != "ZDP}");
            Assert.Equal(new[] { "|0.00|4.0|||||0.0|20|", "|0.17|8.0|||||0.0|20|", "|0.33|12.0|||||0.0|20|" }, profile);
            Assert.Equal("ZDT|1|4|12.0|20240101080030|20|", lines.Last());
        }

        [Fact]
        public void SourceFileExportStoresAgainAsTheSameDive()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var (cache, ids) = StoredDives(dir);
            var folder = Path.Combine(dir, "source");

            ExportToFolder(ExportFormat.SOURCE, cache, ids, folder);

            var files = Directory.GetFiles(folder).OrderBy(file => file).ToArray();
            Assert.Equal(ids.Select(id => "sf_" + id).OrderBy(name => name), files.Select(file => Path.GetFileName(file).Substring(0, 3 + ids[0].Length)));
            var target = NewDatabase(dir, "target.db");
            Assert.Equal(ids[0], target.UpsertLogData("sw-clouddb", File.ReadAllBytes(files[0]), Path.GetFileName(files[0])));
            Assert.Equal(new[] { 4f, 8f, 12f }, target.GetDiveLogRecordsWithRaw(ids[0]).Select(s => s.Depth));
        }
    }
}
#endif
