/*
 * Builds a formatted line series and a percent y axis from one GraphGenericSampleData, which the
 * factory passes to both methods in turn. Both methods cast the object directly, so any other type
 * throws. A null object makes either method return without adding anything. The axis top depends
 * on the samples' MaxValue.
 */
using Assets.QuabeRix.Modules.Graph.Controllers;
using Assets.QuabeRix.Modules.Graph.Models;
using GraphSeriesType = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;
using Assets.QuabeRix.Modules.Graph.Models.SeriesModels;
using OxyPlot;
using OxyPlot.Axes;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graph.OxyplotFramework.SeriesAxes
{
    /// <summary>
    /// CNS percentage as a formatted line, labelled with whole numbers.
    /// </summary>
    public class OxyplotSeriesAxisCNS : IPlotWithOxyPlot
    {
        public void AddSeriesToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer)
        {
            var generalSampleData = (GraphGenericSampleData)sampleDataObject;
            if (generalSampleData == null)
            {
                return;
            }

            var lineSeries = OxyPlotLineSeriesCreator.CreateFormattedLineSeries(seriesType, styleContainer);
            // Values formatted with "0" show as whole numbers, for example 42.6 as 43.
            lineSeries.NumberFormatString = "0";
            foreach (var point in generalSampleData.SamplePoints)
            {
                // Points keep the input order and are not sorted or thinned here.
                lineSeries.Points.Add(new DataPoint(point.x, point.y));
            }

            plotModel.Series.Add(lineSeries);
        }

        public void AddAxisToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer)
        {
            // Unlike the battery axis, null data adds no axis at all, since the range needs
            // MaxValue.
            var generalSampleData = (GraphGenericSampleData)sampleDataObject;
            if (generalSampleData == null)
            {
                return;
            }

            var axisSettings = styleContainer.GraphAxesSettings.GetAxisState(seriesType);
            var yAxis = OxyplotLinearAxisCreator.GetStandardLinearAxis(seriesType, axisSettings);
            // The axis shows at least 0–100%; higher peaks extend it, e.g. a maximum of 130 gives
            // 0–130.
            yAxis.Maximum = Mathf.Max(generalSampleData.MaxValue, 100);
            yAxis.Minimum = 0;
            yAxis.Unit = "%";
            plotModel.Axes.Add(yAxis);
        }
    }
}
