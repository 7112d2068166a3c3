/*
 * Turns one range sample (maximum, average and minimum curves) into three line series and one
 * shared y axis on an OxyPlot model. AddSeriesToPlotModel and AddAxisToPlotModel each accept the
 * sample as a plain object and silently do nothing unless it is a GraphRangeData, so a caller can
 * pass any data object. The three series are built by the same CreateSeries helper and differ only
 * in the points, title suffix, dash style and message points they receive. The axis always starts
 * at 0: the first call creates it, and later calls for the same series type only update the range
 * of the axis already on the model.
 */
using System.Collections.Generic;
using OxyPlot;
using OxyPlot.Axes;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.OxyplotUtils;
using Assets.QuabeRix.Modules.Graphs.GraphCore;
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;
using I2.Loc;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.SeriesAxesAssemblers
{
    public class OxyplotRangeAxis : IPlotWithOxyPlot
    {
        public void AddSeriesToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer, string diveNumber)
        {
            // The soft cast returns null for any other type, so a mismatched object ends the
            // method instead of throwing.
            var valuesData = sampleDataObject as GraphRangeData;
            if (valuesData == null) return;

            // Series are added in the order maximum, average, minimum, each labelled by appending
            // a localised abbreviation to the title set while formatting.
            var maxLineSeries = CreateSeries(seriesType, valuesData.MaxSeriesPoints, styleContainer, valuesData.SubType);
            maxLineSeries.Title += $" {ScriptLocalization.common.maximum_abbreviation}";
            // Dash indices are fixed here (2 for maximum, 0 for average, 1 for minimum) instead of
            // counted from existing series, so the solid line is the average.
            OxyplotLineSeriesDashUtil.SetSeriesDashes(maxLineSeries, 2);
            maxLineSeries.AiMessagePoints = valuesData.SeriesMessages_1;
            plotModel.Series.Add(maxLineSeries);

            var averageLineSeries = CreateSeries(seriesType, valuesData.AverageSeriesPoints, styleContainer, valuesData.SubType);
            averageLineSeries.Title += $" {ScriptLocalization.common.average_abbreviation}";
            OxyplotLineSeriesDashUtil.SetSeriesDashes(averageLineSeries, 0);
            averageLineSeries.AiMessagePoints = valuesData.SeriesMessages_2;
            plotModel.Series.Add(averageLineSeries);

            var minLineSeries = CreateSeries(seriesType, valuesData.MinimumSeriesPoints, styleContainer, valuesData.SubType);
            minLineSeries.Title += $" {ScriptLocalization.common.minimum_abbreviation}";
            OxyplotLineSeriesDashUtil.SetSeriesDashes(minLineSeries, 1);
            minLineSeries.AiMessagePoints = valuesData.SeriesMessages_3;
            plotModel.Series.Add(minLineSeries);
        }

        /// <summary>
        /// The same point list fills both the drawn Points and a single entry in
        /// ValidDataPointSets, so the whole curve forms one unbroken valid segment.
        /// </summary>
        private AiLineSeries CreateSeries(GraphSeriesType seriesType, List<Vector2> seriesPoints, GraphStyleContainer styleContainer, GraphSeriesSubtype subType = GraphSeriesSubtype.None)
        {
            var series = new AiLineSeries();
            DiveGraphOxyPlotLineSeriesUtils.FormatLineSeries(series, styleContainer, seriesType, subType);
            foreach (var point in seriesPoints) series.Points.Add(new DataPoint(point.x, point.y));

            var validDataPointSets = OxyplotVector2ToDataPointConverter.ConvertVector2ListToDataPointList(seriesPoints);
            series.ValidDataPointSets = new List<List<DataPoint>> { validDataPointSets };

            return series;
        }


        /// <summary>
        /// Like AddSeriesToPlotModel, ignores any sample that is not GraphRangeData.
        /// </summary>
        public void AddAxisToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel)
        {
            var valuesData = sampleDataObject as GraphRangeData;
            if (valuesData == null) return;
            
            var existingAxis = DiveGraphOxyplotAxisUtils.GetExistingAxisForSeriesType(seriesType, plotModel);
            // With an axis already present for this series type, only its range is updated, using
            // this sample's maximum and 0; no second axis is added.
            if (existingAxis != null)
            {
                OxyplotLinearAxisUtil.UpdateAxisRange(existingAxis, valuesData.MaxValue,0);
                return;
            }

            // A new axis spans 0 to MaxValue, for example 0 to 40 when the deepest value is 40.
            var newAxis = DiveGraphOxyplotAxisUtils.CreateStandardLinearAxis(seriesType, plotModel.TextColor,  valuesData.MaxValue,0);

            if (seriesType == GraphSeriesType.Depth)
            {
                SetAxisAsDepth(newAxis);
            }

            plotModel.Axes.Add(newAxis);
        }

        /// <summary>
        /// Depth is drawn on the left with StartPosition 1 and EndPosition 0, which flips the axis
        /// so 0 sits at the top and larger depths run downward; the axis is also forced visible.
        /// </summary>
        private void SetAxisAsDepth(LinearAxis axis)
        {
            axis.Position = AxisPosition.Left;
            axis.StartPosition = 1;
            axis.EndPosition = 0;
            axis.IsAxisVisible = true;
        }
    }
}
