/*
 * Event arguments carrying a progress count, its total and a label, plus a set of named string
 * constants.
 */
using System;

namespace Assets.Scripts.UI.Helpers
{
    public class ProgressEvent : EventArgs
    {
        public float numerator { get; set; }
        public float denominator { get; set; }
        public string ProgressText { get; set; }

        public override string ToString()
        {
            // A zero denominator prints only the numerator, so no percentage is computed from a
            // division by zero; otherwise 3 of 4 prints 3/4 with a percentage of 75.
            if (denominator == 0)
            {
                return string.Format("ProgressEvent: [{0}] {1}", ProgressText, numerator);
            }

            return string.Format("ProgressEvent: [{0}] {1}/{2} ({3}%", ProgressText, numerator, denominator, (numerator * 100.0f / denominator));
        }

        public const string DATA_SERVICE = "DataService";
        public const string CACHE_INSERT = "CacheInsert";
        public const string CACHE_UPDATE = "CacheUpdate";
        public const string CLOUDSYNC_SEND = "CloudSyncable:Send:";
        public const string CLOUDSYNC_RECEIVE = "CloudSyncable:Receive:";
        public const string SYNCER_THING = "SyncherThing";
        public const string SYNC_DELETE = "Syncable:Delete:";
        public const string SYNC_ITEM = "Syncable:Item:";
        public const string SYNC_UPGRADE = "V3Sync:Upgrade";
        public const string FINISHING = "V3Sync:Finishing";
    }
}
