/*
 * Fills an OxyPlot PlotModel from sample dictionaries keyed by series type. The longest time point
 * in the samples sizes the time axis, and then an assembler for each series type adds a series and
 * an axis. Several dives can be added to the same model in turn. Series visibility is switched
 * later through the tracker key mapped from a series type.
 */
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.OxyplotFramework.SeriesAxesAssemblers;
using Assets.QuabeRix.Modules.Graphs.GraphCore.Style;
using Assets.QuabeRix.Modules.Graphs.GraphCore.DataModels;
using OxyPlot;
using OxyPlot.Series;
using System.Collections.Generic;

namespace Assets.QuabeRix.Modules.Graph.DiveGraph.OxyplotFramework
{
    public static class OxypPlotPlotModelDataHandler
    {
        public static void SetPlotModelData(Dictionary<GraphSeriesType, object> graphSamples, PlotModel plotModel, GraphStyleContainer soContainer, GraphStyleModel styleModel, string diveNumber = "")
        {
            if (graphSamples.Count <= 0)
            {
                return;
            }

            // GetLargestRecordInSeries returns 0 when it finds no usable series, so such samples
            // also stop here and add nothing.
            float logLength = GetLargestRecordInSeries(graphSamples);
            if (logLength <= 1f)
            {
                return;//One record in a log will return 1 for graph data. Two or more will return the total length. Even if one record in surface mode has a valid dive time.
            }
          
            OxyplotSeriesAxisTime.UpdatePlotModelTimeAxis(plotModel, logLength, styleModel.TimeIntervalLength);

            OxyplotRangeAxis rangeAssembler = new OxyplotRangeAxis();
            // Series types with no registered assembler are skipped, and in Range mode every
            // series uses one shared range assembler instead of its own; each series is added
            // before its axis.
            foreach (KeyValuePair<GraphSeriesType, object> kvPair in graphSamples)
            {
                if (GraphSeriesDictionaries.GraphSeriesAxesAssmeblers.ContainsKey(kvPair.Key))
                {
                    var assembler = GraphSeriesDictionaries.GraphSeriesAxesAssmeblers[kvPair.Key];
                    if(soContainer.GraphDisplayType == GraphDisplayType.Range)
                    {
                        assembler = rangeAssembler;//Since Range samples are PerSampleData, and our assembler is OssData (won't actually build an area graph type).
                    }
                    assembler.AddSeriesToPlotModel(kvPair.Key, kvPair.Value, plotModel, soContainer, diveNumber);
                    assembler.AddAxisToPlotModel(kvPair.Key, kvPair.Value, plotModel);
                }
            }
        }
        
        public static void SetPlotModelWithGraphableData(List<GraphableDataContainer> graphableDataList, PlotModel plotModel, GraphStyleContainer soContainer, GraphStyleModel styleModel)
        {
            // Each dive goes through SetPlotModelData with its own dive number, so the time axis
            // is updated once per dive with that dive's length.
            for (int i = 0; i < graphableDataList.Count; i++)
            {
                SetPlotModelData(graphableDataList[i].GraphableData, plotModel, soContainer, styleModel, graphableDataList[i].DiveNumber);
            }
            
            // Time axis labels are hidden only when more than one dive is shown in Sequential
            // mode.
            if (graphableDataList.Count > 1 && soContainer.GraphDisplayType == GraphDisplayType.Sequential)
            {
                OxyplotSeriesAxisTime.HideTimeAxisLabels(plotModel);
            }
        }

        public static void SetSeriesVisible(PlotModel plotModel, GraphSeriesType type, bool toggleIsVisible)
        {
            if (!GraphSeriesDictionaries.GraphKeys.TryGetValue(type, out string graphKey))
            {
                return;
            }
            
            foreach (Series item in plotModel.Series)
            {
                // Every series with the matching tracker key is changed, such as the same series
                // type from several dives at once; a type with no key changes nothing.
                if (item.TrackerKey == graphKey)
                {
                    item.IsVisible = toggleIsVisible;
                }
            }
        }

        public static float GetLargestRecordInSeries(Dictionary<GraphSeriesType, object> graphSamples)
        {
            // Depth is used first when it holds line data or range data; if it holds neither, the
            // search falls through to the multi and pressure series.
            if (graphSamples.ContainsKey(GraphSeriesType.Depth)) //They should all be the same length, but so far this only matters for when exporting to CSV
            {
                if (graphSamples[GraphSeriesType.Depth] is LineGraphGenericSeriesData lineData)
                {
                    return lineData.LargestTimePoint;
                }
                else if (graphSamples[GraphSeriesType.Depth] is GraphRangeData rangeData)
                {
                    return rangeData.LargestTimePoint;
                }
            }

            // Otherwise the first multi or pressure series holding range data, in dictionary
            // order, supplies the length.
            foreach (KeyValuePair<GraphSeriesType, object> kvPair in graphSamples)
            {
                if (GraphSeriesCategoryResolver.MultiDataSeries.Contains(kvPair.Key) || GraphSeriesCategoryResolver.PressureDataSeries.Contains(kvPair.Key))
                {
                    if (graphSamples[kvPair.Key] is GraphRangeData rangeData)
                    {
                        return rangeData.LargestTimePoint;
                    }
                }
            }

            return 0;
        }
    }
}
