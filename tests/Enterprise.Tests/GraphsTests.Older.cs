/*
 * Exercises the older graph path and the dive-log statistics end to end. OlderGraphDive supplies a
 * six-sample square profile that the factory test and the GraphManager test both plot.
 * CacheWithDives builds a fresh database in its own temp folder, imports one UDDF dive per entry,
 * pumps EngineLoop frames until the cache has loaded, and only then writes site and buddy back
 * through the cache. The Unity-backed tests force EngineLoop.WireSerializedFields on and restore
 * the saved value in finally, since the flag is static and outlives each test.
 */
using Assets.OxyPlot.Scripts.VectrocityOxyplot.Series;
using Assets.QuabeRix.Modules.GraphRender;
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;
using Assets.QuabeRix.Modules.Graphs.GraphCore.Style;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.DiveLogStatistics.Common;
using Assets.Scripts.DiveLogStatistics.Desktop;
using Assets.Scripts.Graph;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.UI.ViewState;
using ExtendedCoreParserUtilities;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System;
using UnityEngine;
using Xunit;

namespace Enterprise.Tests
{
    // The older graph path and the statistics.
    public partial class GraphsTests
    {
        /// <summary>
        /// Both the context's SeriesColourMap and the GraphManager style asset are filled from this
        /// list, one entry per key with the same colour for every key, so colour plays no part in
        /// what the tests assert.
        /// </summary>
        internal static readonly string[] SeriesColourKeys = { "depth", "temp", "deco_fill", "gf", "ppO2", "ppHe", "ppN2", "O2Mv_low", "O2Mv_med", "O2Mv_high",
            "t0_pressure", "t1_pressure", "t0_xccr_pressure", "t1_xccr_pressure", "sac", "gasdensity", "gas_switches", "battery", "cns", "co2",
            "ascent_fill_pos", "ascent_fill_pos_deep", "ascent_fill_neg", "ascent_fill_neg_deep" };

        // A 50 s square profile at 10 s samples, metric, in open circuit on air then nitrox 32.
        internal static (DiveLog, List<DiveLogSample>) OlderGraphDive()
        {
            var dive = new DiveLog();
            // 10 000 ms matches the 10 s spacing of TimeSinceStartInSeconds set on the samples
            // below.
            dive.DiveLogHeader.SampleRateMs = 10000;
            dive.DiveLogHeader.SurfacePressure = 1013;
            dive.DiveLogHeader.DisplayMode = 1;
            // Six depths at i*10 s give times 0 to 50, which is why the desktop TIME axis maximum
            // is expected to be 50.
            var depths = new[] { 0f, 10f, 20f, 20f, 10f, 0f };
            // Per sample i: temperature 20-i, Gf99 10*i (0 to 50), CNS i. The O2 is 21 for i<3 and
            // 32 from i=3, giving the two gas marks "21/00" and "32/00". Only i=3 has a next stop,
            // at 3 m.
            var samples = depths.Select((depth, i) => new DiveLogSample { TimeSinceStartInSeconds = i * 10, Depth = depth, WaterTemperature = 20 - i,
                CurrentGasO2Percent = i < 3 ? 21 : 32, CircuitMode = 1, Gf99 = i * 10, CentralNervousSystemPercentage = i, NextStopDepth = i == 3 ? 3 : 0 }).ToList();
            return (dive, samples);
        }

        // The graph screen that GraphManager drives builds its plot through the desktop factory, and
        // the mobile layout through its own: each series carries the dive's values on its axis.
        [Fact]
        public void OlderGraphFactoriesPlotTheDiveForDesktopAndMobile()
        {
            var (dive, samples) = OlderGraphDive();
            // The context reuses the shared static AxesAssemblers and SeriesMap. It has an empty
            // grid-line style and axes settings with no visibility entries.
            var context = new DiveLogContextModel
            {
                AxesAssemblers = DiveLogCommonModelFactory.AxesAssemblers,
                SeriesMap = DiveLogCommonModelFactory.SeriesMap,
                DiveLog = dive,
                DiveLogRecords = samples,
                GridLineModel = Assets.Scripts.Graph.Style.GraphGridLineStyleData._empty,
                GraphAxesSettings = new GraphAxesSettings { AxesVisibilityStatus = new() },
                SeriesColourMap = SeriesColourKeys.ToDictionary(key => key, key => OxyColors.Blue)
            };

            // Series are found by their Y axis key, so each key used below must belong to exactly
            // one FormattedLineSeries, or Single throws.
            var desktop = DiveLogDesktopModelFactory.GetDiveLogModel(context);
            var depth = desktop.Series.OfType<FormattedLineSeries>().Single(series => series.YAxisKey == "DEPTH");
            Assert.Equal(new[] { 0.0, 10, 20, 20, 10, 0 }, depth.Points.Select(point => point.Y));
            // Desktop depth lines are 4 thick; the mobile build of the same context below is
            // expected at 1.
            Assert.Equal(4, depth.StrokeThickness);
            Assert.Equal(50, desktop.Axes.Single(axis => axis.Key == "TIME").Maximum);
            Assert.Equal(new[] { 0.0, 10, 20, 30, 40, 50 }, desktop.Series.OfType<FormattedLineSeries>().Single(series => series.YAxisKey == "GF99").Points.Select(point => point.Y));
            Assert.Equal(new[] { "21/00", "32/00" }, desktop.Annotations.OfType<PointAnnotation>().Select(mark => mark.Text));
            // Points[3] is the sample at 30 s, the only one with NextStopDepth 3.
            Assert.Equal(3, desktop.Series.OfType<DecoMessageAreaSeries>().Single().Points[3].Y);

            var mobile = DiveLogMobileModelFactory.GetDiveLogModel(context);
            Assert.Equal(1, mobile.Series.OfType<FormattedLineSeries>().Single(series => series.YAxisKey == "DEPTH").StrokeThickness);
            // SeriesMap is static, so the Battery entry's visibility is read from the same shared
            // map that both factories were given.
            Assert.False(DiveLogCommonModelFactory.SeriesMap["Battery"].IsVisible);
        }

        // A logbook of square dives imported from UDDF, one a month from January 2024, their site and
        // buddy then set as the details panel sets them.
        internal static (LocalCache, List<string>) CacheWithDives(params (string Site, string Buddy)[] dives)
        {
            // Each call gets its own folder named by a fresh GUID, so databases from separate
            // tests never share a file.
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            var dataService = new DataService(Path.Combine(dir, "dive_data.db"));
            // The schema is brought up to its minimum version before any dive is written.
            dataService.UpdateDbToMinVersion();
            var ids = new List<string>();
            for (var i = 0; i < dives.Length; i++)
            {
                // Six waypoints 10 s apart down to 20 m. Temperatures are in kelvin (293.15 minus
                // t), the unit UDDF uses.
                var waypoints = string.Concat(new[] { 0, 10, 20, 20, 10, 0 }.Select((depth, t) =>
                    $"<waypoint><depth>{depth}</depth><divetime>{t * 10}</divetime><temperature>{293.15 - t}</temperature></waypoint>"));
                // Dive i gets number i+1, month field i+1 and greatest depth 20+i, so every
                // imported dive differs in number, start and depth.
                var uddf = "<?xml version=\"1.0\" encoding=\"utf-8\"?><uddf xmlns=\"http://www.streit.cc/uddf/3.2/\" version=\"3.2.3\"><profiledata><repetitiongroup id=\"r1\">" +
                    $"<dive id=\"d{i}\"><informationbeforedive><divenumber>{i + 1}</divenumber><datetime>2024-{i + 1:00}-01T10:00:00</datetime></informationbeforedive>" +
                    $"<samples>{waypoints}</samples><informationafterdive><greatestdepth>{20 + i}</greatestdepth><diveduration>50</diveduration></informationafterdive></dive>" +
                    "</repetitiongroup></profiledata></uddf>";
                // UpsertLogData returns the stored dive's id. The ids keep the order of the dives
                // argument, which the details loop below relies on to pair each id with its site
                // and buddy.
                ids.Add(dataService.UpsertLogData("uddf", System.Text.Encoding.UTF8.GetBytes(uddf), "dive.uddf"));
            }
            var cache = new LocalCache(dataService);
            // Loading is asynchronous and advanced by engine frames, so frames run until the task
            // completes. Otherwise GetDiveLog below would run before the dives are in the cache.
            var load = cache.LoadAllDivesAsync();
            while (!load.IsCompleted) EngineLoop.RunFrame();
            for (var i = 0; i < dives.Length; i++)
            {
                // Details are read from the loaded cache, edited and written back through
                // UpdateDiveLogDetails.
                var details = cache.GetDiveLog(ids[i]).DiveLogDetails;
                details.Site.Value = dives[i].Site;
                details.Buddy.Value = dives[i].Buddy;
                cache.UpdateDiveLogDetails(details);
            }
            return (cache, ids);
        }

        // The statistics window opens on the dive-mode category; picking the site category groups
        // the dives by site, with the desktop rows on the desktop view and the mobile rows as Main
        // sets them up.
        [Fact]
        public void StatisticsWindowGroupsTheDivesByTheChosenCategory()
        {
            // The previous flag value is kept so the finally block can restore it even when an
            // assertion fails.
            var wire = EngineLoop.WireSerializedFields;
            EngineLoop.WireSerializedFields = true;
            try
            {
                // Three dives: two share a site, and the last two share a buddy.
                var (cache, _) = CacheWithDives(("Reef", "Ann"), ("Wreck", "Bob"), ("Reef", "Bob"));
                var view = new GameObject("Stats").AddComponent<DesktopDiveLogStatisticsView>();
                var controller = new DiveLogStatisticsController();
                // The controller is initialised with its row factory, cache and selection before
                // the view is set. The window is initialised with that controller and closed, so
                // Open starts from a closed state.
                controller.Initialize(new DesktopStatisticRowsFactory(), cache, new SelectionState());
                controller.SetView(view);
                var window = view.gameObject.AddComponent<StatsWindowController>();
                window.Initialize(controller);
                window.Close();

                window.Open();
                Assert.True(window.IsOpen());
                // The table text for the opening category is kept to show that picking another
                // category redraws it.
                var modeTable = view.Table.text;

                // Setting the dropdown value to Site's index in the categoriser names switches the
                // grouping. The table's first line, split on tabs, holds the group names.
                view.CategoryDropdown.value = CategoryFactory.GetCategorizerNames().IndexOf("Site");
                var header = view.Table.text.Split('\n')[0].Split('\t');
                Assert.Contains("Reef", header);
                Assert.Contains("Wreck", header);
                Assert.NotEqual(modeTable, view.Table.text);

                // Grouping by buddy over every dive (null passed to GetDiveLogList) is expected to
                // give group counts 3, 2 and 1 in that order.
                var byBuddy = CategoryFactory.CreateCategory("Buddy", cache.GetDiveLogList(null));
                Assert.Equal(new[] { 3, 2, 1 }, byBuddy.DiveLogsByCategory.Select(group => group.Count));
                var mobileRows = new MobileStatisticRowsFactory().CreateDefaultRows(byBuddy);
                // Every mobile row has exactly three cells, and the mobile factory yields a
                // different row count than the desktop one for the same category.
                Assert.All(mobileRows, row => Assert.Equal(3, row.Cells.Count));
                Assert.NotEqual(mobileRows.Count, new DesktopStatisticRowsFactory().CreateDefaultRows(byBuddy).Count);
            }
            finally
            {
                EngineLoop.WireSerializedFields = wire;
            }
        }

        // The older graph screen: GraphManager shows a dive through the desktop factory, shows only
        // the toggles its validity map allows, and a toggle switches its series. A free dive after a
        // dive with CO2 hides the CO2 toggle again.
        [Fact]
        public void GraphManagerDisplaysTheDiveWithTheTogglesItAllows()
        {
            // The saved flag value is restored in finally.
            var wire = EngineLoop.WireSerializedFields;
            EngineLoop.WireSerializedFields = true;
            try
            {
                // The root stays inactive while fields are set, so the GraphManager's start-up
                // runs only once the root is activated after everything is wired.
                var root = new GameObject("GraphManager");
                root.SetActive(false);
                var manager = root.AddComponent<GraphManager>();
                manager.gassesToggle.gameObject.AddComponent<MaterialUI.MaterialCheckbox>();
                var style = ScriptableObject.CreateInstance<Assets.QuabeRix.Modules.GraphRender.GraphScriptSO.GraphStyleModelSO>();
                style.GraphStyleModel = new GraphStyleModel();
                style.UDefaultColours = new List<Assets.Scripts.Graph.Styles.Scriptables.ColourItem>();
                style.UnitySeriesColourMap = new Assets.Scripts.Graph.Styles.Scriptables.KeyColourList
                {
                    Colours = SeriesColourKeys.Select(key => new Assets.Scripts.Graph.Styles.Scriptables.ColourItem { Key = key, Colour = Color.white }).ToList()
                };
                // Text and background colours share one black ColourItem.
                style.UTextColor = style.UBackgroundColor = new Assets.Scripts.Graph.Styles.Scriptables.ColourItem { Colour = Color.black };
                style.Margins = new Assets.QuabeRix.Modules.GraphRender.GraphScriptSO.MarginItem();
                manager._styleGraphSettings = style;
                manager._graphAxesSettingsSo = ScriptableObject.CreateInstance<Assets.QuabeRix.Modules.GraphRender.GraphScriptSO.GraphAxesSettingsSO>();
                manager._graphAxesSettingsSo.AxesSettings = new();
                var plotObject = new GameObject("PlotView");
                plotObject.SetActive(false);
                manager.PlotView = plotObject.AddComponent<Assets.Scripts.VectrocityOxyplot.PlotView.VectrocityPlotView>();
                root.SetActive(true);

                var (dive, samples) = OlderGraphDive();
                // DisplayMode 0 with this Oem and Product is a combination for which the CO2
                // toggle is expected to show.
                dive.DiveLogHeader.DisplayMode = 0;
                dive.DiveLogHeader.Oem = 13;
                dive.FinalLog.Product = 3;
                var done = false;
                // The callback receives the success flag. done stays false unless it is called
                // with true.
                manager.DisplayDiveGraph(dive, samples, ok => done = ok);

                Assert.True(done);
                var model = ((IPlotView)manager.PlotView).ActualModel;
                var depth = model.Series.OfType<FormattedLineSeries>().Single(series => series.YAxisKey == "DEPTH");
                Assert.Equal(new[] { 0.0, 10, 20, 20, 10, 0 }, depth.Points.Select(point => point.Y));
                Assert.True(depth.IsVisible);
                Assert.True(manager.co2Toggle.gameObject.activeSelf);
                // Temp starts hidden in the shared SeriesMap, and ToggleTempGraph flips it to
                // visible.
                Assert.False(DiveLogCommonModelFactory.SeriesMap["Temp"].IsVisible);
                manager.ToggleTempGraph();
                Assert.True(DiveLogCommonModelFactory.SeriesMap["Temp"].IsVisible);

                var (freeDive, freeSamples) = OlderGraphDive();
                // DisplayMode 7 on the same product, shown right after, hides the CO2 and gas
                // toggles and keeps temperature. So the toggles are worked out again for each dive
                // and not left over from the previous one.
                freeDive.DiveLogHeader.DisplayMode = 7;
                freeDive.FinalLog.Product = 3;
                manager.DisplayDiveGraph(freeDive, freeSamples);
                Assert.False(manager.co2Toggle.gameObject.activeSelf);
                Assert.False(manager.gassesToggle.gameObject.activeSelf);
                Assert.True(manager.tempToggle.gameObject.activeSelf);
            }
            finally
            {
                EngineLoop.WireSerializedFields = wire;
            }
        }
    }
}
