/*
 * Produces graph events for the Albevia pumping status, adding an event whenever the status
 * changes to a value other than Stopped or Starting. The last shown status is kept in a field that
 * CreateSampleDataObject does not reset, so a reused instance continues from the previous log's
 * last status. Samples carrying RawBytes are skipped. Merging and offsetting work as for the other
 * event assemblers, with each merged set shifted by the summed LargestTimePoint of the sets before
 * it.
 */
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.DataManipulationUtils;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.SeriesSampleAssemblers;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels;
using System.Collections.Generic;
using Assets.QuabeRix.Modules.OEMs.Albevia;
using DiveLogModels;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.AnnotationSampleAssemblers.OEMs
{
    internal class GraphAlbeviaPumpingStatus : ICreateGraphDataPoints
    {
        private int _previousPumpEvent = 3; //Starts at an ignored status so the first shown status counts as a change.

        public object CreateSampleDataObject(DiveLog diveLog, List<DiveLogSample> diveLogRecords)
        {
            var sampleData = new GraphEventData();
            foreach (var record in diveLogRecords)
            {
                //Confirm sample record is not just metadata.
                if (record.RawBytes == null) {
                    SetSampleDataPoint(sampleData, diveLog, record);
                }
            }
            return sampleData;
        }

        private void SetSampleDataPoint(GraphEventData sampleData, DiveLog diveLog, DiveLogSample record)
        {
            // Recorded before the status filters, so ignored samples still extend the span used
            // when merging.
            if (record.TimeSinceStartInSeconds > sampleData.LargestTimePoint)
            {
                sampleData.LargestTimePoint = record.TimeSinceStartInSeconds;
            }
            // Stopped and Starting samples neither emit an event nor update _previousPumpEvent. So
            // a sequence of status A, Stopped, A yields only one event.
            if (record.AlbeviaPumpingStatus == (int)AlbeviaConst.AlbeviaPumpStatus.Stopped ||
                record.AlbeviaPumpingStatus == (int)AlbeviaConst.AlbeviaPumpStatus.Starting)
            {
                return; //Do not show pumping stopped and starting
            }
            //Avoid showing repetitive Events-- only shows when there is a change
            if (_previousPumpEvent == record.AlbeviaPumpingStatus)
            {
                return;
            }
            _previousPumpEvent = record.AlbeviaPumpingStatus;

            // A null status text becomes an empty message, so the event is still added at that
            // time.
            var message = AlbeviaUtil.AlbeviaPumpstatusToString(record.AlbeviaPumpingStatus) ?? "";
            var eventDataObject = new GraphEventDO((int)record.TimeSinceStartInSeconds, message);
            sampleData.EventDataObjectList.Add(eventDataObject);
        }


        /// <summary>
        /// Events are shifted by the summed LargestTimePoint of the earlier sets. For example, an
        /// event at 30 in a second set after a 600 second set lands at 630. Non-GraphEventData
        /// items are skipped.
        /// </summary>
        public object MergeDataSets(List<object> dataObjectList)
        {
            var eventData = new GraphEventData();
            float currentTimeOffset = 0;

            foreach (var o in dataObjectList)
            {
                var tdo = o as GraphEventData;
                if (tdo != null)
                {
                    float currentSampleOffset = currentTimeOffset;

                    for (int i = 0; i < tdo.EventDataObjectList.Count; i++)
                    {
                        GraphEventDO graphEventDataObjectTemp = new GraphEventDO(((int)currentSampleOffset) + tdo.EventDataObjectList[i].TimePoint, tdo.EventDataObjectList[i].Message);
                        eventData.EventDataObjectList.Add(graphEventDataObjectTemp);
                    }
                    currentTimeOffset += tdo.LargestTimePoint;
                }
            }

            return eventData;
        }

        /// <summary>
        /// Shifting is delegated to the shared event offset helper.
        /// </summary>
        public object OffsetDataSetTime(object dataObject, float offsetBy)
        {
            return GraphDataTimeOffsetUtil.OffsetEventData(dataObject, offsetBy);
        }
    }
}
