/*
 * Takes the ids FetchLocalDeltaIdsBehaviour left in LocalChangedIds. It loads the matching
 * StoreDelta rows into SendToServerDeltas and the matching local T records into
 * LocalSyncableObjects, then grows items by one new T per delta. LocalChangedIds must be set
 * before this runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalraTo;
using quaritor.Neptune.Pipeline;
using quaritor.Neptune.Stores.Database.SQLLite;
using UnityEngine;

namespace quaritor.Neptune.Integrations.Sync
{
    public class FetchLocalDeltasBehaviour : IBehaviour, IBehaviourCommit
    {
        private readonly INeptuneStore _store;

        public FetchLocalDeltasBehaviour(INeptuneStore store)
        {
            _store = store;
        }

        public async Task CommitAsync<T>(BehaviourContext<T> context, List<T> items)
        {
            var propData = context.PropData.Get<SyncOpData>();
            Debug.Log("FetchLocalDeltasBehaviour CommitAsync for ids\n" + propData.LocalChangedIds.ToJson());
            var storeResults = await _store.GetAsync<StoreDelta>(ids: propData.LocalChangedIds);
            propData.SendToServerDeltas = storeResults.Items;
            var localObjects = await _store.GetAsync<T>(ids: propData.LocalChangedIds);
            // Cast throws InvalidCastException unless T implements ISyncableObject.
            propData.LocalSyncableObjects = localObjects.Items.Cast<ISyncableObject>().ToList();
            Debug.Log("TODO: Rewrite how the batcher works on the batch processing. We need it for release. Follow for more notes below");
            // Each added item is a freshly constructed T, which needs a public parameterless
            // constructor, and is not one of the loaded records. Only the count follows the
            // deltas, so 3 deltas add 3 items.
            items.AddRange(propData.SendToServerDeltas.Select(x => (T)(Activator.CreateInstance(typeof(T)))));
            Debug.Log("FetchLocalDeltasBehaviour CommitAsync " + propData.SendToServerDeltas.Count);
        }
    }
}
