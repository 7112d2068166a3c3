namespace Assets.Scripts.Persistence.LocalCache.SyncV2
{
    /// <summary>
    /// A store seen by the sync as a set of items of type TValue, each under a key of type TKey
    /// (ILocalCacheToSyncableAdaptor.GetSyncable). No caller reads its members yet.
    /// </summary>
    public abstract class Syncable<TKey, TValue>
    {
    }
}
