/*
 * Builds graph annotations for gas switches: one event each time a sample's O2 percent, He percent
 * or circuit mode differs from the last event's, with text "mode: O2/He". CreateSampleDataObject
 * resets the tracking fields, then walks the samples and skips those carrying RawBytes. Logs whose
 * header display mode is SCR or CCR give no events but still record the largest time point.
 * MergeDataSets joins several data sets into one timeline, shifting each set by the summed
 * LargestTimePoint of the sets before it.
 */
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.DataManipulationUtils;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.SeriesSampleAssemblers;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels;
using Assets.Scripts.DiveLogs.Utils.DiveLogUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using CoreParserUtilities;
using DiveLogModels;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.AnnotationSampleAssemblers
{
    public class GraphSampleGasSwitches : ICreateGraphDataPoints
    {
        /// <summary>
        /// Values of the last emitted event. Starting them at -1 makes the first sample produce an
        /// event unless all its values are -1.
        /// </summary>
        private int _previousCurrentGasO2Percent;
        private int _previousCurrentGasHePercent;
        private int _previousCircuitMode;

        public object CreateSampleDataObject(DiveLog diveLog, List<DiveLogSample> diveLogRecords)
        {

            // Reset on each call so a reused instance does not compare against the previous log's
            // last gas.
            _previousCurrentGasO2Percent = -1;
            _previousCurrentGasHePercent = -1;
            _previousCircuitMode = -1;

            var sampleData = new GraphEventData();
            foreach(var record in diveLogRecords)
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
            // Done before any filtering, so samples that emit nothing, including whole SCR/CCR
            // logs, still extend the time span that MergeDataSets uses as the offset.
            if (record.TimeSinceStartInSeconds > sampleData.LargestTimePoint)
            {
                sampleData.LargestTimePoint = record.TimeSinceStartInSeconds;
            }
            // The check depends only on the log, yet it is evaluated for every sample.
            if (!ContainsGasSwitches(diveLog))
            {
                return;
            }
            //Avoid showing repetitive Events-- only shows when there is a change
            if (_previousCurrentGasO2Percent == record.CurrentGasO2Percent && _previousCurrentGasHePercent == record.CurrentGasHePercent && _previousCircuitMode == record.CircuitMode)
            {
                return;
            }
            _previousCurrentGasO2Percent = record.CurrentGasO2Percent;
            _previousCurrentGasHePercent = record.CurrentGasHePercent;
            _previousCircuitMode = record.CircuitMode;

            //APP-2292 / APP-2284 / APP-2282 - Dependant on OEM depths (pressure or bottom gas composition) can change in depth
            string depthSO2 = DiveLogGasUtil.CurrentGasPercentToString(record.CurrentGasO2Percent);
            string depthSHe = DiveLogGasUtil.CurrentGasPercentToString(record.CurrentGasHePercent);
            // Only the text before the first '/' of the mode name is kept, e.g. a name "A/B"
            // becomes "A".
            string cm = DiveLogModeUtils.GetCircuitModeName(DiveLogModeUtils.GetDiveModeValueFromCircuitSetting(record.CircuitMode, record.CircuitSwitchType)).Split('/').FirstOrDefault(); //APP-2284

            string message = $"{cm}: {depthSO2}/{depthSHe}";
            //End of APP-2292

            var eventDataObject = new GraphEventDO((int)record.TimeSinceStartInSeconds, message);
            sampleData.EventDataObjectList.Add(eventDataObject);
        }
        private bool ContainsGasSwitches(DiveLog divelog)
        {
            return (divelog.DiveLogHeader.DisplayMode != (int) CoreParserUtilities.Enums.DiveMode.SCR) && (divelog.DiveLogHeader.DisplayMode != (int)CoreParserUtilities.Enums.DiveMode.CCR); //APP-2284 - CCR and SCR removed.
        }

        /// <summary>
        /// Example: set one has LargestTimePoint 600 and an event at 120, set two has an event at
        /// 30; the result holds events at 120 and 630. Items that are not GraphEventData are
        /// skipped and do not move the offset. The offset is cast to int, so fractional seconds are
        /// dropped.
        /// </summary>
        public object MergeDataSets(List<object> dataObjectList)
        {
            var eventData = new GraphEventData();
            float currentTimeOffset = 0;

            foreach (var o in dataObjectList)
            {
                var tdo = o as GraphEventData;
                if(tdo != null)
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

        public object OffsetDataSetTime(object dataObject, float offsetBy)
        {
            return GraphDataTimeOffsetUtil.OffsetEventData(dataObject, offsetBy);
        }
    }
}
