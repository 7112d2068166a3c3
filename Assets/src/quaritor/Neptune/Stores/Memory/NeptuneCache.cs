/*
 * Keeps objects in memory in a dictionary keyed by short type name plus NId, e.g. Item_42, with
 * each entry recording when it was stored. Per-type TypeCacheBehaviour settings give how long an
 * entry stays readable and an entry-count limit. Commit sorts items into added and updated by
 * whether their key already exists, inserts them, and trims the oldest entries when over the
 * limit. Get skips expired entries and removes them. Delete reports the matching entries before
 * removing them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace quaritor.Neptune.Stores.Memory
{
    public class CacheItem
    {
        public string NId;
        public Type Type;
        public object Item;
        public DateTime LastUpdated;
    }
    
    public class NeptuneCache<TNId> : Dictionary<string, CacheItem>, INeptuneStore, ICommit, IGet, IDelete, IGetNIds
        where TNId : INeptuneId
    {
        /// <summary>
        /// Keyed by Type.ToString(), the namespace-qualified name, whereas entry keys use the short
        /// Type.Name.
        /// </summary>
        private readonly Dictionary<string, TypeCacheBehaviour> _behaviours = new Dictionary<string, TypeCacheBehaviour>();
        public NeptuneCache(params TypeCacheBehaviour[] behaviours)
        {
            foreach(var behaviour in behaviours)
            {
                AddBehaviour(behaviour);
            }
        }

        /// <summary>
        /// A later behaviour for the same type replaces the earlier one.
        /// </summary>
        public void AddBehaviour(TypeCacheBehaviour behaviour)
        {
            _behaviours[behaviour.Type.ToString()] = behaviour;
        }
        
        /// <summary>
        /// CacheSize keeps its default of uint.MaxValue, so only the duration takes effect.
        /// </summary>
        public void AddBehaviour(Type type, int cacheTime)
        {
            _behaviours[type.ToString()] = new TypeCacheBehaviour()
            {
                Type = type,
                CacheDurationsSec = cacheTime
            };
        }
        
        /// <summary>
        /// Overwrites any entry with the same key and resets LastUpdated to now, which restarts its
        /// expiry.
        /// </summary>
        public void Add(INeptuneId item)
        {
            this[GetStoreId(item)] = CreateCacheItem(item);
            PopOldestIfExceedsLimit(item.GetType());
        }

        public Task<StoreResult<T>> CommitAsync<T>(List<T> items, params object[] otherData)
        {
            var itemsWId = items.Cast<INeptuneId>().ToList();
            // Added and updated are worked out before any insert, so two items with the same new
            // NId in one call are both listed as added.
            var result = StoreResult<T>.Create(ActionType.Commit, items, 
                itemsWId.Where(item => !ContainsKey(GetStoreId(item))).Cast<T>().ToList(),
                itemsWId.Where(item => ContainsKey(GetStoreId(item))).Cast<T>().ToList());
            foreach (var item in itemsWId)
            {
                Add(item);
            }
            return Task.FromResult(result);
        }
        
        /// <summary>
        /// The limit is compared with the entry count of the whole cache across all types, and the
        /// oldest entries of any type are evicted. E.g. with CacheSize 2 for type A and 5 entries
        /// in total, inserting an A removes the 3 oldest entries whatever their type.
        /// </summary>
        private void PopOldestIfExceedsLimit(Type type)
        {
            if (!_behaviours.TryGetValue(type.ToString(), out var behaviour))
            {
                return;
            }
            // uint and int are both promoted to long here, so the default uint.MaxValue never
            // triggers eviction.
            if (behaviour.CacheSize >= Count)
            {
                return;
            }
            var numberToTake = Count - behaviour.CacheSize;
            // ToList materializes the chosen entries first, because removing from the dictionary
            // while enumerating it would throw.
            var items = this.OrderBy(item => item.Value.LastUpdated)
                .Take((int) numberToTake)
                .ToList();
            foreach (var item in items)
            {
                Remove(item.Key);
            }
        }
        
        public Task<StoreResult<T>> DeleteAsync<T>(List<string> ids, params object[] otherData)
        {
            List<string> idsWType = ids.Select(id => GetStoreId<T>(id)).ToList();

            // Items and Deleted hold the same entries, found by scanning every key. Ids without an
            // entry are absent, and the cast throws if a stored object is not a T.
            var result = StoreResult<T>.Create(ActionType.Delete, 
                this.Where(item => idsWType.Contains(item.Key))
                .Select(item => (T)item.Value.Item).ToList(),
                null, null,
                this.Where(item => idsWType.Contains(item.Key)).Select(item => (T)item.Value.Item).ToList()
            );
            // Remove returns false for absent keys, so unknown ids are ignored.
            foreach(var id in ids)
            {
                Remove(GetStoreId<T>(id));
            }
            return Task.FromResult(result);
        }

        /// <summary>
        /// No expiry check is done here, so expired entries are still listed.
        /// </summary>
        public Task<List<string>> GetNIds<T>(params object[] otherData)
        {
            // Returns the NIds of the entries whose key carries the prefix for T's Name, with
            // that prefix stripped from the keys.
            return Task.FromResult(
                this.Keys.Where(key => key.StartsWith(typeof(T).Name + "_", StringComparison.Ordinal))
                    .Select(key => key.Substring(typeof(T).Name.Length + 1)).ToList()
            );
        }

        /// <summary>
        /// Absent ids are skipped and expired ones removed, so the result can be shorter than ids;
        /// it keeps the request order.
        /// </summary>
        public Task<StoreResult<T>> GetAsync<T>(List<string> ids, params object[] otherData)
        {
            List<T> itemsToReplicateFrom = new List<T>();
            
            // These may not be T items so we need to convert them to strings first
            List<string> idsWType = ids.Select(id => GetStoreId<T>(id)).ToList();
            // Requested keys found expired in this call are queued for removal.
            List<string> oldIds = new List<string>();

            foreach(var id  in idsWType)
            {
                if (!TryGetValue(id, out var item))
                {
                    continue;
                }
                
                // Check if the item is expired for the type
                var behaviour = _behaviours.ContainsKey(typeof(T).ToString()) ? _behaviours[typeof(T).ToString()] : null;
                // Without a behaviour for T, the limit is int.MaxValue seconds and entries
                // effectively never expire. With 60, an entry stored 61 seconds ago is dropped,
                // while one stored exactly 60 seconds ago is still returned.
                var cacheDuration = behaviour == null ? int.MaxValue : behaviour.CacheDurationsSec;
                if ((DateTime.Now - item.LastUpdated).TotalSeconds > cacheDuration)
                {
                    oldIds.Add(id);
                    continue;
                }
                
                itemsToReplicateFrom.Add((T)item.Item);
            }
            
            foreach(var id in oldIds)
            {
                Remove(id);
            }
            
            return Task.FromResult(new StoreResult<T>()
            {
                Items = itemsToReplicateFrom
            });
        }

        private CacheItem CreateCacheItem(INeptuneId item)
        {
            return new CacheItem()
            {
                NId = item.NId,
                Type = item.GetType(),
                Item = item,
                LastUpdated = DateTime.Now
            };
        }
        
        // Stores can be explicitly typed, so we need to use the type name as a key as strings
        public static string GetStoreId(INeptuneId item)
        {
            // Uses the runtime type's short Name, so an object of a derived type is keyed under
            // that type and GetStoreId<Base> does not reach it.
            return item.GetType().Name + "_" + item.NId;
        }
        
        public static string GetStoreId<T>(string id)
        {
            return typeof(T).Name + "_" + id;
        }
    }

    /// <summary>
    /// CacheDurationsSec is the read expiry in seconds. CacheSize is the limit checked after each
    /// insert of this type, and uint.MaxValue means no limit.
    /// </summary>
    public class TypeCacheBehaviour
    {
        public Type Type;
        public int CacheDurationsSec;
        public uint CacheSize = uint.MaxValue;
    }
}
