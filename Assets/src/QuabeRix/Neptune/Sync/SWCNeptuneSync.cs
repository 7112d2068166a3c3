using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using quaritor.Neptune;
using quaritor.Neptune.Integrations.Sync;
using quaritor.Neptune.Stores.Database.SQLLite;
using RalbeVia;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites.Persistence;
using Assets.Scripts.UI;

namespace QuabeRix.Neptune.Sync
{
    /// <summary>
    /// Syncs the app's Neptune tables (each registered syncable class) with the cloud tables
    /// through one SyncTable, and reports local commits of syncable records (the deltas a saved
    /// dive site records).
    /// </summary>
    public class SWCNeptuneSync
    {
        public const string USER_KEY_NAME = "user_id";

        public readonly SyncTable Syncer;
        public Action<object> OnSyncableCommitEvent;

        private readonly TableOnlineNameMap _tableMap = new TableOnlineNameMap();
        private readonly List<Func<ServiceCredentials, uint, Task<SyncResult>>> _tableSyncs = new List<Func<ServiceCredentials, uint, Task<SyncResult>>>();

        public SWCNeptuneSync(NeptuneSQL nsql)
        {
            Syncer = new SyncTable(_tableMap, nsql);
            Register<dive_site>(SyncClass.GetSyncClassName<dive_site>(), USER_KEY_NAME);
            // a site saved here records its delta: a local change; the sync's own commits are none
            NeptuneDiveSiteStoreInterface.OnDeltasRecorded += deltas => OnSyncableCommitEvent?.Invoke(deltas);
            // a sync of the sites (those received, sent or deleted) reopens the site store, on the main thread
            Syncer.OnSyncResult += result =>
            {
                if (result.ClassType == typeof(dive_site))
                    EventProcessor.instance.QueueEvent(() => NeptuneDiveSiteStoreInterface.SyncItemsUpdated(result.UpdatedIds));
            };
        }

        /// <summary>
        /// Adds a class to the tables that sync; its cloud table is keyed by the user (primaryKey)
        /// and its SyncId.
        /// </summary>
        public void Register<T>(string tableName, string primaryKey)
        {
            if (_tableMap.ContainsKey(typeof(T).Name)) return;
            _tableMap.Add(typeof(T).Name, TableMapInfo.From<T>(tableName, primaryKey));
            _tableSyncs.Add((credentials, since) => Syncer.Sync<T>(credentials, since));
        }

        public async Task<List<SyncResult>> Sync(ServiceCredentials credentials, uint since = 0)
        {
            var results = new List<SyncResult>();
            foreach (var tableSync in _tableSyncs)
            {
                results.Add(await tableSync(credentials, since).ConfigureAwait(false));
            }
            return results;
        }
    }
}
