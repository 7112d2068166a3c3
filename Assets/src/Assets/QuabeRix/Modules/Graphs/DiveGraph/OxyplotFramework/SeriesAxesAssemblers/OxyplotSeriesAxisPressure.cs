/*
 * Adds one line series per tank from a pressure sample and gives pressure its own y axis. Tank
 * series are indexed by position: each index picks a tank subtype for formatting, and for the CCR
 * series type only the first two tanks are plotted. All tanks of one dive share the same dash
 * style, derived from how many series of this type are already on the model. The first axis spans
 * the sample's minimum to maximum pressure; later dives only update it with their maximum and 0.
 */
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels;
using OxyPlot;
using OxyPlot.Axes;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.OxyplotUtils;
using Assets.QuabeRix.Modules.Graphs.GraphCore;
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.SeriesAxesAssemblers
{
    public class OxyplotSeriesAxisPressure : IPlotWithOxyPlot
    {
        /// <summary>
        /// The count of existing series is divided by this, so one dive with four tank lines counts
        /// as a single step of dash style; a CCR dive adds two lines, so its count is divided by 2.
        /// </summary>
        private readonly int tankCount = 4;

        public void AddSeriesToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer, string diveNumber)
        {
            var valuesData = (GraphPressureData)sampleDataObject;
            if (valuesData == null) return;

            // Integer division turns the series count into a dive count: with 8 regular tank
            // series already present, 8 / 4 gives style 2; for CCR, 4 existing series / 2 also
            // gives 2.
            var numberOfExistingSeriesWithType = DiveGraphOxyPlotLineSeriesUtils.GetNumberOfExistingSeriesWithType(seriesType, plotModel, styleContainer) / (seriesType == GraphSeriesType.CCR ? 2 : tankCount);
            for (int i = 0; i < valuesData.TankInfo.Count; i++)
            {
                // Only 2 CCR tanks supported
                if (i > 1 && seriesType == GraphSeriesType.CCR) return;
                // The loop index selects the tank subtype, so tank order in TankInfo decides each
                // line's formatting.
                var series = AssembleTankSeries(valuesData.TankInfo[i], seriesType, styleContainer, i);
                // Every tank series from this call gets the same style index, marking them as one
                // dive.
                OxyplotLineSeriesDashUtil.SetSeriesDashes(series, numberOfExistingSeriesWithType);
                series.ToolTip = diveNumber;
                plotModel.Series.Add(series);
            }
        }

        /// <summary>
        /// Copies the tank's points and message data into a formatted line series; tankIndex must
        /// be a valid index into PressureSeriesTankSubtypes.
        /// </summary>
        private static AiLineSeries AssembleTankSeries(GraphValidPointsData tankInfo, GraphSeriesType seriesType, GraphStyleContainer styleContainer, int tankIndex)
        {
            var series = new AiLineSeries();
            var graphSeriesSubtype = GraphSeriesCategoryResolver.PressureSeriesTankSubtypes[tankIndex];
            DiveGraphOxyPlotLineSeriesUtils.FormatLineSeries(series, styleContainer, seriesType, graphSeriesSubtype);

            foreach (var t in tankInfo.SamplePoints)
                series.Points.Add(new DataPoint(t.x, t.y));
            series.AiMessagePoints = tankInfo.AiMessagePoints;
            series.ValidDataPointSets = OxyplotVector2ToDataPointConverter.ConvertListOfVector2ListsToListOfDataPointLists(tankInfo.ValidDataPointSets);

            return series;
        }

        public void AddAxisToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel)
        {
            var valuesData = (GraphPressureData)sampleDataObject;
            if (valuesData == null) return;

            var existingAxis = DiveGraphOxyplotAxisUtils.GetExistingAxisForSeriesType(seriesType, plotModel);
            // A later dive only updates the range of the axis already on the model, with its
            // maximum pressure and 0.
            if (existingAxis != null)
            {
                OxyplotLinearAxisUtil.UpdateAxisRange(existingAxis, valuesData.MaxPressure, 0);
                return;
            }

            // The first axis uses the actual minimum pressure as its lower bound rather than 0.
            LinearAxis pressureAxis = DiveGraphOxyplotAxisUtils.CreateStandardLinearAxis(seriesType, plotModel.TextColor, valuesData.MaxPressure, valuesData.MinPressure);
            // The title sits 2.5 times the standard distance from the axis.
            pressureAxis.AxisTitleDistance = 2.5 * OxyplotGraphConstants.AxisTitleDistance;
            plotModel.Axes.Add(pressureAxis);
        }
    }
}
