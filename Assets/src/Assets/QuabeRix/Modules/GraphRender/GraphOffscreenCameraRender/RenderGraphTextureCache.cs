/*
 * Caches render textures under a key of render id plus pixel width and height, so the same graph
 * at another size is a separate entry. Each read refreshes an entry's last access time. An insert
 * evicts the least recently accessed entry when the cache is already over capacity. Eviction and
 * Clear only remove dictionary entries and do not release or destroy the textures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.QuabeRix.Modules.GraphRender.GraphOffscreenCameraRender
{
    public class RenderGraphTextureCache
    {
        private readonly int _maxCapacity;

        private const int DEFAULT_MAX_CAPACITY = 20;
        private Dictionary<(string, int, int), RenderTextureCacheItem> _cachedRenderTextures = new Dictionary<(string, int, int), RenderTextureCacheItem>();

        public RenderGraphTextureCache(int maxCapacity = DEFAULT_MAX_CAPACITY)
        {
            _maxCapacity = maxCapacity;
        }

        public bool TryGetValue(string renderId, int width, int height, out RenderTexture renderTexture)
        {
            renderTexture = GetRenderTexture(renderId, width, height);
            return renderTexture != null;
        }

        public RenderTexture GetRenderTexture(string renderId, int width, int height)
        {
            // A hit stamps the entry with the current time, which moves it to the back of the
            // eviction order.
            if (_cachedRenderTextures.TryGetValue((renderId, width, height), out RenderTextureCacheItem result))
            {
                result.LastAccessedTime = DateTime.Now;
                return result.RenderTexture;
            }
            return null;
        }

        public void CacheRenderTexture(string renderId, RenderTexture renderTexture)
        {
            // Eviction runs before the insert and only when the count exceeds the capacity. With
            // the default of 20, a cache of 21 drops one entry and the new one brings it back to
            // 21. If the insert replaces an existing key, the count falls to 20.
            if (_cachedRenderTextures.Count > _maxCapacity)
            {
                var oldest = _cachedRenderTextures.OrderBy(keyValuePair => keyValuePair.Value?.LastAccessedTime.Ticks).First();
                _cachedRenderTextures.Remove(oldest.Key);
            }
            // The key takes its size from the texture itself, so lookups must pass that texture's
            // own width and height. A second texture with the same id and size overwrites the
            // first.
            _cachedRenderTextures[(renderId, renderTexture.width, renderTexture.height)] = new RenderTextureCacheItem
            {
                RenderId = renderId,
                LastAccessedTime = DateTime.Now,
                RenderTexture = renderTexture
            };
        }

        public void Clear()
        {
            _cachedRenderTextures.Clear();
        }

        private class RenderTextureCacheItem
        {
            public string RenderId;
            public DateTime LastAccessedTime;
            public RenderTexture RenderTexture;
        }
    }
}
