/*
 * Turns batches of stored log_data rows into DiveLog objects, running one Task.Run per batch and
 * gathering results in concurrent bags. Each decoded log gets its details from diveDetailsDict by
 * dive ID. A row that throws while decoding is recorded as an issue, and if details exist for it,
 * a placeholder log marked as an error takes its place. After each batch ends, the progress
 * callback receives the running total of logs collected across all batches. On cancellation, the
 * caller gets two empty lists rather than partial results.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Assets.Scripts.Extensions;
using Assets.Scripts.Persistence.LocalCache.LogData;
using Assets.Scripts.Persistence.LocalCache.Schema;
using DiveLogModels;
using ExtendedCoreParserUtilities;
using I2.Loc;
using CalraTo;
using log_data = Assets.Scripts.Persistence.LocalCache.LogData.log_data;

namespace Assets.Scripts.Persistence.LocalCache.Helpers {
    using DiveLog = DiveLog.DataModel.DiveLog;
    /// <summary>
    /// Decodes stored logs on parallel tasks, one per batch, keeping a placeholder entry for every
    /// log that fails and has stored details.
    /// </summary>
    public static class DiveLogDecompressParallel {
        /// <summary>
        /// The placeholder has Product -1, a header timestamp taken from the details date, an empty
        /// footer and a data format string showing a red localized error.
        /// </summary>
        private static DiveLog CreateDummyDiveLog(log_data logData, DiveLogDetails details) {
            DiveLog log = new DiveLog {
                DiveID = logData.log_id,
                DbVersion = logData.table_version,
                DiveLogDetails = details,
                DiveLogHeader = new DiveLogHeader {
                    Timestamp = details.DiveDate.ToUnixTimeStamp(),
                },
                FinalLog = new FinalLog {
                    Product = -1
                },
                DiveLogFooter = new DiveLogFooter(),
                InterpretedLogData = {
                    DiveLogDataFormat = $"<color=red>{ScriptLocalization.common.error}</color>",
                },
            };
            return log;
        }

        public static async Task<(List<DiveLog>, List<log_data>)> ComputeDiveLogsAsync(
            IEnumerable<IEnumerable<log_data>> batches,
            Dictionary<string, DiveLogDetails> diveDetailsDict,
            LogDataDiveLogRetrieval logDataDiveLogs,
            CancellationToken cancelToken,
            Action<int> progressCallbackStep) {
            // Concurrent bags are used because several batch tasks add to them at once, so the
            // output order is not preserved.
            var diveLogs = new ConcurrentBag<DiveLog>();
            List<Task> results = new List<Task>();
            var logDataWithIssues = new ConcurrentBag<log_data>();
            foreach (var batch in batches) {
                Task task = Task.Run(() => {
                    foreach (log_data log in batch) {
                        try {
                            DiveLog diveLog = logDataDiveLogs.GetDiveLog(log);
                            // Details are looked up by the decoded log's own ID, replacing
                            // whatever details the decoding produced.
                            diveLog.DiveLogDetails = diveDetailsDict.TryGetValueOrDefault(diveLog.GetDiveID());
                            diveLogs.Add(diveLog);
                        } catch (Exception) {
                            logDataWithIssues.Add(log);
                            // For a failed row, the lookup falls back to the row's log_id, since
                            // no decoded log is available.
                            DiveLogDetails details = diveDetailsDict.TryGetValueOrDefault(log.log_id);
                            if (details != null) {
                                DiveLog diveLog = CreateDummyDiveLog(log, details);
                                diveLogs.Add(diveLog);
                            }
                        }

                        // Cancellation is checked after each row, so a batch stops between rows
                        // and the row in progress always finishes.
                        if (cancelToken.IsCancellationRequested) {
                            return;
                        }
                    }
                }, cancelToken).ContinueWith(t => {
                    // The continuation runs however the batch ended; the check only keeps progress
                    // from being reported once cancellation has been requested.
                    if (cancelToken.IsCancellationRequested) {
                        return;
                    }

                    progressCallbackStep?.Invoke(diveLogs.Count);
                });
                results.Add(task);
            }

            // A cancellation raised by the wait is swallowed, and the token check below decides
            // what is returned.
            try {
                await Task.WhenAll(results);
            } catch (TaskCanceledException) {
            }

            if (cancelToken.IsCancellationRequested) {
                return (new List<DiveLog>(), new List<log_data>());
            }

            // The first list holds the decoded logs plus any placeholders; the second holds every
            // failing row, whether or not it got a placeholder.
            return (diveLogs.ToList(), logDataWithIssues.ToList());
        }
    }
}
