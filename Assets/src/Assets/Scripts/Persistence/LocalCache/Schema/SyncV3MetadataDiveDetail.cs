/*
 * A SQLite row holding sync metadata for one dive detail record, keyed by Id, with per-field
 * timestamps kept as a single JSON text column. It converts to and from SyncV3Metadata by copying
 * the id, device names, times and version, but not the field timestamps. FieldTimeStamps is
 * excluded from the table and reads and writes through FieldTimeStampJson. Each read deserializes
 * a new dictionary, so changes made to a returned dictionary are lost unless it is assigned back.
 */
using SQLite;
using System;
using System.Collections.Generic;
using Assets.Scripts.Communication.Cloud.JSON.JsonConverters;
using Assets.Scripts.Sync.SyncV3;
using Newtonsoft.Json;

namespace Assets.Scripts.Persistence.LocalCache.Schema
{
    public class SyncV3MetadataDiveDetail
    {
        [PrimaryKey]
        public string Id { get; set; }
        public string LastModifiedDevice { get; set; }
        public DateTime LastModifiedServerTime { get; set; }
        public string CreatedDevice { get; set; }
        public DateTime CreatedTime { get; set; }
        
        [JsonConverter(typeof(ToStringJsonConverter))]
        public string FieldTimeStampJson { get; set; }

        public SyncV3Metadata ToSyncV3Metadata()
        {
            return new SyncV3Metadata()
            {
                LastModifiedServerTime = LastModifiedServerTime,
                LastModifiedDevice = LastModifiedDevice,
                CreatedDevice = CreatedDevice,
                Id = Id,
                CreatedTime = CreatedTime,
                Version = Version
            };
        }
        
        public static SyncV3MetadataDiveDetail FromSyncV3Metadata(SyncV3Metadata other)
        {
            return new SyncV3MetadataDiveDetail()
            {
                LastModifiedServerTime = other.LastModifiedServerTime,
                LastModifiedDevice = other.LastModifiedDevice,
                CreatedDevice = other.CreatedDevice,
                Id = other.Id,
                CreatedTime = other.CreatedTime,
                Version = other.Version
            };
        }

        [Ignore]
        public Dictionary<string, long> FieldTimeStamps
        {
            get => FieldTimeStampFromJsonStamps(this);
            set => SetTimeStampsDictionary(this, value);
        }
        
        // Version of SyncV3MetadataDiveDetail.
        public int Version { get; set; } = 1;

        private static Dictionary<string, long> FieldTimeStampFromJsonStamps(SyncV3MetadataDiveDetail meta)
        {
            // A null or empty column reads as "{}", giving an empty dictionary.
            return JsonConvert.DeserializeObject<Dictionary<string, long>>(string.IsNullOrEmpty(meta.FieldTimeStampJson) ? "{}" : meta.FieldTimeStampJson);
        }

        private static void SetTimeStampsDictionary(SyncV3MetadataDiveDetail meta, Dictionary<string, long> dict)
        {
            // Assigning null stores the text null, which reads back as null rather than an empty
            // dictionary.
            meta.FieldTimeStampJson = JsonConvert.SerializeObject(dict);
        }
    }
}
