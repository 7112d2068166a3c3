/*
 * sqlite-net row holding sync metadata under a string Id key, with two conversions to and from
 * SyncV3Metadata that copy the same six fields in each direction.
 */
using System;
using Assets.Scripts.Sync.SyncV3;

namespace Assets.Scripts.Persistence.LocalCache.Schema
{
  public class SyncV3MetadataDelete
  {
    [SQLite.PrimaryKey]
    public string Id { get; set; }
    public string LastModifiedDevice { get; set; }
    public DateTime LastModifiedServerTime { get; set; }
    public string CreatedDevice { get; set; }
    public DateTime CreatedTime { get; set; }
    /// <summary>
    /// A new row starts at version 1 unless a value is set; FromSyncV3Metadata overwrites it with
    /// the source's Version.
    /// </summary>
    public int Version { get; set; } = 1;

    public SyncV3Metadata ToSyncV3Metadata()
    {
      return new SyncV3Metadata() {
        LastModifiedServerTime = LastModifiedServerTime,
        LastModifiedDevice = LastModifiedDevice,
        CreatedDevice = CreatedDevice,
        Id = Id,
        CreatedTime = CreatedTime,
        Version = Version
      };
    }

    /// <summary>
    /// other must not be null, since its properties are read directly.
    /// </summary>
    public static SyncV3MetadataDelete FromSyncV3Metadata(SyncV3Metadata other)
    {
      return new SyncV3MetadataDelete() {
        LastModifiedServerTime = other.LastModifiedServerTime,
        LastModifiedDevice = other.LastModifiedDevice,
        CreatedDevice = other.CreatedDevice,
        Id = other.Id,
        CreatedTime = other.CreatedTime,
        Version = other.Version
      };
    }
  }
}
