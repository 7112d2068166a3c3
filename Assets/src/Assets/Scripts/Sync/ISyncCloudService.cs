using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Assets.Scripts.Sync.SyncV3;
using DiveLogModels;
using RalbeVia;

namespace Assets.Scripts.Sync
{
    using DiveLog = DiveLog.DataModel.DiveLog;

    /// <summary>
    /// The cloud side of a sync: the server's sync metadata, dives and details by id, and their
    /// writes. The metadata call with credentials sets the user for the calls that follow.
    /// </summary>
    public interface ISyncCloudService
    {
        void Initialize();
        Task<GetSyncV3MetadataResult> GetDiveLogSyncMetadataSinceAsync(ServiceCredentials credentials, DateTime since);
        Task<GetSyncV3MetadataResult> GetDiveLogDetailsSyncMetadataSinceAsync(DateTime since);
        Task<GetSyncV3MetadataResult> GetDeleteSyncMetadataSinceAsync(DateTime since);
        Task<GetDiveLogsByIdsResult> GetDiveLogsByIdsAsync(List<string> ids);
        Task<GetDiveLogDetailsByIdsResult> GetDiveLogDetailsByIdsAsync(List<string> ids);
        Task<SetDiveLogsResult> SetDiveLogsAsync(List<DiveLog> diveLogs, List<SyncV3Metadata> metas);
        Task<SetDiveLogDetailsResult> SetDiveLogDetailsAsync(List<DiveLogDetails> details, List<SyncV3Metadata> metas);
        Task<SetDeletesResult> SetDeletesAsync(List<SyncV3Metadata> deletes);
    }
}
