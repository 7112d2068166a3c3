/*
 * Adds the deco stop series to a plot model as a DecoMessageAreaSeries drawn against the time axis
 * and the Depth axis. It adds no axis of its own, so it relies on an axis keyed to the Depth
 * series type being present in the model. Besides the stop line, it hands the series its TTS, TTS
 * at plus five and deco message points, and separate tracker points.
 */
using Assets.QuabeRix.Modules.Graph.Controllers;
using Assets.QuabeRix.Modules.Graph.Models;
using GraphSeriesType = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;
using Assets.QuabeRix.Modules.Graph.Models.SeriesModels;
using Assets.QuabeRix.Modules.GraphRender;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graph.OxyplotFramework.SeriesAxes
{
    public class OxyplotSeriesAxisDeco : IPlotWithOxyPlot
    {
        public void AddSeriesToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer)
        {
            var decoData = (GraphDecoData)sampleDataObject;
            if (decoData == null)
            {
                return;
            }

            var keyVal = GeneralGraphSeriesDictionaries.GraphColourKeys[seriesType];
            // Falls back to red when the style has no colour for this series type.
            var testColorBecauseThisSeriesIsBeingKinky = styleContainer.SeriesColourMap.ContainsKey(keyVal) ? styleContainer.SeriesColourMap[keyVal] : OxyColors.Red;

            var lineSeries = new Graphs.GraphCore.CustomSeries.DecoMessageAreaSeries
            {
                Title = GeneralGraphSeriesDictionaries.GraphKeys[seriesType],
                Color = testColorBecauseThisSeriesIsBeingKinky,
                XAxisKey = OxyplotGraphConstants.XAxisKeyTime,
                YAxisKey = GeneralGraphSeriesDictionaries.GraphKeys[GraphSeriesType.Depth],
                LineJoin = LineJoin.Miter,
                TrackerKey = GeneralGraphSeriesDictionaries.GraphKeys[seriesType],
                IsVisible = GraphPreferences.GetGraphTogglePreference(seriesType),
            };

            // Reduces the stop points to 1000 with the largest-triangle-three-buckets method and
            // writes the result back into decoData. The input object is therefore changed, and a
            // second call works on the already reduced list.
            decoData.DecoStopPoints = Assets.Scripts.UI.Helpers.DownsampleUtility.LargestTriangleThreeBuckets(decoData.DecoStopPoints, 1000);
            lineSeries.Points.AddRange(OxyplotVector2ToDataPointConverter.ConvertVector2ListToDataPointList(decoData.DecoStopPoints));
            lineSeries.TtsMessagePoints = decoData.TtsMessagePoints;
            lineSeries.TtsAtPlusFiveMessagePoints = decoData.TtsAtPlusFiveMessagePoints;
            lineSeries.DecoMessagePoints = decoData.MessagePoints;
            // The tracker points are converted without downsampling, so they can hold more points
            // than the drawn line.
            lineSeries.TrackerDataPoints = OxyplotVector2ToDataPointConverter.ConvertVector2ListToDataPointList(decoData.TrackerPoints);
            plotModel.Series.Add(lineSeries);
        }

        public void AddAxisToPlotModel(GraphSeriesType seriesType, object sampleDataObject, PlotModel plotModel, GraphStyleContainer styleContainer)
        {
        }
    }
}
