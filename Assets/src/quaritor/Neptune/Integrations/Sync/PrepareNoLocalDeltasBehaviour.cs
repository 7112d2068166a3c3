/*
 * During a get, builds a placeholder StoreDelta with empty Updates for each remote changed id that
 * has no local change, so the sync step has a delta for every remote record. Each placeholder
 * carries the local record's ModifiedAt and its timestamps merged with the delta's own. The result
 * replaces SendToServerDeltas, and the loaded local records go to LocalSyncableObjects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalraTo;
using quaritor.Neptune.Pipeline;
using quaritor.Neptune.Stores.Database.SQLLite;

namespace quaritor.Neptune.Integrations.Sync
{
    public class PrepareNoLocalDeltasBehaviour : IBehaviour, IBehaviourGet
    {
        private readonly INeptuneStore _store;

        public PrepareNoLocalDeltasBehaviour(INeptuneStore store)
        {
            _store = store;
        }

        public async Task GetAsync<TSubject>(BehaviourContext<TSubject> context, List<string> ids)
        {
            var propData = context.PropData.Get<SyncOpData>();
            // When no remote-change step has filled RemoteChangedIds, the ids passed in are used
            // instead; LocalChangedIds must be non-null for the Except below.
            var remoteIds = propData.RemoteChangedIds ?? ids;

            var knownSyncables = await GetKnownLocalSyncableObjects<TSubject>(remoteIds);
            // The remote ids without a local change (the commit sends those with one); a record
            // known here lends its timestamps to its dummy delta.
            var idsWithNoLocalChanges = remoteIds.Except(propData.LocalChangedIds).ToList();
            // Deltas are built before the merge because the merge rewrites each delta's
            // timestamps. Remote [a, b, c], local changes [b] and a known locally with ModifiedAt
            // 500 give a delta for a at 500 and one for c at -1.
            var emptyResolver = CreateEmptyResolverDeltasForRemoteResolving<TSubject>(idsWithNoLocalChanges, knownSyncables);
            MergeKnownTimeStampsIntoLocalDeltaTimeStamps(emptyResolver, knownSyncables);

            propData.LocalSyncableObjects = knownSyncables?.Values.ToList() ?? new List<ISyncableObject>();
            propData.SendToServerDeltas = emptyResolver;
            
            var message =
                $"PrepareNoLocalDeltasBehaviour:  remoteIds[{remoteIds.Count}] localSyncables[{knownSyncables.Count}], dummyDeltas[{emptyResolver.Count}]";
            context.AddMessage(message);
        }

        private async Task<Dictionary<string, ISyncableObject>> GetKnownLocalSyncableObjects<T>(List<string> ids)
        {
            string syncIdColumnName = SyncId.GetSyncIdName<T>();
            // Loads only the id and timestamp columns, which keeps the query light.
            var result = await _store.GetAsync<T>(ids, 
                new FieldQuery(syncIdColumnName, "nid", "modified_at", "timestamps"));
            // ToDictionary throws ArgumentException when two loaded records share an NId; a record
            // that is not an ISyncableObject fails on .NId despite the null-forgiving operator.
            return result.Items.ToDictionary(x => ((x as ISyncableObject)!).NId, x => x as ISyncableObject);
        }

        private List<StoreDelta> CreateEmptyResolverDeltasForRemoteResolving<T>(List<string> idsWithNoLocalChanges,
            Dictionary<string, ISyncableObject> knownSyncables)
        {
            var dummyDeltas = new List<StoreDelta>();
            foreach (var id in idsWithNoLocalChanges)
            {
                // A record not found locally has no ModifiedAt; it falls back to -1.
                var foundLocalKnowledge = knownSyncables.TryGetValue(id, out var found) ? found : null;
                var delta = DeltaLib.CreateDelta(SyncClass.GetSyncClassName<T>(), SyncId.GetSyncIdName<T>(), id,
                    foundLocalKnowledge?.ModifiedAt ?? -1);
                // Guarantees a non-null argument for the Merge call in
                // MergeKnownTimeStampsIntoLocalDeltaTimeStamps.
                delta.UnixTimeStamps = delta.UnixTimeStamps ?? new TimestampsDelta();
                delta.Updates = new Dictionary<string, object>();
                dummyDeltas.Add(delta);
            }
            return dummyDeltas;
        }

        private void MergeKnownTimeStampsIntoLocalDeltaTimeStamps(List<StoreDelta> deltas,
            Dictionary<string, ISyncableObject> localSyncables)
        {
            foreach (var delta in deltas)
            {
                var localObject = localSyncables.TryGetValue(delta.Id, out var localObj) ? localObj : null;
                var localDeltaTimeStamps = delta.UnixTimeStamps;
                // Ids with no local record merge an empty TimestampsDelta with the delta's
                // timestamps.
                var localTimeStamps = localObject?.UnixTimeStamps ?? new TimestampsDelta();
                var timeStampResult = localTimeStamps.Merge(localDeltaTimeStamps);
                delta.UnixTimeStamps = timeStampResult;
            }
        }
    }
}
