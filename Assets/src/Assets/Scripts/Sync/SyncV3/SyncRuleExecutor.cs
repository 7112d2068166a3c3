/*
 * Works out which records each of two metadata lists lacks. It merges both lists by Id, keeping
 * the newer record, then subtracts each original list from the merged set.
 */
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Sync.SyncV3
{
    public class SyncRuleExecutor
    {
        public class SyncRulesExecutionResult
        {
            public List<SyncV3Metadata> ChangesToBeMadeToList1;
            public List<SyncV3Metadata> ChangesToBeMadeToList2;
        }

        /// <summary>
        /// Null lists count as empty. A repeated Id inside the first list throws ArgumentException
        /// from Dictionary.Add.
        /// </summary>
        public static SyncRulesExecutionResult ExecuteSyncRules(List<SyncV3Metadata> metaDataList1,
            List<SyncV3Metadata> metaDataList2)
        {
            if (metaDataList1 == null)
            {
                metaDataList1 = new List<SyncV3Metadata>();
            }

            if (metaDataList2 == null)
            {
                metaDataList2 = new List<SyncV3Metadata>();
            }

            Dictionary<string, SyncV3Metadata> combinedList = new Dictionary<string, SyncV3Metadata>();
            
            foreach (var item in metaDataList1)
            {
                combinedList.Add(item.Id, item);
            }

            foreach (var item in metaDataList2)
            {
                if (!combinedList.ContainsKey(item.Id))
                {
                    combinedList.Add(item.Id, item);
                }
                else
                {
                    // compare the timestamps and find the newest id.
                    SyncV3Metadata previousItem = combinedList[item.Id];
                    // Ties keep the first list's record: the second list's record wins only when
                    // it differs and is strictly newer.
                    if (!previousItem.Equals(item) &&
                        previousItem.LastModifiedServerTime < item.LastModifiedServerTime)
                    {
                        combinedList[item.Id] = item;
                    }
                }
            }


            var globalList = combinedList.Values.ToList();

            // Except uses SyncV3Metadata.Equals and GetHashCode, so a record counts as present
            // only if all five compared fields match. Example: list1 has A at 10:00 and list2 has
            // A at 10:05, so ChangesToBeMadeToList1 is [A 10:05] and ChangesToBeMadeToList2 is
            // empty.
            var changesToMakeToMetadataList1 = globalList.Except(metaDataList1).ToList();
            var changesToMakeToMetadataList2 = globalList.Except(metaDataList2).ToList();

            return new SyncRulesExecutionResult()
            {
                ChangesToBeMadeToList1 = changesToMakeToMetadataList1,
                ChangesToBeMadeToList2 = changesToMakeToMetadataList2,
            };
        }
    }
}
