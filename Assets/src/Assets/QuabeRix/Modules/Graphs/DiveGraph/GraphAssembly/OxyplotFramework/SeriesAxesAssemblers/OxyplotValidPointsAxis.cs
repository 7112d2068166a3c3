/*
 * Adds a GraphValidPointsData series, and a y axis for it, to an OxyPlot PlotModel.
 * AddSeriesToPlotModel builds an AiLineSeries from the sample points and copies across the AI
 * message points and the valid point sets, converted to DataPoint lists. It then dashes the series
 * by how many series of the same type the plot already holds. AddAxisToPlotModel reuses the axis
 * already made for that series type and passes it this data's max and min, or creates a standard
 * linear axis when none exists.
 */
using System.Collections.Generic;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.OxyplotUtils;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.SeriesAxesAssemblers;
using Assets.QuabeRix.Modules.Graphs.GraphCore;
using OxyPlot;
using OxyPlot.Axes;
using static CalraTo.SettingDefinitions;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.OxyplotFramework.SeriesAxesAssemblers
{
    internal class OxyplotValidPointsAxis : IPlotWithOxyPlot
    {
        /// <summary>
        /// Only AlbeviaRMV has an override format, and it is used only for imperial volume units,
        /// showing two decimals.
        /// </summary>
        private readonly Dictionary<GraphSeriesType, string> _formatStringtionary =
            new Dictionary<GraphSeriesType, string>
            {
                { GraphSeriesType.AlbeviaRMV,         "0.00" },
            };

        public void AddSeriesToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel,
            GraphStyleContainer styleContainer, string diveNumber)
        {
            // A null object returns without adding anything, while a non-null object of another
            // type makes the cast throw.
            var seriesData = (GraphValidPointsData) sampleDataObject;
            if (seriesData == null)
            {
                return;
            }

            var specificSeries = new Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries.AiLineSeries();

            DiveGraphOxyPlotLineSeriesUtils.FormatLineSeries(specificSeries, styleContainer, seriesType, GraphSeriesSubtype.None);

            // The override is applied after FormatLineSeries. With metric volume units, or for any
            // other series type, the format that call set is left alone.
            if (seriesType == GraphSeriesType.AlbeviaRMV && Settings.VolumeUnit == LengthUnits.Imperial)
            {
                specificSeries.NumberFormatString = _formatStringtionary[GraphSeriesType.AlbeviaRMV];
            }

            foreach (var point in seriesData.SamplePoints)
            {
                specificSeries.Points.Add(new DataPoint(point.x, point.y));
            }

            specificSeries.AiMessagePoints = seriesData.AiMessagePoints;
            specificSeries.ValidDataPointSets =
                OxyplotVector2ToDataPointConverter.ConvertListOfVector2ListsToListOfDataPointLists(
                    seriesData.ValidDataPointSets);

            // The count is read before Series.Add below, so this series is not among the series
            // counted.
            var typeCount =
                DiveGraphOxyPlotLineSeriesUtils.GetNumberOfExistingSeriesWithType(seriesType, plotModel,
                    styleContainer);

            OxyplotLineSeriesDashUtil.SetSeriesDashes(specificSeries, typeCount);

            // The dive number passed in is stored as the series tooltip.
            specificSeries.ToolTip = diveNumber;
            plotModel.Series.Add(specificSeries);
        }

        /// <summary>
        /// One axis serves all series of a type. A second dive of the same type feeds its max and
        /// min into the existing axis instead of adding another axis, and the null check matches
        /// AddSeriesToPlotModel.
        /// </summary>
        public void AddAxisToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel)
        {
            var seriesData = (GraphValidPointsData) sampleDataObject;
            if (seriesData == null)
            {
                return;
            }

            var existingAxis = DiveGraphOxyplotAxisUtils.GetExistingAxisForSeriesType(seriesType, plotModel);
            if (existingAxis != null)
            {
                OxyplotLinearAxisUtil.UpdateAxisRange(existingAxis, seriesData.MaxValue, seriesData.MinValue);
                return;
            }

            var axis = DiveGraphOxyplotAxisUtils.CreateStandardLinearAxis(seriesType, plotModel.TextColor,
                seriesData.MaxValue, seriesData.MinValue);

            plotModel.Axes.Add(axis);
        }
    }
}
