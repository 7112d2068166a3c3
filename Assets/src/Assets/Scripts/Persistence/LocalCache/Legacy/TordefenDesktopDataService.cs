/*
 * Reads dive logs from a desktop SQLite database opened read-only and turns each dive_logs row
 * into a DiveLog with its samples and details. For each row, the samples are queried by dive ID in
 * time order, and the dive mode is chosen from the first sample. Details come from a matching
 * dive_info row if there is one, otherwise from dive_details, and as a last resort from a new
 * blank details object. The connection stays open across calls until Close is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Persistence.LocalCache.Extensions;
using Assets.Scripts.Persistence.LocalCache.Schema;
using Assets.Scripts.Persistence.LocalCache.Schema.shearwaterDesktop;
using Assets.Scripts.UI.Helpers;
using DiveLogModels;
using SQLite;
using UnityEngine;
using Svelto.Tasks;
using dive_log_records = Assets.Scripts.Persistence.LocalCache.Schema.dive_log_records;
using dive_logs = Assets.Scripts.Persistence.LocalCache.Schema.shearwaterDesktop.dive_logs;

namespace Assets.Scripts.Persistence.LocalCache.Legacy {
    using DiveLog = DiveLog.DataModel.DiveLog;
    public class TordefenDesktopDataService : IProgressProvider {
        private readonly SQLiteConnection _connection;
        private readonly TaskRunner _taskRunner = TaskRunner.Instance;

        public event EventHandler<ProgressEvent> Progress;

        public TordefenDesktopDataService(string pathToDatabase)
        {
            Debug.Log("Database PATH: " + pathToDatabase);
            // With storeDateTimeAsTicks false, SQLite-net reads DateTime columns as text rather
            // than as tick counts.
            _connection = new SQLiteConnection(connectionString: pathToDatabase, openFlags: SQLiteOpenFlags.ReadOnly, storeDateTimeAsTicks: false);
        }

        public IEnumerable<DiveLog> GetSWDDiveLogs() {
            TableQuery<dive_logs> dive_logs = _connection.Table<dive_logs>();
            List<DiveLog> diveLogs = new List<DiveLog>();
            // Every row is imported eagerly into the list before it is returned.
            foreach (dive_logs log in dive_logs) {
                DiveLog diveLog = ImportShearwaterDesktopLogDetailsAndRecords(log);
                diveLogs.Add(diveLog);
            }

            return diveLogs;
        }

        /// <summary>
        /// The mode defaults to 5, and a circuitMode of 1 gives 1. A circuitSwitchType of 1 gives 4
        /// and overrides circuitMode because it is checked second: (1,1) gives 4, (1,0) gives 1 and
        /// (0,0) gives 5.
        /// </summary>
        private static int GetDiveMode(int circuitMode, int circuitSwitchType) {
            int mode = 5;
            if (circuitMode == 1) {
                mode = 1;
            }

            if (circuitSwitchType == 1) {
                mode = 4;
            }

            return mode;
        }

        private DiveLog ImportShearwaterDesktopLogDetailsAndRecords(dive_logs log) {
            if (log == null) {
                return null;
            }

            // Sorting by currentTime ascending makes the first entry the earliest sample, which is
            // the one the dive mode is read from.
            string query = "SELECT * FROM dive_log_records WHERE diveLogId=? ORDER BY currentTime ASC";
            List<DiveLogSample> diveLogRecords = _connection.Query<dive_log_records>(query, log.diveId)
                .Select(dive_log_records => dive_log_records.ToDiveLogRecordFromShearwaterDesktop()).ToList();
            DiveLogSample firstLogEntry = diveLogRecords.FirstOrDefault();
            DiveLog retVal = log.ToShearwaterDiveLog();
            // With no samples, both inputs fall back to 0, so the mode becomes 5.
            int diveMode = GetDiveMode(firstLogEntry?.CircuitMode ?? 0, firstLogEntry?.CircuitSwitchType ?? 0);
            retVal.DiveLogHeader.Mode = diveMode;
            dive_info diveDetails = null;
            // This query is only built here; it runs only in the else branch below.
            TableQuery<dive_details> diveDetailsDb = _connection.Table<dive_details>()
                .Where(x => x.DiveId == log.diveId.ToString());
            try {
                // The whole dive_info table is enumerated and matched by comparing its id as a
                // string with diveId. Any exception while reading leaves diveDetails null, which
                // routes the log to dive_details.
                diveDetails = _connection.Table<Schema.dive_info>().AsEnumerable()
                    .FirstOrDefault(x => x.id.ToString() == log.diveId);
            } catch (Exception) {
                // ignored
            }

            if (diveDetails != null) {
                retVal.DiveLogDetails = diveDetails.ToDiveLogDetails(log.diveId.ToString()).InjectWithDiveLogInfo(log);
                // Details from dive_info have their dive number and length overwritten from the
                // header and footer, and are stamped with the current UTC time.
                retVal.DiveLogDetails.DiveNumber.Value = retVal.DiveLogHeader.DiveNumber.ToString();
                retVal.DiveLogDetails.DiveNumber.UpdateTimestamp();
                retVal.DiveLogDetails.DiveLengthTime = retVal.DiveLogFooter.DiveTimeInSeconds.ToString();
                retVal.DiveLogDetails.Timestamp = DateTime.UtcNow;
            } else {
                retVal.DiveLogDetails = diveDetailsDb.FirstOrDefault().ToDiveLogDetails(log, log.diveId.ToString()).InjectWithDiveLogInfo(log);
            }

            // This is the last fallback, so the later code can rely on DiveLogDetails being set.
            if (retVal.DiveLogDetails == null) {
                retVal.DiveLogDetails = new DiveLogDetails(log.diveId.ToString()).InjectWithDiveLogInfo(log);
            }

            retVal.DiveLogSamples = diveLogRecords;
            // The log's file name is replaced only when the details carry one.
            if (retVal.DiveLogDetails.FileName != null) {
                retVal.FileName = retVal.DiveLogDetails.FileName;
            }

            return retVal;
        }

        public void Close() {
            _connection.Close();
        }
    }
}
