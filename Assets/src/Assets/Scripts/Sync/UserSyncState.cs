using Assets.Scripts.Sync.SyncV4;

namespace Assets.Scripts.Sync
{
    /// <summary>
    /// Values of UserAccountConfigModel.SyncState: the SyncThreadState stored by
    /// UserSyncPersistentState; Idle means no sync is running.
    /// </summary>
    public static class UserSyncState
    {
        public const int NotSyncing = (int)SyncThreadController.SyncThreadState.Idle;
    }
}
