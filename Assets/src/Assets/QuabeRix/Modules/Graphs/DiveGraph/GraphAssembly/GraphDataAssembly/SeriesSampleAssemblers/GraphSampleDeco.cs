/*
 * Builds deco data from one dive's plain samples: a tracker line of next-stop depth, a line
 * holding only nonzero stops, and three lists of text markers. MergeDataSets lays several dives
 * end to end using each dive's tracker times and closes the stop areas at the seams.
 * OffsetDataSetTime shifts all five lists by one delta.
 */
using System.Collections.Generic;
using System.Linq;
using DiveLogModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels;
using Assets.QuabeRix.Modules.Graphs.GraphCore.CustomSeries;
using CalraTo;
using UnityEngine;

// ReSharper disable ForCanBeConvertedToForeach

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.SeriesSampleAssemblers
{
    public class GraphSampleDeco : ICreateGraphDataPoints
    {
        public object CreateSampleDataObject(DiveLog diveLog, List<DiveLogSample> diveLogRecords)
        {
            var sampleData = new GraphDecoData();
            foreach (DiveLogSample sample in diveLogRecords)
            {
                if (sample.RawBytes != null) continue;
                SetSampleDataPoint(sampleData, diveLog, sample);
            }

            return sampleData;
        }

        private void SetSampleDataPoint(GraphDecoData sampleData, DiveLog diveLog, DiveLogSample sample)
        {
            // Stop depth counts only while a stop time is pending; otherwise 0 is plotted. Either
            // way the tracker gets one point per plain sample.
            float decoStopValue = sample.NextStopTime > 0 ? sample.NextStopDepth : 0;
            decoStopValue = UnitConverter.ConvertDepth(decoStopValue, diveLog.DiveLogHeader.DepthUnitSystem,
                (int)Settings.LengthUnit);

            var time = sample.TimeSinceStartInSeconds;
            sampleData.TrackerPoints.Add(new Vector2(time, decoStopValue));

            // Stop points need a value above 0, while stop-time messages need at least 0.1. A
            // converted depth between 0 and 0.1 therefore gets a stop point but no message.
            if (decoStopValue > 0f)
            {
                sampleData.DecoStopPoints.Add(new Vector2(time, decoStopValue));
            }

            if (decoStopValue >= 0.1f)
            {
                // The message text is a grey rich-text separator followed by the stop time.
                sampleData.MessagePoints.Add(new DecoMessageAreaSeries.MessagePoint
                {
                    TimePoint = time,
                    Message = "<color=#BBBBBB> / </color>" + sample.NextStopTime.ToString()
                });
            }

            // Time-to-surface and at-plus-five markers are added for every plain sample, whether
            // or not a stop is pending.
            sampleData.TtsMessagePoints.Add(new DecoMessageAreaSeries.MessagePoint
            {
                TimePoint = time,
                Message = sample.TimeToSurface.ToString()
            });

            sampleData.TtsAtPlusFiveMessagePoints.Add(new DecoMessageAreaSeries.MessagePoint
            {
                TimePoint = time,
                Message = sample.AtPlusFive.ToString()
            });
        }

        public object MergeDataSets(List<object> dataObjectList)
        {
            GraphDecoData resultDataObject = new GraphDecoData();
            float lastTimePoint = 0f;
            // counter is the position in dataObjectList, counting skipped objects too. The first
            // and last checks below therefore refer to list positions.
            int counter = -1;
            foreach (object dataObject in dataObjectList)
            {
                counter++;
                if (!(dataObject is GraphDecoData decoData))
                {
                    continue;
                }

                // A set with no tracker points is dropped entirely, stop and message points
                // included, and does not advance the time offset.
                if (decoData.TrackerPoints.Count <= 0)
                {
                    continue;
                }
                
                // Every list in this set is shifted by the tracker end time of the previous set.
                // For example, if the first dive's tracker ends at 1800 s, the second dive's
                // points at 0 to 1200 s move to 1800 to 3000 s.
                float currentLastTimePoint = lastTimePoint;
                for (int i = 0; i < decoData.TrackerPoints.Count; i++)
                {
                    Vector2 item = decoData.TrackerPoints[i];
                    item.x += currentLastTimePoint;
                    lastTimePoint = item.x;
                    resultDataObject.TrackerPoints.Add(item);
                }

                if (decoData.DecoStopPoints.Count > 0)
                {
                    // A zero-depth point is added 1 s before the first stop unless this is the
                    // first list entry, and 1 s after the last stop unless it is the last. This
                    // makes the stop area drop to zero at each seam rather than bridging two
                    // dives. These inserts and the message shifts below change the input objects
                    // in place.
                    if (counter != 0)
                    {
                        ClampDecoFront(decoData);
                    }

                    if (counter != dataObjectList.Count - 1)
                    {
                        ClampDecoBack(decoData);
                    }

                    for (int i = 0; i < decoData.DecoStopPoints.Count; i++)
                    {
                        Vector2 item = decoData.DecoStopPoints[i];
                        item.x += currentLastTimePoint;
                        resultDataObject.DecoStopPoints.Add(item);
                    }
                }

                for (int i = 0; i < decoData.MessagePoints.Count; i++)
                {
                    var item = decoData.MessagePoints[i];
                    item.TimePoint += currentLastTimePoint;
                    decoData.MessagePoints[i] = item;
                }

                resultDataObject.MessagePoints.AddRange(decoData.MessagePoints);

                for (int i = 0; i < decoData.TtsMessagePoints.Count; i++)
                {
                    var item = decoData.TtsMessagePoints[i];
                    item.TimePoint += currentLastTimePoint;
                    decoData.TtsMessagePoints[i] = item;
                }

                resultDataObject.TtsMessagePoints.AddRange(decoData.TtsMessagePoints);

                for (int i = 0; i < decoData.TtsAtPlusFiveMessagePoints.Count; i++)
                {
                    var item = decoData.TtsAtPlusFiveMessagePoints[i];
                    item.TimePoint += currentLastTimePoint;
                    decoData.TtsAtPlusFiveMessagePoints[i] = item;
                }

                resultDataObject.TtsAtPlusFiveMessagePoints.AddRange(decoData.TtsAtPlusFiveMessagePoints);
            }

            return resultDataObject;
        }

        /// <summary>
        /// Inserts a copy of the first stop point, moved 1 s earlier and set to depth 0.
        /// DecoStopPoints must not be empty; MergeDataSets checks this before calling.
        /// </summary>
        private void ClampDecoFront(GraphDecoData sampleData)
        {
            Vector2 item = sampleData.DecoStopPoints.First();
            item.x -= 1f;
            item.y = 0f;
            sampleData.DecoStopPoints.Insert(0, item);
        }

        /// <summary>
        /// Appends a copy of the last stop point, moved 1 s later and set to depth 0. The caller
        /// guarantees at least one stop point.
        /// </summary>
        private void ClampDecoBack(GraphDecoData sampleData)
        {
            Vector2 item = sampleData.DecoStopPoints.Last();
            item.x += 1f;
            item.y = 0f;
            sampleData.DecoStopPoints.Add(item);
        }


        public object OffsetDataSetTime(object dataObject, float offsetBy)
        {
            var graphDecoData = dataObject as GraphDecoData;
            if (graphDecoData == null)
            {
                return dataObject;
            }

            // The delta comes from the first tracker point and is applied to all five lists; for
            // example, a tracker starting at 30 s with offsetBy 0 gives a delta of -30. With no
            // tracker points the first x reads as 0, so the delta equals offsetBy. Changes are
            // made in place.
            var firstSampleTime = graphDecoData.TrackerPoints.FirstOrDefault().x;
            var delta = offsetBy - firstSampleTime;
            if (delta == 0)
            {
                return graphDecoData;
            }

            for (int i = 0; i < graphDecoData.TrackerPoints.Count; i++)
            {
                Vector2 trackerPoint = graphDecoData.TrackerPoints[i];
                trackerPoint.x += delta;
                graphDecoData.TrackerPoints[i] = trackerPoint;
            }

            if (graphDecoData.DecoStopPoints.Count > 0)
            {
                for (int i = 0; i < graphDecoData.DecoStopPoints.Count; i++)
                {
                    Vector2 stopPoint = graphDecoData.DecoStopPoints[i];
                    stopPoint.x += delta;
                    graphDecoData.DecoStopPoints[i] = stopPoint;
                }
            }

            for (int i = 0; i < graphDecoData.MessagePoints.Count; i++)
            {
                var item = graphDecoData.MessagePoints[i];
                item.TimePoint += delta;
                graphDecoData.MessagePoints[i] = item;
            }

            for (int i = 0; i < graphDecoData.TtsMessagePoints.Count; i++)
            {
                var item = graphDecoData.TtsMessagePoints[i];
                item.TimePoint += delta;
                graphDecoData.TtsMessagePoints[i] = item;
            }

            for (int i = 0; i < graphDecoData.TtsAtPlusFiveMessagePoints.Count; i++)
            {
                var item = graphDecoData.TtsAtPlusFiveMessagePoints[i];
                item.TimePoint += delta;
                graphDecoData.TtsAtPlusFiveMessagePoints[i] = item;
            }

            return graphDecoData;
        }
    }
}
