/*
 * Keeps rendered graph textures so the same render at the same size can be reused instead of
 * redrawn. Entries are keyed by render id plus pixel width and height. Reading an entry refreshes
 * its last-access time, and adding one while the count is over capacity first evicts the entry
 * with the oldest access time. The cache owns stored textures: eviction and Clear release and
 * destroy them, so a caller must not keep using a texture once it has left the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.QuabeRix.Modules.Graphs.GraphCore.Style;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.GraphOffscreenCameraRender
{
    public class RenderGraphTextureCache
    {
        private readonly int _maxCapacity;
        private const int DEFAULT_MAX_CAPACITY = 20;

        /// <summary>
        /// One render id at two sizes gives two separate entries, for example ("dive", 800, 600)
        /// and ("dive", 400, 300).
        /// </summary>
        private Dictionary<(string, int, int), RenderTextureCacheItem> _cachedRenderTextures 
            = new Dictionary<(string, int, int), RenderTextureCacheItem>();

        public RenderGraphTextureCache(int maxCapacity = DEFAULT_MAX_CAPACITY)
        {
            _maxCapacity = maxCapacity;
        }

        public bool TryGetValue(string renderId, int width, int height, out RenderTexture renderTexture)
        {
            renderTexture = GetRenderTexture(renderId, width, height);
            // A miss yields a null texture and false; a hit also counts as an access, which moves
            // that entry later in the eviction order.
            return renderTexture != null;
        }

        public RenderTexture GetRenderTexture(string renderId, int width, int height)
        {
            if (_cachedRenderTextures.TryGetValue((renderId, width, height), out RenderTextureCacheItem item))
            {
                item.LastAccessedTime = DateTime.Now;
                return item.RenderTexture;
            }

            return null;
        }

        public void CacheRenderTexture(string renderId, RenderTexture renderTexture)
        {
            // Eviction runs before the insert and removes at most one entry per call; an entry
            // whose item is null sorts as 0 ticks, so it is removed first.
            if (_cachedRenderTextures.Count > _maxCapacity)
            {
                // Remove the least recently accessed item
                KeyValuePair<(string, int, int), RenderTextureCacheItem> oldestItem =
                    _cachedRenderTextures.OrderBy(keyValuePair => keyValuePair.Value?.LastAccessedTime.Ticks ?? 0 ).First();
                
                // The evicted texture is dropped from the dictionary, then released and
                // destroyed here.
                _cachedRenderTextures.Remove(oldestItem.Key);
                ReleaseTexture(oldestItem.Value?.RenderTexture);
            }

            // The key is built from the texture's own width and height, so GetRenderTexture finds
            // it only when asked for those exact dimensions.
            _cachedRenderTextures[(renderId, renderTexture.width, renderTexture.height)] = 
                new RenderTextureCacheItem { RenderId = renderId, LastAccessedTime = DateTime.Now, RenderTexture = renderTexture };
        }

        public void Clear()
        {
            // Textures are released while the items are still reachable, before the dictionary is
            // emptied.
            foreach (RenderTextureCacheItem cachedItem in _cachedRenderTextures.Values)
                ReleaseTexture(cachedItem?.RenderTexture);
            _cachedRenderTextures.Clear();
        }

        private static void ReleaseTexture(RenderTexture texture)
        {
            if (texture == null)
                return;
            texture.Release();
            UnityEngine.Object.Destroy(texture);
        }

        private class RenderTextureCacheItem
        {
            public string RenderId;
            public DateTime LastAccessedTime;
            public RenderTexture RenderTexture;
        }
    }
}
