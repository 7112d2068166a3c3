/*
 * Builds the event overlay for a dive graph from the log records that carry raw bytes.
 * CreateSampleDataObject filters the records and hands each one to SetSampleDataPoint. That method
 * keeps only tag info events and turns each into a GraphEventDO positioned in seconds after the
 * dive start. The result is returned as a GraphEventData whose EventDataObjectList holds one entry
 * per tag event, in record order.
 */
using Assets.Scripts.DataModels.Variable_Classes;
using Assets.Scripts.DiveLog.DataModel;
using Assets.QuabeRix.Modules.Graph.Models.SeriesModels;
using System;
using System.Collections.Generic;

namespace Assets.QuabeRix.Modules.Graph.SeriesSampleAssemblers
{
    public class GraphSampleEvents : SeriesSampleAssembler.ICreateGraphDataPoints
    {
        private const int INFO_EVENT = 48;
        private const int TAG_INFO_EVENT = 38;

        public object CreateSampleDataObject(DiveLog diveLog, List<DiveLogRecord> diveLogRecords)
        {
            GraphEventData output = new GraphEventData();
            foreach (DiveLogRecord diveLogRecord in diveLogRecords)
            {
                // Only raw-byte records can carry events, so plain sample records are skipped
                // here, which is the reverse of the filter in the other assemblers.
                if (diveLogRecord.RawBytes != null)
                {
                    SetSampleDataPoint(output, diveLog, diveLogRecord);
                }
            }
            return output;
        }

        private void SetSampleDataPoint(GraphEventData sampleData, DiveLog diveLog, DiveLogRecord record)
        {
            // The first byte selects the event class and the second its subtype, so both must
            // match before TagInfoEvent parses the full byte array.
            if (record.RawBytes[0] != INFO_EVENT) { return; }
            if (record.RawBytes[1] == TAG_INFO_EVENT)
            {
                TagInfoEvent tagInfoEvent = TagInfoEvent.ParseTagInfoEvent(record.RawBytes);
                // The header timestamp is Unix seconds; subtracting it gives the tag's offset into
                // the dive, e.g. a start at 10:00:00 and a tag at 10:05:30 yields a TimePoint of
                // 330.
                DateTime divingDateTime = DateTimeOffset.FromUnixTimeSeconds(diveLog.DiveLogHeader.Timestamp).DateTime;
                TimeSpan relativeTimestamp = tagInfoEvent.TimeStamp - divingDateTime;
                string message = TagInfoEvent.TagTypeToFriendlyName(tagInfoEvent.TagType);
                // uint.MaxValue is treated as "no heading", so only a real heading is appended on
                // its own line, e.g. 270 adds "\n 270°".
                if(tagInfoEvent.CompassHeading != uint.MaxValue)
                {
                    message += String.Format("\n {0}°", tagInfoEvent.CompassHeading); 
                }
                sampleData.EventDataObjectList.Add(new Models.GraphEventDO() { TagInfoEvent = tagInfoEvent, TimePoint = relativeTimestamp.TotalSeconds, Message = message });
            }
        }
    }
}
