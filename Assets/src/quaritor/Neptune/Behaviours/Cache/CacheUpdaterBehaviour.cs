/*
 * Pipeline step that writes the context's current items into the in-memory cache on commit and
 * after a get, so items loaded by earlier steps are cached.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using quaritor.Neptune.Pipeline;
using quaritor.Neptune.Stores.Memory;

namespace quaritor.Neptune.Behaviours.Cache
{
	public class CacheUpdaterBehaviour : IBehaviour, IBehaviourCommit, IBehaviourGet
	{
		private readonly NeptuneCache<INeptuneId> _cache;

		public CacheUpdaterBehaviour( NeptuneCache<INeptuneId> cache )
		{
			_cache = cache;
		}

		public Task GetAsync<T>( BehaviourContext<T> context, List<string> ids )
		{
			return CommitAsync( context, context.Items );
		}

		public Task CommitAsync<T>( BehaviourContext<T> context, List<T> items )
		{
			// Counts and commits context.Items rather than the items argument.
			context.AddMessage( $"CacheUpdaterProvider: Updated cache with {context.Items.Count} items", 0 );
			return _cache.CommitAsync( context.Items );
		}
	}
}
