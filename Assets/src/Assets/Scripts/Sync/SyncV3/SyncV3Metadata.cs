/*
 * Per-record sync metadata identified by Id, holding the creating and last-modifying device and
 * time. It is serialized through Newtonsoft.Json, with custom converters on Id and on both times.
 * Equals, GetHashCode and the nested comparer all use the same five fields and leave Version out.
 * Merge and set-difference code therefore treats records that differ only in Version as the same.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Communication.Cloud.JSON.JsonConverters;
using Assets.Scripts.Persistence.LocalCache.Schema;
using Assets.Scripts.Utility;
using Newtonsoft.Json;
using HashCode = Assets.Scripts.Utility.HashCode;

namespace Assets.Scripts.Sync.SyncV3
{
    public class SyncV3Metadata
    {
        public const int SYNC_META_VERSION = 1;
        public const int SYNC_META_VERSION_284_ID = 2;

        /// <summary>
        /// The initializer sets Version to SYNC_META_VERSION before any constructor body runs.
        /// Deserialization overwrites it only when the JSON supplies a Version.
        /// </summary>
        public int Version { get; set; } = SYNC_META_VERSION;

        [JsonConverter(typeof(ToStringJsonConverter))]
        public string Id { get; set; }
        
        public string LastModifiedDevice { get; set; }
        
        [JsonConverter(typeof(FixStupidDateproblemConverter))]
        public DateTime LastModifiedServerTime { get; set; }
        
        public string CreatedDevice { get; set; }
        
        [JsonConverter(typeof(FixStupidDateproblemConverter))]
        public DateTime CreatedTime { get; set; }

        public SyncV3Metadata()
        {
        }

        public SyncV3Metadata(SyncV3Metadata other)
        {
            Id = other.Id;
            LastModifiedDevice = other.LastModifiedDevice;
            LastModifiedServerTime = other.LastModifiedServerTime;
            CreatedDevice = other.CreatedDevice;
            CreatedTime = other.CreatedTime;
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;

            var metadata = (SyncV3Metadata)obj;

            // Id is compared through Id.Equals, so this record's Id must be non-null. The device
            // strings count as equal when both are null.
            if (Id.Equals(metadata.Id) &&
                (LastModifiedDevice == null && metadata.LastModifiedDevice == null ||
                 LastModifiedDevice != null && LastModifiedDevice.Equals(metadata.LastModifiedDevice)) &&
                LastModifiedServerTime.Equals(metadata.LastModifiedServerTime) &&
                (CreatedDevice == null && metadata.CreatedDevice == null ||
                 CreatedDevice != null && CreatedDevice.Equals(metadata.CreatedDevice)) &&
                CreatedTime.Equals(metadata.CreatedTime))
            {
                return true;
            }

            // Reached only when some field differs. The reference case already returned true
            // earlier, so this yields false for a distinct object.
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // Combines the same fields as Equals, in the same order, multiplying by a fixed
            // constant at each step. Null device strings hash through EqualityComparer without
            // throwing, but a null Id throws.
            var hashCode = 2034262642;
            hashCode = hashCode * -1521134295 + Id.GetHashCode();
            hashCode = hashCode * -1521134295 +
                       EqualityComparer<string>.Default.GetHashCode(LastModifiedDevice);
            hashCode = hashCode * -1521134295 + LastModifiedServerTime.GetHashCode();
            hashCode = hashCode * -1521134295 +
                       EqualityComparer<string>.Default.GetHashCode(CreatedDevice);
            hashCode = hashCode * -1521134295 + CreatedTime.GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// Equality comparer for collections: two nulls are equal, a null against a non-null is
        /// not, and otherwise Equals above decides. Its hash mixes the same five fields through the
        /// utility HashCode.
        /// </summary>
        public class SyncV3MetadataComparer : IEqualityComparer<SyncV3Metadata>
        {
            public bool Equals(SyncV3Metadata dive1, SyncV3Metadata dive2)
            {
                if (dive1 == null)
                    return dive2 == null;
                return dive1.Equals(dive2);
            }

            public int GetHashCode(SyncV3Metadata obj)
            {
                var hashCode = HashCode.Of(obj.Id);
                hashCode = hashCode.And(obj.CreatedDevice);
                hashCode = hashCode.And(obj.CreatedTime);
                hashCode = hashCode.And(obj.LastModifiedDevice);
                hashCode = hashCode.And(obj.LastModifiedServerTime);

                return (int)hashCode;
            }
        }
    }
}
