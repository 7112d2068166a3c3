#if DIVE_LOG_CACHE_IN_BUILD
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Assets.PygmyMonkey.FileBrowser.Scripts;
using Assets.Scripts.UI.ViewState;
using Newtonsoft.Json;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.FileFormats.Export;
using Assets.Scripts.ImportExport;
using Assets.Scripts.Persistence.LocalCache;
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

        // A dive of 30 s, 12 m deep, three samples at 20 degrees.
        private static DiveLog Dive(int number, int decoModel = 0)
        {
            var diveLog = new DiveLog();
            diveLog.DiveLogHeader.DecoModel = decoModel;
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
            return diveLog;
        }

        // Two dives stored from their JSON log data, loaded into a cache.
        private static (LocalCache cache, string[] ids) StoredDives(string dir, int decoModel = 0)
        {
            Directory.CreateDirectory(dir);
            var dataService = NewDatabase(dir, "dives.db");
            var ids = new[] { 4, 5 }.Select(number =>
                dataService.UpsertLogData("sw-clouddb", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(Dive(number, decoModel))), "dive.json")).ToArray();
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
            // a SAC of zero is a value, not the tanks' "unavailable sensor data"
            var sac = Array.IndexOf(lines[2].Split(','), "SAC Rate (2 minute avg)");
            Assert.Equal(new[] { "0", "0", "0" }, lines.Skip(3).Select(line => line.Split(',')[sac]));
            var summaryLines = File.ReadAllLines(summary[1]);
            Assert.Equal(2, summaryLines.Length);
            Assert.StartsWith("5,", summaryLines[1]);
            var albeviaLines = File.ReadAllLines(albevia[0]);
            Assert.Equal(CSVAlbeviaExporter.HEADER_ROW, albeviaLines[0]);
            Assert.Equal(new[] { "0,4,", "10,8,", "20,12," }, albeviaLines.Skip(1).Select(line => line.Substring(0, line.IndexOf(',', line.IndexOf(',') + 1) + 1)));
            Assert.All(albeviaLines.Skip(1), line => Assert.Equal("20", line.Split(',')[3]));
        }

        [Fact]
        public void CsvSummaryRowKeepsItsColumnsWhereTheDecimalSeparatorIsAComma()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            var dive = Dive(4);
            dive.DiveLogFooter.MaxDiveDepth = 12.5f;
            var dataService = NewDatabase(dir, "dives.db");
            var id = dataService.UpsertLogData("sw-clouddb", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(dive)), "dive.json");
            var cache = new LocalCache(dataService);
            var load = cache.LoadAllDivesAsync();
            while (!load.IsCompleted) UnityEngine.EngineLoop.RunFrame();
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            var comma = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            System.Globalization.CultureInfo.CurrentCulture = comma;
            string[] csv;
            try { csv = ExportToFolder(ExportFormat.CSV, cache, new[] { id }, Path.Combine(dir, "csv")); }
            finally { System.Globalization.CultureInfo.CurrentCulture = culture; }

            var lines = File.ReadAllLines(csv[0]);
            Assert.Equal(lines[0].Split(',').Length, lines[1].Split(',').Length);
            Assert.Contains(",12.5,", lines[1]);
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
        public void UddfExportLeavesOutATankEndPressureThatIsEmpty()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var (cache, ids) = StoredDives(dir);
            var tanks = new Assets.Scripts.DiveLogs.Utils.Gases.Models.TankProfileData();
            tanks.TankData.Add(new Assets.Scripts.QuabeRix.Modules.Gases.Util.Models.DiveLogTankData { StartPressurePSI = "3000" });
            cache.GetDiveLog(ids[0]).DiveLogDetails.TankProfileData.Value = Assets.Scripts.DiveLogs.Utils.Gases.TankProfileSerializer.ConvertTankProfileToString(tanks);

            var file = Assert.Single(ExportToFolder(ExportFormat.UDDF, cache, ids.Take(1).ToArray(), dir));

            var tank = Assert.Single(System.Xml.Linq.XDocument.Load(file).Descendants(), e => e.Name.LocalName == "tankdata");
            Assert.Equal(new[] { "tankpressurebegin" }, tank.Elements().Select(e => e.Name.LocalName).Where(name => name.StartsWith("tankpressure")));
        }

        // A VPM dive goes out to UDDF and reads back as VPM, also when its deco model id holds more
        // than the model's name.
        [Fact]
        public void UddfKeepsAVpmDivesDecoModel()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var (cache, ids) = StoredDives(dir, decoModel: 1);
            var uddf = File.ReadAllText(Assert.Single(ExportToFolder(ExportFormat.UDDF, cache, ids.Take(1).ToArray(), dir)));

            foreach (var (text, name) in new[] { (uddf, "back.db"), (uddf.Replace("\"vpm\"", "\"vpm-b\""), "longer.db") })
            {
                var dataService = NewDatabase(dir, name);
                Assert.Equal(1, dataService.GetDiveLog(dataService.UpsertLogData("uddf", Encoding.UTF8.GetBytes(text), "dive.uddf")).DiveLogHeader.DecoModel);
                dataService.CloseConnection();
            }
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

        [Fact]
        public void PnfLogKeepsItsFractionalSetPointAndTwoByteAverageSac()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            var log = DiveLogCacheTests.PnfLog(15, 4);
            log[0x11] = 70; // opening record 0: low set point 0.70
            var closing5 = Array.FindIndex(Enumerable.Range(0, log.Length / 32).ToArray(), r => log[r * 32] == 0x25) * 32;
            log[closing5 + 0x13] = 0x04; log[closing5 + 0x14] = 0xE2; // average SAC 12.50

            var dataService = NewDatabase(dir, "dives.db");
            var diveLog = dataService.GetDiveLog(dataService.UpsertLogData("sw-pnf", log, "Perdix[1234]#7 2024-1-1 10-0-0.swlogdata"));

            Assert.Equal(0.7f, diveLog.DiveLogHeader.LowPPO2Setpoint);
            Assert.Equal(12.5f, diveLog.DiveLogFooter.AverageSacPSIPerMin);
        }

        [Fact]
        public void UddfDiveReadsBackItsDiveModeAndTheNoDecoLimitBesideASafetyStop()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            const string uddf = "<?xml version=\"1.0\" encoding=\"utf-8\"?><uddf xmlns=\"http://www.streit.cc/uddf/3.2/\" version=\"3.2.3\"><profiledata><repetitiongroup id=\"r1\">" +
                "<dive id=\"d1\"><informationbeforedive><divenumber>11</divenumber><datetime>2024-03-01T09:00:00</datetime></informationbeforedive><samples>" +
                "<waypoint><depth>3</depth><divetime>10</divetime><divemode type=\"apnea\"/><nodecotime>600</nodecotime></waypoint>" +
                "<waypoint><depth>5</depth><divetime>20</divetime><decostop kind=\"safety\" decodepth=\"5\" duration=\"180\"/><nodecotime>540</nodecotime></waypoint>" +
                "</samples><informationafterdive><greatestdepth>5</greatestdepth><diveduration>20</diveduration></informationafterdive></dive></repetitiongroup></profiledata></uddf>";

            var dataService = NewDatabase(dir, "dives.db");
            var id = dataService.UpsertLogData("uddf", Encoding.UTF8.GetBytes(uddf), "dive.uddf");

            var header = dataService.GetDiveLog(id).DiveLogHeader;
            Assert.Equal((CoreParserUtilities.Enums.DiveMode.Freedive, CoreParserUtilities.Enums.DiveMode.Freedive), (header.Mode, header.DisplayMode));
            Assert.Equal(new[] { 10, 9 }, dataService.GetDiveLogRecordsWithRaw(id).Select(sample => sample.CurrentNoDecoLimit));
            dataService.CloseConnection();
        }

        // The File menu from AppHost's typed lines (the app as README starts it).
        private const string Landing = "FAB_Frame_Desktop_OverlayPanel_Right(Clone)/FrameDisplay/_gameObject/";
        private const string Menu = "click FAB_Frame_Desktop_Overlay_FileMenu (Instantiated)/";
        private const string Ok = "click DialogManager/DialogAlert/Buttons/AffirmativeButton";
        private const string Rows = "Main/_desktopDiveList/Table/Rows/";

        // Three dives; the first two at saved sites (address and coordinates), the third at a named site; the second sampled unevenly.
        private const string ThreeDives = "<?xml version=\"1.0\" encoding=\"utf-8\"?><uddf xmlns=\"http://www.streit.cc/uddf/3.2/\" version=\"3.2.3\">" +
            "<gasdefinitions><mix id=\"OC1\"><name>OC1</name><o2>0.32</o2><he>0</he></mix></gasdefinitions><divesite>" +
            "<site id=\"s1\"><name>Blue Hole</name><geography><location>Dahab</location><address><country>Egypt</country></address><latitude>28.57</latitude><longitude>34.54</longitude></geography></site>" +
            "<site id=\"s2\"><name>Thistlegorm</name><geography><location>Red Sea</location><address><country>Egypt</country></address><latitude>27.81</latitude><longitude>33.92</longitude></geography></site>" +
            "<site id=\"s3\"><name>House Reef</name><geography><location>Marsa Alam</location></geography></site></divesite><profiledata><repetitiongroup id=\"r1\">" +
            "<dive id=\"d1\"><informationbeforedive><link ref=\"s1\"/><divenumber>11</divenumber><datetime>2024-03-01T09:00:00</datetime></informationbeforedive><samples>" +
            "<waypoint><depth>3</depth><divetime>10</divetime><switchmix ref=\"OC1\"/><temperature>296.15</temperature></waypoint><waypoint><depth>18.5</depth><divetime>20</divetime><temperature>295.15</temperature></waypoint>" +
            "<waypoint><depth>4</depth><divetime>30</divetime></waypoint></samples><informationafterdive><greatestdepth>18.5</greatestdepth><diveduration>2400</diveduration></informationafterdive></dive>" +
            "<dive id=\"d2\"><informationbeforedive><link ref=\"s2\"/><divenumber>12</divenumber><datetime>2024-03-02T09:00:00</datetime></informationbeforedive><samples>" +
            "<waypoint><depth>5</depth><divetime>30</divetime><switchmix ref=\"OC1\"/><temperature>297.15</temperature></waypoint><waypoint><depth>29.5</depth><divetime>60</divetime></waypoint>" +
            "<waypoint><depth>6</depth><divetime>120</divetime></waypoint></samples><informationafterdive><greatestdepth>29.5</greatestdepth><diveduration>3000</diveduration></informationafterdive></dive>" +
            "<dive id=\"d3\"><informationbeforedive><link ref=\"s3\"/><divenumber>13</divenumber><datetime>2024-03-03T09:00:00</datetime></informationbeforedive><samples>" +
            "<waypoint><depth>2</depth><divetime>10</divetime><temperature>298.15</temperature></waypoint><waypoint><depth>12</depth><divetime>20</divetime></waypoint>" +
            "<waypoint><depth>3</depth><divetime>30</divetime></waypoint></samples><informationafterdive><greatestdepth>12</greatestdepth><diveduration>1800</diveduration></informationafterdive></dive>" +
            "</repetitiongroup></profiledata></uddf>";

        private static string NewFolder()
        {
            var dir = Path.Combine(Path.GetTempPath(), "file-menu-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // A local account made on the landing panel; the new-app notice (shown once, a few seconds in) is closed; the File menu opens.
        private static readonly string[] NewAccount =
            AppTests.NewLocalAccount.Concat(new[] { "frames 150", Ok, "click Main/HeaderMenu/FileButton/Button" }).ToArray();

        // A file picked through an import entry; the overwrite question is answered OK, then the import's closing alert.
        private static string[] Import(string entry, string path, bool asksOverwrite = true) => asksOverwrite
            ? new[] { Menu + entry, path, "frames 5", Ok, "frames 200", Ok }
            : new[] { Menu + entry, path, "frames 200", Ok };

        private static string[] Lines(params string[][] parts) => parts.SelectMany(p => p).ToArray();

        // The dive list rows as "number|location|max depth|duration", from a tree.
        private static string[] ListedDives(string tree) => System.Text.RegularExpressions.Regex.Matches(tree,
                @"Row\S* \[button\]\n(?:.*\n)*?\s*Cell0: (.*)\n.*\n.*\n.*\n\s*Cell4: ?(.*)\n\s*Cell5: (.*)\n\s*Cell6: (.*)")
            .Select(m => string.Join("|", m.Groups[1].Value, m.Groups[2].Value.Trim(), m.Groups[3].Value, m.Groups[4].Value)).OrderBy(r => r).ToArray();

        [Fact]
        public void FileMenu_ImportsEachFormatItOffers_AndRefusesAFileThatIsNoDiveLog()
        {
            var dir = NewFolder();
            File.WriteAllText(Path.Combine(dir, "three.uddf"), ThreeDives);
            File.WriteAllBytes(Path.Combine(dir, "Perdix[1234]#7 2024-1-1 10-0-0.swlogdata"), DiveLogCacheTests.PnfLog(15, 4));
            File.WriteAllText(Path.Combine(dir, "dive.json"), JsonConvert.SerializeObject(new JSONExporter.JsonExportModel { Log = Dive(4), Samples = Dive(4).DiveLogSamples.ToList() }));
            var book = NewDatabase(dir, "book.db");
            book.UpsertLogData("sw-clouddb", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(Dive(5))), "dive.json");
            book.CloseConnection();
            File.WriteAllText(Path.Combine(dir, "notes.txt"), "not a dive");

            var run = AppTests.RunApp("--desktop", Path.Combine(dir, "app"), Lines(NewAccount, Import("ImportUDDF", Path.Combine(dir, "three.uddf")),
                Import("ImportLogs", Path.Combine(dir, "Perdix[1234]#7 2024-1-1 10-0-0.swlogdata")), Import("ImportJSON", Path.Combine(dir, "dive.json"), false),
                Import("ImportDatabase", Path.Combine(dir, "book.db")), new[] { Menu + "ImportUDDF", Path.Combine(dir, "notes.txt"), "frames 5", Ok, "frames 200", "tree" }));

            Assert.Equal(new[] { "11|Blue Hole|18.5 m|00:40:00", "12|Thistlegorm|29.5 m|00:50:00", "13|Marsa Alam House Reef|12 m|00:30:00", "4||12 m|00:00:30", "5||12 m|00:00:30", "7|| m|00:00:00" },
                ListedDives(run));
            Assert.Contains("Body: Info import uddf generic error  " + Path.Combine(dir, "notes.txt"), run);
        }

        [Fact]
        public void ImportFromAnAccountWhoseDatabaseIsNoLogbook_SaysSoAndClosesItsProgress()
        {
            var data = Path.Combine(NewFolder(), "app");
            AppTests.RunApp("--desktop", data, AppTests.NewLocalAccount);
            var users = Path.Combine(data, "persistent", "users");
            File.WriteAllText(Path.Combine(users, "user_alpha.json"), File.ReadAllText(Path.Combine(users, "user_diver one.json")).Replace("diver one", "alpha"));
            Directory.CreateDirectory(Path.Combine(users, "alpha"));
            using (var other = new SQLite.SQLiteConnection(Path.Combine(users, "alpha", "dive_data.db"))) other.Execute("create table notes (text)");
            const string overlay = "FAB_Frame_Desktop_OverlayPanel_ProfileStatus (Instantiated)/FrameDisplay/_gameObject/";

            var run = AppTests.RunApp("--desktop", data, "frames 300", "click Main/HeaderMenu/ProfileButton/Button", "frames 20",
                $"click \"{overlay}FAB_Frame_Desktop_ProfileStatusHome (Instantiated)/_manageAccountButton\"", $"click \"{overlay}FAB_Frame_Desktop_ManageUserAccount (Instantiated)/_importButton\"",
                "click DialogManager/DialogRadioList/List/Option0", "click DialogManager/DialogRadioList/Buttons/AffirmativeButton", "frames 100", "tree", Ok, "frames 20", "tree");

            var trees = run.Split("\nInternetVerifier\n").Skip(1).ToArray();
            Assert.Contains("Body: " + I2.Loc.ScriptLocalization.file.info_not_compatible_database, trees[0]);
            Assert.DoesNotContain("DialogProgress", trees[1]);
        }

        [Fact]
        public void FileMenu_ExportsEachFormatOfOneAndOfSeveralDives_AndUddfJsonAndDatabaseImportBackTheSameValues()
        {
            var dir = NewFolder();
            File.WriteAllText(Path.Combine(dir, "three.uddf"), ThreeDives);
            string Out(string name) => Path.Combine(dir, name);
            var formats = new[] { "ExportCSV", "ExportCSVSummary", "ExportCSVAlbevia", "ExportUDDF", "ExportXML", "ExportJSON", "ExportZXU", "ExportSource" };
            foreach (var format in formats) Directory.CreateDirectory(Out(format));

            AppTests.RunApp("--desktop", Out("source"), Lines(NewAccount, Import("ImportUDDF", Out("three.uddf")),
                new[] { "click " + Rows + "Rowd1-1709283600", "hold LeftShift", "click " + Rows + "Rowd3-1709456400", "release LeftShift" },
                formats.SelectMany(format => new[] { Menu + format, Out(format), "frames 60", Ok }).ToArray(),
                new[] { "click " + Rows + "Rowd2-1709370000" },
                new[] { ("ExportUDDF", "d2.uddf"), ("ExportJSON", "d2.json"), ("ExportSelectedDatabase", "d2.db"), ("ExportDatabase", "all.db") }
                    .SelectMany(e => new[] { Menu + e.Item1, Out(e.Item2), "frames 60", Ok }).ToArray()));

            Assert.All(formats, format => Assert.Equal(3, Directory.GetFiles(Out(format)).Length));
            Assert.Contains("<DiveID>d3-1709456400</DiveID>", File.ReadAllText(Directory.GetFiles(Out("ExportXML")).OrderBy(f => f).Last()));
            // the UDDF keeps each sample's time, and the average depth that the details show (13.5 m)
            var uddf = System.Xml.Linq.XDocument.Load(Out("d2.uddf")).Descendants().ToArray();
            Assert.Equal(new[] { "30", "60", "120" }, uddf.Where(e => e.Name.LocalName == "divetime").Select(e => e.Value));
            Assert.Equal("13.5", uddf.Single(e => e.Name.LocalName == "averagedepth").Value);
            // the JSON keeps the dive's id: its import and the database's are the same dive
            Assert.Equal("d2-1709370000", JsonConvert.DeserializeObject<JSONExporter.JsonExportModel>(File.ReadAllText(Out("d2.json"))).Log.DiveID);
            var reimported = AppTests.RunApp("--desktop", Out("target"), Lines(NewAccount, Import("ImportUDDF", Out("d2.uddf")), Import("ImportJSON", Out("d2.json"), false),
                Import("ImportDatabase", Out("d2.db")), new[] { "click " + Rows + "Rowd2-1709370000-1709370000", "frames 20", "tree" }));
            Assert.Equal(Enumerable.Repeat("12|Thistlegorm|29.5 m|00:50:00", 2), ListedDives(reimported));
            // the dive read back from its UDDF keeps every sample, the first too (its average depth is that of 5, 29.5 and 6 m),
            // with the temperature and the gas of the first
            Assert.Contains("_avgDepthValue: <color=#E8E8E8>13.5<", reimported);
            Assert.Contains("_minTempValue: 24 ", reimported);
            Assert.Contains("DisplayText: 32/00", reimported);
            var whole = AppTests.RunApp("--desktop", Out("whole"), Lines(NewAccount, Import("ImportDatabase", Out("all.db")), new[] { "tree" }));
            Assert.Equal(3, ListedDives(whole).Length);
        }

        [Fact]
        public void FileMenu_DeletesTheSelectedDivesAfterItsQuestion_CancelKeepsThem_NothingSelectedIsSaid()
        {
            var dir = NewFolder();
            File.WriteAllText(Path.Combine(dir, "three.uddf"), ThreeDives);
            var data = Path.Combine(dir, "app");
            const string delete = Menu + "DeleteDives";

            var run = AppTests.RunApp("--desktop", data, Lines(NewAccount, Import("ImportUDDF", Path.Combine(dir, "three.uddf")),
                new[] { delete, "frames 5", "tree", Ok, "click " + Rows + "Rowd1-1709283600", "hold LeftShift", "click " + Rows + "Rowd2-1709370000", "release LeftShift",
                    delete, "frames 5", "click DialogManager/DialogAlert/Buttons/DismissiveButton", "frames 30", "tree", delete, "frames 5", Ok, "frames 60", "tree",
                    "click Main/HeaderMenu/FileButton/Button", "frames 5", "tree" }));

            var trees = run.Split("\nInternetVerifier\n").Skip(1).ToArray();
            Assert.Contains("Title: No dives selected", trees[0]);
            Assert.Equal(3, ListedDives(trees[1]).Length);
            Assert.Equal(new[] { "13|Marsa Alam House Reef|12 m|00:30:00" }, ListedDives(trees[2]));
            // A second click on its header button closes the File menu: it is gone from the screen.
            Assert.Contains("FAB_Frame_Desktop_Overlay_FileMenu", trees[2]);
            Assert.DoesNotContain("FAB_Frame_Desktop_Overlay_FileMenu", trees[3]);
            Assert.Equal(new[] { "13|Marsa Alam House Reef|12 m|00:30:00" }, ListedDives(AppTests.RunApp("--desktop", data, "frames 250", "tree")));
        }

        [Fact]
        public void FileMenu_PrintsTheSelectedDivesToPdf_OnePageADiveWithItsValuesAndGraph()
        {
            var dir = NewFolder();
            File.WriteAllText(Path.Combine(dir, "three.uddf"), ThreeDives);
            var pdfs = Path.Combine(dir, "pdf");
            Directory.CreateDirectory(pdfs);
            const string dialog = "click DialogManager/DesktopDialogPdfTemplateSelect(Clone)/";
            const string filter = "type DialogManager/FAB_Dialogue_Filter(Clone)/ScrollerFilter/_filterBox/FilterInputField ";

            var run = AppTests.RunApp("--desktop", Path.Combine(dir, "app"), Lines(NewAccount, Import("ImportUDDF", Path.Combine(dir, "three.uddf")),
                new[] { "click " + Rows + "Rowd1-1709283600", "hold LeftShift", "click " + Rows + "Rowd2-1709370000", "release LeftShift",
                    Menu + "PrintPDF", "frames 5", dialog + "FontPicker/FontSelectButton", filter + "Mono", "frames 5", "tree", filter + "zzz", "frames 5", "tree",
                    filter + "Mono", "click DialogManager/FAB_Dialogue_Filter(Clone)/ScrollerFilter/Scroller/FontCell", "frames 5", "tree",
                    dialog + "SaveExportReportToggle", dialog + "ExportButton", pdfs, "frames 300" }));

            // The font filter lists the fonts whose names hold the text, none for zzz; the font picked is the dialog's.
            var fonts = run.Split("\nInternetVerifier\n").Skip(1).Select(tree => System.Text.RegularExpressions.Regex.Matches(tree, @"\n\s*Name: (.+)").Select(m => m.Groups[1].Value).ToArray()).ToArray();
            Assert.NotEmpty(fonts[0]);
            Assert.All(fonts[0], font => Assert.Contains("Mono", font));
            Assert.Empty(fonts[1]);
            Assert.Contains("SelectedFont: " + fonts[0][0] + "\n", run);

            var printed = Directory.GetFiles(pdfs, "*.pdf").OrderBy(f => f).ToArray();
            Assert.Equal(new[] { "#11 ", "#12 " }, printed.Select(f => Path.GetFileName(f).Substring(5, 4)));
            Assert.All(printed, file =>
            {
                var document = PdfSharpCore.Pdf.IO.PdfReader.Open(file, PdfSharpCore.Pdf.IO.PdfDocumentOpenMode.Import);
                Assert.Equal(1, document.PageCount);
                var graph = Assert.Single(document.Pages[0].Elements.GetDictionary("/Resources").Elements.GetDictionary("/XObject").Elements.Values);
                Assert.Equal("/Image", ((PdfSharpCore.Pdf.PdfDictionary)((PdfSharpCore.Pdf.Advanced.PdfReference)graph).Value).Elements.GetName("/Subtype"));
                var report = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.ChangeExtension(file, ".report.json")));
                Assert.Equal(1, (int)report["printedPages"]);
                Assert.Empty(report["unprintedFields"]);
            });
        }

        [Fact]
        public void PrintedSheet_ShowsNoSacForATankWhoseEndPressureIsCleared()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            var dataService = NewDatabase(dir, "dives.db");
            var diveLog = Dive(4);
            diveLog.DiveLogHeader.AI_Mode = 1;
            diveLog.DiveLogHeader.AI_T1_On = true;
            diveLog.FinalLog.LogVersion = 15;
            diveLog.DiveLogHeader.SurfacePressure = 1013;
            diveLog.DiveLogHeader.Salinity = 1030;
            foreach (var sample in diveLog.DiveLogSamples) { sample.CurrentGasO2Percent = 32; sample.CircuitMode = 1; sample.WAISensor0Pressure = 3000 - (int)sample.Depth * 50; }
            var id = dataService.UpsertLogData("sw-clouddb", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(diveLog)), "dive.json");
            var cache = new LocalCache(dataService);
            var load = cache.LoadAllDivesAsync();
            while (!load.IsCompleted) UnityEngine.EngineLoop.RunFrame();

            // The diver clears tank 1's end pressure in the gas panel: the stored profile keeps an empty end pressure.
            var dive = cache.GetDiveLog(id);
            var tanks = Assets.Scripts.DiveLogs.Utils.Gases.TankProfileSerializer.ConvertStringToTankProfileData(dive.DiveLogDetails.TankProfileData.Value);
            Assert.Equal(("2800", "2400"), (tanks.TankData[0].StartPressurePSI, tanks.TankData[0].EndPressurePSI));
            tanks.TankData[0].EndPressurePSI = "";
            dive.DiveLogDetails.TankProfileData.Value = Assets.Scripts.DiveLogs.Utils.Gases.TankProfileSerializer.ConvertTankProfileToString(tanks);

            var sheet = Assets.Scripts.Printing.Model.DiveLogPrintingModelFactory.BuildDiveLogPrintingModel(dive, cache.GetDisplayableDiveLogRecords(id));
            Assert.Equal(I2.Loc.ScriptLocalization.dive_computer.not_applicable_abbreviation, sheet.TextFieldsDictionary["tank1_average_sac"]);
            dataService.CloseConnection();
        }
    }
}
#endif
