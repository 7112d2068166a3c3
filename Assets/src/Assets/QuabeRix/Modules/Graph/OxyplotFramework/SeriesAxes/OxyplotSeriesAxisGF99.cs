/*
 * Adds the GF99 line series and its percentage y axis to a plot model. AddAxisToPlotModel builds
 * the AiLineSeries with its AI message points and valid-point sets, and AddSeriesToPlotModel
 * builds the axis. Because the factory calls the series method first, the axis is added to the
 * model before the series.
 */
using Assets.OxyPlot.Scripts.VectrocityOxyplot.Series;
using Assets.QuabeRix.Modules.Graph.Controllers;
using Assets.QuabeRix.Modules.Graph.Models;
using GraphSeriesType = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;
using Assets.QuabeRix.Modules.Graph.Models.SeriesModels;
using OxyPlot;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graph.OxyplotFramework.SeriesAxes
{
    public class OxyplotSeriesAxisGF99 : IPlotWithOxyPlot
    {
        public void AddAxisToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer)
        {
            var validPointsData = (GraphValidPointsData)sampleDataObject;
            if (validPointsData == null)
            {
                return;
            }

            var lineSeries = new AiLineSeries();
            OxyPlotLineSeriesCreator.FormatLineSeries(lineSeries, seriesType, styleContainer);

            // Numbers from this series are formatted with no decimal places.
            lineSeries.NumberFormatString = "0";

            foreach (var point in validPointsData.SamplePoints)
            {
                lineSeries.Points.Add(new DataPoint(point.x, point.y));
            }

            // A non-empty CurrentSet is appended to ValidDataPointSets on the input object, so
            // calling this twice on the same data adds it twice.
            if (validPointsData.CurrentSet.Count > 0)
            {
                validPointsData.ValidDataPointSets.Add(validPointsData.CurrentSet);
            }
            
            lineSeries.AiMessagePoints = validPointsData.AiMessagePoints;
            var dataPointListOfLists = OxyplotVector2ToDataPointConverter.ConvertListOfVector2ListsToListOfDataPointLists(validPointsData.ValidDataPointSets);
            lineSeries.ValidDataPointSets = dataPointListOfLists;

            plotModel.Series.Add(lineSeries);
        }

        public void AddSeriesToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer)
        {
            var validPointsData = (GraphValidPointsData)sampleDataObject;
            if (validPointsData == null)
            {
                return;
            }

            var axisSettings = styleContainer.GraphAxesSettings.GetAxisState(seriesType);
            var yAxis = OxyplotLinearAxisCreator.GetStandardLinearAxis(seriesType, axisSettings);
            // The axis runs from 0 to at least 100 percent. A MaxValue of 85 gives a maximum of
            // 100, while 120 gives 120.
            yAxis.Maximum = Mathf.Max(validPointsData.MaxValue, 100);
            yAxis.Minimum = 0;
            yAxis.Unit = "%";
            plotModel.Axes.Add(yAxis);
        }
    }
}
