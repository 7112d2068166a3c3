/*
 * Pipeline get step that looks up the requested ids in the in-memory cache, adds the hits to the
 * context's items and records a message with the hit count.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using quaritor.Neptune.Pipeline;
using quaritor.Neptune.Stores.Memory;

namespace quaritor.Neptune.Behaviours.Cache
{
	public class CacheFetchBehaviour : IBehaviour, IBehaviourGet
	{
		private readonly NeptuneCache<INeptuneId> _cache;

		public CacheFetchBehaviour( NeptuneCache<INeptuneId> cache )
		{
			_cache = cache;
		}

		public Task GetAsync<T>( BehaviourContext<T> context, List<string> ids )
		{
			GetFromCache( context, ids );
			return Task.CompletedTask;
		}

		private void GetFromCache<T>( BehaviourContext<T> context, List<string> ids )
		{
			List<T> items = new List<T>();
			// .Result blocks until the cache lookup finishes, so the task GetAsync returns has
			// already completed.
			_cache.GetAsync<T>( ids ).Result.Items.ForEach( item => items.Add( item ) );
			context.AddMessage( $"CacheProvider: Found {items.Count}/{ids.ToList().Count} items in cache", 0 );
			context.Items.AddRange( items );
		}
	}
}
