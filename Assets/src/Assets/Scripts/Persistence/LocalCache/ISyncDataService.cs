using System;
using System.Collections.Generic;
using Assets.Scripts.Communication.Cloud;
using Assets.Scripts.Sync.SyncV3;

namespace Assets.Scripts.Persistence.LocalCache
{
    /// <summary>
    /// What sync reads from a user's database: the sync metadata changed since a time and the
    /// log_data rows.
    /// </summary>
    public interface ISyncDataService
    {
        List<SyncV3Metadata> GetDiveLogSyncMetadataSince(DateTime dateTime);
        List<SyncV3Metadata> GetDiveLogDetailsSyncMetadataSince(DateTime sinceDateTime);
        List<SyncV3Metadata> GetDeleteSyncMetadataSince(DateTime sinceDateTime);
        LogDataSyncItem[] GetLogDataSyncInfo(string[] ids = null);
        void SetOption(string key, int value);
    }
}
