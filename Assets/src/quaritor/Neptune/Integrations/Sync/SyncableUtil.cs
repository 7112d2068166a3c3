/*
 * Copies values between a model and its syncable object by serializing one to JSON and populating
 * the other. Members with matching JSON names are overwritten in place, nulls included.
 */
using Newtonsoft.Json;

namespace quaritor.Neptune.Integrations.Sync
{
    public static class SyncableUtil
    {
        public static TSyncable MergeSyncableFromModel<TOriginal, TSyncable>(TOriginal item, ISyncableObject synableObject)
        {
            JsonConvert.PopulateObject(
                JsonConvert.SerializeObject(item), synableObject
            );
            return (TSyncable)(object)synableObject;
        }
        
        public static TOriginal MergeModelFromSyncable<TOriginal, TSyncable>(TSyncable synableObject, TOriginal item)
        {
            JsonConvert.PopulateObject(
                JsonConvert.SerializeObject(synableObject), item
            );
            return item;
        }
    }
}
