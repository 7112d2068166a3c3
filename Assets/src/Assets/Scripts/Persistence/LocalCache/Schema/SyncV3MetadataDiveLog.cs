/*
 * A SQLite row holding sync metadata for one dive log, keyed by Id, converted to and from
 * SyncV3Metadata. Unlike the dive detail row, it has no version or field timestamps.
 */
using SQLite;
using System;
using Assets.Scripts.Sync.SyncV3;

namespace Assets.Scripts.Persistence.LocalCache.Schema
{
    public class SyncV3MetadataDiveLog
    {
        [PrimaryKey]
        public string Id { get; set; }
        public string LastModifiedDevice { get; set; }
        public DateTime LastModifiedServerTime { get; set; }
        public string CreatedDevice { get; set; }
        public DateTime CreatedTime { get; set; }
        
        public SyncV3Metadata ToSyncV3Metadata()
        {
            // Version is not set here, so it keeps whatever SyncV3Metadata starts with.
            return new SyncV3Metadata()
            {
                LastModifiedServerTime = LastModifiedServerTime,
                LastModifiedDevice = LastModifiedDevice,
                CreatedDevice = CreatedDevice,
                Id = Id,
                CreatedTime = CreatedTime
            };
        }
        
        public static SyncV3MetadataDiveLog FromSyncV3Metadata(SyncV3Metadata other)
        {
            // Only the id, device names and times are kept; the source's version is dropped.
            return new SyncV3MetadataDiveLog()
            {
                LastModifiedServerTime = other.LastModifiedServerTime,
                LastModifiedDevice = other.LastModifiedDevice,
                CreatedDevice = other.CreatedDevice,
                Id = other.Id,
                CreatedTime = other.CreatedTime
            };
        }
    }
}
