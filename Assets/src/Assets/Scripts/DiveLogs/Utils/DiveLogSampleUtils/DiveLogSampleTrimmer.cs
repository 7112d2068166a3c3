using DiveLogModels;
using System;
using System.Collections.Generic;
using System.Linq;
using CalraTo;

namespace Assets.Scripts.DiveLogs.Utils.DiveLogSampleUtils
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    public static class DiveLogSampleTrimmer
    {
        /// <summary>
        /// Info records, which are those with RawBytes set, are removed before counting, so the cap
        /// applies only to dive samples.
        /// </summary>
        public static DiveLogSample[] TrimRawRecords(IEnumerable<DiveLogSample> records, int diveTimeInSeconds, int sampleRateMs)
        {
            var preTrimmed = records.Where(x => x.RawBytes == null).ToList();

            var expectedNumberOfDiveSamples = GetExpectedNumberOfDiveSamples(preTrimmed, diveTimeInSeconds, sampleRateMs);

            return preTrimmed.Take(expectedNumberOfDiveSamples).ToArray();
        }

        /// <summary>
        /// Unlike TrimRawRecords, this method does not filter out info records before taking the
        /// expected count.
        /// </summary>
        public static DiveLogSample[] GetTrimmedDiveLogRecords(DiveLog diveLog, List<DiveLogSample> samples)
        {
            int diveTimeInSeconds = diveLog.DiveLogFooter.DiveTimeInSeconds;
            int sampleRateMs = diveLog.DiveLogHeader.SampleRateMs;

            int expectedNumberOfDiveSamples = GetExpectedNumberOfDiveSamples(samples, diveTimeInSeconds, sampleRateMs);

            return samples.Take(expectedNumberOfDiveSamples).ToArray();
        }

        public static List<DiveLogSample> TrimNonZeroDiveSamplesFromEnd(DiveLog diveLog, List<DiveLogSample> samples)
        {
            const int numderOfTrailingSamplesToRemove = 2;

            var lastRecordWithDepth = GetLastRecordWithDepth(samples);
            // This is the number of samples from the last sample that has depth up to the end, not
            // an index. For example, with 10 samples and depth last seen at index 6, the value is
            // 4.
            int indexOfLastSamplTaken = samples.Count - lastRecordWithDepth;
        
            // Continuing the example, 4 - 2 = 2 samples are removed, so 8 are kept. If depth stays
            // until the very end, the value goes negative and Take returns every sample.
            int samplesToRemove = indexOfLastSamplTaken - numderOfTrailingSamplesToRemove;

            int sampleSetSizeAfterTrimming =  samples.Count - samplesToRemove;

            return samples.Take(sampleSetSizeAfterTrimming).ToList();
        }

        public static int GetLastRecordWithDepth(List<DiveLogSample> samples)
        {
            var lastRecord = samples.Count - 1;
            // The loop stops before index 0, so when no sample after the first has depth, the last
            // index is returned as though it had depth.
            for (var i = lastRecord; i > 0; i--)
            {
                if (samples[i].Depth > 0)
                {
                    return i;
                }
            }

            return lastRecord;
        }

        public static List<DiveLogSample> GetDisplayableSamples(DiveLog diveLog, List<DiveLogSample> samples)
        {
            //Remove info records as we only care about dive depth, temp records
            var preTrimmed = samples.Where(record => record.RawBytes == null).ToList();

            //Get the expected number of dive samples
            var expectedNumberOfDiveSamples = GetExpectedNumberOfDiveSamples(diveLog, preTrimmed);

            //if our current subject's total samples is less than our expected value
            //alter our expected total to count all of our preTrimmed records
            if (samples.Count() < expectedNumberOfDiveSamples)
            {
                // This compares against the unfiltered count, while the take below runs on
                // preTrimmed.
                expectedNumberOfDiveSamples = samples.Count();
            }

            //We only want to return trimmed (Displayable) samples
            return preTrimmed.Take(expectedNumberOfDiveSamples).ToList();
        }

        public static int GetExpectedNumberOfDiveSamples(this DiveLog diveLog, List<DiveLogSample> records)
        {
            int diveTimeInSeconds = diveLog.DiveLogFooter.DiveTimeInSeconds;
            int sampleRateMs = diveLog.DiveLogHeader.SampleRateMs;

            return GetExpectedNumberOfDiveSamples(records, diveTimeInSeconds, sampleRateMs);
        }

        public static int GetExpectedNumberOfDiveSamples(List<DiveLogSample> records, int diveTimeInSeconds, int sampleRateMs)
        {
            // A zero or negative sample rate cannot be divided by, so in that case every record is
            // kept.
            if (sampleRateMs <= 0)
            {
                return records.Count;
            }

            float totalDiveTimeSeconds = diveTimeInSeconds;

            float sampleTimeInSeconds = UnitConverter.MsToSeconds(sampleRateMs);

            float expectedDiveSampleCount = totalDiveTimeSeconds / sampleTimeInSeconds;

            //because a separate package is being written somewhere else, 
            //it is expected that this function will have a difference between the diveTimeInSeconds and the sampleRateMs 
            //of up to 2 samples at the end of the dive.
            expectedDiveSampleCount = (int)Math.Ceiling(expectedDiveSampleCount);
            // The count is rounded up and then 2 is added as slack for the end of the dive. For
            // example, 600 s at 10000 ms gives 60 + 2 = 62.
            expectedDiveSampleCount++;
            expectedDiveSampleCount++;

            // The count is capped at the number of records before event records are added, so the
            // final result can be larger than records.Count.
            expectedDiveSampleCount = Math.Min(expectedDiveSampleCount, records.Count);

            //add 1 per event sample by index counts from power on time sample only
            foreach (var record in records)
            {
                if (record.RawBytes != null)
                {
                    expectedDiveSampleCount++;
                }
            }
            return (int)expectedDiveSampleCount;
        }
    }
}
