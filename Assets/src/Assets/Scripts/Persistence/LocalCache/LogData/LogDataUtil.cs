/*
 * Builds a validated log_data record from decompressed file bytes, using the format handler looked
 * up by format name. A record is returned only if the handler yields an id, the file name is
 * non-empty, and the stored data parses into samples. It also has helpers for spacing sample times
 * and for filtering logs by mode.
 */
using DiveLogModels;
using CalraTo;
using System;
using UnityEngine;


namespace Assets.Scripts.Persistence.LocalCache.LogData
{
    public static class LogDataUtil
    {
        /// <summary>
        /// Creates a LogData
        /// </summary>
        /// <param name="fileName">Used as log source file name. Ex. D:\My Docs\filename.uddf</param>
        public static log_data CreateLogData(string logDataFormatName, byte[] decompressed, string fileName, object otherData = null, uint createdUnixTime = 0)
        {
            var log_data = new log_data();
            log_data.table_version = 0;
            // The parameter is unsigned, so "<= 0" only matches 0, which means the current UTC
            // time is used.
            log_data.created_unixtime = createdUnixTime <= 0 ? DateTime.UtcNow.ToUnixTimeStamp() : createdUnixTime;
            log_data.modified_unixtime = log_data.created_unixtime;
            log_data.format = logDataFormatName;
            log_data.file_name = fileName;
            var formatHandler = LogDataDiscriminator.GetFormatHandler(logDataFormatName);
            log_data.format_version = formatHandler.Version;

            // The handler writes the format's data bytes into log_data and returns the id. Handler
            // errors, such as an unsupported UDDF version, propagate unchanged.
            var logId = formatHandler.PopulateLogDataWithDataBytes(decompressed, log_data, otherData);

            if (String.IsNullOrEmpty(logId))
            {
                throw new Exception("LogDataTable.StoreLog: Invalid LogId " + logId + " format[" + formatHandler.FormatName + "]");
            }

            if (String.IsNullOrEmpty(log_data.file_name))
            {
                throw new Exception("LogDataTable.StoreLog: Invalid filename " + log_data.file_name + " format[" + formatHandler.FormatName + "]");
            }

            try
            {
                // The samples are parsed only as a check and the result is discarded. A failure is
                // rethrown with the id and format name, keeping the original exception as the
                // inner exception.
                formatHandler.GetDiveLogSamples(log_data);
            }
            catch (Exception e)
            {
                throw new Exception("LogDataTable.StoreLog: Unable to get samples " + logId + " format[" + formatHandler.FormatName + "]", e);
            }

            // The id is set only after every check has passed.
            log_data.log_id = logId;

            return log_data;
        }

        /// <summary>
        /// In some files it's easier to set the time of samples after they are parsed.
        /// </summary>
        public static void PopulateSampleTimeStamp(DiveLogSample[] samples, float sampleRateSeconds)
        {
            // Time starts at 0. A sample with RawBytes shares the timestamp of the next sample,
            // because it does not advance the time. For example, with a rate of 2 and samples
            // [null, bytes, null], the times are 0, 2 and 2.
            var time = 0f;
            for (int i = 0; i < samples.Length; i++)
            {
                DiveLogSample current = samples[i];
                current.TimeSinceStartInSeconds = time;
                // Process sample:
                if (current.RawBytes == null)
                {
                    time += sampleRateSeconds;
                }
            }
        }

        /// <summary>
        /// Some log types we don't sync.
        /// </summary>
        public static bool IsLogSyncable(int mode)
        {
            // Modes 8 to 35 are excluded, except 12. For example, 7, 12 and 36 are syncable, while
            // 8 and 35 are not.
            return mode < 8 || mode > 35 || mode == 12;
        }
    }
}
