/*
 * Runs one two-way sync between the local store and the cloud. RunSyncProcess reads local metadata
 * and then remote metadata, and the planner writes its decisions into the shared
 * SyncProcessContext. AlterRemote and then V4SyncAlterLocal act on those lists. The same
 * SyncV3Result travels through every step, collecting the remote and local reports and the status
 * code. Any exception anywhere is turned into an unidentified error result, so the method always
 * returns a result instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Assets.Scripts.Communication.Cloud;
using Assets.Scripts.Persistence;
using Assets.Scripts.Persistence.LocalCache.LogData;
using Assets.Scripts.Sync.SyncV3;
using Assets.Scripts.UI.Helpers;
using RalbeVia;

namespace Assets.Scripts.Sync.SyncV4
{
    /// <summary>
    /// One sync run: read the local and the cloud metadata, plan (V4SyncPlanner), send what the
    /// cloud lacks (raw logs, dives, details, deletes), then write what the device lacks
    /// (V4SyncAlterLocal). The first step that fails ends the run with its status code.
    /// </summary>
    public class V4Sync
    {
        /// <summary>
        /// Raised through NotifyProgress with a numerator and a denominator. Because the awaits use
        /// ConfigureAwait(false), handlers may be called off the thread that started the sync.
        /// </summary>
        public event EventHandler<ProgressEvent> Progress;

        public async Task<SyncV3Result> RunSyncProcess(SyncProcessContext context, ISyncCloudService cloudService, DateTime lastTimeServerSynced, ServiceCredentials credentials)
        {
            var result = new SyncV3Result();
            try
            {
                // Local metadata is read synchronously and only covers changes since
                // lastTimeServerSynced, the same cutoff used for the remote query.
                var (localLogData, localDiveLogs, localDetails, localDeletes) = V4SyncGetMetaData.GetLocalData(context, lastTimeServerSynced);
                var (remoteLogData, remoteDiveLogs, remoteDetails, remoteDeletes) = await V4SyncGetMetaData.GatherRemoteData(context, lastTimeServerSynced, cloudService, credentials, result).ConfigureAwait(false);
                // GatherRemoteData reports a failure by setting result.StatusCode above zero. In
                // that case nothing is planned or sent.
                if (result.StatusCode > 0)
                {
                    return result;
                }

                // The planner fills the context's upload lists, the local change lists and the
                // planning report. Remote dive, detail and delete sets are passed only as their
                // SyncV3Metadata.
                V4SyncPlanner.PlanSyncWithContext(context, localLogData, remoteLogData,
                    localDiveLogs, remoteDiveLogs.SyncV3Metadata, localDetails, remoteDetails.SyncV3Metadata, localDeletes, remoteDeletes.SyncV3Metadata);
                SyncDiagnosticUtil.Log(context.DiveLogPlanningReport, context);

                // Remote changes go first. The device is only altered after the uploads succeed,
                // so a failed upload leaves local data as it was.
                result.RemoteChangeReport = await AlterRemote(context, cloudService).ConfigureAwait(false);
                // The status is recomputed from the result after the remote phase. Anything other
                // than success returns before AlterLocal runs.
                result.StatusCode = result.GetFailureStatusCode(SyncV3Result.STATUS_SUCCESS);
                if (result.StatusCode != SyncV3Result.STATUS_SUCCESS)
                {
                    return result;
                }

                // AlterLocal gets NotifyProgress as its callback, so local writes report through
                // the same Progress event.
                result.LocalChangeReport = await V4SyncAlterLocal.AlterLocal(context, NotifyProgress).ConfigureAwait(false);
                result.StatusCode = result.GetFailureStatusCode(SyncV3Result.STATUS_SUCCESS);
            }
            catch (Exception ex)
            {
                // Reports set before the exception stay in the result. Only the status and the
                // failure reason are overwritten.
                SyncDiagnosticUtil.Log($"V4Sync.RunSyncProcess: {ex}", context);
                result.StatusCode = SyncV3Result.STATUS_ERROR_UNIDENTIFIED_NO_REPORTED_ERROR;
                result.SyncFailReason = CloudSyncFailureReasons.ExceptionError(ex);
            }
            return result;
        }

        private void NotifyProgress(SyncProcessContext context, float numerator, float denominator, string text)
        {
            // The null-conditional call makes progress reports harmless when nobody has
            // subscribed.
            Progress?.Invoke(this, new ProgressEvent { numerator = numerator, denominator = denominator, ProgressText = text });
        }

        /// <summary>
        /// Sends the planned uploads in order: raw logs, dives that have no raw log, details, then
        /// deletes. The report lists what went up, or carries the failure of the step that stopped.
        /// </summary>
        private async Task<RemoteSyncV3Report> AlterRemote(SyncProcessContext context, ISyncCloudService cloudService)
        {
            // Each step fills its Changed field only after its send succeeds. The first failing
            // step sets its own FailureReason and returns at once, so later steps are never
            // attempted in that run.
            var report = new RemoteSyncV3Report();
            var credentials = context.Credentials;

            // A null upload list is treated as empty, and the step is skipped.
            var logDataToUpload = context.LogDataListToUpload ?? new LogDataSyncItem[0];
            if (logDataToUpload.Length > 0)
            {
                // Only the start of each step (0 of its count) is reported. No later progress is
                // raised within a step here.
                NotifyProgress(context, 0, logDataToUpload.Length, ProgressEvent.CLOUDSYNC_SEND);
                // Rows are fetched one log_id at a time, and SelectMany flattens them. The header
                // mode comes from LogDataDTOHeaderModes, or 0 when the id has no entry.
                var logs = logDataToUpload
                    .SelectMany(item => context.DataService.Connection.Query<log_data>("SELECT * FROM log_data WHERE log_id = ?", item.log_id))
                    .Select(row => CloudServiceLogDataLambda.LogDataToDTO(row, context.LogDataDTOHeaderModes.TryGetValue(row.log_id, out var mode) ? mode : 0))
                    .ToArray();
                // All rows go up in a single call, authenticated with the context's user name,
                // temporary credentials and token.
                var sent = await CloudServiceLogDataLambda.PutLogDataAsync(context.UserName, credentials.TemporaryCredentials, credentials.Token, logs).ConfigureAwait(false);
                if (sent.ErrorCode != 0)
                {
                    report.LogDataFailureReason = new SyncFailureReason { Code = sent.ErrorCode, DeveloperMessage = sent.ErrorMessage };
                    return report;
                }
                report.LogDataChanged = logDataToUpload;
            }

            // Any meta whose id is in AllKnownDiveIds is dropped here.
            var diveLogMetas = (context.ToUploadResource.DiveLogMetas ?? new List<SyncV3Metadata>())
                .Where(meta => !context.AllKnownDiveIds.Contains(meta.Id)).ToList();
            if (diveLogMetas.Count > 0)
            {
                NotifyProgress(context, 0, diveLogMetas.Count, ProgressEvent.CLOUDSYNC_SEND);
                // The cache may return the logs in another order, or fewer of them, so metas are
                // rebuilt by matching each loaded log's dive id. If a loaded log has no matching
                // meta, First throws, and RunSyncProcess reports that as an unidentified error.
                var diveLogs = context.LocalCache.GetDiveLogsByIds(diveLogMetas.Select(x => x.Id).ToList()).ToList();
                var metas = diveLogs.Select(diveLog => diveLogMetas.First(meta => meta.Id == ExtendedCoreParserUtilities.DiveLogSerialNumberUtil.GetDiveID(diveLog))).ToList();
                var sent = await cloudService.SetDiveLogsAsync(diveLogs, metas).ConfigureAwait(false);
                if (sent.ErrorCode != 0)
                {
                    report.DiveLogFailureReason = new SyncFailureReason { Code = sent.ErrorCode, DeveloperMessage = sent.FailureMessage };
                    return report;
                }
                // This records only the metas of logs actually found and sent, not the whole
                // planned list.
                report.DiveLogsChanged = metas;
            }

            // Null entries are removed before the ids are read, so one missing meta does not
            // throw.
            var detailMetas = (context.ToUploadResource.DetailsMetas ?? new List<SyncV3Metadata>()).Where(meta => meta != null).ToList();
            if (detailMetas.Count > 0)
            {
                NotifyProgress(context, 0, detailMetas.Count, ProgressEvent.CLOUDSYNC_SEND);
                var diveLogs = context.LocalCache.GetDiveLogsByIds(detailMetas.Select(x => x.Id).ToList()).ToList();
                var metas = diveLogs.Select(diveLog => detailMetas.First(meta => meta.Id == ExtendedCoreParserUtilities.DiveLogSerialNumberUtil.GetDiveID(diveLog))).ToList();
                // Only the DiveLogDetails part of each loaded log is sent, paired by position with
                // the rebuilt metas.
                var sent = await cloudService.SetDiveLogDetailsAsync(diveLogs.Select(x => x.DiveLogDetails).ToList(), metas).ConfigureAwait(false);
                if (sent.ErrorCode != 0)
                {
                    report.DetailsFailureReason = new SyncFailureReason { Code = sent.ErrorCode, DeveloperMessage = sent.FailureMessage };
                    return report;
                }
                report.DetailsChanged = metas;
            }

            // Deletes need no local logs. They are sent as metadata alone, with no progress
            // notification.
            var deleteMetas = context.ToUploadResource.DeletesMetas ?? new List<SyncV3Metadata>();
            if (deleteMetas.Count > 0)
            {
                var sent = await cloudService.SetDeletesAsync(deleteMetas).ConfigureAwait(false);
                if (sent.ErrorCode != 0)
                {
                    report.DeletesFailureReason = new SyncFailureReason { Code = sent.ErrorCode, DeveloperMessage = sent.FailureMessage };
                    return report;
                }
                report.DeletesChanged = deleteMetas;
            }
            // The report comes back with no failure set when every step succeeded or had nothing
            // to send.
            return report;
        }
    }
}
