/*
 * Pipeline step that forwards commit, get and delete to an INeptuneStore. For get and delete, a
 * continuation adds the items the store returns to the context's items.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using quaritor.Neptune.Pipeline;

namespace quaritor.Neptune.Behaviours
{
	public class NeptuneStoreBehavior : IBehaviour, IBehaviourCommit, IBehaviourGet, IBehaviourDelete
	{
		private readonly INeptuneStore _store;

		public Action<NeptunePipelineEvent> OnStoreEvent { get; set; }

		public NeptuneStoreBehavior( INeptuneStore store )
		{
			_store = store;
		}

		/// <summary>
		/// Commits originalItems, not context.Items. The continuation waits on t, so the
		/// returned task faults when the store commit faults.
		/// </summary>
		public Task CommitAsync<T>( BehaviourContext<T> context, List<T> originalItems )
		{
			return _store.CommitAsync( originalItems )
			             .ContinueWith( t =>
			                            {
				                            t.Wait();
			                            } );
		}

		public Task GetAsync<T>( BehaviourContext<T> context, List<string> ids )
		{
			return _store.GetAsync<T>( ids )
			             .ContinueWith( task =>
			                            {
				                            // task.Result rethrows a store failure inside the
				                            // continuation, so the returned task faults instead of
				                            // silently adding nothing.
				                            context.Items.AddRange( task.Result.Items );
			                            } );
		}

		public Task DeleteAsync<T>( BehaviourContext<T> context, List<string> ids )
		{
			return _store.DeleteAsync<T>( ids )
			             .ContinueWith( task =>
			                            {
				                            // The null checks mean that a null item list or a null
				                            // Deleted list adds nothing instead of throwing, but a
				                            // faulted delete still throws through Result.
				                            context.Items?.AddRange( task?.Result?.Deleted ?? new List<T>() );
			                            } );
		}
	}
}
