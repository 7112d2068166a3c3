/*
 * Builds one AiLineSeries and one linear axis from a GraphValidPointsData sample.
 * AddSeriesToPlotModel formats the series and copies in its samples, AI messages and valid sets.
 * It then picks a dash pattern from the series of this type already in the plot, and adds the
 * series last. AddAxisToPlotModel widens the axis already keyed to the type, or creates one when
 * none exists.
 */
using OxyPlot;
using OxyPlot.Axes;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.OxyplotUtils;
using Assets.QuabeRix.Modules.Graphs.GraphCore;
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.SeriesAxesAssemblers
{
    /// <summary>
    /// Adds the breathing-rate line split into valid sets, with one scale shared between dives.
    /// </summary>
    public class OxyplotSeriesAxisSac : IPlotWithOxyPlot
    {
        public void AddSeriesToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer, string diveNumber)
        {
            // A null object leaves the plot unchanged, while an object of any other type throws
            // InvalidCastException at this cast.
            var valuesData = (GraphValidPointsData)sampleDataObject;
            if (valuesData == null) return;

            var series = new AiLineSeries();
            DiveGraphOxyPlotLineSeriesUtils.FormatLineSeries(series, styleContainer, seriesType, GraphSeriesSubtype.None);
            
            // Points keeps every sample, but AiLineSeries.Render draws only the lines in
            // ValidDataPointSets, so filling Points alone shows no line.
            foreach (var point in valuesData.SamplePoints)
                series.Points.Add(new DataPoint(point.x, point.y));
            series.AiMessagePoints = valuesData.AiMessagePoints;
            // Render calls First and Last on each set, so every converted set needs at least one
            // point.
            series.ValidDataPointSets = OxyplotVector2ToDataPointConverter.ConvertListOfVector2ListsToListOfDataPointLists(valuesData.ValidDataPointSets);

            // The count is taken before this series is added, so the first dive of this type
            // counts no series of its own.
            var numberOfExistingSeriesWithType = DiveGraphOxyPlotLineSeriesUtils.GetNumberOfExistingSeriesWithType(seriesType, plotModel, styleContainer);
            OxyplotLineSeriesDashUtil.SetSeriesDashes(series, numberOfExistingSeriesWithType);

            series.ToolTip = diveNumber;
            plotModel.Series.Add(series);
        }

        public void AddAxisToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel)
        {
            var valuesData = (GraphValidPointsData)sampleDataObject;
            if (valuesData == null) return;

            var existingAxis = DiveGraphOxyplotAxisUtils.GetExistingAxisForSeriesType(seriesType, plotModel);
            if (existingAxis != null)
            {
                // A later dive widens with its own minimum as well as its maximum.
                OxyplotLinearAxisUtil.UpdateAxisRange(existingAxis, valuesData.MaxValue, valuesData.MinValue);
                return;
            }

            // A new scale starts at 0 and not at the data minimum.
            LinearAxis sacAxis = DiveGraphOxyplotAxisUtils.CreateStandardLinearAxis(seriesType, plotModel.TextColor, valuesData.MaxValue, 0);
            plotModel.Axes.Add(sacAxis);
        }
    }
}
