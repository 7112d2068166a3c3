/*
 * An SQLite "syncable_meta" row holding an id and a table name, plus the sync fields it inherits
 * from SyncableObject.
 */
using Assets.Scripts.Persistence;
using SQLite;
using Newtonsoft.Json;

namespace quaritor.Neptune.Integrations.Sync
{
    [Table("syncable_meta")]
    public class SyncableMeta : SyncableObject
    {
        [PrimaryKey]
        [Column("id")]
        [JsonProperty("id")]
        public string Id { get; set; }


        [Column("table_name")]
        [SyncProperty("table_name")]
        public string TableName { get; set; }
    }
}
