/*
 * Creates StoreDelta records and merges them field by field. Each key in Updates has a matching
 * timestamp in UnixTimeStamps. Merging takes the newer value per key, and an existing key is
 * replaced only when the incoming timestamp is strictly greater.
 */
using System.Collections.Generic;
using System.Linq;

namespace quaritor.Neptune.Integrations.Sync
{
    public static class DeltaLib
    {
        /// <summary>
        /// The Id combines table name and NId, so one record exists per object per table. Updates
        /// and timestamps start empty.
        /// </summary>
        public static StoreDelta CreateDelta(string tableName, string tableIdKey, string nid, long modifiedAtUnixTime)
        {
            var delta = new StoreDelta
            {
                Id = tableName + "-" + nid,
                TableName = tableName,
                TableIdKey = tableIdKey,
                NId = nid,
                ModifiedAt = modifiedAtUnixTime,
                Updates = new Dictionary<string, object>(),
                UnixTimeStamps = new TimestampsDelta(),
            };
            return delta;
        }

        /// <summary>
        /// The result shares source's Updates dictionary object, so the merge also writes the
        /// incoming changes into source.Updates.
        /// </summary>
        public static StoreDelta CreateMergedDelta(StoreDelta source, StoreDelta modified)
        {
            var delta = CreateDelta(source.TableName, source.TableIdKey, source.NId,
                System.Math.Max(source.ModifiedAt, modified.ModifiedAt));
            delta.Updates = source.Updates;
            delta.UnixTimeStamps = source.UnixTimeStamps;

            UpdateSourceDelta(delta, modified);

            return delta;
        }

        public static void UpdateSourceDelta(StoreDelta source, StoreDelta updateWith)
        {
            // ModifiedAt becomes the later of the two values, whatever happens to the individual
            // fields.
            source.ModifiedAt = System.Math.Max(source.ModifiedAt, updateWith.ModifiedAt);

            foreach (var ukPair in updateWith.Updates)
            {
                if (source.Updates.ContainsKey(ukPair.Key))
                {
                    // Per-key last writer wins: with a source timestamp of 100, an update stamped
                    // 120 is taken and one stamped 100 is ignored, so ties keep the source value.
                    if (source.UnixTimeStamps[ukPair.Key] < updateWith.UnixTimeStamps[ukPair.Key])
                    {
                        source.SetChange(ukPair.Key, ukPair.Value);
                        source.SetTimeStamp(ukPair.Key, updateWith.UnixTimeStamps[ukPair.Key]);
                    }
                }
                else
                {
                    // Keys the source lacks are always added, together with their incoming
                    // timestamps.
                    source.SetChange(ukPair.Key, ukPair.Value);
                    source.SetTimeStamp(ukPair.Key, updateWith.UnixTimeStamps[ukPair.Key]);
                }
            }
        }
    }
}
