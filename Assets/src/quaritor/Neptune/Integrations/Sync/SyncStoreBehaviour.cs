/*
 * Writes pipeline items to the given store and passes along the pipeline's PropData.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using quaritor.Neptune.Pipeline;

namespace quaritor.Neptune.Integrations.Sync
{
    public class SyncStoreBehaviour : IBehaviour, IBehaviourGet, IBehaviourCommit
    {

        private readonly INeptuneStore _store;
        
        public SyncStoreBehaviour(INeptuneStore store)
        {
            _store = store;
        }

        public Task CommitAsync<T>(BehaviourContext<T> context, List<T> items)
        {
            return _store.CommitAsync(items, context.PropData);
        }

        public Task GetAsync<TSubject>(BehaviourContext<TSubject> context, List<string> ids)
        {
            // A get writes context.Items back to the store; an earlier behaviour such as
            // ProcessReturnDeltasForCommitBehaviour fills that list. The ids are not used.
            return _store.CommitAsync(context.Items, context.PropData);
        }
    }
}
