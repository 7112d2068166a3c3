/*
 * Supplies the sync failure reason for dive logs that could not be updated: code 10 with a
 * developer message.
 */
using Assets.Scripts.Persistence.LocalCache;
namespace Assets.Scripts.Persistence.LocalCache
{
    class SQliteLocalCacheSyncFailureReasons
    {
        public static SyncFailureReason CouldNotUpdateDiveLogs()
        {
            return new SyncFailureReason
            {
                Code = 10,
                DeveloperMessage = "Could Not Update Dive Logs"
            };
        }
    }
}
