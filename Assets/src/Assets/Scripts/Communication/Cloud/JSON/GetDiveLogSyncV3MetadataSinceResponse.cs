/*
 * Response shape carrying a Token string, a list of SyncV3Metadata entries and an errorMessage
 * string.
 */
using Assets.Scripts.Sync.SyncV3;
using System.Collections.Generic;

namespace Assets.Scripts.Communication.Cloud.JSON
{
    public class GetDiveLogSyncV3MetadataSinceResponse
    {
        public class RootObject
        {
            public string Token { get; set; }
            public List<SyncV3Metadata> SyncV3Metadata { get; set; }
            public string errorMessage { get; set; }
        }
    }
}
