/*
 * Turns the deltas the server returned (SyncOpData.RemoteDeltas) into items of T. Each delta's
 * JSONPath updates are applied onto the matching local object, or onto a new T when none matches,
 * and its timestamps are merged. Commit replaces the pipeline's item list with these items, while
 * Get sets them as context.Items for the behaviours after it. UpdateByQuery instead builds SQL
 * update statements from a single delta.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using quaritor.Neptune.Pipeline;

namespace quaritor.Neptune.Integrations.Sync
{
    public class ProcessReturnDeltasForCommitBehaviour : IBehaviour, IBehaviourCommit, IBehaviourGet
    {
        public async Task CommitAsync<T>(BehaviourContext<T> context, List<T> items)
        {
            // The incoming list is emptied and refilled in place, so later behaviours see only the
            // server-returned items and not the ones passed in.
            items.Clear();
            var syncOpData = context.PropData.Get<SyncOpData>();
            items.AddRange(Process<T>(syncOpData));
            context.AddMessage($"ProcessReturnDeltasForCommitBehaviour CommitAsync {items.Count}");
            await Task.CompletedTask;
        }

        public async Task GetAsync<T>(BehaviourContext<T> context, List<string> ids)
        {
            var syncOpData = context.PropData.Get<SyncOpData>();
            context.Items = Process<T>(syncOpData);
            context.AddMessage($"ProcessReturnDeltasForCommitBehaviour GetAsync {context.Items.Count}");
            await Task.CompletedTask;
        }

        public List<T> Process<T>(SyncOpData syncOpData)
        {
            // A null RemoteDeltas yields an empty result. Otherwise one item is produced per
            // delta, in delta order.
            var deltas = syncOpData.RemoteDeltas ?? new List<StoreDelta>();
            var syncObjects = syncOpData.LocalSyncableObjects;
            var list = new List<T>();
            foreach (var delta in deltas)
            {
                var syncObject = GetOrCreate<T>(syncObjects, delta.NId);
                var t = UpdateByJson<T>(delta, syncObject);
                list.Add(t);
            }

            return list;
        }


        private static ISyncableObject GetOrCreate<T>(List<ISyncableObject> syncableObjects, string id)
        {
            // LocalSyncableObjects may be null, and then every delta gets a new instance. T needs
            // a public parameterless constructor and must implement ISyncableObject.
            var syncObject = syncableObjects?.Find(x => x.NId == id);
            if (syncObject == null) syncObject = (ISyncableObject)System.Activator.CreateInstance(typeof(T));
            return syncObject;
        }

        public T UpdateByJson<T>(StoreDelta delta, ISyncableObject syncable)
        {
            JsonPathPopulator.PopulateObjectWithJsonPaths(delta.Updates, syncable);
            // Set after the population, so the object always ends with the delta's NId.
            syncable.NId = delta.NId;
            syncable.UnixTimeStamps = TimestampsDelta.Merge(syncable.UnixTimeStamps, delta.UnixTimeStamps);
            return (T)(object)syncable;
        }

        private static string ConvertChangeSetToJson(Dictionary<string, object> changeSet)
        {
            // Removes every "$.", so JSONPath keys such as "$.name" become plain "name" in the
            // JSON.
            return Newtonsoft.Json.JsonConvert.SerializeObject(changeSet).Replace("$.", "");
        }

        private static string ApplyNewtonSoftJsonPathsValuesToObject(Dictionary<string, object> changeSet, object obj)
        {
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(changeSet);
            Newtonsoft.Json.JsonConvert.PopulateObject(
                json, obj
            );
            return json;
        }


        /// <summary>
        /// The values and ids go in args, in the order of the statements' placeholders.
        /// </summary>
        public string UpdateByQuery<T>(StoreDelta delta, out object[] args)
        {
            var changeSet = delta.Updates;

            var query = "";
            var values = new List<object>();
            var tableName = SyncClass.GetSyncClassName<T>();
            var idName = SyncId.GetSyncIdName<T>();
            foreach (var change in changeSet)
            {
                // Example: Updates {name: "a", score: 3} gives "UPDATE t SET name = ? WHERE id =
                // ?;UPDATE t SET score = ? WHERE id = ?;" with args ["a", Id, 3, Id]. Empty
                // Updates gives "" and no args.
                query += $"UPDATE {delta.TableName} " +
                         $"SET {change.Key} = ? " +
                         $"WHERE {idName} = ?;";
                values.Add(change.Value);
                values.Add(delta.Id);
            }
            args = values.ToArray();
            return query;
        }
    }
}
