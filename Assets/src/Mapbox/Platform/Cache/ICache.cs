/*
 * Declares a tile cache keyed by tileset ID and tile ID, which can be cleared entirely or one
 * tileset at a time.
 */
using Mapbox.Map;
namespace Mapbox.Platform.Cache
{
	public interface ICache
	{
		uint MaxCacheSize { get; }
		void Add(string tilesetId, CanonicalTileId tileId, CacheItem item, bool replaceIfExists);
		CacheItem Get(string tilesetId, CanonicalTileId tileId);
		void Clear();
		void Clear(string tilesetId);
		void ReInit();
	}
}
