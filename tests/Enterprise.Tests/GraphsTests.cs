using System.Linq;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.OxyplotFramework.AnnotationAxesAssemblers;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.VectrocityRenderDetails;
using Assets.QuabeRix.Modules.OEMs.Albevia;
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;
using Assets.Scripts.Printing.Printer.PrintableOxyplot;
using SkiaSharp;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using Xunit;

namespace Enterprise.Tests
{
    [Collection("Engine")]
    public partial class GraphsTests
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
    }
}
