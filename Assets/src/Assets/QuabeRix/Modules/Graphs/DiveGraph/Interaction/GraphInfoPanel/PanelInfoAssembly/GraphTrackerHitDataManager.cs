/*
 * Turns tracker hits into the info panel's text. Each method gathers per-series line data at one
 * hit, then renders it with DiveGraphInfoPanelStringAssembler. The two range variants first fill
 * each line's StatsData with the stats entry that has the same series type and list position. The
 * average variant reads its lines at the dynamic hit and the max/min variant at the start hit,
 * matching the hit each stats method checks its range against.
 */
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Castle.Core.Internal;
using OxyPlot;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel.PanelInfoAssembly
{
    public static class GraphTrackerHitDataManager
    {
       /// <summary>
       /// The plot's TitleToolTip and a newline are prepended only when the tooltip is set;
       /// otherwise the null prefix leaves only the panel text.
       /// </summary>
       public static string GetInterpretedDataForHitResult(PlotModel plotModel, TrackerHitResult trackerHitResult, bool hoveredSeriesOnly)
        {
            var graphLineData = DiveGraphHitPointDataAssembler.GetDataForHitResult(plotModel, trackerHitResult, hoveredSeriesOnly);
            var interpretedString = DiveGraphInfoPanelStringAssembler.GetInfoPanelStringForGraph(graphLineData);
            return (plotModel.TitleToolTip.IsNullOrEmpty() ? null : plotModel.TitleToolTip + " \n") + interpretedString;
        }

        public static string GetInterpretedDataBetweenResultsWithAverage(PlotModel plotModel, TrackerHitResult startHitResult, TrackerHitResult dynamicHitResult, bool hoveredSeriesOnly)
        {
            var graphLineData = DiveGraphHitPointDataAssembler.GetDataForHitResult(plotModel, dynamicHitResult, hoveredSeriesOnly);
            var averagesForHitResult = DiveGraphHitPointStatsAssembler.GetAveragesForHitResult(plotModel, startHitResult, dynamicHitResult, hoveredSeriesOnly);

            // When either collection is null or empty, the lines are rendered with StatsData left
            // as it was.
            if (!graphLineData.IsNullOrEmpty() && !averagesForHitResult.IsNullOrEmpty())
            {
                foreach (var dataSeries in graphLineData)
                {
                    if (averagesForHitResult.ContainsKey(dataSeries.Key))
                    {
                        for (var i = 0; i < dataSeries.Value.Count; i++)
                        {
                            if (i >= averagesForHitResult[dataSeries.Key].Count) continue;

                            dataSeries.Value[i].StatsData = averagesForHitResult[dataSeries.Key][i];
                        }
                    }
                }
            }

            return DiveGraphInfoPanelStringAssembler.GetInfoPanelStringForGraph(graphLineData);
        }

        public static string GetInterpretedDataBetweenResultsWithMaxMin(PlotModel plotModel, TrackerHitResult startHitResult, TrackerHitResult dynamicHitResult, bool hoveredSeriesOnly)
        {
            // Lines are read at the start hit, the same hit GetMaxMinForHitResult uses to decide
            // which series get entries.
            var graphLineData = DiveGraphHitPointDataAssembler.GetDataForHitResult(plotModel, startHitResult, hoveredSeriesOnly);
            var maxMinsBetweenResults = DiveGraphHitPointStatsAssembler.GetMaxMinForHitResult(plotModel, startHitResult, dynamicHitResult, hoveredSeriesOnly);

            if (!graphLineData.IsNullOrEmpty() && !maxMinsBetweenResults.IsNullOrEmpty())
            {
                foreach (var dataSeries in graphLineData)
                {
                    if (maxMinsBetweenResults.ContainsKey(dataSeries.Key))
                    {
                        for (var i = 0; i < dataSeries.Value.Count; i++)
                        {
                            if (i >= maxMinsBetweenResults[dataSeries.Key].Count) continue;

                            dataSeries.Value[i].StatsData = maxMinsBetweenResults[dataSeries.Key][i];
                        }
                    }
                }
            }

            return DiveGraphInfoPanelStringAssembler.GetInfoPanelStringForGraph(graphLineData);
        }
    }
}
