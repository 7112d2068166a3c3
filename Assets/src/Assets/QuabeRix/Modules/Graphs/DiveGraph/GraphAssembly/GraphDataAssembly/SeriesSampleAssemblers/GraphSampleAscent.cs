/*
 * Builds an ascent-rate series from one dive's depth samples, and merges or time-shifts such
 * series. CreateSampleDataObject first sets a rate multiplier from the header and seeds LastDepth
 * from the first sample without raw bytes. It then takes, for each such sample, the depth change
 * since the previous one, scales it to a rate and converts units. LastDepth lives on the data
 * object and advances per sample, so the seeding step must run before the loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DiveLogModels;
using ExtendedCoreParserUtilities;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.SeriesModels;
using CalraTo;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.GraphDataAssembly.SeriesSampleAssemblers
{
    public class GraphSampleAscent : ICreateGraphDataPoints
    {

        public const float MsPerSecond = 1000f;
        public const float MsPerMinute = 60000f;

        public object CreateSampleDataObject(DiveLog diveLog, List<DiveLogSample> diveLogRecords)
        {
            var sampleData = new GraphAscentData();
            
            InitializeSampleData(sampleData, diveLog);
            
            SetFirstSample(sampleData, diveLogRecords);

            foreach (DiveLogSample sample in diveLogRecords)
            {
                // Samples with raw bytes are skipped here and in SetFirstSample, so each rate is
                // measured between consecutive plain samples.
                if (sample.RawBytes != null) continue;
                SetSampleDataPoint(sampleData, diveLog, sample);
            }

            return sampleData;
        }

        private void InitializeSampleData(GraphAscentData sampleData, DiveLog diveLog)
        {
            sampleData.isFreedive = diveLog.DiveLogHeader.Mode == CoreParserUtilities.Enums.DiveMode.Freedive;
            // Multiplying a per-sample depth change by this value gives a rate. For example, a
            // 10000 ms interval gives 60000 / 10000 = 6, so a 2 m rise between samples plots as 12
            // per minute. Freedives use seconds instead, so a 1000 ms interval gives 1.
            float samplesPerTimeUnit = MsPerMinute / diveLog.DiveLogHeader.SampleRateMs;
            if (diveLog.DiveLogHeader.Mode == CoreParserUtilities.Enums.DiveMode.Freedive)
            {
                samplesPerTimeUnit = MsPerSecond / diveLog.DiveLogHeader.SampleRateMs;
            }

            sampleData.DiveTimeSampleRate = samplesPerTimeUnit;
        }

        private void SetFirstSample(GraphAscentData sampleData, List<DiveLogSample> diveLogRecords)
        {
            if (diveLogRecords == null || diveLogRecords.Count == 0)
            {
                return;
            }

            // Seeding LastDepth with the first plain sample makes that sample's rate 0 instead of
            // a jump from the default value. If every sample has raw bytes, the method returns and
            // LastDepth keeps its default.
            int firstNonMessageSampleIndex = 0;

            while (diveLogRecords[firstNonMessageSampleIndex].RawBytes != null)
            {
                firstNonMessageSampleIndex++;
                if (firstNonMessageSampleIndex >= diveLogRecords.Count)
                {
                    return;
                }
            }

            sampleData.LastDepth = diveLogRecords[firstNonMessageSampleIndex].Depth;
        }

        private void SetSampleDataPoint(GraphAscentData sampleData, DiveLog diveLog, DiveLogSample sample)
        {
            var ascent = CalculateDepthSampling(sampleData, diveLog, sample);
            // MaxAscent stores a magnitude, so the fastest descent counts as well as the fastest
            // ascent.
            sampleData.MaxAscent = Math.Abs(ascent) > sampleData.MaxAscent ? Math.Abs(ascent) : sampleData.MaxAscent;
            sampleData.MinAscent = Math.Abs(ascent) > sampleData.MinAscent ? Math.Abs(ascent) : sampleData.MinAscent;

            sampleData.AscentSamples.Add(new Vector2(sample.TimeSinceStartInSeconds, ascent));
        }

        private float CalculateDepthSampling(GraphAscentData sampleData, DiveLog diveLog, DiveLogSample sample)
        {
            // Previous depth minus current depth, so a shallower sample gives a positive rate and
            // a deeper one gives a negative rate.
            var depthSample = (sampleData.LastDepth - sample.Depth) *
                              sampleData.DiveTimeSampleRate; //m per minute or m per second (if free diving)

            sampleData.LastDepth = sample.Depth;

            // In freedive display mode the rate is a pressure difference. It is converted with a
            // surface pressure of 0, unlike the depth series, which passes the header's
            // SurfacePressure. Other modes convert from the log's depth unit system to the user's
            // length unit.
            if (diveLog.DiveLogHeader.DisplayMode == CoreParserUtilities.Enums.DiveMode.Freedive)
            {
                depthSample =
                    UnitConverter.Convert_pressure_mBars_to_depth_m_f(depthSample, 0,
                        diveLog.DiveLogHeader.Salinity);
                depthSample = UnitConverter.ConvertDepth(depthSample, 0, (int) Settings.LengthUnit);
            }
            else
            {
                depthSample =
                    UnitConverter.ConvertDepth(depthSample, diveLog.DiveLogHeader.DepthUnitSystem,
                        (int) Settings.LengthUnit);
            }

            return depthSample;
        }

        public object MergeDataSets(List<object> dataObjectList)
        {
            GraphAscentData resultDataObject = new GraphAscentData();
            float lastTimePoint = 0f;
            // Lays the sets end to end, shifting each set's times by the last time of the set
            // before it. For example, if the first set ends at 600 s, a second set spanning 0 to
            // 300 s lands at 600 to 900 s. Non-ascent objects are skipped, and an empty set leaves
            // the offset unchanged.
            foreach (object dataObject in dataObjectList)
            {
                if (!(dataObject is GraphAscentData ascentData))
                {
                    continue;
                }

                float currentLastTimePoint = lastTimePoint;
                if (ascentData.MaxAscent > resultDataObject.MaxAscent)
                {
                    resultDataObject.MaxAscent = ascentData.MaxAscent;
                }

                if (ascentData.MinAscent > resultDataObject.MinAscent)
                {
                    resultDataObject.MinAscent = ascentData.MinAscent;
                }

                for (int i = 0; i < ascentData.AscentSamples.Count; i++)
                {
                    Vector2 item = ascentData.AscentSamples[i];
                    item.x += currentLastTimePoint;
                    lastTimePoint = item.x;
                    resultDataObject.AscentSamples.Add(item);
                }
            }

            return resultDataObject;
        }

        public object OffsetDataSetTime(object dataObject, float offsetBy)
        {
            var graphAscentData = dataObject as GraphAscentData;
            if (graphAscentData == null)
            {
                return dataObject;
            }

            // Moves all samples so the first one lands at offsetBy; for example, a first sample at
            // 12 s with offsetBy 0 gives a delta of -12. On an empty list FirstOrDefault yields a
            // zero vector and nothing is shifted. The object is changed in place.
            var firstSampleTime = graphAscentData.AscentSamples.FirstOrDefault().x;
            var delta = offsetBy - firstSampleTime;
            if (delta == 0)
            {
                return graphAscentData;
            }
            
            for (int i = 0; i < graphAscentData.AscentSamples.Count; i++)
            {
                Vector2 depthSample = graphAscentData.AscentSamples[i];
                depthSample.x += delta;
                graphAscentData.AscentSamples[i] = depthSample;
            }

            return graphAscentData;
        }
    }
}
