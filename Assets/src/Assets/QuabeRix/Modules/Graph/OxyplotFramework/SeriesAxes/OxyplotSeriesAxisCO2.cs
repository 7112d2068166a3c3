/*
 * Builds a formatted line series and an mbar y axis from one GraphGenericSampleData, which the
 * factory passes to both methods in turn. Both methods cast the object directly and return on
 * null, so neither a series nor an axis is added for missing data. The axis top follows the data
 * exactly, so it changes with every sample set.
 */
using Assets.QuabeRix.Modules.Graph.Controllers;
using Assets.QuabeRix.Modules.Graph.Models;
using GraphSeriesType = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;
using Assets.QuabeRix.Modules.Graph.Models.SeriesModels;
using OxyPlot;

namespace Assets.QuabeRix.Modules.Graph.OxyplotFramework.SeriesAxes
{
    /// <summary>
    /// CO2 as a formatted line with two-decimal labels, in mbar.
    /// </summary>
    public class OxyplotSeriesAxisCO2 : IPlotWithOxyPlot
    {
        public void AddSeriesToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer)
        {
            var generalSampleData = (GraphGenericSampleData)sampleDataObject;
            if (generalSampleData == null)
            {
                return;
            }

            var lineSeries = OxyPlotLineSeriesCreator.CreateFormattedLineSeries(seriesType, styleContainer);
            // For example, 0.456 is shown as 0.46.
            lineSeries.NumberFormatString = "0.00";
            foreach (var point in generalSampleData.SamplePoints)
            {
                // Each sample becomes one DataPoint in input order; no downsampling happens here.
                lineSeries.Points.Add(new DataPoint(point.x, point.y));
            }

            plotModel.Series.Add(lineSeries);
        }

        public void AddAxisToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer)
        {
            var generalSampleData = (GraphGenericSampleData)sampleDataObject;
            if (generalSampleData == null)
            {
                return;
            }

            // Settings are fetched per series type, so changes to the CO2 axis state in the style
            // container reach only this axis.
            var axisSettings = styleContainer.GraphAxesSettings.GetAxisState(seriesType);
            var yAxis = OxyplotLinearAxisCreator.GetStandardLinearAxis(seriesType, axisSettings);
            // The top of the axis is exactly the largest sample, with no headroom, and the bottom
            // is 0.
            yAxis.Maximum = generalSampleData.MaxValue;
            yAxis.Minimum = 0;
            yAxis.Unit = "mbar";
            plotModel.Axes.Add(yAxis);
        }
    }
}
