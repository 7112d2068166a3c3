/*
 * Tests the dive graph in three ways: through a scene wired by hand in DiveGraphScene, through the
 * running desktop app driven by scripted input, and by calling its converters, assemblers and
 * instruction factory directly on plot models. SquareDive supplies a fixed 10-minute profile that
 * most tests share, so its depths and times are what the assertions count and compare. Field and
 * SetField reach private serialized fields by reflection, and setup sets them before components
 * start. VectorCanvas.Lines and EngineLoop.WireSerializedFields are static, so each scene clears
 * the lines and restores the flag; the xUnit collection keeps these tests from running in parallel
 * with others in it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Assets.QuabeRix.Modules.Graph.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graph.DiveGraph.GraphRender.Renderers;
using Assets.QuabeRix.Modules.Graph.DiveGraph.Overlays;
using Assets.QuabeRix.Modules.Graphs.DiveGraph;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.DataSelection;
using Assets.QuabeRix.Modules.Graphs.GraphCore.Style;
using Assets.QuabeRix.TELBETEC.Buttons;
using Assets.QuabeRix.TELBETEC.Columns;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.Graph.Styles.Scriptables;
using Assets.Scripts.Source.OxyPlot.Rendering.RenderContext;
using UnityEngine;
using UnityEngine.UI;
using Vectrosity;
using System.Linq;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.OxyplotFramework.AnnotationAxesAssemblers;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.VectrocityRenderDetails;
using Assets.QuabeRix.Modules.OEMs.Albevia;
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using Xunit;

namespace Enterprise.Tests
{
    [Collection("Engine")]
    public partial class GraphsTests
    {
        // A dive picked in the list: its depth profile is drawn point by point through the
        // Vectrosity lines with time and depth labels; the temperature toggle adds its line and
        // takes it away again.
        [Fact]
        public void DiveGraphDrawsTheDiveAndTogglesASeries()
        {
            // Building the scene clears VectorCanvas.Lines, so the line counts below see only this
            // graph's lines.
            var graph = new DiveGraphScene();
            // SquareDive(30) holds 61 profile samples plus one inserted tag sample; the depth line
            // is looked up as a 61-point line, so the tag sample does not add a point to it.
            var dive = SquareDive(30);
            // DisplayDives takes two parallel lists: the dives, and the sample list for the dive
            // at the same index.
            graph.Panel.DisplayDives(new List<DiveLog> { dive }, new List<List<DiveLogSample>> { dive.DiveLogSamples.ToList() });

            // Exactly one of the drawn 61-point lines must pass IsProfile, which is the depth
            // line.
            var depth = Assert.Single(graph.Lines(61), IsProfile);
            // The first sample (0 s) is drawn left of the last (600 s), so time runs to the right.
            Assert.True(depth.drawnPoints[0].x < depth.drawnPoints[60].x);
            // Superset checks that the expected labels are among the canvas texts; other texts may
            // be present too.
            Assert.Superset(new HashSet<string> { "0:00", "10:00", "Depth [m]", "Max depth" }, new HashSet<string>(graph.Texts()));
            // The count is taken before the toggle, so the next asserts measure only the
            // temperature line being added and removed.
            var lines = graph.Lines(61).Count;
            // The first toggle group's buttons follow the order of StandardSeriesTypes, so the
            // index of Temperature in that array picks its button.
            var temperatureToggle = graph.Buttons(graph.ToggleGroups[0].GetComponent<TELBETEC_ToggleColumn>())[Array.IndexOf(GraphSeriesToggleCategories.StandardSeriesTypes, Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType.Temperature)];
            temperatureToggle.onClick.Invoke();
            Assert.Equal(lines + 1, graph.Lines(61).Count);
            // A second click turns the series off, and the count returns to its value before the
            // first click.
            temperatureToggle.onClick.Invoke();
            Assert.Equal(lines, graph.Lines(61).Count);
        }

        // Two dives: side by side in Standard, one after the other in Sequential (each with its
        // "Dive #" marker), and as maximum, average and minimum lines in Range. Their events are
        // back at 5:00 when Standard is picked again.
        [Fact]
        public void DiveGraphShowsSeveralDivesStandardSequentialAndRange()
        {
            var graph = new DiveGraphScene();
            var dives = new List<DiveLog> { SquareDive(30), SquareDive(20) };
            // The second dive is 20 m deep against the first's 30 m, so the two profiles can be
            // told apart by depth.
            graph.Panel.DisplayDives(dives, dives.Select(d => d.DiveLogSamples.ToList()).ToList());
            // In the first analysis column, button 0 selects Standard, 1 Sequential and 2 Range,
            // as the clicks below use them.
            var comparison = graph.Buttons(graph.AnalysisColumns[0]);
            var standard = graph.Lines(61).Where(IsProfile).ToList();
            Assert.Equal(2, standard.Count);
            // In Standard both dives start at time 0 on a shared axis, so their last samples (600
            // s each) land on the same x.
            Assert.Equal(standard[0].drawnPoints[60].x, standard[1].drawnPoints[60].x);

            // Sequential places the second dive after the first on the time axis.
            comparison[1].onClick.Invoke();
            // Sorting by the first point's x puts the earlier-placed dive first.
            var sequential = graph.Lines(61).Where(IsProfile).OrderBy(l => l.drawnPoints[0].x).ToList();
            Assert.Equal(2, sequential.Count);
            // The later dive's first point lies right of the earlier dive's last point, so the two
            // do not overlap.
            Assert.True(sequential[1].drawnPoints[0].x > sequential[0].drawnPoints[60].x);
            // The marker text comes from DiveNumber, which SquareDive sets to the maximum depth,
            // giving "Dive #30" and "Dive #20".
            Assert.Superset(new HashSet<string> { "Dive #30", "Dive #20" }, new HashSet<string>(graph.Texts()));

            // Range replaces the two profiles with three lines: maximum, average and minimum.
            comparison[2].onClick.Invoke();
            // Ordering by the y of point 30 (the bottom at 300 s) separates the three lines by
            // depth there: 30, 25 and 20 m.
            var range = graph.Lines(61).Where(IsProfile).OrderBy(l => l.drawnPoints[30].y).ToList();
            Assert.Equal(3, range.Count);
            // At point 0 both dives are at the surface, so the extreme lines start at the same y.
            Assert.Equal(range[0].drawnPoints[0].y, range[2].drawnPoints[0].y);
            // At the bottom the first two lines in that order differ, so the range has width
            // there.
            Assert.NotEqual(range[0].drawnPoints[30].y, range[1].drawnPoints[30].y);

            // Back to Standard, which must undo the sequential offset.
            comparison[0].onClick.Invoke();
            // The tag sample sits at 300 s in SquareDive, so every "Tag" annotation must be back
            // at x = 300 once the offset is removed.
            Assert.All(graph.Render.ActualModel.Annotations.OfType<OxyPlot.Annotations.LineAnnotation>().Where(a => a.Text.StartsWith("Tag")), a => Assert.Equal(300, a.X));

            // two short dives (2:30 and 1:00): the shared time axis still spans the longer one
            foreach (var (dive, seconds) in dives.Zip(new[] { 2.5f, 1f }))
                foreach (var sample in dive.DiveLogSamples) sample.TimeSinceStartInSeconds *= seconds / 10;
            // After scaling by 2.5/10 and 1/10, the 600-second dives end at 150 s and 60 s and are
            // displayed again.
            graph.Panel.DisplayDives(dives, dives.Select(d => d.DiveLogSamples.ToList()).ToList());
            // The shared TIME axis must reach at least 150 s, the end of the longer dive, not stop
            // at the shorter one's 60 s.
            Assert.True(graph.Render.ActualModel.Axes.Single(a => a.Key == "TIME").ActualMaximum >= 150);
        }

        // The dive graph from AppHost's lines: hovering shows the sample under the pointer (its time, depth and Gf99); the keys
        // zoom (PageUp) and pan (Right) the view and Home resets it, the wheel zooms around the pointer; the drag toggle and a
        // drag select a time range whose maximum, minimum and average depth show.
        [Fact]
        public void DiveGraphFromTheAppHoverKeysAndDragSelection()
        {
            var dive = SquareDive(30);
            // The header rate of 10000 ms matches the 10-second spacing of the SquareDive samples.
            dive.DiveLogHeader.SampleRateMs = 10000;
            // Samples without RawBytes (not the tag sample) get Gf99 equal to their index, e.g. 12
            // for the sample at 120 s, so the tooltip's Gf99 shows which sample is hovered.
            foreach (var taken in dive.DiveLogSamples.Where(s => s.RawBytes == null)) taken.Gf99 = (int)taken.TimeSinceStartInSeconds / 10;
            // Gives the app's data folder holding the dive, and the UI path of the dive's row to
            // click.
            var (data, row) = DesktopAccountWithADive(dive);
            // UI path of the analysis overlay; the drag toggle button is addressed below it.
            const string analysis = "Main/_diveDisplayPanelController/DiveGraphPanel/_diveGraphDisplayController/_menuOverlayMenus/_analysisMenuOverlay";
            // Each "tree" dumps the UI tree, after hover, PageUp, RightArrow, Home, the wheel and
            // the drag in that order; "frames n" lets the app run n frames so the view updates
            // before the next dump.
            var output = AppTests.RunApp("--desktop", data, "frames 300", "click " + row, "frames 100",
                "mouse 930 540", "frames 3", "tree", "key PageUp", "frames 3", "tree", "key RightArrow", "frames 3", "tree", "key Home", "frames 3", "tree",
                "wheel 1", "frames 3", "tree", "key Home", "click " + analysis + "/_graphDataToggleColumns1/_columnToggleButtons1/_button",
                "mouse 930 540 0 down", "frames 3", "mouse 990 540", "frames 3", "tree", "mouse 990 540 0 up");
            // Every tree dump contains this separator line, so pieces 1 to 6 of the split line up
            // with the six "tree" commands and piece 0 is the output before the first dump.
            var trees = output.Split("\nInternetVerifier\n");
            // Reads the line of text placed under the tooltip's clone in a tree dump; an empty
            // string comes back if no tooltip is shown.
            string Hover(string tree) => System.Text.RegularExpressions.Regex.Match(tree, @"TooltipPrefab\(Clone\)\n +Text: (.*)").Groups[1].Value;
            // A label matches only if its whole text equals the time, since the check includes the
            // line end.
            bool Labelled(string tree, string time) => tree.Contains("LabelPrefab: " + time + "\n");

            // the hovered sample is the one taken at the time shown (one every 10 s, 3 m deeper each, its Gf99 its count)
            var hovered = System.Text.RegularExpressions.Regex.Match(Hover(trees[1]), @"^0:00:(\d\d) .*Depth: </color>([\d.]+) .*Gf99: </color>(\d+) ");
            // Rounding to the nearest 10 s gives the sample index; e.g. "0:00:20" gives sample 2.
            var sample = (int)Math.Round(int.Parse(hovered.Groups[1].Value) / 10.0);
            // On the descent depth is 30 × i / 10 = 3i, so sample 2 must show "6.0";
            // InvariantCulture keeps the decimal point a point.
            Assert.Equal((sample * 3).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture), hovered.Groups[2].Value);
            // Gf99 was set to the sample index above, so sample 2 must show "2".
            Assert.Equal(sample.ToString(), hovered.Groups[3].Value);
            // PageUp zooms in past both time labels, Right moves the view later, Home resets it
            Assert.True(Labelled(trees[1], "0:00") && Labelled(trees[1], "10:00"));
            // After PageUp the zoomed view shows neither end label.
            Assert.False(Labelled(trees[2], "0:00") || Labelled(trees[2], "10:00"));
            // After RightArrow the view has moved later: 10:00 is in view again and 0:00 is not.
            Assert.True(Labelled(trees[3], "10:00") && !Labelled(trees[3], "0:00"));
            Assert.True(Labelled(trees[4], "0:00") && Labelled(trees[4], "10:00"));
            // Home restores the first view, so the unchanged pointer hovers the same sample with
            // the same text.
            Assert.Equal(Hover(trees[1]), Hover(trees[4]));
            // the wheel zooms in around the pointer: the time under it stays
            Assert.False(Labelled(trees[5], "10:00"));
            // The first seven characters are the "0:00:ss" time, so the sample time under the
            // pointer is unchanged by the wheel zoom.
            Assert.Equal(Hover(trees[1]).Substring(0, 7), Hover(trees[5]).Substring(0, 7));
            // the drag from the hovered sample to 8:30 reads the depths in between
            Assert.Contains("Maximum abbreviation: 30,  Minimum abbreviation: 15", trees[6]);
            Assert.Contains("Average abbreviation: 29", trees[6]);
            // No exception text may appear anywhere in the app's output.
            Assert.DoesNotContain("Exception", output);
        }

        // The older graph panel that the mobile dive details call: GraphPanel.DisplayDive builds
        // the plot through GraphDataManager and the VectrocityPlotView draws it on the next frame;
        // its temperature toggle shows the temperature line.
        [Fact]
        public void OlderGraphPanelDrawsTheDiveAndTogglesASeries()
        {
            // The flag is saved, turned off while this panel is assembled by hand with SetField,
            // and restored once setup is done.
            var wiring = EngineLoop.WireSerializedFields;
            EngineLoop.WireSerializedFields = false;
            // Cleared so the counts below see only lines drawn by this panel.
            VectorCanvas.Lines.Clear();
            var root = new GameObject("GraphPanel");
            // Under Unity, components on an inactive object do not start until it is activated, so
            // all fields are set before the activation further down.
            root.SetActive(false);
            var view = new GameObject("GraphView", typeof(RectTransform));
            view.transform.SetParent(root.transform, false);
            // The package carries the canvas, display rect, mask and prefabs that the plot view
            // and info panel draw with.
            var package = view.AddComponent<VectrosityReferencePackage>();
            package.VectorCanvas = DiveGraphScene.Child<Canvas>("Canvas", view.transform);
            package.GraphDisplayRect = package.anchorRectTransform = DiveGraphScene.Child<RectTransform>("Display", package.VectorCanvas.transform);
            package.GraphDisplayRect.sizeDelta = new Vector2(800, 400);
            package.Mask = DiveGraphScene.Child<Canvas>("Mask", package.GraphDisplayRect).gameObject;
            package.Mask.AddComponent<Mask>();
            package.LabelPrefab = new GameObject("Label", typeof(RectTransform), typeof(Text));
            package.TooltipPrefab = new GameObject("Tooltip", typeof(RectTransform));
            // The tooltip prefab gets a Text child to hold its text.
            DiveGraphScene.Child<Text>("TooltipText", package.TooltipPrefab.transform);
            package.CursorPrefab = new GameObject("Cursor", typeof(RectTransform));
            package.PolygonPrefab = new GameObject("Polygon", typeof(RectTransform), typeof(Assets.OxyPlot.Scripts.Source.OxyPlot.Rendering.RenderContext.CanvasRendererMeshDecorator));
            SetField(view.AddComponent<Assets.Scripts.Graph.VectrocityOxyplot.PlotView.VectrocityInfoPanel.VectrocityInfoPanel>(), "_vectrosityReferencePackage", package);
            var plotView = view.AddComponent<Assets.Scripts.VectrocityOxyplot.PlotView.VectrocityPlotView>();
            plotView.VectrosityReferencePackage = package;
            plotView.anchorRectTransform = package.GraphDisplayRect;
            // GraphView is given the plot view through its private field on the next line.
            var graphView = view.AddComponent<Assets.QuabeRix.Modules.Graph.Views.GraphView>();
            SetField(graphView, "_vectrocityPlotView", plotView);
            // A style asset with white colours throughout; the test compares lines and texts, not
            // colours.
            var style = ScriptableObject.CreateInstance<Assets.QuabeRix.Modules.GraphRender.GraphScriptSO.GraphStyleModelSO>();
            style.GraphStyleModel = new GraphStyleModel();
            style.UDefaultColours = new List<ColourItem> { new ColourItem { Colour = Color.white } };
            style.UTextColor = style.UBackgroundColor = new ColourItem { Colour = Color.white };
            style.Margins = new Assets.QuabeRix.Modules.GraphRender.GraphScriptSO.MarginItem();
            style.UnitySeriesColourMap = new KeyColourList();
            // A colour for each series key plus the extra names listed; Distinct keeps any key
            // from being added twice.
            foreach (var key in Assets.QuabeRix.Modules.Graph.Models.GeneralGraphSeriesDictionaries.GraphColourKeys.Values.Concat(new[] { "ppO2", "ppHe", "ppN2", "O2Mv_low", "O2Mv_med", "O2Mv_high",
                "t0_pressure", "t1_pressure", "t0_xccr_pressure", "t1_xccr_pressure", "ascent_fill_neg", "ascent_fill_neg_deep", "ascent_fill_pos", "ascent_fill_pos_deep" }).Distinct())
                style.UnitySeriesColourMap.Colours.Add(new ColourItem { Key = key, Colour = Color.white });
            SetField(graphView, "_graphStyleModelSO", style);
            var axes = ScriptableObject.CreateInstance<Assets.QuabeRix.Modules.GraphRender.GraphScriptSO.GraphAxesSettingsSO>();
            // Two axes: Time at the bottom and Depth on the left, each titled by its enum name.
            axes.AxesSettings = new[] { (Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType.Time, OxyPlot.Axes.AxisPosition.Bottom), (Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType.Depth, OxyPlot.Axes.AxisPosition.Left) }.Select(axis =>
            {
                var item = ScriptableObject.CreateInstance<Assets.QuabeRix.Modules.GraphRender.GraphScriptSO.GraphAxesDisplaySettingSO>();
                item.AxisDisplaySettings = new Assets.QuabeRix.Modules.GraphRender.AxisDisplaySettings { Axis = axis.Item1, AxisPosition = axis.Item2, Title = axis.Item1.ToString(), IsTitleVisible = true, IsAxisVisible = true };
                item.TitleColour = item.TextColour = item.AxislineColour = item.TicklineColour = new ColourItem { Colour = Color.white };
                return item;
            }).ToList();
            SetField(graphView, "_graphAxesSettingsSO", axes);
            // A toggle object carrying a Toggle and a MaterialCheckbox, placed under the root next
            // to the graph.
            var toggle = new GameObject("TemperatureToggle", typeof(RectTransform), typeof(Toggle), typeof(MaterialUI.MaterialCheckbox));
            toggle.transform.SetParent(root.transform, false);
            var toggleField = toggle.AddComponent<Assets.QuabeRix.Modules.Graph.Views.GraphToggleField>();
            // This toggle field stands for the temperature series.
            SetField(toggleField, "_seriesType", Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType.Temperature);
            SetField(toggleField, "_colourList", new KeyColourList());
            SetField(toggleField, "_label", DiveGraphScene.Child<Text>("Label", toggle.transform));
            var toggles = root.AddComponent<Assets.QuabeRix.Modules.Graph.Views.GraphToggles>();
            SetField(toggles, "_graphToggleFields", new[] { toggleField });
            var panel = root.AddComponent<Assets.QuabeRix.Modules.Graph.Controllers.GraphPanel>();
            SetField(panel, "_graphView", graphView);
            SetField(panel, "_graphToggles", toggles);
            // A bare object serves as the panel's disabled overlay.
            SetField(panel, "_graphDisabledOverlay", new GameObject("GraphDisabled"));
            // Activating the root starts the components with every field already set.
            root.SetActive(true);
            EngineLoop.WireSerializedFields = wiring;
            var dive = SquareDive(30);

            // DisplayDive only builds the plot; the frame after it is when the plot view draws it.
            panel.DisplayDive(dive, dive.DiveLogSamples.ToList());
            EngineLoop.RunFrame();

            // Captured before the toggle so the later count can be compared with it.
            var lines = VectorCanvas.Lines.Where(l => l.active && l.drawnPoints.Count == 61).ToList();
            Assert.Single(lines, IsProfile);
            // The expected texts are the two time labels and 30, the square dive's bottom depth.
            Assert.Superset(new HashSet<string> { "0:00", "10:00", "30" }, new HashSet<string>(root.GetComponentsInChildren<Text>().Select(t => t.text)));
            // The toggle is flipped from whatever state it started in; the expected count below
            // depends on the new state.
            toggle.GetComponent<Toggle>().isOn = !toggle.GetComponent<Toggle>().isOn;
            EngineLoop.RunFrame();
            // Turning on adds one 61-point line (+1), turning off removes one (−1).
            Assert.Equal(lines.Count + (toggle.GetComponent<Toggle>().isOn ? 1 : -1), VectorCanvas.Lines.Count(l => l.active && l.drawnPoints.Count == 61));
            // Flipped back so the toggle ends in its starting state.
            toggle.GetComponent<Toggle>().isOn = !toggle.GetComponent<Toggle>().isOn;
        }

        /// <summary>A drawn dive profile: down, flat bottom, back to the surface.</summary>
        private static bool IsProfile(VectorLine line) =>
            line.drawnPoints[0].y == line.drawnPoints[60].y && line.drawnPoints[10].y == line.drawnPoints[50].y && line.drawnPoints[0].y != line.drawnPoints[10].y;

        /// <summary>A 10-minute dive to maxDepth at 10 s samples, with a tag event at 5:00.</summary>
        private static DiveLog SquareDive(int maxDepth)
        {
            // A 10-minute profile: 10 samples going down, a flat bottom from 100 s to 500 s, 10
            // samples coming up.
            var dive = new DiveLog();
            dive.DiveLogHeader.SurfacePressure = 1013;
            // DiveNumber is set to the depth so that dives of different depths get different "Dive
            // #" markers.
            dive.DiveLogHeader.DiveNumber = maxDepth;
            dive.DiveLogHeader.Timestamp = 1700000000u;
            dive.FinalLog.Product = 5;
            // Samples 0 to 60 at 10 s steps; for 30 m, sample 5 is at 15 m, samples 10 to 50 at 30
            // m, sample 55 at 15 m; the integer division steps temperature down 1 degree per 100
            // s, from 20 to 14.
            var samples = Enumerable.Range(0, 61).Select(i => new DiveLogSample
            {
                TimeSinceStartInSeconds = i * 10,
                Depth = i < 10 ? maxDepth * i / 10f : i > 50 ? maxDepth * (60 - i) / 10f : maxDepth,
                WaterTemperature = 20 - i / 10,
                CurrentGasO2Percent = 21,
                CurrentNoDecoLimit = 99 - i,
            }).ToList();
            // Raw bytes of the event sample, used as given.
            var tag = new byte[16] { 0x30, 0x26, 0, 0, 0x65, 0x53, 0xF2, 0x2C, 0xFF, 0xFF, 0xFF, 0xFF, 0, 0, 0, 1 };
            // Inserted at index 31, right after the sample at 300 s, so the list stays in time
            // order; the dive then holds 62 samples.
            samples.Insert(31, new DiveLogSample { TimeSinceStartInSeconds = 300, RawBytes = tag });
            dive.DiveLogSamples = samples;
            return dive;
        }

        /// <summary>
        /// A desktop data folder whose local account (made through AppHost's lines) holds this dive as the cloud database
        /// stores it; gives the folder and the path of the dive's row in the dive list.
        /// </summary>
        internal static (string data, string row) DesktopAccountWithADive(DiveLog dive)
        {
            // Stores the dive as JSON in a new desktop account and gives back the data folder and
            // the ids of the stored logs.
            var (data, ids) = AppTests.DesktopAccountWithLogs("sw-clouddb", Newtonsoft.Json.JsonConvert.SerializeObject(dive));
            // The dive list names its rows by log id, so the first id gives the row path.
            return (data, "Main/_desktopDiveList/Table/Rows/Row" + ids[0]);
        }

        /// <summary>
        /// Type.GetField does not return private fields declared on base types, so the loop walks
        /// up the hierarchy until one declares the field.
        /// </summary>
        private static object Field(object target, string name)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
                if (t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public) is FieldInfo f) return f.GetValue(target);
            // Reached when no type in the chain declares the name; the exception carries that
            // name.
            throw new ArgumentException(name);
        }

        /// <summary>
        /// Same base-type walk as Field, but writes the value into the first matching field and
        /// stops there.
        /// </summary>
        private static void SetField(object target, string name, object value)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
                if (t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public) is FieldInfo f) { f.SetValue(target, value); return; }
            throw new ArgumentException(name);
        }

        /// <summary>
        /// The dive graph as its scene holds it: the panel, its display controller, menus with
        /// toggle columns, the render interface with its renderer and Vectrosity objects, the
        /// hover and selection panels, the camera, and a style asset with a colour for each
        /// series key.
        /// </summary>
        private class DiveGraphScene
        {
            /// <summary>
            /// The graph panel the tests call DisplayDives on.
            /// </summary>
            public readonly DiveGraphPanel Panel;
            /// <summary>
            /// The render interface whose ActualModel exposes the built plot's axes and
            /// annotations.
            /// </summary>
            public readonly OxyplotRenderInterface Render;
            /// <summary>
            /// Three analysis columns of four buttons; column 0 holds the display-type buttons.
            /// </summary>
            public readonly TELBETEC_ToggleColumn[] AnalysisColumns;
            /// <summary>
            /// Six toggle columns, each with a GraphSeriesToggleGroup, that the toggle menu shows.
            /// </summary>
            public readonly GraphSeriesToggleGroup[] ToggleGroups;
            /// <summary>
            /// Texts() reads labels from this canvas.
            /// </summary>
            private readonly Canvas _canvas;

            public DiveGraphScene()
            {
                var wiring = EngineLoop.WireSerializedFields;
                // Wiring is on for this scene, unlike the older panel test; the previous value is
                // restored once construction ends.
                EngineLoop.WireSerializedFields = true;
                VectorCanvas.Lines.Clear();
                // A main camera and its CameraStack are made only if none exists yet, so later
                // scenes reuse the first.
                if (Camera.main == null)
                {
                    var camera = new GameObject("MainCamera") { tag = "MainCamera" }.AddComponent<Camera>();
                    SetField(new GameObject("CameraStack").AddComponent<Assets.Scripts.CameraStack>(), "_mainCamera", camera);
                }
                var root = new GameObject("DiveGraph");
                _canvas = Child<Canvas>("Canvas", root.transform);
                var display = Child<RectTransform>("Display", _canvas.transform);
                // The display and the mask share an 800 × 400 size.
                display.sizeDelta = new Vector2(800, 400);
                var mask = Child<Canvas>("Mask", display).GetComponent<RectTransform>();
                mask.sizeDelta = new Vector2(800, 400);
                var package = root.AddComponent<VectrosityReferencePackage>();
                package.VectorCanvas = _canvas;
                package.GraphDisplayRect = package.anchorRectTransform = display;
                package.Mask = mask.gameObject;
                package.LabelPrefab = new GameObject("Label", typeof(RectTransform), typeof(Text));
                package.TooltipPrefab = new GameObject("Tooltip", typeof(RectTransform));
                Child<Text>("TooltipText", package.TooltipPrefab.transform);
                package.CursorPrefab = new GameObject("Cursor", typeof(RectTransform));
                package.PolygonPrefab = new GameObject("Polygon", typeof(RectTransform), typeof(CanvasRendererMeshDecorator));
                package.PolygonMaterial = new Material((Shader)null);
                package.BarMaterial = new Material((Shader)null);
                package.DashedLineMaterial = new Material((Shader)null);

                // The plot renderer and the render interface both draw through the same package.
                SetField(root.AddComponent<PlotModelRenderer>(), "_vectrosityReferencePackage", package);
                Render = root.AddComponent<OxyplotRenderInterface>();
                SetField(Render, "_vectrosityReferencePackage", package);
                // The user selection controller is read from the render interface's field, and its
                // hover and side panels are wired below.
                var selection = (Component)Field(Render, "_userSelectionController");
                var selectionUi = selection.gameObject.AddComponent<GraphUserSelectionUIController>();
                // The left and right selection sides are set up alike: a layout element on the
                // zoom button, and the package on the info panel.
                foreach (var side in new[] { "_left", "_right" })
                {
                    ((Component)Field(Field(selectionUi, side + "ButtonPanel"), "_zoomButton")).gameObject.AddComponent<LayoutElement>();
                    SetField(Field(selectionUi, side + "InfoDisplayPanel"), "_vectrosityReferencePackage", package);
                }
                SetField(Field(selection, "_hoverInfoDisplayPanel"), "_vectrosityReferencePackage", package);

                // A style asset with white text and a black background for the plot.
                var style = ScriptableObject.CreateInstance<GraphStyleModelSO>();
                style.GraphStyleModel = new GraphStyleModel();
                style.UDefaultColours = new List<ColourItem> { new ColourItem { Colour = Color.white } };
                style.UTextColor = new ColourItem { Colour = Color.white };
                style.UBackgroundColor = new ColourItem { Colour = Color.black };
                style.DefaultFontSize = 12;
                style.DefaultTimeAxisSteps = 60;
                style.UnitySeriesColourMap = new KeyColourList();
                // Keys from the series colour table, the subtype colours and the tank pressure
                // rate colours, plus three ascent fill names.
                var keys = GraphSeriesDictionaries.GraphColourKeys.Values.Concat(GraphSeriesSubtypeDictionaries.SeriesSubtypeColourKeys.Values)
                    .Concat(GraphSeriesSubtypeDictionaries.TankPressureRateColours.Values).Concat(new[] { "ascent_fill_neg_deep", "ascent_fill_pos", "ascent_fill_pos_deep" });
                // Keys are added once each; the red channel is the running count over 40, so e.g.
                // the tenth key gets 0.25 and keys differ in colour.
                foreach (var key in keys.Distinct())
                    style.UnitySeriesColourMap.Colours.Add(new ColourItem { Key = key, Colour = new Color(style.UnitySeriesColourMap.Colours.Count / 40f, 0.5f, 0.5f) });

                var controller = Child<DiveGraphDisplayController>("Controller", root.transform);
                SetField(controller, "_oxyplotRenderInterface", Render);
                SetField(controller, "_graphStyleModelSO", style);
                var menus = Field(controller, "_menuOverlayMenus");
                // The analysis columns are stored in AnalysisColumns in the same step they are set
                // on the overlay.
                SetField(Field(menus, "_analysisMenuOverlay"), "_graphDataToggleColumns", AnalysisColumns = Columns(3, 4));
                SetField(Field(menus, "_analysisMenuOverlay"), "_graphUserSelectedDataDisplayController", selection);
                SetField(Field(menus, "_displayMenuOverlay"), "_graphOptionToggleColumns", Columns(3, 8));
                SetField(Field(menus, "_settingsMenuOverlay"), "_graphSettingsToggleColumns", Columns(3, 8));
                // Six columns of eight buttons, each column given a GraphSeriesToggleGroup.
                ToggleGroups = Columns(6, 8).Select(c => c.gameObject.AddComponent<GraphSeriesToggleGroup>()).ToArray();
                SetField(Field(menus, "_toggleMenuOverlay"), "_toggleColumnGroups", ToggleGroups);
                Panel = root.AddComponent<DiveGraphPanel>();
                SetField(Panel, "_diveGraphDisplayController", controller);
                // The control bar is left null.
                SetField(Panel, "_controlBar", null);
                // InitDisplayPanel runs after every field above is set.
                Panel.InitDisplayPanel();
                EngineLoop.WireSerializedFields = wiring;
            }

            /// <summary>
            /// Creates a child with a RectTransform, placed under the parent without keeping world
            /// position.
            /// </summary>
            public static T Child<T>(string name, Transform parent) where T : Component
            {
                var child = new GameObject(name, typeof(RectTransform));
                child.transform.SetParent(parent, false);
                // When T is RectTransform the one already created is returned; otherwise a new
                // component of type T is added.
                return child.GetComponent<T>() ?? child.AddComponent<T>();
            }

            /// <summary>
            /// Builds count columns, each holding the given number of toggle buttons, each with an
            /// Image and a Button stored in its _button field.
            /// </summary>
            private static TELBETEC_ToggleColumn[] Columns(int count, int buttons) => Enumerable.Range(0, count).Select(i =>
            {
                var column = new GameObject("Column" + i).AddComponent<TELBETEC_ToggleColumn>();
                SetField(column, "_columnToggleButtons", Enumerable.Range(0, buttons).Select(b =>
                {
                    var toggle = Child<TELBETEC_ToggleButton>("Toggle" + b, column.transform);
                    toggle.gameObject.AddComponent<Image>();
                    SetField(toggle, "_button", toggle.gameObject.AddComponent<Button>());
                    return toggle;
                }).ToArray());
                return column;
            }).ToArray();

            /// <summary>
            /// Gives the Buttons of a column in the order of its _columnToggleButtons array, which
            /// the tests index into.
            /// </summary>
            public Button[] Buttons(TELBETEC_ToggleColumn column) =>
                ((TELBETEC_ToggleButton[])Field(column, "_columnToggleButtons")).Select(t => (Button)Field(t, "_button")).ToArray();

            /// <summary>The Vectrosity lines drawn now with the given number of points.</summary>
            public List<VectorLine> Lines(int points) => VectorCanvas.Lines.Where(l => l.active && l.drawnPoints.Count == points).ToList();

            /// <summary>
            /// GetComponentsInChildren leaves out inactive objects by default, so hidden texts are
            /// not returned.
            /// </summary>
            public IEnumerable<string> Texts() => _canvas.GetComponentsInChildren<Text>().Select(t => t.text);

        }

        // A dive profile drawn by the graph's instruction factory: the depth line keeps its points,
        // the time axis labels read in minutes, and the ascent bars come out as rectangles.
        [Fact]
        public void PlotModelBecomesVectrosityInstructions()
        {
            var model = new PlotModel();
            // A time axis from 0 to 600 s at the bottom, keyed "Time".
            model.Axes.Add(new SWTimeAxis { Position = AxisPosition.Bottom, Key = "Time", Minimum = 0, Maximum = 600 });
            // StartPosition 1 and EndPosition 0 flip the depth axis so that depth grows downward.
            model.Axes.Add(new LinearAxis { Position = AxisPosition.Left, Key = "Depth", StartPosition = 1, EndPosition = 0 });
            var depth = new LineSeries { XAxisKey = "Time", YAxisKey = "Depth", Color = OxyColors.Blue };
            // A 4-point profile: down to 18 m by 120 s, flat to 480 s, up to 0 by 600 s.
            depth.Points.AddRange(new[] { new DataPoint(0, 0), new DataPoint(120, 18), new DataPoint(480, 18), new DataPoint(600, 0) });
            // Bars of width 5 drawn against a maximum of 18, at 9 m from 480 s to 540 s.
            var ascent = new LinearColourBarSeries { XAxisKey = "Time", YAxisKey = "Depth", FillColor = OxyColors.Green, FillColorDeep = OxyColors.DarkGreen, MaximumY = 18, BarWidth = 5 };
            ascent.Points.AddRange(new[] { new DataPoint(480, 9), new DataPoint(540, 9) });
            model.Series.Add(depth);
            model.Series.Add(ascent);

            // Draws the model into an 800 × 400 area.
            var package = new VectrosityRenderInstructionFactory().GenerateInstructionPackage(model, 800, 400);

            // The instruction buffers can be longer than the count in use, so only the first
            // LineInstructionCount entries are searched, and one must hold the four profile
            // points.
            Assert.Contains(package.LineInstructions.Take(package.LineInstructionCount), line => line.Points2 != null && line.Points2.Count == 4);
            var texts = package.TextInstructions.Take(package.TextInstructionCount).Select(text => text.Text).ToList();
            // Time labels read in minutes: 300 s shows as 5:00 and 600 s as 10:00.
            Assert.Contains("5:00", texts);
            Assert.Contains("10:00", texts);
            // The bars may come out as points in the rect line batch or as polygons; either form
            // passes.
            Assert.True(package.RectLineBatchData.Points.Count >= 2 || package.PolygonInstructionsCount >= 2);
        }

        // A drag of 10 s over two dives' depths, one sampled every minute and one every 10 s: the
        // first has no stretch to average, so only the second dive's line gets its average.
        [Fact]
        public void DragAverageStaysOnItsOwnDiveLine()
        {
            var model = new PlotModel();
            model.Axes.Add(new LinearAxis { Position = AxisPosition.Bottom, Minimum = 0, Maximum = 600 });
            model.Axes.Add(new LinearAxis { Position = AxisPosition.Left, Minimum = 0, Maximum = 30 });
            // Dive 1 is sampled every 60 s at 10 m, dive 2 every 10 s at 20 m.
            foreach (var (dive, step, depth) in new[] { ("1", 60, 10), ("2", 10, 20) })
            {
                var series = new LineSeries { Tag = GraphSeriesType.Depth, ToolTip = dive, Title = "Depth" + dive };
                // 600 / step + 1 points cover 0 to 600 s: 11 points for dive 1, 61 for dive 2.
                series.Points.AddRange(Enumerable.Range(0, 600 / step + 1).Select(i => new DataPoint(i * step, depth)));
                model.Series.Add(series);
            }
            // The package is thrown away; the call is made for its effect on the model before the
            // screen positions are worked out below.
            new VectrosityRenderInstructionFactory().GenerateInstructionPackage(model, 800, 400);
            // A hit on dive 1's series at the given time, placed on screen through the two axes.
            TrackerHitResult Hit(double time) => new() { Series = model.Series[0], DataPoint = new DataPoint(time, 10), Position = model.Axes[0].Transform(time, 10, model.Axes[1]) };

            // Between 190 s and 200 s dive 1 has no sample (its nearest are 180 s and 240 s),
            // while dive 2 has samples at both ends.
            var text = Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel.PanelInfoAssembly.GraphTrackerHitDataManager
                .GetInterpretedDataBetweenResultsWithAverage(model, Hit(190), Hit(200), false);

            // Both depths appear, 10.0 and 20.0, and the average line of 20 directly follows dive
            // 2's line.
            Assert.Matches(@"Depth1: </color>10\.0 [^\n]*\n[^\n]*Depth2: </color>20\.0 [^\n]*\n +Average abbreviation: 20 ", text);
        }

        // Two rebreather dives compared: each adds its diluent and oxygen lines, and the second
        // dive's lines take the next dash style.
        [Fact]
        public void ComparedRebreatherDivesGetTheirOwnDashes()
        {
            // A colour for each series key, all white, so that any key the assembler asks for is
            // present.
            var style = new GraphStyleContainer { SeriesColourMap = GraphSeriesDictionaries.GraphColourKeys.Values.Concat(GraphSeriesSubtypeDictionaries.SeriesSubtypeColourKeys.Values)
                .Concat(GraphSeriesSubtypeDictionaries.TankPressureRateColours.Values).Distinct().ToDictionary(key => key, key => OxyColors.White) };
            var model = new PlotModel();
            // Each dive adds CCR pressure series for two tanks, tagged with the dive's id.
            foreach (var dive in new[] { "1", "2" })
                new Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.SeriesAxesAssemblers.OxyplotSeriesAxisPressure().AddSeriesToPlotModel(GraphSeriesType.CCR,
                    new Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels.GraphPressureData { TankInfo = { new(), new() } }, model, style, dive);

            var lines = model.Series.Cast<AiLineSeries>().ToList();
            // The first dive's two lines share a dash style, and the second dive's first line
            // differs from it.
            Assert.Equal(lines[0].Dashes, lines[1].Dashes);
            Assert.NotEqual(lines[0].Dashes, lines[2].Dashes);
        }
    

        // Each dive's series are moved to start at 0 alike: a Gf99 line without alert messages too,
        // and back from its sequential offset when Standard is picked again.
        [Fact]
        public void SeriesOfADiveKeepInStepOverDisplayTypes()
        {
            // Dive 1's depth and Gf99 both start at 60 s, with points at 60 s and 120 s.
            var depth = new Assets.QuabeRix.Modules.Graphs.GraphCore.DataModels.LineGraphGenericSeriesData();
            var gf99 = new Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels.GraphValidPointsData();
            foreach (var time in new[] { 60f, 120f })
            {
                depth.SamplePoints.Add(new Vector2(time, 10));
                gf99.SamplePoints.Add(new Vector2(time, 20));
            }
            // Dive 2 has one depth point at 60 s and an empty Gf99 series with no points.
            var dives = new[] { 1, 2 }.Select(n => new GraphableDataContainer(new Dictionary<GraphSeriesType, object>
                { { GraphSeriesType.Depth, n == 1 ? depth : new Assets.QuabeRix.Modules.Graphs.GraphCore.DataModels.LineGraphGenericSeriesData { SamplePoints = { new Vector2(60, 5) } } },
                  { GraphSeriesType.GF99, n == 1 ? gf99 : new Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels.GraphValidPointsData() } }, n.ToString())).ToList();

            // Sequential then Standard: Standard must remove the sequential offset and leave only
            // the shift to 0.
            DiveGraphDataConverter.GetModifiedDataForDisplayType(dives, GraphDisplayType.Sequential);
            DiveGraphDataConverter.GetModifiedDataForDisplayType(dives, GraphDisplayType.Standard);

            // The test reads the objects it passed in, so the conversion changes them in place: 60
            // and 120 become 0 and 60.
            Assert.Equal(new[] { 0f, 60f }, depth.SamplePoints.Select(p => p.x));
            // Gf99 is shifted by the same 60 s as depth, so the two stay in step.
            Assert.Equal(new[] { 0f, 60f }, gf99.SamplePoints.Select(p => p.x));
        }

        // A dive's O2 sensor lines moved to start at 0: the series ends where its longest line ends,
        // not where the first line ends.
        [Fact]
        public void MultiLineSeriesEndsWithItsLongestLine()
        {
            // Two sensor lines both start at 60 s; the first ends at 120 s and the second at 180
            // s.
            var sensors = new Assets.QuabeRix.Modules.Graphs.GraphCore.DataModels.LineGraphMultiSeriesListData
                { MultiSeriesPoints = { new() { new Vector2(60, 1), new Vector2(120, 1) }, new() { new Vector2(60, 1), new Vector2(180, 1) } } };
            var dives = new List<GraphableDataContainer> { new(new Dictionary<GraphSeriesType, object> { { GraphSeriesType.O2Sensor, sensors } }, "1") };

            DiveGraphDataConverter.GetModifiedDataForDisplayType(dives, GraphDisplayType.Standard);

            // Shifted by 60 s, the lines end at 60 s and 120 s, and the series takes the later
            // end, 120.
            Assert.Equal(120f, sensors.LargestTimePoint);
        }

        // Range of a dive sampled every 2 s and one every 3 s: the 3 s dive is resampled onto 2 s
        // between its own samples, so two dives whose depth equals their time average to that time.
        [Fact]
        public void RangeResamplesADiveOfAnotherSampleRate()
        {
            // Depth equals time in both dives: every 2 s gives 13 points over 0 to 24 s, every 3 s
            // gives 9.
            var dives = new[] { 2f, 3f }.Select(rate => new GraphableDataContainer(new Dictionary<GraphSeriesType, object>
                { { GraphSeriesType.Depth, new Assets.QuabeRix.Modules.Graphs.GraphCore.DataModels.LineGraphGenericSeriesData
                    { SamplePoints = Enumerable.Range(0, (int)(24 / rate) + 1).Select(i => new Vector2(i * rate, i * rate)).ToList() } } }, rate.ToString())).ToList();

            // The depth of the first container in the result is read as range data.
            var range = (Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels.GraphRangeData)
                DiveGraphDataConverter.GetModifiedDataForDisplayType(dives, GraphDisplayType.Range)[0].GraphableData[GraphSeriesType.Depth];

            // The average uses the 2 s grid: 13 points from 0 to 24 s.
            Assert.Equal(13, range.AverageSeriesPoints.Count);
            // At e.g. 4 s the 3 s dive is interpolated between 3 and 6 to 4, so the average is 4;
            // equality is checked to 3 decimals.
            Assert.All(range.AverageSeriesPoints, p => Assert.Equal(p.x, p.y, 3));
        }

        // Range of pressure where the second tank holds fewer samples than the first: that tank's
        // lines end with its own samples, each point at a real time with a real average.
        [Fact]
        public void RangeOfAShorterTankEndsWithItsSamples()
        {
            // A tank of n samples at 10 s steps, with pressure falling by 1 from 200.
            Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels.GraphValidPointsData Tank(int samples) => new()
                { SamplePoints = Enumerable.Range(0, samples).Select(i => new Vector2(i * 10, 200 - i)).ToList(), MaxValue = 200 };
            // Both dives hold the same six depth samples and the same two tanks: six samples in
            // the first and three in the second.
            var dives = new[] { "1", "2" }.Select(n => new GraphableDataContainer(new Dictionary<GraphSeriesType, object>
                { { GraphSeriesType.Depth, new Assets.QuabeRix.Modules.Graphs.GraphCore.DataModels.LineGraphGenericSeriesData
                    { SamplePoints = Enumerable.Range(0, 6).Select(i => new Vector2(i * 10, 5)).ToList() } },
                  { GraphSeriesType.Pressure, new Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels.GraphPressureData { TankInfo = { Tank(6), Tank(3) } } } }, n)).ToList();

            // The pressure range is read from the entry at index 1 of the result.
            var ranged = DiveGraphDataConverter.GetModifiedDataForDisplayType(dives, GraphDisplayType.Range);
            var tank = (Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels.GraphRangeData)ranged[1].GraphableData[GraphSeriesType.Pressure];

            // The tank lines stop at its three samples, 0, 10 and 20 s.
            Assert.Equal(new[] { 0f, 10f, 20f }, tank.AverageSeriesPoints.Select(p => p.x));
            // Both dives hold the same tank, so the average equals its own values, 200, 199 and
            // 198.
            Assert.Equal(new[] { 200f, 199f, 198f }, tank.AverageSeriesPoints.Select(p => p.y));
        }

        // Event markers: the device's own tag types (0 to 5) keep the default blue, while the OEM
        // and graph-made tags get their own colours.
        [Fact]
        public void TagTypesPickTheirMarkerColours()
        {
            // Tag types 0 to 5 map to the default blue.
            for (uint deviceTag = 0; deviceTag <= 5; deviceTag++)
                Assert.Equal(OxyColors.Blue, OxyplotTagEventColours.TagTypeToColour(deviceTag));
            // The OEM start-of-dive and surfacing tags and the graph's custom tag each get a
            // colour of their own.
            Assert.Equal(OxyColors.Aquamarine, OxyplotTagEventColours.TagTypeToColour((uint)AlbeviaTagTypes.StartOfDive));
            Assert.Equal(OxyColors.DarkRed, OxyplotTagEventColours.TagTypeToColour((uint)AlbeviaTagTypes.SurfacingEvent));
            Assert.Equal(OxyColors.DarkViolet, OxyplotTagEventColours.TagTypeToColour((uint)DiveGraphTagTypes.CustomTag));
        }
    }
}
