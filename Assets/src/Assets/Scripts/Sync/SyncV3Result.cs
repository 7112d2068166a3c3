/*
 * Holds the outcome of one V3 sync run: a local and a remote change report, a top-level failure
 * reason and a status code. The getters flatten the reports into single lists of changed metadata
 * or failure reasons, and GetFailureStatusCode maps the first failing report to one of the status
 * constants.
 */
using System.Collections.Generic;
using Assets.Scripts.Persistence;
using Assets.Scripts.Sync.SyncV3;

namespace Assets.Scripts.Sync
{
    public class SyncV3Result
    {
        /// <summary>
        /// Starts as an empty reason rather than null, and counts as a failure only once its Code
        /// is above zero.
        /// </summary>
        public SyncFailureReason SyncFailReason { get; set; } = new SyncFailureReason();

        public const int STATUS_SUCCESS = 0;
        public const int STATUS_ERROR_CloudDiveLogSyncMetaResult = 1;
        public const int STATUS_ERROR_CloudDiveLogDetailsSyncMetaResult = 2;
        public const int STATUS_ERROR_CloudDeleteSyncMetaResult = 3;
        public const int STATUS_ERROR_LOCAL_DIVELOG = 4;
        public const int STATUS_ERROR_LOCAL_DIVEDETAILS = 5;

        //       6 - Remote Divelog send failure.
        //       7 - Remote Divelogdetails send failure.
        //       8 - Deletes delete failure.
        //       9 - Logdata send failure
        //      10 - Failed to retrieve a failure code
        public const int STATUS_ERROR_REMOTE_DIVELOG = 6;
        public const int STATUS_ERROR_REMOTE_DIVEDETAILS = 7;
        public const int STATUS_ERROR_REMOTE_DIVEDELETES = 8;
        public const int STATUS_ERROR_REMOTE_LOGDATA_SEND = 9;
        public const int STATUS_ERROR_UNIDENTIFIED_NO_REPORTED_ERROR = 10;
        
        public int StatusCode;

        public LocalSyncV3Report LocalChangeReport { get; set; } = new LocalSyncV3Report();
        public RemoteSyncV3Report RemoteChangeReport { get; set; } = new RemoteSyncV3Report();

        /// <summary>
        /// Returns a new list on each call, in the order dive logs, details, deletes; null lists
        /// are skipped, so all-null reports give an empty list. LogDataChanged is not included.
        /// </summary>
        public List<SyncV3Metadata> GetLocalChanges()
        {
            List<SyncV3Metadata> syncChanges = new List<SyncV3Metadata>();

            if (LocalChangeReport.DiveLogsChanged != null)
                syncChanges.AddRange( LocalChangeReport.DiveLogsChanged );
            if (LocalChangeReport.DetailsChanged != null)
                syncChanges.AddRange( LocalChangeReport.DetailsChanged );
            if (LocalChangeReport.DeletesChanged != null)
                syncChanges.AddRange( LocalChangeReport.DeletesChanged );

            return syncChanges;
        }

        /// <summary>
        /// Same order and null handling as GetLocalChanges, applied to the remote report.
        /// </summary>
        public List<SyncV3Metadata> GetRemoteChanges()
        {
            List<SyncV3Metadata> syncChanges = new List<SyncV3Metadata>();

            if (RemoteChangeReport.DiveLogsChanged != null)
                syncChanges.AddRange( RemoteChangeReport.DiveLogsChanged );
            if (RemoteChangeReport.DetailsChanged != null)
                syncChanges.AddRange( RemoteChangeReport.DetailsChanged );
            if (RemoteChangeReport.DeletesChanged != null)
                syncChanges.AddRange( RemoteChangeReport.DeletesChanged );

            return syncChanges;
        }

        /// <summary>
        /// Local reasons come first, then the remote dive log, details, deletes and log data
        /// reasons, then the top-level reason. SyncStatus reports only the first entry of this
        /// list, so this order decides which error the user sees.
        /// </summary>
        public List<SyncFailureReason> GetSyncFailureReasons()
        {
            List<SyncFailureReason> reasons = new List<SyncFailureReason>();

            if (LocalChangeReport.DiveLogFailureReason != null)
                reasons.Add(LocalChangeReport.DiveLogFailureReason );
            if (LocalChangeReport.DetailsFailureReason != null)
                reasons.Add(LocalChangeReport.DetailsFailureReason);

            if (RemoteChangeReport.DiveLogFailureReason != null)
                reasons.Add(RemoteChangeReport.DiveLogFailureReason);
            if (RemoteChangeReport.DetailsFailureReason != null)
                reasons.Add(RemoteChangeReport.DetailsFailureReason);
            if (RemoteChangeReport.DeletesFailureReason != null)
                reasons.Add(RemoteChangeReport.DeletesFailureReason);
            if (RemoteChangeReport.LogDataFailureReason != null)
                reasons.Add(RemoteChangeReport.LogDataFailureReason);
            
            if (SyncFailReason != null && SyncFailReason.Code > 0)
                reasons.Add(SyncFailReason);

            return reasons;
        }

        /// <summary>
        /// The checks stop at the first failure found, so their order sets precedence: a run with
        /// failing local details and failing remote deletes returns 5, not 8. SyncFailReason is not
        /// consulted, so a run whose only failure is the top-level reason returns the caller's
        /// fallback value.
        /// </summary>
        public int GetFailureStatusCode(int returnCodeStatusOnNoError)
        {
            if (LocalChangeReport.DiveLogFailureReason != null)
                return STATUS_ERROR_LOCAL_DIVELOG;
            if (LocalChangeReport.DetailsFailureReason != null)
                return STATUS_ERROR_LOCAL_DIVEDETAILS;

            if (RemoteChangeReport.DiveLogFailureReason != null)
                return STATUS_ERROR_REMOTE_DIVELOG;
            if (RemoteChangeReport.DetailsFailureReason != null)
                return STATUS_ERROR_REMOTE_DIVEDETAILS;
            if (RemoteChangeReport.DeletesFailureReason != null)
                return STATUS_ERROR_REMOTE_DIVEDELETES;
            if (RemoteChangeReport.LogDataFailureReason != null)
                return STATUS_ERROR_REMOTE_LOGDATA_SEND;

            return returnCodeStatusOnNoError;
        }

    }
}
