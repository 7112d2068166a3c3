/*
 * Builds a line series and a y axis from one GraphGenericSampleData, with volts as the axis unit.
 * The factory calls AddSeriesToPlotModel and then AddAxisToPlotModel with the same object. Only
 * the series method reads the samples. The axis range is set by hand rather than taken from the
 * data.
 */
using Assets.QuabeRix.Modules.Graph.Controllers;
using Assets.QuabeRix.Modules.Graph.Models;
using GraphSeriesType = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;
using Assets.QuabeRix.Modules.Graph.Models.SeriesModels;
using OxyPlot;

namespace Assets.QuabeRix.Modules.Graph.OxyplotFramework.SeriesAxes
{
    /// <summary>
    /// Battery voltage as a plain line on a fixed 0–5 V axis.
    /// </summary>
    internal class OxyplotSeriesAxisBattery : IPlotWithOxyPlot
    {
        public void AddSeriesToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer)
        {
            // A direct cast throws if the object is of another type, so only null reaches the
            // early return and adds nothing to the model.
            var generalSampleData = (GraphGenericSampleData)sampleDataObject;
            if (generalSampleData == null)
            {
                return;
            }

            // The creator styles the series from the type and style container; then each sample's
            // x and y become one DataPoint, in input order.
            var lineSeries = OxyPlotLineSeriesCreator.CreateLineSeries(seriesType, styleContainer);
            foreach (var point in generalSampleData.SamplePoints)
            {
                lineSeries.Points.Add(new DataPoint(point.x, point.y));
            }

            plotModel.Series.Add(lineSeries);
        }

        public void AddAxisToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer)
        {
            // The sample object is never read here, so null data still gets an axis.
            var axisSettings = styleContainer.GraphAxesSettings.GetAxisState(seriesType);
            var yAxis = OxyplotLinearAxisCreator.GetStandardLinearAxis(seriesType, axisSettings);
            // The range is fixed and ignores the data, so readings above 5 V fall outside the
            // visible area.
            yAxis.Maximum = 5;
            yAxis.Minimum = 0;
            yAxis.Unit = "V";
            plotModel.Axes.Add(yAxis);
        }
    }
}
