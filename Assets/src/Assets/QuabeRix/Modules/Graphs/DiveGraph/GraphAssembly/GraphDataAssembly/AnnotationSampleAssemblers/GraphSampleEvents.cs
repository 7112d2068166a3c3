/*
 * Turns a dive's raw log samples into timed graph events and joins several dives' events onto one
 * time axis. For each sample, CreateSampleDataObject tracks the latest time and hands the sample
 * to SetSampleDataPoint. That method keeps only records whose first byte is the event code. From
 * them it adds tag-info events, timed against the dive header timestamp, and Albevia
 * buoyancy-reset events. MergeDataSets lays dives end to end, inserting a "Dive #" marker at each
 * dive's start. Time shifting of an existing data set goes to
 * GraphDataTimeOffsetUtil.OffsetEventData.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.DataModels.Variable_Classes;
using Assets.Scripts.UI.GUI.LanguageSource;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.DataManipulationUtils;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.SeriesSampleAssemblers;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels;
using Assets.QuabeRix.Modules.OEMs.Albevia;
using CoreParserUtilities;
using DiveLogModels;
using ExtendedCoreParserUtilities;
using I2.Loc;
using CalraTo;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.AnnotationSampleAssemblers
{
    public class GraphSampleEvents : ICreateGraphDataPoints
    {
        /// <summary>
        /// The Albevia offset is computed once per dive and reused for every sample.
        /// </summary>
        public object CreateSampleDataObject(DiveLog diveLog, List<DiveLogSample> diveLogSamples)
        {
            var sampleData = new GraphEventData();
            sampleData.DiveNumber = DiveLogMetaDataResolver.GetDiveNumber(diveLog);
            var albeviaTsOffset = AlbeviaUtil.GetTimestampOffsetOfFirstSample(diveLog, diveLogSamples);
            
            foreach (var sample in diveLogSamples)
            {
                // LargestTimePoint covers every sample, including samples without raw bytes that
                // add no event. MergeDataSets later uses it to space dives apart.
                if (sample.TimeSinceStartInSeconds > sampleData.LargestTimePoint)
                {
                    sampleData.LargestTimePoint = sample.TimeSinceStartInSeconds;
                }

                if (sample.RawBytes == null)
                { 
                    continue;  
                }
                
                SetSampleDataPoint(sampleData, diveLog, sample, albeviaTsOffset);
                
            }
            return sampleData;
        }

        /// <summary>
        /// The tag-info branch and the Albevia branch are checked one after the other, so one
        /// record can add events from both.
        /// </summary>
        private void SetSampleDataPoint(
            GraphEventData sampleData, DiveLog diveLog, DiveLogSample record, int albeviaTimeStampOffset)
        {
            const uint eventCode = 0x30;
            const byte tagInfoStructureTag = 38;
            var rawBytes = record.RawBytes;
            
            // A record must be non-empty, because index 0 is read before any length check.
            if (rawBytes[0] != eventCode)
            {
                return;
            }
            
            if (rawBytes[1] == tagInfoStructureTag)
            {
                var tagInfoEvent = TagInfoEvent.ParseTagInfoEvent(rawBytes);
                var tagEventTimeStampUtc = tagInfoEvent.TimeStamp;
                // The header timestamp is read as Unix seconds. The event time is the gap in
                // seconds between the tag's own timestamp and the start of the dive.
                var diveEventTimeStampUtc = DateTimeOffset.FromUnixTimeSeconds(diveLog.DiveLogHeader.Timestamp).DateTime;
                var timeDelta = tagEventTimeStampUtc - diveEventTimeStampUtc;
                var tagTypeName = TagInfoEvent.TagTypeToFriendlyName(tagInfoEvent.TagType);
                
                // uint.MaxValue in CompassHeading means no heading is appended to the label.
                if (tagInfoEvent.CompassHeading != uint.MaxValue)
                {
                    tagTypeName += string.Format(" {0}°", tagInfoEvent.CompassHeading);
                }
                var timePoint = timeDelta.TotalSeconds;
                string message = tagTypeName;
                var graphPoint = new GraphEventDO(timePoint, message);
                graphPoint.TagInfoEvent = tagInfoEvent;
                sampleData.EventDataObjectList.Add(graphPoint);
            }

            if (DiveLogModeUtils.IsAlbeviaDive(diveLog))
            {
                if (AlbeviaUtil.IsAlbeviaEvent(diveLog, record))
                {
                    float buoyancyResetTimepoint = AlbeviaUtil.GetBuoyancyResetTimepoint(diveLog, record);
                    // A negative timepoint from GetBuoyancyResetTimepoint means no event is added
                    // for this record.
                    if (buoyancyResetTimepoint < 0)
                    {
                        return; // buoyancy reset event without a record giving the time in the previous dive
                    }

                    // The reset time is shifted by the offset of the first sample, so it sits on
                    // the same axis as the other samples.
                    buoyancyResetTimepoint += albeviaTimeStampOffset;
                    string message = LocalizeHelper.Get("graph/buoyancy_reset");
                    var graphPoint = new GraphEventDO(buoyancyResetTimepoint, message);
                    sampleData.EventDataObjectList.Add(graphPoint);
                }
            }
            
        }

        /// <summary>
        /// Each dive's events are shifted by the total LargestTimePoint of the dives before it. For
        /// dives lasting 3000 s and 2400 s, the second dive's events start at 3000, and a third
        /// dive's would start at 5400. Each block of events begins with a dive-commenced event at
        /// the dive's start.
        /// </summary>
        public object MergeDataSets(List<object> dataObjectList)
        {

            var mergedDataObject = new GraphEventData();
            float offset = 0;
            foreach (var obj in dataObjectList)
            {
                var dataObject = obj as GraphEventData;
                // Objects that are not GraphEventData are skipped, and they do not move the
                // offset.
                if (dataObject == null) continue;
                var internalOffset = offset;

                //add the dive event first
                var diveEvent = GetDiveCommencedEvent(dataObject.DiveNumber, offset);
                mergedDataObject.EventDataObjectList.Add(diveEvent);
                
                for (int i = 0; i < dataObject.EventDataObjectList.Count; i++)
                {
                    var timePoint = internalOffset + dataObject.EventDataObjectList[i].TimePoint;
                    var message = dataObject.EventDataObjectList[i].Message;
                    // New event objects are built, so the input lists' events keep their original
                    // times.
                    var newEvent = new GraphEventDO(timePoint, message);
                    newEvent.TagInfoEvent = dataObject.EventDataObjectList[i].TagInfoEvent;
                    mergedDataObject.EventDataObjectList.Add(newEvent);
                }

                offset += dataObject.LargestTimePoint;
            }

            return mergedDataObject;
        }

        /// <summary>
        /// The synthetic tag info uses TagEventType.DiveCommenced and stamps the current local
        /// time, not a time from the log.
        /// </summary>
        private GraphEventDO GetDiveCommencedEvent(string diveNumber, float timePoint)
        {
            var message = ScriptLocalization.dive_common.dive + " #" + diveNumber;
            return new GraphEventDO(timePoint, message)
            {
                TagInfoEvent = new TagInfoEvent()
                {
                    EventSerialNumber = 0,
                    TimeStamp = DateTime.Now,
                    CompassHeading = 0,
                    TagType =  (uint)TagEventType.DiveCommenced,
                }
            };
        }

        public object OffsetDataSetTime(object dataObject, float offsetBy)
        {
            return GraphDataTimeOffsetUtil.OffsetEventData(dataObject, offsetBy);
        }
    }
}
