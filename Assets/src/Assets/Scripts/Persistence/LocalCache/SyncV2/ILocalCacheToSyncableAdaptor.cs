/*
 * A local cache that can also be handed out as a syncable of dive logs keyed by string.
 */
using Assets.Scripts.DiveLog.DataModel;

namespace Assets.Scripts.Persistence.LocalCache.SyncV2
{
    public interface ILocalCacheToSyncableAdaptor : ILocalCache
    {
        Syncable<string, Assets.Scripts.DiveLog.DataModel.DiveLog> GetSyncable();
    }
}
