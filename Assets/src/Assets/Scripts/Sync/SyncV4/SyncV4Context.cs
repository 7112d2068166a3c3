/*
 * Holds the working state of a single sync run. SyncDataResource groups the metadata, dive logs
 * and details for one side of the sync. SyncProcessContext keeps five of these groups (cloud,
 * local, upload, download and insert-or-update) along with the credentials, services, reports,
 * time logs, the dive ids to refresh and the results. The same context object is passed through
 * each controller step and read back by the diagnostic report. The helper methods find the newest
 * server modification time among the planned upload and download metadata.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Communication.Cloud;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Sync.SyncV3;
using Assets.Scripts.UI;
using Assets.Scripts.Utility;
using DiveLogModels;
using RalbeVia;
using CalraTo;
using QUARITOR.RemoteTime;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Serialization;
using static Assets.Scripts.Sync.SyncV4.SyncThreadController;

namespace Assets.Scripts.Sync.SyncV4
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    public class SyncDataResource
    {
        public List<SyncV3Metadata> DiveLogMetas;           //dlmeta items
        public List<SyncV3Metadata> DetailsMetas;           //details meta items i.e. details/logdetails list
        public List<SyncV3Metadata> DeletesMetas;           //delete items for details and deleted items in the logdata files.
        public List<DiveLog> DiveLogs;                      //cache dataitem wrapper
        public List<DiveLogDetails> Details;                //EFS dataitem wrapper
    }

    public class SyncProcessContext
    {
        public readonly String UserName;
        public ServiceCredentials Credentials;
        public ILocalCache LocalCache;
        public IDataService DataService;
        public ISyncCloudService CloudService;

        public List<String> MergeReports = new List<String>();              //itemized report of items that were graceful planned and merged.
        public List<String> DeleteReport = new List<String>();              //itemized report of items that were planned for deletion.
        /// <summary>
        /// Filled during the sync, then deduplicated by the controller before the listed dives are
        /// reloaded in the local cache.
        /// </summary>
        public List<String> DirtyDiveIds = new List<String>();              //all items checked or updated, for UI updates and notifications.
        public HashSet<String> AllKnownDiveIds = new HashSet<String>(); //all items checked for UI updates and notifications.

        /// <summary>
        /// Appended by SyncDiagnosticUtil.Log and written out as the report's Output Logs section.
        /// </summary>
        public readonly List<String> Logs = new List<string>();
        public SyncThreadState SyncState;
        /// <summary>
        /// The controller sets this to FAILED, SYNC_COMPLETE_SUCCESS, or ERROR_SYNC_FAIL followed
        /// by the failure reasons.
        /// </summary>
        public String ProcessMessageStatus;
        public ProgressProviderState ProgressProviderState { get; set; }
        public DateTimeLog EntireProcessTimeLog;
        public DateTimeLog SyncProcessTimeLog;
        public DateTimeLog CacheProcessTimeLog;
        public DateTimeLog UIProcessTimeLog;
        public DateTime SyncedAt { get; set; }
        public DateTime LastKnownSyncTime { get; set; }
        public string DiveLogPlanningReport;
        public string DetailPlanningReport { get; set; }

        public LogDataSyncItem[] LogDataListToUpload { get; set; }
        public LogDataSyncItem[] LogDataListToDownload { get; set; }

        public SyncDataResource RetrievedCloudResource = new SyncDataResource();
        public SyncDataResource RetrievedLocalResource = new SyncDataResource();
        public SyncDataResource ToUploadResource = new SyncDataResource();
        public SyncDataResource ToDownloadResource = new SyncDataResource();
        public SyncDataResource ToInsertAndUpdateResource = new SyncDataResource();

        private List<Action<SyncProcessContext>> Queue;

        public SyncProcessContext(string userName, ServiceCredentials credentials, ILocalCache localCache, ISyncCloudService cloudService)
        {
            UserName = userName;
            Credentials = credentials;
            LocalCache = localCache;
            CloudService = cloudService;
            // Null when no local cache is given, because of the null-conditional call.
            DataService = localCache?.GetActiveDataService();
        }

        public SyncV3Result SyncV3Result;

        public DataCacheBufferResult DataCacheBufferResult;
        public UiUpdateResult UiUpdateResult;
        /// <summary>
        /// The controller invokes this once per run, either on the failure path or during the
        /// success wrap-up.
        /// </summary>
        public Action RunCompleteDelegate;

        public Dictionary<string, int> LogDataDTOHeaderModes;

        public List<quaritor.Neptune.Integrations.Sync.SyncResult> NeptuneSyncResults = new();

        public string NeptuneSyncReport;
        // -- helper functions
        public DateTime GetLastModifiedDateTime(List<SyncV3Metadata> list)
        {
            if (list == null || list.Count <= 0)
                return DateTime.MinValue.ToUniversalTime();

            return list.Max(x => x.LastModifiedServerTime);
        }

        public DateTime GetLastRemoteDateTime()
        {
            return GetLastModifiedDateTime(ToDownloadResource.DetailsMetas);
        }

        public DateTime GetLastLocalDateTime()
        {
            return GetLastModifiedDateTime(ToUploadResource.DetailsMetas);
        }
        
        /// <summary>
        /// Combines the newest times of planned detail uploads and downloads and of planned deletes
        /// in both directions. Any empty list contributes the MinValue sentinel from
        /// GetLastModifiedDateTime.
        /// </summary>
        public DateTime GetLatestModifiedDateTime()
        {
            var lastLocalDateTime = GetLastLocalDateTime();
            var remoteDetails = GetLastRemoteDateTime();
            var localDeleteModifiedDateTime = GetLastModifiedDateTime(ToUploadResource.DeletesMetas);
            var remoteDeleteModifiedDateTime = GetLastModifiedDateTime(ToDownloadResource.DeletesMetas);
            return DateTimeUtility.Max(lastLocalDateTime, remoteDetails, localDeleteModifiedDateTime, remoteDeleteModifiedDateTime);
        }
    }
}
