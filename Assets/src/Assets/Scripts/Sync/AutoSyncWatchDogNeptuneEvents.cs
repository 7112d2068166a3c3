using System;
using System.Collections.Generic;
using quaritor.Neptune.Stores;
using quaritor.Neptune.Integrations.Sync;
using QuabeRix.Neptune.Sync;
using RalbeVia;
using UnityEngine;
using Assets.Scripts.UI.ViewState;


namespace Assets.Scripts.Sync
{
    /// <summary>
    /// Wires sync library events to the app: commits feed the pending change count, and sync
    /// results can invalidate cached logs.
    /// </summary>
    public static class AutoSyncWatchDogNeptuneEvents
    {
        public static void BindNeptuneSync( SWCNeptuneSync neptuneSWCSync, Action<List<string>> invalidateLogs, Func<UserAccount> getAccount, Action triggerSyncTimer)
        {
            // The commit event payload is ignored; every commit counts as one pending change.
            neptuneSWCSync.OnSyncableCommitEvent += ( sre ) => NeptuneSyncableEvent(getAccount, triggerSyncTimer);
            neptuneSWCSync.Syncer.OnSyncResult += ( r ) => OnNeptuneSyncResult( r, invalidateLogs );
        }
        private static void NeptuneSyncableEvent( Func<UserAccount> getAccount, Action triggerSyncTimer)
        {
            var model = getAccount.Invoke();
            // Local accounts never sync, so their commits must not raise the pending change count
            // or start the timer.
            if (model == null || model.IsLocalAccount)
                return;

            UserSyncPersistentState.IncrementSyncChangeCount(model);
            triggerSyncTimer();
        }
        private static void OnNeptuneSyncResult(quaritor.Neptune.Integrations.Sync.SyncResult syncResult, Action<List<string>> invalidateLogs)
        {
            // Only dive site results invalidate logs, since the selected dives display site data
            // that may have changed. The result comes on the sync's thread; the dive list reloads on the main thread.
            if ( syncResult.ClassType == typeof( Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites.Persistence.dive_site) )
            {
                Assets.Scripts.UI.EventProcessor.instance.QueueEvent(() => invalidateLogs(SelectionState.Instance.SelectedDives));
            }
        }
    }
}
