using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using Assets.Scripts.Persistence;
using quaritor.Neptune;
using quaritor.Neptune.Behaviours;
using quaritor.Neptune.Integrations.Sync;
using quaritor.Neptune.Pipeline;
using quaritor.Neptune.Stores.Database.SQLLite;
using SQLiteOpenFlags = SQLite.SQLiteOpenFlags;

namespace Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites.Persistence
{
    // opens the dive-site store at a path (its saves go through the Neptune store, which records the
    // deltas the dive_site sync sends) and tells listeners when synced dive-site items change
    public static class NeptuneDiveSiteStoreInterface
    {
        public static event Action<IEnumerable<string>> OnSyncItemUpdatedEvent;

        /// <summary>
        /// Raised with the deltas a saved site records: a local change for the sync to send.
        /// </summary>
        public static event Action<List<StoreDelta>> OnDeltasRecorded;

        public static IStoreDiveSites CreateDiveSiteStore(string dbPath)
        {
            return new NeptuneDiveSiteStore(dbPath);
        }

        public static void SyncItemsUpdated(IEnumerable<string> ids)
        {
            OnSyncItemUpdatedEvent?.Invoke(ids);
        }

        /// <summary>
        /// Reads as DiveSiteDB does; saves and deletes go through the Neptune store on the same file,
        /// whose commit records the site's delta (the dive_site table's sync sends it).
        /// </summary>
        private class NeptuneDiveSiteStore : DiveSiteDB, IStoreDiveSites
        {
            private readonly string _dbPath;

            public NeptuneDiveSiteStore(string dbPath) : base(dbPath)
            {
                _dbPath = dbPath;
                using (var connection = new SQLiteConnection(dbPath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create))
                {
                    connection.CreateTable<StoreDelta>();
                }
            }

            public new void SaveDiveSite(GeolocationSite diveSite)
            {
                Run(table => table.Commit(new List<dive_site> { DiveSiteMapper.MapSiteToSaveModel(diveSite) }));
            }

            public new void DeleteDiveSite(GeolocationSite diveSite)
            {
                Run(table => table.Delete<dive_site>(new List<string> { diveSite.UniqueId }));
            }

            // The pipeline runs off the caller's thread and is waited for, so the site is stored when this
            // returns; the deltas it recorded are told on the caller's thread.
            private void Run(Func<NeptuneTable, Task> operation)
            {
                List<StoreDelta> recorded = null;
                using (var connection = new SQLiteConnection(_dbPath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create))
                {
                    var store = new NeptuneSQL(connection);
                    var deltas = new SyncDeltaCommitBehaviour(store) { OnCommit = committed => recorded = committed };
                    var table = new NeptuneTable(new NeptunePipeline(new NeptuneObjectTimeUpdateBehaviour(), deltas, new NeptuneStoreBehavior(store)));
                    Task.Run(() => operation(table)).Wait();
                }
                if (recorded != null) OnDeltasRecorded?.Invoke(recorded);
            }
        }
    }
}
