/*
 * Reply shape for a metadata query: the metadata list, a Token string, and an ErrorCode with a
 * FailureMessage.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Sync.SyncV3
{
    public class GetSyncV3MetadataResult
    {
        public List<SyncV3Metadata> SyncV3Metadata { get; set; }
        public string Token { get; set; }
        public int ErrorCode { get; set; }
        public string FailureMessage { get; set; }
    }
}
