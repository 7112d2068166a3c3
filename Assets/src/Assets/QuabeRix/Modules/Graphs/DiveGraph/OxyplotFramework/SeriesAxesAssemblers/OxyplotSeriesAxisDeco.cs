/*
 * Builds a decompression-stop area series for one dive and adds it to the plot model. No axis is
 * created for it: its YAxisKey names the depth axis, so it relies on a depth axis added by another
 * assembler. The stop points are reduced to at most 1000 before plotting, while tracker points are
 * added in full. TTS and deco message points are attached so that the custom series can show them.
 */
using OxyPlot;
using OxyPlot.Axes;
using UnityEngine;
using Assets.Scripts.UI.Helpers;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.OxyplotUtils;
using Assets.QuabeRix.Modules.Graphs.GraphCore;
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.SeriesAxesAssemblers
{
    public class OxyplotSeriesAxisDeco : IPlotWithOxyPlot
    {
        public void AddSeriesToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer, string diveNumber)
        {
            var valuesData = (GraphDecoData)sampleDataObject;
            if (valuesData == null) return;

            var colourKeyForSeries = GraphSeriesDictionaries.GraphColourKeys[seriesType];
            // A style container without this series' colour key falls back to red instead of
            // failing.
            var seriesColour = styleContainer.SeriesColourMap.ContainsKey(colourKeyForSeries) ? styleContainer.SeriesColourMap[colourKeyForSeries] : OxyColors.Red;

            var decoAreaSeries = new DecoMessageAreaSeries
            {
                Title = GraphSeriesDictionaries.GraphKeys[seriesType],
                Color = seriesColour,
                XAxisKey = OxyplotGraphConstants.XAxisKeyTime,
                YAxisKey = GraphSeriesDictionaries.GraphKeys[GraphSeriesType.Depth],
                LineJoin = LineJoin.Miter,
                TrackerKey = GraphSeriesDictionaries.GraphKeys[seriesType],
                IsVisible = GraphPreferences.GetGraphTogglePreference(seriesType)
            };

            // Downsampling keeps the shape of the curve with at most 1000 points using Largest
            // Triangle Three Buckets, and the result is written back into the sample object,
            // replacing its original list.
            valuesData.DecoStopPoints = DownsampleUtility.LargestTriangleThreeBuckets(valuesData.DecoStopPoints, 1000);
            decoAreaSeries.Points.AddRange(OxyplotVector2ToDataPointConverter.ConvertVector2ListToDataPointList(valuesData.DecoStopPoints));
            // Tracker points are converted without downsampling, so tracker lookups keep full
            // resolution even though fewer points are drawn.
            decoAreaSeries.TrackerDataPoints = OxyplotVector2ToDataPointConverter.ConvertVector2ListToDataPointList(valuesData.TrackerPoints);
            decoAreaSeries.TtsMessagePoints = valuesData.TtsMessagePoints;
            decoAreaSeries.TtsAtPlusFiveMessagePoints = valuesData.TtsAtPlusFiveMessagePoints;
            decoAreaSeries.DecoMessagePoints = valuesData.MessagePoints;

            // Counted before this series is added, so each later dive of the same type moves to
            // the next dash style.
            var numberOfExistingSeriesWithType = DiveGraphOxyPlotLineSeriesUtils.GetNumberOfExistingSeriesWithType(seriesType, plotModel, styleContainer);
            OxyplotLineSeriesDashUtil.SetSeriesDashes(decoAreaSeries, numberOfExistingSeriesWithType);

            decoAreaSeries.ToolTip = diveNumber;
            decoAreaSeries.Tag = seriesType;
            plotModel.Series.Add(decoAreaSeries);
        }

        /// <summary>
        /// Left empty because the area shares the depth axis.
        /// </summary>
        public void AddAxisToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel)
        {
            // no y axis
        }
    }
}
