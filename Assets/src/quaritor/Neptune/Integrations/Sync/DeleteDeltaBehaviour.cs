/*
 * Deletes stored StoreDelta records for the locally changed ids in SyncOpData. Each record id is
 * the sync class name joined to the NId with "-", the same form DeltaLib.CreateDelta gives, so
 * table "Item" and NId "7" target "Item-7".
 */
using System.Linq;
using quaritor.Neptune.Pipeline;
using UnityEngine;
using BehaviourContext = quaritor.Neptune.Pipeline.BehaviourContext<object>;
using IBehaviour = quaritor.Neptune.Pipeline.IBehaviour;
using IBehaviourCommit = quaritor.Neptune.Pipeline.IBehaviourCommit;
using IBehaviourDo = quaritor.Neptune.Pipeline.IBehaviourDo;

namespace quaritor.Neptune.Integrations.Sync
{
    public class DeleteDeltaBehaviour : IBehaviour, IBehaviourDo
    {
        INeptuneStore _store;

        public DeleteDeltaBehaviour(INeptuneStore store)
        {
            _store = store;
        }
        
        public async System.Threading.Tasks.Task DoAsync<T>(BehaviourContext<T> context)
        {
            var syncOpData = context.PropData.Get<SyncOpData>();

            var tableName = SyncClass.GetSyncClassName<T>();

            var ids = syncOpData.LocalChangedIds.Select(x => tableName + "-" + x).ToList();
            
            await _store.DeleteAsync<StoreDelta>(ids);

            Debug.Log($"DeleteDeltaBehaviour {ids.Count}");
        }
    }
}
