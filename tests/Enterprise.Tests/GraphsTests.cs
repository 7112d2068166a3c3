using System.Linq;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.OxyplotFramework.AnnotationAxesAssemblers;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.VectrocityRenderDetails;
using Assets.QuabeRix.Modules.OEMs.Albevia;
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;
using Assets.Scripts.Printing.Printer.PrintableOxyplot;
using SkiaSharp;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Series;
using Xunit;
using System.Collections.Generic;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.Graph;
using Assets.QuabeRix.Modules.GraphRender;
using Assets.OxyPlot.Scripts.VectrocityOxyplot.Series;

namespace Enterprise.Tests
{
    [Collection("Engine")]
    public class GraphsTests
    {
        // A dive profile drawn by the graph's instruction factory: the depth line keeps its points,
        // the time axis labels read in minutes, and the ascent bars come out as rectangles.
        [Fact]
        public void PlotModelBecomesVectrosityInstructions()
        {
            var model = new PlotModel();
            model.Axes.Add(new SWTimeAxis { Position = AxisPosition.Bottom, Key = "Time", Minimum = 0, Maximum = 600 });
            model.Axes.Add(new LinearAxis { Position = AxisPosition.Left, Key = "Depth", StartPosition = 1, EndPosition = 0 });
            var depth = new LineSeries { XAxisKey = "Time", YAxisKey = "Depth", Color = OxyColors.Blue };
            depth.Points.AddRange(new[] { new DataPoint(0, 0), new DataPoint(120, 18), new DataPoint(480, 18), new DataPoint(600, 0) });
            var ascent = new LinearColourBarSeries { XAxisKey = "Time", YAxisKey = "Depth", FillColor = OxyColors.Green, FillColorDeep = OxyColors.DarkGreen, MaximumY = 18, BarWidth = 5 };
            ascent.Points.AddRange(new[] { new DataPoint(480, 9), new DataPoint(540, 9) });
            model.Series.Add(depth);
            model.Series.Add(ascent);

            var package = new VectrosityRenderInstructionFactory().GenerateInstructionPackage(model, 800, 400);

            Assert.Contains(package.LineInstructions.Take(package.LineInstructionCount), line => line.Points2 != null && line.Points2.Count == 4);
            var texts = package.TextInstructions.Take(package.TextInstructionCount).Select(text => text.Text).ToList();
            Assert.Contains("5:00", texts);
            Assert.Contains("10:00", texts);
            Assert.True(package.RectLineBatchData.Points.Count >= 2 || package.PolygonInstructionsCount >= 2);
        }
    

        // The printed sheet's graph: the plot is drawn into a bitmap of the field's pixel size and
        // comes back as a PNG with the depth line on white paper.
        [Fact]
        public void PlotModelPrintsToPng()
        {
            var model = new PlotModel { Background = OxyColors.White };
            model.Axes.Add(new SWTimeAxis { Position = AxisPosition.Bottom, Minimum = 0, Maximum = 600 });
            model.Axes.Add(new LinearAxis { Position = AxisPosition.Left, StartPosition = 1, EndPosition = 0 });
            var depth = new LineSeries { Color = OxyColors.Blue, StrokeThickness = 2 };
            depth.Points.AddRange(new[] { new DataPoint(0, 0), new DataPoint(120, 18), new DataPoint(480, 18), new DataPoint(600, 0) });
            model.Series.Add(depth);
            var context = new BitmapPrinterRenderContext(400, 200, 150);
            ((IPlotModel)model).Update(true);
            ((IPlotModel)model).Render(context, 400, 200);

            using var bitmap = SKBitmap.Decode(context.getBytes());

            Assert.Equal(400, bitmap.Width);
            Assert.Equal(200, bitmap.Height);
            var bluePixels = 0;
            for (var x = 0; x < bitmap.Width; x++)
                for (var y = 0; y < bitmap.Height; y++)
                    if (bitmap.GetPixel(x, y).Blue > 200 && bitmap.GetPixel(x, y).Red < 100) bluePixels++;
            Assert.True(bluePixels > 100);
        }

        // Event markers: the device's own tag types (0 to 5) keep the default blue, while the OEM
        // and graph-made tags get their own colours.
        [Fact]
        public void TagTypesPickTheirMarkerColours()
        {
            for (uint deviceTag = 0; deviceTag <= 5; deviceTag++)
                Assert.Equal(OxyColors.Blue, OxyplotTagEventColours.TagTypeToColour(deviceTag));
            Assert.Equal(OxyColors.Aquamarine, OxyplotTagEventColours.TagTypeToColour((uint)AlbeviaTagTypes.StartOfDive));
            Assert.Equal(OxyColors.DarkRed, OxyplotTagEventColours.TagTypeToColour((uint)AlbeviaTagTypes.SurfacingEvent));
            Assert.Equal(OxyColors.DarkViolet, OxyplotTagEventColours.TagTypeToColour((uint)DiveGraphTagTypes.CustomTag));
        }

        internal static readonly string[] SeriesColourKeys = { "depth", "temp", "deco_fill", "gf", "ppO2", "ppHe", "ppN2", "O2Mv_low", "O2Mv_med", "O2Mv_high",
            "t0_pressure", "t1_pressure", "t0_xccr_pressure", "t1_xccr_pressure", "sac", "gasdensity", "gas_switches", "battery", "cns", "co2",
            "ascent_fill_pos", "ascent_fill_pos_deep", "ascent_fill_neg", "ascent_fill_neg_deep" };

        // A 50 s square profile at 10 s samples, metric, in open circuit on air then nitrox 32.
        internal static (DiveLog, List<DiveLogSample>) SquareDive()
        {
            var dive = new DiveLog();
            dive.DiveLogHeader.SampleRateMs = 10000;
            dive.DiveLogHeader.SurfacePressure = 1013;
            dive.DiveLogHeader.DisplayMode = 1;
            var depths = new[] { 0f, 10f, 20f, 20f, 10f, 0f };
            var samples = depths.Select((depth, i) => new DiveLogSample { TimeSinceStartInSeconds = i * 10, Depth = depth, WaterTemperature = 20 - i,
                CurrentGasO2Percent = i < 3 ? 21 : 32, CircuitMode = 1, Gf99 = i * 10, CentralNervousSystemPercentage = i, NextStopDepth = i == 3 ? 3 : 0 }).ToList();
            return (dive, samples);
        }

        // The graph screen that GraphManager drives builds its plot through the desktop factory, and
        // the mobile layout through its own: each series carries the dive's values on its axis.
        [Fact]
        public void OlderGraphFactoriesPlotTheDiveForDesktopAndMobile()
        {
            var (dive, samples) = SquareDive();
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

            var desktop = DiveLogDesktopModelFactory.GetDiveLogModel(context);
            var depth = desktop.Series.OfType<FormattedLineSeries>().Single(series => series.YAxisKey == "DEPTH");
            Assert.Equal(new[] { 0.0, 10, 20, 20, 10, 0 }, depth.Points.Select(point => point.Y));
            Assert.Equal(4, depth.StrokeThickness);
            Assert.Equal(50, desktop.Axes.Single(axis => axis.Key == "TIME").Maximum);
            Assert.Equal(new[] { 0.0, 10, 20, 30, 40, 50 }, desktop.Series.OfType<FormattedLineSeries>().Single(series => series.YAxisKey == "GF99").Points.Select(point => point.Y));
            Assert.Equal(new[] { "21/00", "32/00" }, desktop.Annotations.OfType<PointAnnotation>().Select(mark => mark.Text));
            Assert.Equal(3, desktop.Series.OfType<DecoMessageAreaSeries>().Single().Points[3].Y);

            var mobile = DiveLogMobileModelFactory.GetDiveLogModel(context);
            Assert.Equal(1, mobile.Series.OfType<FormattedLineSeries>().Single(series => series.YAxisKey == "DEPTH").StrokeThickness);
            Assert.False(DiveLogCommonModelFactory.SeriesMap["Battery"].IsVisible);
        }
    }
}
