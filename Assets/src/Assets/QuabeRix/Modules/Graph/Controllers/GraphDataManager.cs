/*
 * Builds a new dictionary on each call that maps each chosen graph series type to the sample data
 * object its assembler produces from a dive log and its records. Both public methods walk every
 * GraphSeriesType value and fetch the shared assembler from GeneralGraphSeriesDictionaries; they
 * differ only in how a series is chosen. Values are typed object, so callers must cast each one to
 * the model its assembler returns.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.DiveLog.DataModel;
using Assets.QuabeRix.Modules.Graph.Models;
using GraphSeriesType = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;
using Assets.QuabeRix.Modules.Graph.SeriesSampleAssembler;
using Assets.QuabeRix.Modules.GraphRender;

namespace Assets.QuabeRix.Modules.Graph.Controllers
{
    public static class GraphDataManager
    {
        public static Dictionary<GraphSeriesType, object> GetGraphData(DiveLog diveLog, List<DiveLogRecord> diveLogRecords, Dictionary<GraphSeriesType, bool> validSeriesMap)
        {
            var dataObjects = new Dictionary<GraphSeriesType, object>();

            // None is neither in GraphEventSeries nor among the assemblers, so it is skipped
            // before any lookup.
            foreach (GraphSeriesType seriesType in System.Enum.GetValues(typeof(GraphSeriesType)))
            {
                if (SeriesIsValidToGraph(seriesType, validSeriesMap))
                {
                    var seriesSampleAssembler = GeneralGraphSeriesDictionaries.GraphSeriesSampleAssemblers[seriesType];
                    dataObjects[seriesType] = seriesSampleAssembler.CreateSampleDataObject(diveLog, diveLogRecords);
                }
            }

            return dataObjects;
        }

        public static Dictionary<GraphSeriesType, object> GetGraphDataFromBitFlags(DiveLog diveLog, List<DiveLogRecord> diveLogRecords, BitFlags<GraphSeriesType> seriesEnabledFlags)
        {
            var dataObjects = new Dictionary<GraphSeriesType, object>();

            foreach (GraphSeriesType seriesType in System.Enum.GetValues(typeof(GraphSeriesType)))
            {
                // Unlike GetGraphData, GasMixes and Events are not added automatically here; their
                // flags must be on like any other type's.
                if (seriesEnabledFlags.IsOn(seriesType) && GeneralGraphSeriesDictionaries.GraphSeriesSampleAssemblers.ContainsKey(seriesType))
                {
                    var seriesSampleAssembler = GeneralGraphSeriesDictionaries.GraphSeriesSampleAssemblers[seriesType];
                    dataObjects[seriesType] = seriesSampleAssembler.CreateSampleDataObject(diveLog, diveLogRecords);
                }
            }

            return dataObjects;
        }

        /// <summary>
        /// When an assembler and a map entry both exist, the entry decides, so GasMixes mapped to
        /// false is left out. An event series with no entry defaults to true, and any other
        /// unmapped type defaults to false.
        /// </summary>
        private static bool SeriesIsValidToGraph(GraphSeriesType targetSeriesType, Dictionary<GraphSeriesType, bool> validSeriesMap)
        {
            if (GeneralGraphSeriesDictionaries.GraphSeriesSampleAssemblers.ContainsKey(targetSeriesType)
                && validSeriesMap.ContainsKey(targetSeriesType))
            {
                return validSeriesMap[targetSeriesType];
            }

            if (GeneralGraphSeriesDictionaries.GraphEventSeries.Contains(targetSeriesType))
            {
                return true;
            }

            return false;
        }
    }
}
