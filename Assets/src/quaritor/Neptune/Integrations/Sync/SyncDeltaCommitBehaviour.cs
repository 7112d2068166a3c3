using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalraTo;
using quaritor.Neptune.Pipeline;

namespace quaritor.Neptune.Integrations.Sync
{
    public class SyncDeltaCommitBehaviour : IBehaviour, IBehaviourCommit, IBehaviourDelete
    {
        private readonly INeptuneStore _store;

        public Action<List<StoreDelta>> OnCommit { get; set; }
        
        /// <summary>
        /// Replaceable clock so deletions can be stamped with a fixed time.
        /// </summary>
        public Func<uint> UTCUnixTimStampNow { get; set; } = () => DateTime.UtcNow.ToUnixTimeStamp();

        public SyncDeltaCommitBehaviour(INeptuneStore crud)
        {
            _store = crud;
        }

        public async Task CommitAsync<T>(BehaviourContext<T> context, List<T> items)
        {
            // Every item must implement INeptuneId, or the cast throws.
            var ids = items.Select(x => ((INeptuneId)(object)x).NId).ToList();
            List<T> sourceItemData = (await _store.GetAsync<T>(ids)).Items;

            List<StoreDelta> sourceDeltas = (await _store.GetAsync<StoreDelta>(ids)).Items;

            // Deltas are built by comparing the incoming items against the stored copies and any
            // deltas not yet pushed.
            var updateDeltas = DeltaProcessUtils.ProcessItems(items, sourceItemData, sourceDeltas);

            // Nothing is written and OnCommit is not raised when no field changed.
            if (updateDeltas.Count <= 0) return;

            await _store.CommitAsync(updateDeltas);
            OnCommit?.Invoke(updateDeltas);
        }

        public async Task DeleteAsync<T>(BehaviourContext<T> context, List<string> ids)
        {
            var now = UTCUnixTimStampNow();
            var syncClassName = ReflectionLib.GetSyncClassName<T>();
            var syncIdName = SyncId.GetSyncIdName<T>();
            var deltas = new List<StoreDelta>();
            foreach (var id in ids)
            {
                var delta = DeltaLib.CreateDelta(syncClassName, syncIdName, id, now);
                // The delta marks the record deleted now (with its id, so the server's row has its key).
                foreach (var (key, value) in new (string, object)[] { (syncIdName, id), ("deleted_at", now), ("modified_at", now) })
                {
                    delta.SetChange(key, value);
                    delta.SetTimeStamp(key, now);
                }
                deltas.Add(delta);
            }

            // Existing deltas for the same ids are removed before the deletion deltas are
            // committed, so a store that keys deltas by the record's id keeps the new ones.
            await _store.DeleteAsync<StoreDelta>(ids);
            await _store.CommitAsync(deltas);
            OnCommit?.Invoke(deltas);
        }
    }
}
