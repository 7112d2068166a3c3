/*
 * Models field-level change records: a base type holds an ID, per-field updates and per-field
 * timestamps; a row type for a deltas table adds its own key, source table and modification time;
 * a transfer type is converted from that row. Each dictionary is exposed twice under one column
 * name, as a typed property for JSON and as a string property that serializes it on read and
 * replaces it on write.
 */
using Assets.Scripts.Persistence;
using SQLite;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace quaritor.Neptune.Integrations.Sync
{
   
    public class DeltaCommon : INeptuneId
    {
        [Column("nid")]
        [JsonProperty("nid")]
        public string NId { get; set; }

        /// <summary>
        /// Per-field timestamps keyed like Updates; merges compare these to decide which value
        /// wins.
        /// </summary>
        [Column("timestamps")]
        [TextBlobAttribute]
        [JsonProperty("timestamps")]
        public TimestampsDelta UnixTimeStamps { get; set; } = new TimestampsDelta();

        /// <summary>
        /// A null column value is read as "{}", so the dictionary becomes empty rather than null;
        /// every read re-serializes the current dictionary.
        /// </summary>
        [Column("timestamps")] [JsonIgnore]
        public string UnixTimeStampsBlob { get => JsonConvert.SerializeObject(UnixTimeStamps); set => UnixTimeStamps = JsonConvert.DeserializeObject<TimestampsDelta>(value ?? "{}"); }

        [Column("updates")]
        [TextBlobAttribute]
        [JsonProperty("updates")]
        public Dictionary<string, object> Updates { get; set; } = new Dictionary<string, object>();

        [Column("updates")] [JsonIgnore]
        public string UpdatesBlob { get => JsonConvert.SerializeObject(Updates); set => Updates = JsonConvert.DeserializeObject<Dictionary<string, object>>(value ?? "{}"); }
    }

    [Table("deltas")]
    public class StoreDelta : DeltaCommon
    {
        [PrimaryKey]
        [Column("id")]
        [JsonProperty("id")]
        public string Id { get; set; }

        [Column("table_name")]
        [JsonProperty("table_name")]
        public string TableName { get; set; }

        [Column("table_id_key")]
        [JsonProperty("table_id_key")]
        public string TableIdKey { get; set; }

        [Column("modified_at")]
        [JsonProperty("modified_at")]
        public long ModifiedAt { get; set; }

        public void SetTimeStamp(string key, long unixTime)
        {
            // Assigning by key overwrites any earlier timestamp for that field, so only the latest
            // one is kept.
            UnixTimeStamps[key] = unixTime;
        }

        public void SetChange(string key, object value)
        {
            Updates[key] = value;
        }
    }
    public class DeltaDTO : DeltaCommon
    {
        public static DeltaDTO FromStoreDelta(StoreDelta delta)
        {
            // The JSON round trip keeps only the DeltaCommon fields, dropping the store-only
            // columns.
            return JsonConvert.DeserializeObject<DeltaDTO>(JsonConvert.SerializeObject(delta));
        }
    }
}
