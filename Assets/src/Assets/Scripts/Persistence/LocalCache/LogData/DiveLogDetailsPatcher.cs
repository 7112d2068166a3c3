/*
 * Raises a dive's DiveLogDetails to data version 3 by rebuilding its tank data from the dive's
 * samples. A caller checks DetailsRequireUpdating, then calls UpdateDiveDetailsToMinVersion, which
 * runs the single version-3 step. That step loads the dive log and samples through the shared
 * LogDataDiveLogRetrieval, attaches the given details to the log and passes both to
 * AssembleTankData. It returns true only when it raised the version, so the caller knows whether
 * the details changed.
 */
using System.Linq;
using Castle.Core.Internal;
using DiveLogModels;

namespace Assets.Scripts.Persistence.LocalCache.LogData
{
    internal class DiveLogDetailsPatcher
    {
        private LogDataDiveLogRetrieval _logDataDiveLogs;
        private const int CurrentDataVersion = 3;

        public DiveLogDetailsPatcher(LogDataDiveLogRetrieval logDataDiveLogs)
        {
            _logDataDiveLogs = logDataDiveLogs;
        }

        // Checks if a divelog details require the patch.
        public bool DetailsRequireUpdating(DiveLogDetails diveLogDetails)
        {
            return diveLogDetails.DataVersion < CurrentDataVersion;
        }

        public bool UpdateDiveDetailsToMinVersion(log_data logData,
            DiveLogDetails diveLogDetails)
        {
            return UpdateDiveDetailsToVersion3(logData, diveLogDetails);
        }

        // This version creates new calculated tank data from the samples.
        private bool UpdateDiveDetailsToVersion3(log_data logData, DiveLogDetails diveLogDetails)
        {
            if (diveLogDetails.DataVersion >= CurrentDataVersion)
            {
                return false;
            }

            var diveLog = _logDataDiveLogs.GetDiveLog(logData);
            if (diveLog == null)
            {
                CalraTo.LogManager.Trace(
                    $"DiveLogDetailsPatcher.UpdateDiveDetailsToVersion3: DiveLog is null for log_data[{logData.log_id}]");
                // A missing dive log leaves DataVersion unchanged, so these details are still
                // flagged on a later check.
                return false;
            }

            // The log carries the caller's details object, so tank data is assembled for that same
            // object.
            diveLog.DiveLogDetails = diveLogDetails;
            var samples = _logDataDiveLogs.GetDiveLogSamples(logData);
            if (samples.IsNullOrEmpty())
            {
                // One default sample stands in for a dive with no samples, so tank assembly still
                // runs and the version still advances.
                samples = new[] {new DiveLogSample()};
            }

            Assets.Scripts.DiveLogs.Utils.DiveLogSampleUtils.DiveLogDetailsFromSamplesCacher.AssembleTankData(diveLog, samples.ToList());
            diveLogDetails.DataVersion = CurrentDataVersion;
            return true;
        }
    }
}
