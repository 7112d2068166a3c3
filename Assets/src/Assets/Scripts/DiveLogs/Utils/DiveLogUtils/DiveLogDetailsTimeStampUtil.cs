using DiveLogModels;
using CalraTo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Assets.Scripts.DiveLogs.Utils.DiveLogUtils
{
    /// <summary>
    /// Reads and writes per-field timestamps on the XMLNode fields of DiveLogDetails, found by
    /// reflection.
    /// </summary>
    public static class DiveLogDetailsTimeStampUtil
    {
        /// <summary>
        /// Picks public instance fields whose type name contains XMLNode. It is built once per type
        /// load and shared by every call.
        /// </summary>
        private static readonly List<FieldInfo> XmlNodeFieldInfos = typeof(DiveLogDetails)
                .GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)
                .Where(x => x.FieldType.Name.Contains(nameof(XMLNode)))
                .ToList();

        /// <summary>
        /// Modifications to DiveLogDetails will loose timestamp so changes were not pushed.
        /// Fetch timestamps from this util call
        /// </summary>
        public static Dictionary<string, long> GetTimeStamps(DiveLogDetails details)
        {
            // A new dictionary each call, so timestamps taken for one dive stay its own.
            var MetaTimeStamps = new Dictionary<string, long>();
            foreach(var fieldInfo in XmlNodeFieldInfos)
            {
                XMLNode fieldValue = (XMLNode)fieldInfo.GetValue(details);
                // A missing node or timestamp is stored as 0 (default long), not skipped.
                MetaTimeStamps[fieldInfo.Name] = fieldValue?.Timestamp?.EpochTotalMilliseconds() ?? default;
            }

            return MetaTimeStamps;
        }

        /// <summary>
        /// When modifying, this will try and reload meta from the dictionary of timestamps
        /// </summary>
        public static void PopulateTimeStamps(DiveLogDetails details, Dictionary<string, long> timeStamps)
        {
            foreach (var fieldInfo in XmlNodeFieldInfos)
            {
                // This cast and the next lines assume every XMLNode field is non-null. A null
                // field throws here.
                XMLNode fieldValue = (XMLNode)fieldInfo.GetValue(details);

                // A field missing from the dictionary gets the epoch-millisecond value of
                // DateTime.MinValue.
                long metaT = timeStamps.ContainsKey(fieldInfo.Name)
                    ? timeStamps[fieldInfo.Name]
                    : DateTime.MinValue.EpochTotalMilliseconds();

                // A null timestamp is seeded with MinValue first, because the cast on the next
                // line needs a value.
                fieldValue.Timestamp ??= DateTime.MinValue;
                fieldValue.Timestamp = ((DateTime)fieldValue.Timestamp).EpochMsToDateTime(metaT);
            }
        }

        /// <summary>
        /// Sets a field's timestamp if its value is not null or empty.
        /// Returns the number of instances where the timestamp was changed.
        /// </summary>
        public static int SetFieldTimeStampsWhereNotNullOrEmpty(DiveLogDetails details, DateTime timestamp)
        {
            // Only nodes with a non-empty Value are stamped. Nodes with an empty Value keep their
            // old timestamp.
            var fields = XmlNodeFieldInfos.Select(info => (XMLNode)info.GetValue(details))
                .Where(node => !string.IsNullOrEmpty(node.Value))
                .ToList();

            foreach (XMLNode node in fields)
            {
                node.Timestamp = timestamp;
            }

            // The count is the number of nodes stamped, not the number of fields scanned.
            return fields.Count();
        }

        /// <summary>
        /// Returns the most recently changed timestamp in the details object.
        /// </summary>
        /// <returns>DateTime</returns>
        public static DateTime LatestModifiedChange(DiveLogDetails details)
        {
            // Max over the timestamps in epoch ms, turned back into a DateTime. If no field has a
            // timestamp, the max is 0.
            var minTimestamp = default(DateTime);
            // Values.Max throws when DiveLogDetails has no XMLNode fields.
            return minTimestamp.EpochMsToDateTime(GetTimeStamps(details).Values.Max());
        }
    }
}
