/*
 * Builds per-series graph data from dive logs and their sample lists. ConvertDivesToGraphableData
 * walks the logs and can trim each dive's samples. It then wraps the output of
 * GetSingleDiveGraphData together with the dive number. Both single-dive builders loop over every
 * GraphSeriesType value. They keep the types allowed by a bool map or by bit flags, and ask the
 * assembler registered for each type in GraphSeriesDictionaries to build its data object. Results
 * are keyed by series type with values typed as object, so consumers must cast each value to the
 * type its assembler produces.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.DiveLogs.Utils.DiveLogSampleUtils;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.SeriesSampleAssemblers;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender;
using DiveLogModels;
using ExtendedCoreParserUtilities;
using CalraTo;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly
{
    public static class DiveLogToGraphConverter
    {
        // has a time complexity of o(n) where n is the total number of samples in all dive logs, because it takes o(n) to create each series.
        public static List<GraphableDataContainer> ConvertDivesToGraphableData(
            List<DiveLog> diveLogList,
            List<List<DiveLogSample>> diveLogRecordList,
            Dictionary<GraphSeriesType, bool> validSeriesMap)
        {
            var graphableDataContainer = new List<GraphableDataContainer>();
            // diveLogRecordList is read with the same index as diveLogList. It must hold one
            // sample list per log, in the same order, and be at least as long. An empty
            // diveLogList yields an empty result.
            for (int i = 0; i < diveLogList.Count; i++)
            {
                var samples = diveLogRecordList[i];
                // When the clamp preference is on, the trimmed list replaces the raw one for this
                // dive only; diveLogRecordList itself is not reassigned.
                if (GraphPreferences.GetGraphClampPreference())
                {
                    samples = DiveLogSampleTrimmer.TrimNonZeroDiveSamplesFromEnd(diveLogList[i],
                        diveLogRecordList[i]);
                }

                var singleDiveGraphData = new GraphableDataContainer(
                    GetSingleDiveGraphData(diveLogList[i], samples, validSeriesMap),
                    DiveLogMetaDataResolver.GetDiveNumber(diveLogList[i]));

                graphableDataContainer.Add(singleDiveGraphData);
            }

            return graphableDataContainer;
        }

        public static Dictionary<GraphSeriesType, object> GetSingleDiveGraphData(DiveLog diveLog,
            List<DiveLogSample> diveLogRecords, Dictionary<GraphSeriesType, bool> validSeriesMap)
        {
            var sampleDataGroupedBySeriesType = new Dictionary<GraphSeriesType, object>();
            // A series type is built only when SeriesIsValidToGraph accepts it and an assembler is
            // registered. Types that pass the validity check without an assembler, such as a
            // standard annotation type that has none, are dropped by the next check.
            foreach (GraphSeriesType seriesType in Enum.GetValues(typeof(GraphSeriesType)))
            {
                if (!SeriesIsValidToGraph(seriesType, validSeriesMap)) continue;
                //Not sure how this would happen, just a contingency for later
                if (!GraphSeriesDictionaries.GraphSeriesSampleAssemblers.ContainsKey(seriesType))
                    continue;
                var targetSeriesDataAssembler = GraphSeriesDictionaries.GraphSeriesSampleAssemblers[seriesType];
                sampleDataGroupedBySeriesType[seriesType] =
                    targetSeriesDataAssembler.CreateSampleDataObject(diveLog, diveLogRecords);
            }

            return sampleDataGroupedBySeriesType;
        }

        public static Dictionary<GraphSeriesType, object> GetSingleDiveGraphDataFromBitFlags(DiveLog diveLog,
            List<DiveLogSample> diveLogRecords,
            BitFlags<GraphSeriesType> seriesEnabledFlags)
        {
            var sampleDataGroupedBySeriesType = new Dictionary<GraphSeriesType, object>();
            foreach (GraphSeriesType seriesType in Enum.GetValues(typeof(GraphSeriesType)))
            {
                // Same loop as GetSingleDiveGraphData, except enablement comes straight from the
                // flags, with no fallback to the annotation series.
                if (!seriesEnabledFlags.IsOn(seriesType)) continue;
                //Not sure how this would happen, just a contingency for later
                if (!GraphSeriesDictionaries.GraphSeriesSampleAssemblers.ContainsKey(seriesType))
                    continue;
                var targetSeriesDataAssembler = GraphSeriesDictionaries.GraphSeriesSampleAssemblers[seriesType];
                sampleDataGroupedBySeriesType[seriesType] =
                    targetSeriesDataAssembler.CreateSampleDataObject(diveLog, diveLogRecords);
            }

            return sampleDataGroupedBySeriesType;
        }

        private static bool SeriesIsValidToGraph(GraphSeriesType targetSeriesType,
            Dictionary<GraphSeriesType, bool> validSeriesMap)
        {
            // A map entry decides only for types that have an assembler; for example, such a type
            // mapped to false returns false even if it is also a standard annotation series. Other
            // types fall back to the annotation list, so annotation series are graphed without
            // needing a map entry.
            if (GraphSeriesDictionaries.GraphSeriesSampleAssemblers.ContainsKey(targetSeriesType) &&
                validSeriesMap.ContainsKey(targetSeriesType))
            {
                return validSeriesMap[targetSeriesType];
            }
            
            if (GraphSeriesCategoryResolver.StandardAnnotationSeries.Contains(targetSeriesType))
            {
                return true;
            }

            return false;
        }
    }
}
