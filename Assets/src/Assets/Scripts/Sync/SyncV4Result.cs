/*
 * Holds a status-code constant that marks a failed cloud log-data sync-info step in a sync result.
 */
using quaritor.Neptune.Integrations.Sync;
using System.Xml.Serialization;
using Assets.Scripts.Sync.SyncV3;

#pragma warning disable CS0108 // Member hides inherited member; missing new keyword

namespace Assets.Scripts.Sync
{
    public class SyncV4Result
    {
        public const int STATUS_ERROR_CloudLogDataSyncInfoResult = 10;

    }
}
