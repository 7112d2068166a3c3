/*
 * Base record for synced objects: each property names its SQLite column and its sync field, and
 * NId and ModelVersion also name their JSON key.
 */
using Assets.Scripts.Persistence;
using SQLite;
using Newtonsoft.Json;
using quaritor.Neptune.Integrations.Sync;

namespace quaritor.Neptune.Integrations
{
    public class NeptuneObject : INeptuneObject, INeptuneId
    {
        // The stored records (dive_site, SyncableMeta) name their own primary key; sqlite-net allows one a table.
        [Column("nid")]
        [JsonProperty("nid")]
        [SyncId("nid")]
        public string NId { get; set; }
        [Column("model_version")]
        [JsonProperty("model_version")]
        [SyncProperty("model_version")]
        public int ModelVersion { get; set; }
        /// <summary>
        /// These two timestamps have no JsonProperty, so Newtonsoft serializes them under their C#
        /// names; both start at -1.
        /// </summary>
        [Column("created_at")]
        [SyncProperty("created_at")]
        public long CreatedAt { get; set; } = -1;
        [Column("modified_at")]
        [SyncProperty("modified_at")]
        public long ModifiedAt { get; set; } = -1;
    }
}
