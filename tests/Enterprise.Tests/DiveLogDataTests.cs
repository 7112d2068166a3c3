#if DIVE_LOG_CACHE_IN_BUILD
using System.IO;
using System.Linq;
using System.Text;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.Persistence.LocalCache;
using ExtendedCoreParserUtilities;
using Newtonsoft.Json;
#endif
using System;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Xunit;

namespace Enterprise.Tests
{
    public class DiveLogDataTests
    {
        // A version 2 manifest record: dive 7, 2024-01-01 00:00:00 UTC to one hour later,
        // 42.5 m, log from 0x100 to 0x1E0, mode 1.
        private static byte[] ManifestRecordV2()
        {
            var bytes = new byte[32];
            void Word(int offset, uint value) { bytes[offset] = (byte)(value >> 8); bytes[offset + 1] = (byte)value; }
            void Quad(int offset, uint value) { Word(offset, value >> 16); Word(offset + 2, value & 0xFFFF); }
            Word(2, 7);
            Quad(4, 1704067200);
            Quad(8, 1704070800);
            Quad(12, 3600);
            Word(16, 425);
            Quad(20, 0x100);
            Quad(24, 0x1E0);
            bytes[30] = 1;
            bytes[31] = 2;
            return bytes;
        }

        [Fact]
        public void ManifestOfAnUnknownVersionIsRefused()
        {
            var bytes = ManifestRecordV2();
            bytes[31] = 9;

            Assert.Throws<NotSupportedException>(() => ManifestRecordParserDecider.Decide(bytes));
        }
    }

#if DIVE_LOG_CACHE_IN_BUILD
    // The cache jobs (native import, UDDF import, local cache) rest on DataService, which builds
    // once Settings (its analytics tracker, which needs Main and SWCApp) compiles; define
    // DIVE_LOG_CACHE_IN_BUILD then.
    [Collection("Engine")]
    public class DiveLogCacheTests
    {
        internal static byte[] PnfLog(int logVersion, int samples)
        {
            var records = new System.Collections.Generic.List<byte[]>();
            byte[] Record(byte type) { var r = new byte[32]; r[0] = type; records.Add(r); return r; }
            for (byte t = 0x10; t <= 0x17; t++) { var r = Record(t); if (t == 0x14) r[16] = (byte)logVersion; }
            for (int i = 0; i < samples; i++) { var r = Record(0x01); int d = (i + 1) * 50; r[1] = (byte)(d >> 8); r[2] = (byte)d; }
            for (byte t = 0x20; t <= 0x27; t++) Record(t);
            var f = Record(0xFF); f[1] = 0xFD; f[13] = 3;
            return records.SelectMany(x => x).ToArray();
        }

        private static void RunUntilDone(System.Threading.Tasks.Task task)
        {
            while (!task.IsCompleted) UnityEngine.EngineLoop.RunFrame();
            task.GetAwaiter().GetResult();
        }

        private const string UddfTwoDives =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?><uddf xmlns=\"http://www.streit.cc/uddf/3.2/\" version=\"3.2.3\">" +
            "<gasdefinitions><mix id=\"OC1:32/00\"><name>OC1</name><o2>0.32</o2><he>0</he></mix></gasdefinitions>" +
            "<divesite><site id=\"s1\"><name>Reef</name><geography><location>Bay</location></geography></site></divesite>" +
            "<profiledata><repetitiongroup id=\"r1\">{0}{1}</repetitiongroup></profiledata></uddf>";

        private static string UddfDive(string id, int number, int hour) =>
            $"<dive id=\"{id}\"><informationbeforedive><link ref=\"s1\"/><divenumber>{number}</divenumber>" +
            $"<datetime>2024-01-01T{hour:00}:00:00</datetime><surfacepressure>101300</surfacepressure></informationbeforedive><samples>" +
            "<waypoint><depth>5</depth><divetime>10</divetime><switchmix ref=\"OC1:32/00\"/><temperature>293.15</temperature></waypoint>" +
            "<waypoint><depth>30.5</depth><divetime>20</divetime><calculatedpo2>1.3</calculatedpo2></waypoint>" +
            "<waypoint><depth>3</depth><divetime>30</divetime></waypoint></samples>" +
            "<informationafterdive><greatestdepth>30.5</greatestdepth><diveduration>2400</diveduration>" +
            "<notes><para>Summary: calm reef dive</para></notes></informationafterdive></dive>";

        [Fact]
        public void UddfFileIsSplitImportedAndReadBack()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            var dataService = new DataService(Path.Combine(dir, "dive_data.db"));
            Assert.Equal(0, dataService.UpdateDbToMinVersion().Code);

            var parts = Assets.QuabeRix.Modules.UDDF.UDDFFormatting.UDDFFormatSplitter
                .Split(string.Format(UddfTwoDives, UddfDive("d1", 12, 10), UddfDive("d2", 13, 14))).ToList();
            Assert.Equal(2, parts.Count);
            var ids = parts.Select(part => dataService.UpsertLogData("uddf", part, "dives.uddf")).ToList();
            Assert.Equal("d1-1704103200", ids[0]);

            var cache = new LocalCache(dataService);
            RunUntilDone(cache.LoadAllDivesAsync());
            Assert.Equal(2, cache.GetDiveLogList(null).Count);
            var dive = cache.GetDiveLog(ids[1]);
            Assert.Equal(13, dive.DiveLogHeader.DiveNumber);
            Assert.Equal(32, dive.DiveLogHeader.OcGas0O2Percent);
            Assert.Equal(30.5f, dive.DiveLogFooter.MaxDiveDepth);
            Assert.Equal(2400, dive.DiveLogFooter.DiveTimeInSeconds);
            Assert.Equal("Reef", dive.DiveLogDetails.Site.Value);
            Assert.Equal("calm reef dive", dive.DiveLogDetails.Notes.Value);
            var samples = cache.GetRawDiveLogRecords(ids[1]);
            Assert.Equal(new[] { 5f, 30.5f, 3f }, samples.Select(sample => sample.Depth));
            Assert.All(samples, sample => Assert.Equal(32, sample.CurrentGasO2Percent));
            Assert.Equal(20, samples[2].WaterTemperature);
            // the surface pressure's pascals read as millibars; a waypoint's ppO2 is its own sample's
            Assert.Equal(1013, dive.DiveLogHeader.SurfacePressure);
            Assert.Equal(new[] { 0f, 1.3f, 1.3f }, samples.Select(sample => sample.AveragePPO2));
            // the file's metres and Celsius are what the header says they are
            Assert.Equal(((int)DiveLogModels.DepthUnit.Meters, (int)DiveLogModels.TempUnit.Celsius), (dive.DiveLogHeader.DepthUnitSystem, dive.DiveLogHeader.TempUnitSystem));

            // a file whose root names its version first and whose start time has a zone: it imports with the time as written
            var zoned = string.Format(UddfTwoDives, UddfDive("d3", 14, 10).Replace(":00:00<", ":00:00+02:00<"), "")
                .Replace("xmlns=\"http://www.streit.cc/uddf/3.2/\" version=\"3.2.3\"", "version=\"3.2.3\" xmlns=\"http://www.streit.cc/uddf/3.2/\"");
            var part = Assert.Single(Assets.QuabeRix.Modules.UDDF.UDDFFormatting.UDDFFormatSplitter.Split(zoned));
            Assert.Equal("d3-1704103200", dataService.UpsertLogData("uddf", part, "zoned.uddf"));
            dataService.CloseConnection();
        }

        [Fact]
        public void JsonFileThatIsNoDiveExportIsRefused()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            File.WriteAllText(file, "{\"Log\":null}");

            Assert.Null(new Assets.Scripts.FileFormats.Export.JSONImporter().ImportDives(file));
        }

        [Fact]
        public void ValuesDerivedFromTheSamplesAreCachedWhenTheDivesLoad()
        {
            var dataService = new DataService(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db"));
            dataService.UpdateDbToMinVersion();
            var diveLog = new DiveLog();
            diveLog.DiveLogHeader.ComputerSerialNumber = 0x1234;
            diveLog.DiveLogHeader.Timestamp = 1704067200;
            diveLog.DiveLogHeader.SampleRateMs = 10000;
            diveLog.DiveLogHeader.AI_Mode = 1;
            diveLog.DiveLogHeader.AI_T1_On = true;
            diveLog.FinalLog.LogVersion = 15;
            // depth, temperature, GF99, NDL, next stop time, O2 %, tank 1 pressure (psi)
            int[,] rows = { { 3, 22, 0, 99, 0, 32, 3000 }, { 10, 20, 10, 50, 0, 32, 2900 }, { 20, 18, 40, 12, 0, 32, 2700 },
                            { 10, 18, 60, 5, 3, 32, 2500 }, { 3, 20, 80, 8, 1, 50, 2300 }, { 0, 22, 50, 99, 0, 50, 2200 } };
            diveLog.DiveLogSamples = Enumerable.Range(0, 6).Select(i => new DiveLogSample
            {
                Depth = rows[i, 0], WaterTemperature = rows[i, 1], Gf99 = rows[i, 2], CurrentNoDecoLimit = rows[i, 3],
                NextStopTime = rows[i, 4], CurrentGasO2Percent = rows[i, 5], CircuitMode = 1, WAISensor0Pressure = rows[i, 6]
            }).ToList();
            var id = dataService.UpsertLogData("sw-clouddb", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(diveLog)), "dive.json");

            var cache = new LocalCache(dataService);
            RunUntilDone(cache.LoadAllDivesAsync());

            var derived = cache.GetDiveLog(id).InterpretedLogData;
            Assert.Equal(9.2f, derived.AverageDepth, 3);
            Assert.Equal((18f, 22f), (derived.MinTemp, derived.MaxTemp));
            Assert.Equal((80, 5, 3), ((int)derived.PeakEndGF99, (int)derived.LowestNDL, (int)derived.MaxDecoObligation));
            var tanks = Assets.Scripts.DiveLogs.Utils.Gases.TankProfileSerializer.ConvertStringToTankProfileData(cache.GetDiveLog(id).DiveLogDetails.TankProfileData.Value);
            Assert.Equal(new[] { (32, 0f, 40f), (50, 40f, 60f) }, tanks.GasProfiles.Select(gas => (gas.O2Percent, gas.StartTimeInSeconds, gas.EndTimeInSeconds)));
            Assert.Equal(4, tanks.TankData.Count);
            var tank = tanks.TankData[0];
            Assert.Equal(("3000", "2300", 32), (tank.StartPressurePSI, tank.EndPressurePSI, tank.GasProfile.O2Percent));
            dataService.CloseConnection();
        }

        [Fact]
        public void CacheStartsOnARebuiltDatabaseAndKeepsEachDivesDetailTimestamps()
        {
            UnityEngine.Application.DataRoot = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // A database whose version table refuses the upgrade's version row.
            var path = Path.Combine(RalbeVia.UserAccountsPersistence.DefaultUsersPath, "loadinguser", "dive_data.db");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var old = new DataService(path);
            old.UpdateDbToMinVersion();
            old.Connection.Execute("DROP TABLE SWC_TableVersion");
            old.Connection.Execute("CREATE TABLE SWC_TableVersion (Id integer, DbVersion integer, Updated integer, Owner varchar NOT NULL)");
            Assert.Equal(1, old.UpdateDbToMinVersion().Code);
            old.CloseConnection();

            var dataService = (DataService)LocalCacheInitializer.CreateNewLocalCache(new QuabeRix.Neptune.NSQLLite.SQLiteConnectionReference()).GetActiveDataService();
            var details = new[] { 1, 2 }.Select(number =>
            {
                var diveLog = new DiveLog();
                diveLog.DiveLogHeader.ComputerSerialNumber = 0x1234;
                diveLog.DiveLogHeader.Timestamp = 1704067200u + (uint)number * 7200u;
                diveLog.DiveLogSamples = new System.Collections.Generic.List<DiveLogSample> { new DiveLogSample { Depth = 5 } };
                var edit = new DiveLogDetails(dataService.UpsertLogData("sw-clouddb", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(diveLog)), "dive.json"));
                edit.Notes.Value = "dive " + number;
                edit.Notes.UpdateTimestamp(new DateTime(2024, 2, number, 0, 0, 0, DateTimeKind.Utc));
                return edit;
            }).ToList();
            dataService.AddOrUpdateDiveLogDetails(details, new[] { DateTime.UtcNow, DateTime.UtcNow });

            var reloaded = new LocalCache(dataService);
            RunUntilDone(reloaded.LoadAllDivesAsync());
            Assert.Equal(new[] { 1, 2 }, details.Select(edit => reloaded.GetDiveLog(edit.DiveID).DiveLogDetails.Notes)
                .Select(notes => notes.Value == "dive " + notes.Timestamp.Value.Day ? notes.Timestamp.Value.Day : 0));
            Assert.Equal(2, reloaded.GetDiveLogList(null).Count);
            dataService.CloseConnection();
        }

        [Fact]
        public void StoredDiveRowKeepsErrorAcknowledgementsStackTimesAndDepthAlert()
        {
            var dataService = new DataService(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db"));
            dataService.UpdateDbToMinVersion();
            var diveLog = new DiveLog();
            diveLog.DiveLogHeader.ComputerSerialNumber = 0x1234;
            diveLog.DiveLogHeader.Timestamp = 1704067200;
            diveLog.DiveLogHeader.ErrorFlags0 = new System.Collections.Generic.List<bool> { false, true };
            diveLog.DiveLogHeader.ErrorAcks0 = new System.Collections.Generic.List<bool> { true, false };
            (diveLog.DiveLogHeader.TotalOnTimeInSeconds, diveLog.DiveLogHeader.TotalStackTimeInSeconds, diveLog.DiveLogHeader.RemainingStackTimeInSeconds) = (100, 200, 50);
            (diveLog.DiveLogHeader.DepthAlertEnabled, diveLog.DiveLogHeader.DepthAlertValue) = (1, 30);
            diveLog.DiveLogFooter.ErrorAcks0 = new System.Collections.Generic.List<bool> { false, true };
            (diveLog.DiveLogFooter.TotalStackTimeInSeconds, diveLog.DiveLogFooter.RemainingStackTimeInSeconds) = (260, 40);
            dataService.AddOrUpdateDiveLogAndDetailsWithUTCNow(diveLog);

            var stored = Assert.Single(dataService.GetHydratedDiveLogs(new[] { diveLog.GetDiveID() }));

            Assert.Equal(new[] { true, false }, stored.DiveLogHeader.ErrorAcks0);
            Assert.Equal((100, 200, 50), (stored.DiveLogHeader.TotalOnTimeInSeconds, stored.DiveLogHeader.TotalStackTimeInSeconds, stored.DiveLogHeader.RemainingStackTimeInSeconds));
            Assert.Equal(30f, stored.DiveLogHeader.DepthAlertValue);
            Assert.Equal(new[] { false, true }, stored.DiveLogFooter.ErrorAcks0);
            Assert.Equal((260, 40), (stored.DiveLogFooter.TotalStackTimeInSeconds, stored.DiveLogFooter.RemainingStackTimeInSeconds));
            dataService.CloseConnection();
        }

        [Fact]
        public void AlbeviaDiveCachesBuoyancyRmvAndPressureAndItsModeFollowsTheBladder()
        {
            var dataService = new DataService(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db"));
            dataService.UpdateDbToMinVersion();
            var diveLog = new DiveLog();
            diveLog.DiveLogHeader.ComputerSerialNumber = 0x1234;
            diveLog.DiveLogHeader.Timestamp = 1704067200;
            diveLog.DiveLogHeader.SampleRateMs = 2000;
            diveLog.DiveLogHeader.Mode = CoreParserUtilities.Enums.DiveMode.Albevia;
            // depth, buoyancy (g), RMV (1/100 l/min; 0xFFF5 is a message), bladder pressure
            int[,] rows = { { 3, 500, 1850, 200 }, { 10, -200, 0xFFF5, 190 }, { 10, 300, 2000, 180 }, { 3, 100, 0, 170 } };
            diveLog.DiveLogSamples = Enumerable.Range(0, 4).Select(i => new DiveLogSample
                { Depth = rows[i, 0], AlbeviaBuoyancyGrams = rows[i, 1], AlbeviaRMV = rows[i, 2], WAISensor0Pressure = rows[i, 3] }).ToList();
            var id = dataService.UpsertLogData("sw-clouddb", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(diveLog)), "dive.json");
            var cache = new LocalCache(dataService);
            RunUntilDone(cache.LoadAllDivesAsync());

            var derived = cache.GetDiveLog(id).InterpretedLogData;
            Assert.Equal((200, -200, 500, 175), ((int)derived.AlbeviaMaxPressure, (int)derived.AlbeviaMinBuoyancy, (int)derived.AlbeviaMaxBuoyancy, (int)derived.AlbeviaAverageBuoyancy));
            Assert.Equal((18.5f, 20f), (derived.AlbeviaMinRMV, derived.AlbeviaMaxRMV));
            dataService.CloseConnection();

            // Pumping from 3 to 4.5 bar: the bladder shrinks adiabatically and warms.
            var mode = new Assets.QuabeRix.Modules.OEMs.Albevia.AlbeviaAlgorithm.Models.AlbeviaModeData();
            Assets.QuabeRix.Modules.OEMs.Albevia.AlbeviaAlgorithm.AlbeviaMode.Init(mode, 2, 10, 0.9, 0.91, 470, 1025);
            Assets.QuabeRix.Modules.OEMs.Albevia.AlbeviaAlgorithm.AlbeviaMode.ProcessSample(mode, 0, 0, 3, 300);
            Assert.Equal(100, Assets.QuabeRix.Modules.OEMs.Albevia.AlbeviaAlgorithm.AlbeviaMode.AlbeviaModeAirRemainingPercentage(mode), 6);
            Assets.QuabeRix.Modules.OEMs.Albevia.AlbeviaAlgorithm.AlbeviaMode.ProcessSample(mode, 2, 5, 4.5, 300);
            Assert.Equal(Assets.QuabeRix.Modules.OEMs.Albevia.DiveLogSamples.Models.AlbeviaPumpStatus.PUMPING, mode.PumpStatus);
            Assert.Equal(96.3, Assets.QuabeRix.Modules.OEMs.Albevia.AlbeviaAlgorithm.AlbeviaMode.AlbeviaModeAirRemainingPercentage(mode), 1);
        }

        [Fact]
        public void NeptuneStoresKeepCommittedObjectsUntilDeleted()
        {
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            var reference = new QuabeRix.Neptune.NSQLLite.SQLiteConnectionReference(Path.Combine(dir, "user.db"));
            var sql = new QuabeRix.Neptune.NSQLLite.SWCNSQL(reference).NSQL;
            // a save before its table is made ends with the store's error, and the batches behind it are let go, not waited for
            var table = new quaritor.Neptune.NeptuneTable(new quaritor.Neptune.Pipeline.NeptunePipeline(
                new quaritor.Neptune.Integrations.Sync.SyncDeltaCommitBehaviour(sql)) { TerminateOnException = true, BatchSize = 1 });
            var failed = System.Threading.Tasks.Task.Run(() => table.Commit(new System.Collections.Generic.List<quaritor.Neptune.Integrations.Sync.SyncableMeta> { Meta("x", "gear"), Meta("y", "gear"), Meta("z", "gear") }));
            Assert.True(failed.Wait(TimeSpan.FromSeconds(30)) && failed.Result.HasError);
            sql.Connection.CreateTable<quaritor.Neptune.Integrations.Sync.SyncableMeta>();
            var files = new quaritor.Neptune.Stores.Files.JsonFileStore(Directory.CreateDirectory(Path.Combine(dir, "json")).FullName);
            T Wait<T>(System.Threading.Tasks.Task<T> task) { while (!task.IsCompleted) UnityEngine.EngineLoop.RunFrame(); return task.Result; }
            quaritor.Neptune.Integrations.Sync.SyncableMeta Meta(string id, string table) => new() { Id = id, NId = id, TableName = table };

            foreach (quaritor.Neptune.INeptuneStore store in new quaritor.Neptune.INeptuneStore[] { sql, files })
            {
                Wait(store.CommitAsync(new System.Collections.Generic.List<quaritor.Neptune.Integrations.Sync.SyncableMeta> { Meta("a", "dive_site"), Meta("b", "dive_site") }));
                if (store == sql)
                {
                    var again = Wait(store.CommitAsync(new System.Collections.Generic.List<quaritor.Neptune.Integrations.Sync.SyncableMeta> { Meta("a", "gear"), Meta("c", "gear") }));
                    Assert.Equal(("a", "c"), (Assert.Single(again.Updated).Id, Assert.Single(again.Added).Id));
                    Assert.Equal("gear", Assert.Single(Wait(store.GetAsync<quaritor.Neptune.Integrations.Sync.SyncableMeta>(new() { "a" })).Items).TableName);
                }
                Wait(store.DeleteAsync<quaritor.Neptune.Integrations.Sync.SyncableMeta>(new() { "a" }));
                Assert.DoesNotContain("a", Wait(store.GetNIds<quaritor.Neptune.Integrations.Sync.SyncableMeta>()));
                Assert.Equal("dive_site", Assert.Single(Wait(store.GetAsync<quaritor.Neptune.Integrations.Sync.SyncableMeta>(new() { "b" })).Items).TableName);
            }
            reference.Close();
        }
    }
#endif
}
