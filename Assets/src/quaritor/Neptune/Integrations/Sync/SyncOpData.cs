/*
 * Holds the shared state for one pipeline run. It is passed through the context's PropData, so
 * each behaviour reads and fills the same instance, and SyncTable builds a new one per run.
 */
using System.Collections.Generic;
using Amazon.SecurityToken.Model;

namespace quaritor.Neptune.Integrations.Sync
{
    public class SyncOpData
    {
        public string IdentityId;
        public Credentials AWSCredentials;
        public string TableName;
        public INeptuneStore NeptuneStore { get; set; }
        public string TablePrimeKeyName;
        public string TableSortKeyName;
        public long SinceTimeStamp { get; set; }
        public uint SyncAtTimestamp { get; set; }
        /// <summary>
        /// Starts null, unlike the lists below, which start empty.
        /// </summary>
        public List<ISyncableObject> LocalSyncableObjects { get; set; }
        public List<string> LocalChangedIds { get; set; } = new List<string>();
        public List<string> RemoteChangedIds { get; set; } = new List<string>();
        public List<string> RemoteDeletedIds { get; set; } = new List<string>();
        /// <summary>
        /// These deltas are sent by SendToServerBehaviour, and RemoteDeltas is replaced with the
        /// server's reply on success.
        /// </summary>
        public List<StoreDelta> SendToServerDeltas { get; set; } = new List<StoreDelta>();
        public List<StoreDelta> RemoteDeltas { get; set; } = new List<StoreDelta>();
        public ActionType ActionType;
    }
}
