/*
 * Brings a log_data row to table version 3 by computing values from its samples and storing them
 * on the row as a serialized string. A row needs this when its version is below 3 or that string
 * is empty. The step loads samples and the dive log through the shared LogDataDiveLogRetrieval,
 * fills the log from the samples, maps it to a calculated-samples model and serializes it. It
 * returns true only when it changed the row.
 */
using System.Linq;
using Assets.Scripts.Persistence.LocalCache.LogData.CalculatedSamples;
using Castle.Core.Internal;

namespace Assets.Scripts.Persistence.LocalCache.LogData
{
    internal class LogDataRecordPatcher
    {
        private LogDataDiveLogRetrieval _logDataDiveLogs;
        private const int CurrentLogVersion = 3;

        public LogDataRecordPatcher(LogDataDiveLogRetrieval logDataDiveLogs)
        {
            _logDataDiveLogs = logDataDiveLogs;
        }
        
        // Checks if a divelog requires a patch.
        public bool LogDataRequiresUpdating(log_data logData)
        {
            // Either condition is enough; a version-3 row with an empty calculated string still
            // needs the patch.
            return logData.table_version < CurrentLogVersion || logData.calculated_values_from_samples.IsNullOrEmpty();
        }
        
        public bool UpdateLogDataToMinVersion(log_data logData, uint timeStamp)
        {
            return UpdateLogDataTableToVersion3(logData, timeStamp);
        }

        // Patch to calculate logData.calculated_values_from_samples from Samples.
        private bool UpdateLogDataTableToVersion3(log_data logData, uint timeStamp)
        {
            if (logData.table_version >= CurrentLogVersion && !logData.calculated_values_from_samples.IsNullOrEmpty())
            {
                return false;
            }

            var samples = _logDataDiveLogs.GetDiveLogSamples(logData);
            if (samples.IsNullOrEmpty())
            {
                // Without samples the row is left untouched and stays flagged.
                return false;
            }

            var diveLog = _logDataDiveLogs.GetDiveLog(logData);
            Assets.Scripts.DiveLogs.Utils.DiveLogSampleUtils.DiveLogDetailsFromSamplesCacher.CacheDiveLogDataFromSamples(diveLog, samples.ToList());
            var calculatedData =
                LogDataCalculatedSamplesSerializer.SerializeDataToString(
                    LogDataCalculatedSamplesMapper.CreateCalculatedSamplesModel(diveLog));

            if (calculatedData.IsNullOrEmpty())
            {
                // An empty serialization leaves the version as it was, so the row is retried
                // later.
                return false;
            }
            
            logData.calculated_values_from_samples = calculatedData;

            logData.table_version = CurrentLogVersion;
            // A zero timestamp keeps the row's existing modified_unixtime.
            if (timeStamp > 0)
            {
                logData.modified_unixtime = timeStamp;
            }

            return true;
        }
    }
}
