/*
 * Two summaries of a sync pass, one for the local side and one for the remote side, with the same
 * shape. Each holds a failure reason and a changed-record collection for dive logs, details,
 * deletes and log data.
 */
using System.Collections.Generic;
using Assets.Scripts.Communication.Cloud;
using Assets.Scripts.Persistence;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Persistence.LocalCache.Schema;
using DiveLogModels;

namespace Assets.Scripts.Sync.SyncV3
{
    public class LocalSyncV3Report
    {
        public SyncFailureReason DiveLogFailureReason;
        public SyncFailureReason DetailsFailureReason;
        public SyncFailureReason DeletesFailureReason;
        public SyncFailureReason LogDataFailureReason;
        
        /// <summary>
        /// Changes for the first three categories are SyncV3Metadata lists. Log data changes are a
        /// LogDataSyncItem array exposed as a property.
        /// </summary>
        public List<SyncV3Metadata> DiveLogsChanged;
        public List<SyncV3Metadata> DetailsChanged;
        public List<SyncV3Metadata> DeletesChanged;
        public LogDataSyncItem[] LogDataChanged { get; set; }
    }
    
    public class RemoteSyncV3Report
    {
        public SyncFailureReason DiveLogFailureReason;
        public SyncFailureReason DetailsFailureReason;
        public SyncFailureReason DeletesFailureReason;
        public SyncFailureReason LogDataFailureReason;
        
        public List<SyncV3Metadata> DiveLogsChanged;
        public List<SyncV3Metadata> DetailsChanged;
        public List<SyncV3Metadata> DeletesChanged;
        public LogDataSyncItem[] LogDataChanged { get; set; }
    }
}
