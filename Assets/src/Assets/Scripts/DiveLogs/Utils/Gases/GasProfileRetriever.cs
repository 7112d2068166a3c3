/*
 * Groups a dive's samples into gas profiles. A new profile opens whenever the O2 or He percentage,
 * circuit mode or circuit switch type changes from one sample to the next. Each profile runs from
 * the time of its first sample to one sample period past its last. It also records the average
 * depth in meters of the samples it covers. A second method checks whether profiles are already
 * stored in the dive's details.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.DiveLogs.Utils.Gases.Models;

namespace Assets.Scripts.DiveLogs.Utils.Gases
{
    using DiveLog = DiveLog.DataModel.DiveLog;

    /// <summary>
    /// The gases a dive was breathed on, read from its samples: one profile for each stretch of
    /// samples on the same mix and circuit.
    /// </summary>
    public static class GasProfileRetriever
    {
        public static List<DiveGasProfile> CreateGasProfilesForDive(DiveLog diveLog, List<DiveLogSample> samples)
        {
            var profiles = new List<DiveGasProfile>();
            // Samples carrying RawBytes are left out. A null sample list gives an empty result
            // rather than an exception.
            var diveSamples = samples?.Where(sample => sample.RawBytes == null).ToList() ?? new List<DiveLogSample>();
            float sampleSeconds = diveLog.DiveLogHeader.SampleRateMs / 1000f;
            DiveGasProfile current = null;
            var depths = new List<float>();

            foreach (var sample in diveSamples)
            {
                // Any one of the four fields differing opens a new profile. For example, O2 of 32,
                // 32, 50 at 0, 10 and 20 s with a 10 s rate gives two profiles: 0–20 s and 20–30
                // s.
                if (current == null
                    || current.O2Percent != sample.CurrentGasO2Percent
                    || current.HePercent != sample.CurrentGasHePercent
                    || current.CircuitMode != sample.CircuitMode
                    || current.CircuitSwitchType != sample.CircuitSwitchType)
                {
                    // Averages the depths of the profile being left and empties the list for the
                    // new one. On the first sample current is null and only the clear happens.
                    Close(current, depths);
                    current = new DiveGasProfile
                    {
                        profileIndex = profiles.Count,
                        O2Percent = sample.CurrentGasO2Percent,
                        HePercent = sample.CurrentGasHePercent,
                        CircuitMode = sample.CircuitMode,
                        CircuitSwitchType = sample.CircuitSwitchType,
                        StartTimeInSeconds = sample.TimeSinceStartInSeconds
                    };
                    profiles.Add(current);
                }
                // Moved forward on every sample. A last sample at 600 s with a 2000 ms rate ends
                // the profile at 602 s.
                current.EndTimeInSeconds = sample.TimeSinceStartInSeconds + sampleSeconds;
                depths.Add(UnitConverter.ConvertDepth(sample.Depth, diveLog.DiveLogHeader.DepthUnitSystem));
            }
            // The last profile is never followed by a change, so it is closed here. With no
            // samples this only clears the empty list.
            Close(current, depths);
            return profiles;
        }

        /// <summary>
        /// True when the dive's details already hold gas profiles.
        /// </summary>
        public static bool GasProfilesValidForDive(DiveLog diveLog)
        {
            // Any null along the chain gives null, and the method then returns false.
            string stored = diveLog?.DiveLogDetails?.TankProfileData?.Value;
            return !string.IsNullOrEmpty(stored)
                && TankProfileSerializer.ConvertStringToTankProfileData(stored)?.GasProfiles?.Count > 0;
        }

        private static void Close(DiveGasProfile profile, List<float> depths)
        {
            // Without depths the profile keeps its existing AverageDepthInMeters.
            if (profile != null && depths.Count > 0)
            {
                profile.AverageDepthInMeters = depths.Average();
            }
            depths.Clear();
        }
    }
}
