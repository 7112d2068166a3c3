/*
 * Plots GF99 samples for one dive as a line series and gives GF99 its own linear y axis. Points
 * are drawn as given, while ValidDataPointSets and AI message points are passed on for the custom
 * series to use. The axis always runs from 0 to at least 100; an existing GF99 axis is updated
 * rather than duplicated.
 */
using OxyPlot;
using OxyPlot.Axes;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels;
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.OxyplotUtils;
using Assets.QuabeRix.Modules.Graphs.GraphCore;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.SeriesAxesAssemblers
{
    public class OxyplotSeriesAxisGF99 : IPlotWithOxyPlot
    {
        public void AddSeriesToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer, string diveNumber)
        {
            var valuesData = (GraphValidPointsData)sampleDataObject;
            if (valuesData == null) return;

            var series = new AiLineSeries();
            DiveGraphOxyPlotLineSeriesUtils.FormatLineSeries(series, styleContainer, seriesType, GraphSeriesSubtype.None);
            // Tracker values show as whole numbers.
            series.NumberFormatString = "0";

            foreach (var point in valuesData.SamplePoints) series.Points.Add(new DataPoint(point.x, point.y));
            // Unlike the single set used for range data, this sample can provide several valid
            // segments, each converted separately.
            series.ValidDataPointSets = OxyplotVector2ToDataPointConverter.ConvertListOfVector2ListsToListOfDataPointLists(valuesData.ValidDataPointSets);
            series.AiMessagePoints = valuesData.AiMessagePoints;

            // Existing series of this type are counted before this one is added, so each extra
            // dive gets the next dash style.
            var numberOfExistingSeriesWithType = DiveGraphOxyPlotLineSeriesUtils.GetNumberOfExistingSeriesWithType(seriesType, plotModel, styleContainer);
            OxyplotLineSeriesDashUtil.SetSeriesDashes(series, numberOfExistingSeriesWithType);

            series.ToolTip = diveNumber;
            plotModel.Series.Add(series);
        }

        public void AddAxisToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel)
        {
            var valuesData = (GraphValidPointsData)sampleDataObject;
            if (valuesData == null) return;

            // Clamps the top to at least 100: a dive peaking at 85 gets 0 to 100, while one
            // reaching 130 gets 0 to 130.
            var actualMaxGF99 = Mathf.Max(valuesData.MaxValue, 100f);
            var existingAxis = DiveGraphOxyplotAxisUtils.GetExistingAxisForSeriesType(seriesType, plotModel);
            if (existingAxis != null)
            {
                OxyplotLinearAxisUtil.UpdateAxisRange(existingAxis, actualMaxGF99, 0);
                return;
            }

            var gF99Axis = DiveGraphOxyplotAxisUtils.CreateStandardLinearAxis(seriesType, plotModel.TextColor, actualMaxGF99, 0);
            // Visibility comes from the GF99 toggle specifically, regardless of the seriesType
            // passed in.
            gF99Axis.IsAxisVisible = GraphPreferences.GetGraphTogglePreference(GraphSeriesType.GF99);
            plotModel.Axes.Add(gF99Axis);
        }
    }
}
