using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using quaritor.Neptune;
using quaritor.Neptune.Integrations.Sync;
using quaritor.Neptune.Stores.Database.SQLLite;
using RalbeVia;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites.Persistence;

namespace QuabeRix.Neptune.Sync
{
    /// <summary>
    /// Syncs the app's Neptune tables (each registered syncable class) with the cloud tables
    /// through one SyncTable, and reports local commits of syncable records.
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
            nsql.OnCommit += result =>
            {
                var items = result?.GetType().GetProperty(nameof(StoreResult<object>.Items))?.GetValue(result) as System.Collections.IEnumerable;
                if (items != null && items.OfType<ISyncableObject>().Any())
                {
                    OnSyncableCommitEvent?.Invoke(result);
                }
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
