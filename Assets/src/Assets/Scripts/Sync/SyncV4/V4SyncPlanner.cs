/*
 * Works out, from local and cloud sync metadata and from the log_data item lists, what one sync
 * run must download, upload, write locally and delete, and stores those lists plus text reports on
 * a shared SyncProcessContext. PlanSyncWithContext is the entry point: it merges local and cloud
 * metadata into per-id global dictionaries, runs DiffGlobalMetadata once against the local lists
 * (download side) and once against the cloud lists (upload side), then plans dive details and
 * finally the log_data table. A delete beats a competing change whose timestamp is at or before
 * the delete's. Detail planning rewrites LastModifiedServerTime on some metadata objects to the
 * sync time, so the lists and reports built after it see the rewritten times.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Communication.Cloud;
using Assets.Scripts.DiveLogs.Utils.DiveLogUtils;
using Assets.Scripts.Persistence.LocalCache.LogData;
using Assets.Scripts.Sync.SyncV3;
using CalraTo;

namespace Assets.Scripts.Sync.SyncV4
{
    /// <summary>
    /// Holds no fields; every method works only on its arguments and the context passed in.
    /// </summary>
    public static class V4SyncPlanner
    {
        /// <summary>
        /// Fills the download, upload and local insert/update resources on the context, plus the
        /// log_data lists and three reports. The steps depend on their order: LogDataTablePlanning
        /// appends to ToInsertAndUpdateResource.DeletesMetas, which is only assigned by the first
        /// diff, and the reports read lists set by the earlier steps.
        /// </summary>
        public static void PlanSyncWithContext(
            SyncProcessContext context,
            LogDataSyncItem[] localLogDataSyncItems,
            LogDataSyncItem[] remoteLogDataSyncItems,
            List<SyncV3Metadata> localDiveLogMetas,
            List<SyncV3Metadata> cloudDiveLogMetas,
            List<SyncV3Metadata> localDetailsMetas,
            List<SyncV3Metadata> cloudDetailsMetas,
            List<SyncV3Metadata> localDeletesMetas,
            List<SyncV3Metadata> cloudDeletesMetas
        )
        {
            // Union of log ids from both sides, so an id on either side appears once.
            var allLogDataIds = GetUniqueLogDataIds(localLogDataSyncItems, remoteLogDataSyncItems);
            context.AllKnownDiveIds = allLogDataIds;

            // ToList builds a new list, so the caller's list is not changed by this filter or by
            // the AddRange below. Any local dive-log meta whose id has a log_data row on either
            // side is dropped, then one meta per numeric-id local log_data item is added back. An
            // id with only a remote log_data row therefore loses its local meta here.
            localDiveLogMetas = localDiveLogMetas.Where(meta => !allLogDataIds.Contains(meta.Id)).ToList();
            var backwardsCompatibleMeta = GetBackwardsCompatibleV3SyncMetaFromLogDataSyncInfo(localLogDataSyncItems);
            localDiveLogMetas.AddRange(backwardsCompatibleMeta);

            // Each dictionary maps an id to the global metadata assembled from that record kind's
            // local and cloud lists.
            var globalMetaDiveLogs = GlobalSyncMetaListFactory.AssembleGlobalDictionary(localDiveLogMetas, cloudDiveLogMetas);
            var globalMetaDetails = GlobalSyncMetaListFactory.AssembleGlobalDictionary(localDetailsMetas, cloudDetailsMetas);
            var globalMetaDeletes = GlobalSyncMetaListFactory.AssembleGlobalDictionary(localDeletesMetas, cloudDeletesMetas);

            // The keys are the ids seen across the three global dictionaries; only the keys are
            // read below.
            var allGlobalIds = GlobalSyncMetaListFactory.GetUniqueGlobalIds(globalMetaDiveLogs, globalMetaDetails,
                globalMetaDeletes);

            // With the local lists as the reference, the diff yields dive logs whose global entry
            // is newer than the local one (to download) and deletes the local side has not yet
            // applied (to write locally).
            DiffGlobalMetadata(allGlobalIds, globalMetaDiveLogs, globalMetaDetails, globalMetaDeletes, localDiveLogMetas, localDeletesMetas,
                out var diveLogToDownload, out var deletedMetasToDown);
            context.ToInsertAndUpdateResource.DeletesMetas = deletedMetasToDown;

            context.ToDownloadResource.DiveLogMetas = diveLogToDownload;

            // Same diff against the cloud lists: anything the cloud lacks or holds in an older
            // version goes up.
            DiffGlobalMetadata(allGlobalIds, globalMetaDiveLogs, globalMetaDetails, globalMetaDeletes, cloudDiveLogMetas, cloudDeletesMetas,
                out var diveLogsToUpload, out var deleteMetasToUploads);
            context.ToUploadResource.DeletesMetas = deleteMetasToUploads;
            context.ToUploadResource.DiveLogMetas = diveLogsToUpload;

            // Details planning needs the local DiveLogDetails for every global id, because a local
            // edit newer than LastKnownSyncTime counts as a change.
            var allGlobalIdsList = allGlobalIds.Select(x => x.Key).ToList();
            var detailPlans = DiveDetailsResolutionPlanning(
                context.LocalCache.GetDiveLogsByIds(
                        allGlobalIds.Select(x => x.Key).ToList())
                    .Select(x => x.DiveLogDetails)
                    .ToList(),
                allGlobalIdsList,
                globalMetaDetails,
                globalMetaDeletes,
                cloudDetailsMetas,
                localDetailsMetas,
                context.LastKnownSyncTime,
                context.SyncedAt);

            // ToBoth sets both bits, so a ToBoth dive lands in the download, upload and local
            // insert lists alike.
            context.ToDownloadResource.DetailsMetas = detailPlans
                .Where(x => (x.Item1 & SyncPlan.ToLocal) != 0).Select(x => globalMetaDetails[x.Item2]).ToList();
            // Upload entries are looked up in localDetailsMetas. Any of those planned ToBoth or
            // ToCloud already carry SyncedAt as their LastModifiedServerTime.
            context.ToUploadResource.DetailsMetas = detailPlans
                .Where(x => (x.Item1 & SyncPlan.ToCloud) != 0)
                .Select(x => localDetailsMetas.Find(y => y.Id == x.Item2)).ToList();
            // Same selection as the download list, so the metas written locally match the ones
            // downloaded.
            context.ToInsertAndUpdateResource.DetailsMetas = detailPlans
                .Where(x => (x.Item1 & SyncPlan.ToLocal) != 0).Select(x => globalMetaDetails[x.Item2]).ToList();


            // Must run after ToInsertAndUpdateResource.DeletesMetas has been assigned, because it
            // appends to that list. It also sets LogDataListToUpload and LogDataListToDownload for
            // the report below.
            LogDataTablePlanning(context, allLogDataIds, globalMetaDeletes, remoteLogDataSyncItems, localLogDataSyncItems);
            // Drops dive-log downloads whose id has any remote log_data row. This uses the
            // caller's full remote array, including rows judged deleted, because
            // LogDataTablePlanning reassigns only its own parameter copy.
            context.ToDownloadResource.DiveLogMetas =
                context.ToDownloadResource?.DiveLogMetas.Where(x =>
                        !remoteLogDataSyncItems.Any(y => y.log_id == x.Id))
                    .ToList();

            // The note only goes into the report text. It explains why the detail metas listed
            // after it show SyncedAt rather than their earlier times.
            string mutatingStatement = "Planned\n";
            mutatingStatement +=
                "Note: the meta LastModifiedTimeStamps are mutated in the planning process to ensure ";
            mutatingStatement +=
                "the local writes and remote pushes are both the same time. This is violating good coding ";
            mutatingStatement += "principles. However the processing of the following sync systems are complex and without ";
            mutatingStatement += "and the meta used may change depending on time stamps. So it is easier to mutate in the ";
            mutatingStatement += "planning process than to mutate in the actual processing. So this is easier to to do.\n";
            mutatingStatement +=
                "* Refer to the above detail planning for accurate meta times and below are times used to write local and remote.\n";
            mutatingStatement += "ToDownload: " + context.ToDownloadResource.DetailsMetas.ToJson(Newtonsoft.Json.Formatting.Indented) +
                                 "\n";
            mutatingStatement += "ToUpload: " + context.ToUploadResource.DetailsMetas.ToJson(Newtonsoft.Json.Formatting.Indented) +
                                 "\n";
            mutatingStatement += "ToInsertAndUpdateResource: " +
                                 context.ToInsertAndUpdateResource.DetailsMetas.ToJson(Newtonsoft.Json.Formatting.Indented);

            // Each plan line prints the id, the plan name and the JSON of the times captured
            // before stamping, followed by the three detail lists.
            context.DetailPlanningReport = "DetailsUpdatePlanList\n" +
                                           string.Join("\n", detailPlans.Select(x =>
                                               $"{x.Item2} [{x.Item1}]\n{x.Item3}\n"))
                                           + "\n\n" + mutatingStatement;


            // localDiveLogMetas here is the filtered and augmented list, not the caller's. The
            // null-conditional counts print empty brackets when a list was never set.
            var diveLogsReport = "";
            diveLogsReport += $"Local       - log_data  [{localLogDataSyncItems.Length}]\n";
            diveLogsReport += $"Localmeta   - DivesLogs [{localDiveLogMetas.Count}]\n";
            diveLogsReport += $"LocalMeta\t- Details   [{localDetailsMetas.Count}]\n";
            diveLogsReport += $"LocalMeta\t- Deletes   [{localDeletesMetas.Count}]\n\n";
            diveLogsReport += $"Remote    - log_data  [{remoteLogDataSyncItems.Length}]\n";
            diveLogsReport += $"RemoteMeta- DiveLogs  [{cloudDiveLogMetas.Count}]\n";
            diveLogsReport += $"RemoteMeta- Details   [{cloudDetailsMetas.Count}]\n";
            diveLogsReport += $"RemoteMeta- Deletes   [{cloudDeletesMetas.Count}]\n\n";
            // These two arrays come from LogDataTablePlanning.
            diveLogsReport += $"Download    - log_data  [{context.LogDataListToDownload?.Length}]\n";
            diveLogsReport += $"Download\t- Dives     [{context.ToDownloadResource?.DiveLogMetas?.Count}]\n";
            diveLogsReport += $"Download\t- Details   [{context.ToDownloadResource?.DetailsMetas?.Count}]\n";
            diveLogsReport += $"Download\t- Deletes   [{context.ToDownloadResource?.DeletesMetas?.Count}]\n\n";
            diveLogsReport += $"Upload\t- log_data     [{context.LogDataListToUpload?.Length}]\n";
            diveLogsReport += $"Upload\t- Dives     [{context.ToUploadResource?.DiveLogMetas?.Count}]\n";
            diveLogsReport += $"Upload\t- Details   [{context.ToUploadResource?.DetailsMetas?.Count}]\n";
            diveLogsReport += $"Upload\t- Deletes   [{context.ToUploadResource?.DeletesMetas?.Count}]\n";
            context.DiveLogPlanningReport = diveLogsReport;
        }


        /// <summary>
        /// For each id, at most one outcome is chosen: a delete, or else an update, never both. The
        /// two lists passed in are what the target side already holds, so the same method serves
        /// both download and upload planning.
        /// </summary>
        public static void DiffGlobalMetadata(
            Dictionary<string, bool> allGlobalMetadataIds,
            Dictionary<string, SyncV3Metadata> globalLogMetas,
            Dictionary<string, SyncV3Metadata> globalDetailMetas,
            Dictionary<string, SyncV3Metadata> globalDeleteMetas,
            List<SyncV3Metadata> diveLogMetas,
            List<SyncV3Metadata> deletesMetas,
            out List<SyncV3Metadata> diveLogsToUpdate,
            out List<SyncV3Metadata> deletesToUpdate
        )
        {
            deletesToUpdate = new List<SyncV3Metadata>();
            diveLogsToUpdate = new List<SyncV3Metadata>();
            foreach (var globalMetadataKey in allGlobalMetadataIds.Keys)
            {
                // Delete is checked first, so a dive log with a due delete is not also queued for
                // update even when its own entry changed.
                if (NeedToDelete(globalMetadataKey, globalLogMetas, globalDetailMetas, globalDeleteMetas, deletesMetas))
                {
                    deletesToUpdate.Add(globalDeleteMetas[globalMetadataKey]);
                }
                else if (NeedToUpdate(globalMetadataKey, globalLogMetas, globalDeleteMetas, diveLogMetas))
                {
                    diveLogsToUpdate.Add(globalLogMetas[globalMetadataKey]);
                }
            }
        }

        /// <summary>
        /// True when a global dive-log entry exists, is not superseded by a delete, and the
        /// reference list either lacks the id or holds an older time.
        /// </summary>
        public static bool NeedToUpdate(string idKey, Dictionary<string, SyncV3Metadata> globalMetas,
            Dictionary<string, SyncV3Metadata> globalDeleteMetas,
            List<SyncV3Metadata> localDiveLogSyncMeta)
        {
            if (!globalMetas.ContainsKey(idKey))
            {
                return false;
            }

            var globalSyncMeta = globalMetas[idKey];

            // Ties go to the delete: a delete at 10:00 and a log change at 10:00 give false,
            // consistent with NeedToDelete, which lets the delete through on a tie.
            if (globalDeleteMetas.ContainsKey(idKey) &&
                globalDeleteMetas[idKey].LastModifiedServerTime >= globalSyncMeta.LastModifiedServerTime)
            {
                return false;
            }

            // Linear search; the first entry with a matching id is used.
            var localSyncMeta = localDiveLogSyncMeta.Find(metadata => metadata.Id == idKey);

            if (localSyncMeta == null)
            {
                return true;
            }

            // Example: global 10:05 against reference 10:00 gives true; equal times give false, so
            // an id already in step is left alone.
            return localSyncMeta.LastModifiedServerTime < globalSyncMeta.LastModifiedServerTime;
        }

        /// <summary>
        /// True when a global delete exists, no dive-log or detail change is newer than it, and the
        /// reference list either lacks the delete or holds an older one.
        /// </summary>
        public static bool NeedToDelete(string idKey, Dictionary<string, SyncV3Metadata> globalLogMetas,
            Dictionary<string, SyncV3Metadata> globalDetailMetas,
            Dictionary<string, SyncV3Metadata> globalDeleteMetas, List<SyncV3Metadata> localDeletesSyncMeta)
        {
            if (!globalDeleteMetas.ContainsKey(idKey))
            {
                return false;
            }

            var globalDeleteMeta = globalDeleteMetas[idKey];
            // A missing log or detail meta becomes null; the lifted comparison below then yields
            // false, so absence never blocks a delete. A change stamped exactly at the delete time
            // does not block it either, since the test is strictly greater.
            var globalLogMeta = globalLogMetas.ContainsKey(idKey) ? globalLogMetas[idKey] : null;
            var globalDetailMeta = globalDetailMetas.ContainsKey(idKey) ? globalDetailMetas[idKey] : null;

            // If there has been local or cloud changes more recent then the delete - do not delete.
            if (globalDetailMeta?.LastModifiedServerTime > globalDeleteMeta.LastModifiedServerTime)
            {
                return false;
            }

            if (globalLogMeta?.LastModifiedServerTime > globalDeleteMeta.LastModifiedServerTime)
            {
                return false;
            }

            // The delete is due when the reference side has no record of it at all.
            var localDeleteSyncMeta = localDeletesSyncMeta.Find(metadata => metadata.Id == idKey);

            if (localDeleteSyncMeta == null)
            {
                return true;
            }

            // Example: global delete 12:00, reference delete 11:00 gives true; equal times give
            // false because the side is already current.
            if (localDeleteSyncMeta.LastModifiedServerTime < globalDeleteMeta.LastModifiedServerTime)
            {
                return true;
            }


            return false;
        }

        /// <summary>
        /// Returns one (plan, id, diagnostics JSON) entry per id that has detail metadata and is
        /// not superseded by a delete. Matching local and cloud detail metas are stamped with
        /// syncedAt when the plan sends data to the cloud.
        /// </summary>
        private static List<(SyncPlan, string, string)> DiveDetailsResolutionPlanning(
            List<DiveLog.DataModel.DiveLogDetails> localDiveLogDetails,
            List<string> allGlobalIds,
            Dictionary<string, SyncV3Metadata> globalSyncMetas,
            Dictionary<string, SyncV3Metadata> globalDeleteMetas,
            List<SyncV3Metadata> cloudDetailsMetas,
            List<SyncV3Metadata> localDetailsMetas,
            DateTime lastKnownSyncTime,
            DateTime syncedAt)
        {
            var planList = new List<(SyncPlan, string, string)>();

            foreach (var diveId in allGlobalIds)
            {
                // Ids without any detail metadata are not planned at all.
                if (!globalSyncMetas.ContainsKey(diveId))
                {
                    continue;
                }

                // Same tie rule as NeedToUpdate: a delete at or after the detail time removes the
                // id from details planning.
                if (globalDeleteMetas.ContainsKey(diveId) &&
                    (globalDeleteMetas[diveId].LastModifiedServerTime >= globalSyncMetas[diveId]
                        .LastModifiedServerTime))
                {
                    continue;
                }

                // A missing local dive or meta falls back to DateTime.MinValue, so a side with no
                // record never counts as the newer one.
                var localDive = localDiveLogDetails.Find(x => x.DiveID == diveId);
                var localDiveMeta = localDetailsMetas.Find(x => x.Id == diveId);
                var cloudDiveMeta = cloudDetailsMetas?.Find(x => x.Id == diveId);
                var localMetaTime =
                    localDiveMeta?.LastModifiedServerTime ?? DateTime.MinValue; // Time when another device pushed.
                var cloudMetaTime =
                    cloudDiveMeta?.LastModifiedServerTime ?? DateTime.MinValue; // Time when pushed to cloud.
                var latestChangeOnDive = localDive == null
                    ? DateTime.MinValue
                    : DiveLogDetailsTimeStampUtil.LatestModifiedChange(localDive); // Time when local files change (modification).

                var plan = SyncPlan.NoChange;

                // Despite the flag name, this is true when the local meta's time is later than the
                // cloud meta's.
                var cloudIsMoreRecent = localMetaTime > cloudMetaTime; // Did a different device push an update to cloud on this dive
                var localIsMoreRecent =
                    latestChangeOnDive >
                    lastKnownSyncTime; // Did a local change occurs based on the last known sync time > than the latest change
                var oneHasChanged = localIsMoreRecent || cloudIsMoreRecent;
                // Includes oneHasChanged, so it is true whenever either flag above is true.
                var bothChanged = (cloudMetaTime > localMetaTime) || oneHasChanged;

                // Traced outcome: if either flag is set the plan is ToBoth; if neither is set but
                // cloudMetaTime exceeds localMetaTime, the plan is ToLocal; otherwise NoChange.
                // Example: local meta 09:00, cloud meta 10:00, last local edit before
                // lastKnownSyncTime gives ToLocal; a local edit after lastKnownSyncTime gives
                // ToBoth.
                if (bothChanged && oneHasChanged)
                {
                    plan = SyncPlan.ToBoth;
                }

                if (!bothChanged && oneHasChanged)
                {
                    plan = SyncPlan.ToCloud;
                }

                if (bothChanged && !oneHasChanged)
                {
                    plan = SyncPlan.ToLocal;
                }


                // Mutation. Not mutating can cause the planning engine to always think there is changes on the next sync.
                if (plan is SyncPlan.ToBoth or SyncPlan.ToCloud)
                {
                    // Only objects found in the two lists are stamped. The times in the
                    // diagnostics below were copied into locals first, and DateTime is a value
                    // type, so the report shows the pre-stamp values.
                    if (localDiveMeta != null) localDiveMeta.LastModifiedServerTime = syncedAt;
                    if (cloudDiveMeta != null) cloudDiveMeta.LastModifiedServerTime = syncedAt;
                }

                // Diagnostics only; the JSON records every input time and flag behind the plan.
                var planString = new
                {
                    CloudIsMoreRecent = cloudIsMoreRecent,
                    LocalIsMoreRecent = localIsMoreRecent,
                    OneHasChanged = oneHasChanged,
                    BothChanged = bothChanged,
                    LocalTime = localMetaTime,
                    CloudTime = cloudMetaTime,
                    LocalChange = latestChangeOnDive,
                    LastKnownSync = lastKnownSyncTime
                }.ToJson(false);
                // Tuple order is plan, dive id, diagnostics; PlanSyncWithContext reads it through
                // Item1 to Item3.
                planList.Add((plan, diveId, planString));
            }

            return planList;
        }


        /// <summary>
        /// Splits each side's log_data into alive and dead by the delete metadata, writes delete
        /// metas for ids the cloud treats as deleted, then compares the surviving items id by id to
        /// fill the context's upload and download arrays.
        /// </summary>
        public static void LogDataTablePlanning(
            SyncProcessContext context,
            HashSet<string> allLogDataIds,
            Dictionary<string, SyncV3Metadata> deleteDives,
            LogDataSyncItem[] remoteLogDataSyncItems,
            LogDataSyncItem[] localLogDataSyncItems)
        {
            var listToUploadLogDatas = new List<LogDataSyncItem>();
            var listToDownloadLogDatas = new List<LogDataSyncItem>();

            // Counts logged here are before any delete filtering.
            SyncDiagnosticUtil.Log(
                $"Processing LocalItemCount[{localLogDataSyncItems.Length}] RemoteItemsCount[{remoteLogDataSyncItems.Length}]");
            // Sync DeleteItems to the database by looking through the local LogData_Items and cloud LogData_Items
            var remoteLogDataSyncItemsAliveStatus =
                remoteLogDataSyncItems.ToDictionary(x => x.log_id, x => IsLogAlive(x, deleteDives));
            // The status dictionary above is keyed by log_id, so ToDictionary throws if a log_id
            // repeats. The alive and dead lists look each id up again and take the first item with
            // it.
            var remoteAliveList = remoteLogDataSyncItemsAliveStatus.Where(x => x.Value)
                .Select(x => remoteLogDataSyncItems.FirstOrDefault(item => item.log_id == x.Key))
                .ToArray();
            var remoteDeadList = remoteLogDataSyncItemsAliveStatus.Where(x => !x.Value)
                .Select(x => remoteLogDataSyncItems.FirstOrDefault(item => item.log_id == x.Key))
                .ToArray();
            // Keeps only alive remote items. Reassigning the parameter leaves the caller's array
            // untouched.
            remoteLogDataSyncItems = remoteLogDataSyncItems
                .Where(x => remoteLogDataSyncItemsAliveStatus[x.log_id]).ToArray();

            // Same alive test for local items; the local array itself is filtered only after the
            // delete report.
            var localLogDataSyncItemsAliveStatus =
                localLogDataSyncItems.ToDictionary(x => x.log_id, x => IsLogAlive(x, deleteDives));
            var localAliveList = localLogDataSyncItemsAliveStatus.Where(x => x.Value)
                .Select(x => localLogDataSyncItems.FirstOrDefault(item => item.log_id == x.Key))
                .ToArray();
            var localDeadList = localLogDataSyncItemsAliveStatus.Where(x => !x.Value)
                .Select(x => localLogDataSyncItems.FirstOrDefault(item => item.log_id == x.Key))
                .ToArray();

            // A dive deleted on the cloud can still have local changes made after the delete.
            // How does this happen? 
            // 1. Cloud Deletes Dive @ t4. 
            // 2. Remote dead, local alive. SoT Remote at t4, as to ensure there will be no bounce back after next sync @ t5.
            //    both remote and local after the sync are at t4.  ( Bounce back is still possible. However there must be new edits on the dive at t5)
            // 3. Dive Change happens/Log added @ t4<="update time"<t5.
            // 3. Sync happens at t5.  Remote and local pick up on the delete dive meta time t4. remote alive, local alive.
            //  ----- Remote dead items whose local item was modified later are not treated as dead.
            if (remoteDeadList.Any(remoteDeadItem =>
                    localAliveList.Any(localAliveItem =>
                        localAliveItem.log_id == remoteDeadItem.log_id &&
                        localAliveItem.modified_unixtime > remoteDeadItem.modified_unixtime)))
            {
                // Removes remote-dead items that have a newer alive local copy. Example: remote
                // dead item modified 1000, local alive copy modified 1200, so it is dropped from
                // the dead list. Such items are not added back to the remote array either.
                remoteDeadList = remoteDeadList.Where(remoteDeadItem =>
                    !localAliveList.Any(localAliveItem =>
                        localAliveItem.log_id == remoteDeadItem.log_id &&
                        localAliveItem.modified_unixtime > remoteDeadItem.modified_unixtime)).ToArray();
            }

            // Searches the whole local array, dead items included, for ids that are still
            // remote-dead after the step above.
            var resuurectedList = localLogDataSyncItems.Where(x =>
                remoteDeadList.Any(y =>
                    y.log_id == x.log_id)).ToArray();
            // Each matching local item becomes a metadata record so the delete can be written
            // locally.
            var resurrectedSyncItems = resuurectedList.Select(CloudServiceLogDataLambda.MapLogDataSyncItemToSyncV3Metadata)
                .ToArray();

            // Appends to the list assigned in PlanSyncWithContext; calling this method on a
            // context without that list set would fail here.
            context.ToInsertAndUpdateResource.DeletesMetas.AddRange(resurrectedSyncItems);

            // Lists, for each side, which ids are alive and which are dead, next to their delete
            // metadata.
            context.DeleteReport.Add("Remote Delete Report");
            context.DeleteReport.AddRange(SyncDiagnosticUtil.CreateDeleteItemListReport(deleteDives, remoteAliveList,
                "Remote Alive: "));
            context.DeleteReport.AddRange(SyncDiagnosticUtil.CreateDeleteItemListReport(deleteDives, remoteDeadList,
                "Remote Dead: "));
            context.DeleteReport.Add("\nLocal Delete Report");
            context.DeleteReport.AddRange(SyncDiagnosticUtil.CreateDeleteItemListReport(deleteDives, localAliveList,
                "Local Alive: "));
            context.DeleteReport.AddRange(SyncDiagnosticUtil.CreateDeleteItemListReport(deleteDives, localDeadList,
                "Local Dead: "));


            // Create database actions based on the delete audits
            SyncDiagnosticUtil.Log(
                $"After Delete Processing: Processing LocalItemCount[{localLogDataSyncItems.Length}] RemoteItemsCount[{remoteLogDataSyncItems.Length}]");

            // LocalCurrentcount is still the full local length, because the alive filter on the
            // local array runs after this report.
            var deleteReport = new
            {
                TotalRemoteCurrent = remoteAliveList.Length,
                RemoteDeadRemoved = remoteDeadList.Length,
                LocalCurrentcount = localLogDataSyncItems.Length,
                LocalDeadCount = localDeadList.Length,
                ResurrectedItemCount = resuurectedList.Length,
                DatabaseInserts = resurrectedSyncItems.Count(),
                DatabaseInsertTotal = context.ToInsertAndUpdateResource.DeletesMetas.Count
            }.ToJson(false);
            SyncDiagnosticUtil.Log("Local Delete LogDataInfo: " + deleteReport, context);

            // Sync local database and remote database by looking through log_data that does have a delete item associated
            localLogDataSyncItems = localLogDataSyncItems
                .Where(logDataSyncItem => localLogDataSyncItemsAliveStatus[logDataSyncItem.log_id]).ToArray();
            // The local array is alive-only from here on. Ids whose items are dead on both sides
            // are found in neither array and are skipped by the first check below. Each id does a
            // linear search of both arrays.
            foreach (var id in allLogDataIds)
            {
                // FindIndex returns -1 when the id is absent, which the checks below rely on.
                var localLogItemIndex = Array.FindIndex(localLogDataSyncItems,
                    logSyncItem => logSyncItem.log_id == id);
                var remoteLogItemIndex = Array.FindIndex(remoteLogDataSyncItems,
                    logSyncItem => logSyncItem.log_id == id);

                LogDataSyncItem localLogDataSyncItem = default;
                if (localLogItemIndex >= 0)
                {
                    localLogDataSyncItem = localLogDataSyncItems[localLogItemIndex];
                }

                LogDataSyncItem remoteLogDataSyncItem = default;
                if (remoteLogItemIndex >= 0)
                {
                    remoteLogDataSyncItem = remoteLogDataSyncItems[remoteLogItemIndex];
                }

                // If both items do not exist - Do not process.
                if (localLogItemIndex < 0 && remoteLogItemIndex < 0)
                {
                    continue;
                }

                // If local does not exist but remote does.
                if (localLogItemIndex < 0 && remoteLogItemIndex >= 0)
                {
                    listToDownloadLogDatas.Add(remoteLogDataSyncItem);
                    continue;
                }

                // If local exists but remote does not.
                if (localLogItemIndex >= 0 && remoteLogItemIndex < 0)
                {
                    listToUploadLogDatas.Add(localLogDataSyncItem);
                    continue;
                }

                // Based on formats - compare
                if (FormatWeight.Compare(remoteLogDataSyncItem.format, localLogDataSyncItem.format) ==
                    FormatWeight.WeightResult.Left)
                {
                    // The remote item is passed first, so Left means the remote format outweighs
                    // the local one.
                    listToDownloadLogDatas.Add(remoteLogDataSyncItem);
                    continue; // Cloud is better format
                }

                if (FormatWeight.Compare(remoteLogDataSyncItem.format, localLogDataSyncItem.format) ==
                    FormatWeight.WeightResult.Right)
                {
                    // Right means the local format outweighs the remote one; an equal result falls
                    // through to the time checks.
                    listToUploadLogDatas.Add(localLogDataSyncItem);
                    continue; // Local is better format
                }

                // Based on times. Take most recently updated as source of truth.
                if (localLogDataSyncItem.created_unixtime != remoteLogDataSyncItem.created_unixtime)
                {
                    // Created time is checked before modified time. Example: local created 500,
                    // modified 600; remote created 400, modified 900. The local item is uploaded
                    // because its created time is larger.
                    if (localLogDataSyncItem.created_unixtime > remoteLogDataSyncItem.created_unixtime)
                    {
                        listToUploadLogDatas.Add(localLogDataSyncItem);
                        continue;
                    }
                    else
                    {
                        listToDownloadLogDatas.Add(remoteLogDataSyncItem);
                        continue;
                    }
                }

                // Reached only when format and created time tie. If the modified times tie as
                // well, the id is added to neither list.
                if (localLogDataSyncItem.modified_unixtime != remoteLogDataSyncItem.modified_unixtime)
                {
                    if (localLogDataSyncItem.modified_unixtime > remoteLogDataSyncItem.modified_unixtime)
                    {
                        listToUploadLogDatas.Add(localLogDataSyncItem);
                        continue;
                    }
                    else
                    {
                        listToDownloadLogDatas.Add(remoteLogDataSyncItem);
                        continue;
                    }
                }
            }

            SyncDiagnosticUtil.Log(
                $"Final ListToDownloadCount[{listToDownloadLogDatas.Count}] Final ListToUploadCount[{listToUploadLogDatas.Count}]");

            // Replaces any earlier arrays on the context.
            context.LogDataListToUpload = listToUploadLogDatas.ToArray();
            context.LogDataListToDownload = listToDownloadLogDatas.ToArray();
        }

        /// <summary>
        /// An item with no delete record is alive; otherwise it is alive only if it was created or
        /// modified strictly after the delete.
        /// </summary>
        private static bool IsLogAlive(LogDataSyncItem item, Dictionary<string, SyncV3Metadata> deletedDives)
        {
            if (!deletedDives.ContainsKey(item.log_id))
            {
                return true;
            }

            // The delete time is marked as UTC and converted with ToUnixTimeStamp, so it can be
            // compared against the item's unix times.
            var lastModifiedLocal =
                DateTime.SpecifyKind(deletedDives[item.log_id].LastModifiedServerTime, DateTimeKind.Utc).ToUnixTimeStamp();
            // Example: delete at 1000, item modified at 1001 is alive; an item created and
            // modified at or before 1000 is dead.
            return (item.created_unixtime > lastModifiedLocal ||
                    item.modified_unixtime > lastModifiedLocal);
        }

        /// <summary>
        /// Returns false for ids that do not parse as a long. It returns true when the cloud has no
        /// meta for the id, or when the item's modified time is later than the cloud meta's time in
        /// unix form.
        /// </summary>
        private static bool ShouldPushOnline(LogDataSyncItem logDataItem, List<SyncV3Metadata> cloudDiveLogMetas)
        {
            if (!long.TryParse(logDataItem.log_id, out _))
                return false; //  Do not sync items that are not dives.

            var cloudMeta = cloudDiveLogMetas.Find(meta => meta.Id == logDataItem.log_id);
            if (cloudMeta == null)
            {
                return true; // Push online
            }

            var lastModifiedCloud =
                DateTime.SpecifyKind(cloudMeta.LastModifiedServerTime, DateTimeKind.Utc).ToUnixTimeStamp();
            if (logDataItem.modified_unixtime > lastModifiedCloud)
            {
                return true; // Local Changes, out of sync.
            }

            return false;
        }

        /// <summary>
        /// Bit flags: PlanSyncWithContext tests ToLocal and ToCloud with a bitwise AND.
        /// </summary>
        public enum SyncPlan
        {
            NoChange = 0,
            ToLocal = 1,
            ToCloud = 2,
            /// <summary>
            /// Value 3, so ToBoth passes both bit tests.
            /// </summary>
            ToBoth = ToLocal | ToCloud
        }


        /// <summary>
        /// Empty arrays give an empty set; ids repeated within or across the arrays collapse to one
        /// entry.
        /// </summary>
        public static HashSet<string> GetUniqueLogDataIds(LogDataSyncItem[] listOne, LogDataSyncItem[] listTwo)
        {
            var logIdsOne = listOne.Select(info => info.log_id).ToArray();
            var logIdsTwo = listTwo.Select(info => info.log_id).ToArray();
            var result = new HashSet<string>(logIdsOne);
            result.UnionWith(logIdsTwo);
            return result;
        }


        /// <summary>
        /// Only items whose log_id parses as a long are mapped, one metadata record each. Other ids
        /// produce nothing, so the filtering in PlanSyncWithContext removes their local metas
        /// without replacing them.
        /// </summary>
        public static SyncV3Metadata[] GetBackwardsCompatibleV3SyncMetaFromLogDataSyncInfo(
            LogDataSyncItem[] localLogDataSyncItems)
        {
            return localLogDataSyncItems.Where(item => long.TryParse(item.log_id, out _))
                .Select(CloudServiceLogDataLambda.MapLogDataSyncItemToSyncV3Metadata).ToArray();
        }
    }
}
