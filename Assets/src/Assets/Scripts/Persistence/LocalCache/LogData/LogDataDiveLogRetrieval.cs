/*
 * Turns stored log_data rows into DiveLog objects, samples and details. Rows come from
 * LogDataTablePersistence by id, by id list or all at once, and each row's format picks its
 * handler through LogDataDiscriminator. GetDiveLog(log_data) has the handler decode the log, adds
 * any calculated sample values stored on the row, then sets DiveID to the row's log_id. The list
 * methods drop rows whose format is unknown or whose handler returns no log, so a result can be
 * shorter than its input.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Persistence.LocalCache.LogData.CalculatedSamples;
using DiveLogModels;
using UnityEngine;

namespace Assets.Scripts.Persistence.LocalCache.LogData
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    public class LogDataDiveLogRetrieval
    {
        /// <summary>
        /// Defaults to a no-op, so calling it without assigning a logger does nothing.
        /// </summary>
        public static Action<string> Logger = (string txt) => { };
        private readonly LogDataTablePersistence _persistence;
        
        public LogDataDiveLogRetrieval(LogDataTablePersistence dataTablePersistence)
        {
            _persistence = dataTablePersistence;
        }
        
        
        /// <summary>
        /// Shared by all instances; GetDiveLog(string) writes the id into it before each lookup.
        /// </summary>
        private static readonly string[] GetDiveLogArrayOne = new string[1];
        public DiveLog GetDiveLog(string logId)
        {
            GetDiveLogArrayOne[0] = logId;
            // The result is element 0 of the filtered list, so the id must resolve to a readable
            // dive log.
            return GetDiveLogs(GetDiveLogArrayOne)[0];
        }

        public DiveLogSample[] GetDiveLogSamples(string logId)
        {
            var logData = _persistence.GetLogData(logId);
            return GetDiveLogSamples(logData);
        }
        
        public DiveLogSample[] GetDiveLogSamples(log_data logData)
        {
            if (logData == null)
            {
                // A missing row yields an empty array rather than null.
                return new DiveLogSample[0];
            }
            
            var format = logData.format;
            var handler = LogDataDiscriminator.GetFormatHandler(format);
            // Any exception, including the one raised when an unknown format gives a null handler,
            // is logged and turned into an empty array.
            try
            {
                return handler.GetDiveLogSamples(logData);
            }
            catch (Exception ex)
            {
                Debug.Log($"Exception when getting samples from log_data[{logData.log_id}]: {ex.Message}");
            }

            return new DiveLogSample[0];
        }

        public DiveLogDetails GetDiveLogDetails(log_data logData)
        {
            var handler = LogDataDiscriminator.GetFormatHandler(logData.format);
            return handler.GetDiveDetails(logData);
        }
        
        public DiveLogDetails GetDiveLogDetails(string logId)
        {
            var logData = _persistence.GetLogData(logId);
            return GetDiveLogDetails(logData);
        }

        public List<DiveLog> GetDiveLogs(log_data[] log_datas)
        {
            var diveLogs = new List<DiveLog>();
            foreach (var data in log_datas)
            {
                // Null results are skipped, so one bad row does not stop the others.
                var diveLog = GetDiveLog(data);
                if (diveLog != null)
                {
                    diveLogs.Add(diveLog);
                }

            }

            return diveLogs;
        }
        
        public DiveLog GetDiveLog(log_data log_data)
        {
            var handler = LogDataDiscriminator.GetFormatHandler(log_data.format);
            if (handler == null)
            {
                return null;
            }
            var diveLog = handler.GetDiveLogInfo(log_data);
            if (diveLog == null)
            {
                return null;
            }

            // Runs before DiveID is set, so calculated values are applied to the freshly decoded
            // log.
            InterpretDiveLogData(diveLog, log_data);
            diveLog.DiveID = log_data.log_id;
            return diveLog;
        }

        private void InterpretDiveLogData(DiveLog diveLog, log_data log_data)
        {
            diveLog.InterpretedLogData.DiveLogDataFormat = log_data.format;
            var samples = LogDataCalculatedSamplesSerializer.GetCalculatedSamplesFromLogData(log_data);
            // A row with no stored calculated values keeps only its format on the interpreted
            // data.
            if (samples == null)
            {
                return;
            }

            LogDataCalculatedSamplesMapper.SetCalculatedValuesOnDiveLog(diveLog, samples);
        }
        
        public List<DiveLog> GetDiveLogs(string[] ids)
        {
            var logDatas = _persistence.GetLogData(ids);
            return GetDiveLogs(logDatas);
        }

        public List<DiveLog> GetDiveLogs()
        {
            var logDatas = _persistence.GetLogDatas();
            return GetDiveLogs(logDatas);
        }
    }
}
