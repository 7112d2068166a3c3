/*
 * Base class for syncable records. It adds synced and deleted times and per-key timestamps, which
 * are stored in SQLite and serialized to JSON under snake_case names.
 */
using Assets.Scripts.Persistence;
using SQLite;
using Newtonsoft.Json;

namespace quaritor.Neptune.Integrations.Sync
{
    public class SyncableObject : NeptuneObject, ISyncableObject
    {
        [Column("synced_at")]
        [SyncProperty("synced_at")]
        [JsonProperty("synced_at")]
        public long SyncedAt { get; set; } = long.MinValue;
 
        [Column("deleted_at")]
        [SyncProperty("deleted_at")]
        [JsonProperty("deleted_at")]
        public long DeletedAt { get; set; } = long.MinValue;

        [Column("timestamps")] [TextBlob]
        [SyncProperty("timestamps")]
        [JsonProperty("timestamps")]
        public TimestampsDelta UnixTimeStamps { get; set; } = new TimestampsDelta();

        /// <summary>
        /// Both properties map to the "timestamps" column. This one stores the timestamps as JSON
        /// text, and a null column value reads back as an empty set.
        /// </summary>
        [Column("timestamps")] [JsonIgnore]
        public string UnixTimeStampsBlob { get => JsonConvert.SerializeObject(UnixTimeStamps); set => UnixTimeStamps = JsonConvert.DeserializeObject<TimestampsDelta>(value ?? "{}"); }
    }
}
