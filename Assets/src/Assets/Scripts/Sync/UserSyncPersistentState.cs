/*
 * Keeps the active user's stored sync state in step with the sync controller. Also tracks each
 * account's count of sync changes and notifies listeners whenever it is changed here.
 */
using System;
using Assets.Scripts.Sync.SyncV4;
using RalbeVia;

namespace Assets.Scripts.Sync
{
    public class UserSyncPersistentState
    {
        public static Action<int> OnSyncChangeCountChange;

        public static void Init(SyncThreadController syncThreadController)
        {
            syncThreadController.OnSyncFlowStateChange += OnSyncStateChange;
            
        }

        private static void OnSyncStateChange(SyncProcessContext context)
        {
            // Stores the enum as its integer value.
            UserAccountsPersistence.ActiveUserConfig.SyncState = (int) context.SyncState;
        }

        public static void Dispose()
        {
            OnSyncChangeCountChange = null;
        }

        public static void IncrementSyncChangeCount(UserAccount profile)
        {
            // Local accounts are skipped, so their count stays the same and no event fires.
            // Otherwise a count of 4 becomes 5, and listeners receive 5.
            if (profile.IsLocalAccount) return;

            var newCount = ++profile.Config.SyncChangeCount;
            OnSyncChangeCountChange?.Invoke(newCount);
        }

        /// <summary>
        /// Unlike IncrementSyncChangeCount, this has no local-account check.
        /// </summary>
        public static void SetSyncChangeCount(UserAccount profile, int value)
        {
            profile.Config.SyncChangeCount = value;
            OnSyncChangeCountChange?.Invoke(value);
        }
    }
}
