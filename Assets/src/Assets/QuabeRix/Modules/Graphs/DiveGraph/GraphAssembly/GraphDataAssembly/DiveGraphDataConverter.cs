/*
 * Rearranges a list of per-dive graph data to suit a display type. GetModifiedDataForDisplayType
 * first resets every dive's time offset to zero. It then returns the list as it is, hands it to
 * GraphDataRangeConverter for Range display, or, for Sequential display of two or more dives, lays
 * the dives end to end on one time axis. The sequential path sums the dives' depth lengths and
 * shifts each dive along the axis with a gap before it. It also appends one marker container per
 * dive, holding a labelled custom event and a short depth line placed in that gap.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.DataModels.Variable_Classes;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.DataManipulationUtils;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels;
using Assets.QuabeRix.Modules.Graphs.GraphCore.DataModels;
using I2.Loc;


namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly
{
    public static class DiveGraphDataConverter
    {
        /// <summary>
        /// The passed containers have their GraphableData replaced in place, so the caller's list
        /// holds the reset (and for Sequential, shifted) data afterward. Sequential with a single
        /// dive, and any type other than Sequential or Range, return the same list object.
        /// </summary>
        public static List<GraphableDataContainer> GetModifiedDataForDisplayType(List<GraphableDataContainer> diveData, GraphDisplayType displayType)
        {
            // All dive data should have time offset set to zero first.
            for (var i = 0; i < diveData.Count; i++)
            {
                diveData[i].GraphableData = GraphDataTimeOffsetUtil.OffsetDataSetTimePoints(diveData[i].GraphableData,
                                            0);
            }
            if (displayType == GraphDisplayType.Sequential && diveData.Count > 1)
            {
                return ConvertToSequentialDiveData(diveData);
            }
            if (displayType == GraphDisplayType.Range)
            {
                return GraphDataRangeConverter.ConvertGraphDataToRangeData(diveData);
            }
            return diveData;

        }

        private static List<GraphableDataContainer> ConvertToSequentialDiveData(List<GraphableDataContainer> diveData)
        {
            var maxDiveLength = GetTotalLengthOfManyDives(diveData);
            // The gap between dives is 8% of the summed dive lengths, and the first dive starts
            // half a gap in. Example: dives of 600 and 400 sum to 1000, giving a gap of 80 and a
            // first offset of 40, so the first dive then runs from 40 to 640.
            var eventPaddingAmount = maxDiveLength * 0.08f;
            var offSet = eventPaddingAmount / 2;
            var eventList = new List<GraphableDataContainer>();
            for (var i = 0; i < diveData.Count; i++)
            {
                diveData[i].GraphableData =
                    GraphDataTimeOffsetUtil.OffsetDataSetTimePoints(diveData[i].GraphableData,
                                                                    offSet);
                // The marker is positioned from this dive's offset and sized by the summed length
                // of all dives, not by this dive's own length.
                var diveStart = CreateCustomEventAsNewDive(offSet,
                                                           ScriptLocalization.dive_common.dive + " #" + diveData[i].DiveNumber,
                                                           maxDiveLength);
                eventList.Add(diveStart);
                var depthGraph = diveData[i].GraphableData[GraphSeriesType.Depth] as LineGraphGenericSeriesData;
                // The next dive starts one gap after this dive's last depth time, which the shift
                // above has already moved by this dive's offset. With the example above, the next
                // offset is 640 + 80 = 720. If a dive has no depth line read as
                // LineGraphGenericSeriesData, the next offset is one gap after this dive's offset.
                offSet = (depthGraph == null) ? offSet + eventPaddingAmount : depthGraph.LargestTimePoint + eventPaddingAmount;
            }
            // Dive containers come first and marker containers follow, so the result has twice the
            // input count and index i still holds dive i.
            var allEvents = new List<GraphableDataContainer>();
            allEvents.AddRange(diveData);
            allEvents.AddRange(eventList);
            return allEvents;
        }

        /// <summary>
        /// Sums the largest time point of each container's depth series. A null depth entry adds
        /// nothing, while a non-null value of another type makes this explicit cast throw, unlike
        /// the as-cast used in ConvertToSequentialDiveData.
        /// </summary>
        private static float GetTotalLengthOfManyDives(List<GraphableDataContainer> graphSampleList)
        {
            var totalLength = 0f;
            for (int i = 0; i < graphSampleList.Count; i++)
            {
                var depthGraph = (LineGraphGenericSeriesData)graphSampleList[i].GraphableData[GraphSeriesType.Depth];
                if (depthGraph != null)
                {
                    totalLength += depthGraph.LargestTimePoint;
                }
            }
            return totalLength;
        }

        private static GraphableDataContainer CreateCustomEventAsNewDive(float atTimePoint, string message, float largestTimePoint)
        {
            // The marker sits 4% of the summed length before the dive's offset, which is half of
            // the 8% gap, so it lands midway in the gap before the dive. With the example numbers,
            // the first marker is at 40 - 40 = 0 and the second at 720 - 40 = 680, midway between
            // 640 and 720.
            var forcedStartPoint = atTimePoint - largestTimePoint * 0.04f;
            // Create the 'Min Depth' to stop the other graphs showing and the depth from showing
            var graphData =
                new Dictionary<GraphSeriesType, object>();

            var minDepthGraph = new LineGraphGenericSeriesData();
            // Two points 30 time units either side of the marker, both at depth -10, give this
            // container a short flat depth line.
            minDepthGraph.SamplePoints.Add(new UnityEngine.Vector2(forcedStartPoint - 30, -10));
            minDepthGraph.SamplePoints.Add(new UnityEngine.Vector2(forcedStartPoint + 30, -10));
            minDepthGraph.LargestTimePoint = largestTimePoint;
            graphData.Add(GraphSeriesType.Depth, minDepthGraph);

            // Create an event to prime the graph to be this dive
            var dateNow = DateTime.Now;
            // The event is tagged CustomTag, which OxyplotTagEventColours draws in dark violet.
            // Its timestamp is the local time when the conversion runs, not a time taken from the
            // dive.
            var dive = new GraphEventDO(forcedStartPoint, message);
            dive.TagInfoEvent = new TagInfoEvent { EventSerialNumber = 0,
                                                    TimeStamp = dateNow,
                                                    CompassHeading = 0,
                                                    TagType = (uint) DiveGraphTagTypes.CustomTag };

            var events = new GraphEventData();
            events.EventDataObjectList.Add(dive);
            events.LargestTimePoint = largestTimePoint;
            graphData.Add(GraphSeriesType.Events, events);

            var diveGraphData = new GraphableDataContainer(graphData, "");

            return diveGraphData;
        }
    }
}
