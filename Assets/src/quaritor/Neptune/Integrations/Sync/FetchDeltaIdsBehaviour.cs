/*
 * Looks up, in the local store, the ids of StoreDelta rows whose table_name equals the sync class
 * name of T, and saves them as LocalChangedIds in the operation's shared SyncOpData. Get and
 * Delete also append those ids to the caller's id list so the rest of the pipeline processes them.
 * Commit only records them, for later commit behaviours such as FetchLocalDeltasBehaviour to read.
 * Each call logs the count and the ids as JSON.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CalraTo;
using quaritor.Neptune.Pipeline;
using quaritor.Neptune.Stores.Database.SQLLite;
using UnityEngine;

namespace quaritor.Neptune.Integrations.Sync
{
    [PreBatchBehaviour]
    public class
        FetchLocalDeltaIdsBehaviour :
            IBehaviour,
            IBehaviourGet,
            IBehaviourCommit,
            IBehaviourDelete
    {
        private readonly INeptuneStore _store;

        public FetchLocalDeltaIdsBehaviour(INeptuneStore store)
        {
            _store = store;
        }

        /// <summary>
        /// Leaves items untouched; the stored ids decide which deltas are loaded later in the
        /// commit.
        /// </summary>
        public async Task CommitAsync<T>(BehaviourContext<T> context, List<T> items)
        {
            var propData = context.PropData.Get<SyncOpData>();
            var localChanges = await _store.GetNIds<StoreDelta>(
                new WhereClauses($"table_name = {SyncClass.GetSyncClassName<T>()}"));

            propData.LocalChangedIds = localChanges;
            context.AddMessage($"CommitAsync [{localChanges.Count}] - {localChanges.ToJson()}");
        }

        [PreBatchBehaviour]
        public async Task GetAsync<T>(BehaviourContext<T> context, List<string> ids)
        {
            var propData = context.PropData.Get<SyncOpData>();
            var localChanges = await _store.GetNIds<StoreDelta>(
                new WhereClauses($"table_name = {SyncClass.GetSyncClassName<T>()}"));

            // Appended without checking, so an id already in the list ends up listed twice.
            ids.AddRange(localChanges);

            propData.LocalChangedIds = localChanges;
            context.AddMessage(
                $"FetchDeltaIdBehaviour GetAsync {localChanges.Count} - {localChanges.ToJson()}");
        }

        [PreBatchBehaviour]
        public async Task DeleteAsync<T>(BehaviourContext<T> context, List<string> ids)
        {
            var propData = context.PropData.Get<SyncOpData>();
            // Like Get and Commit, this reads delta rows filtered by this type's sync table name.
            var localChanges = await _store.GetNIds<StoreDelta>(
                new WhereClauses($"table_name = {SyncClass.GetSyncClassName<T>()}"));
            ids.AddRange(localChanges);

            propData.LocalChangedIds = localChanges;
            context.AddMessage(
                $"FetchDeltaIdBehaviour DeleteAsync {localChanges.Count} - {localChanges.ToJson()}");
        }
    }
}
