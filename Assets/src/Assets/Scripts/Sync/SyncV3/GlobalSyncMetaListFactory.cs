/*
 * Merges two metadata lists into one dictionary keyed by Id, keeping the newer record for each Id.
 * It also gathers the union of Ids across the log, detail and delete dictionaries.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Sync.SyncV3
{
    public class GlobalSyncMetaListFactory
    {
        /// <summary>
        /// A null list counts as empty. Ids in the first list must be unique, since Dictionary.Add
        /// throws ArgumentException on a repeat; repeats in the second list go through the
        /// comparison branch instead.
        /// </summary>
        public static Dictionary<string, SyncV3Metadata> AssembleGlobalDictionary(List<SyncV3Metadata> metaDataList1,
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

            var combinedList = new Dictionary<string, SyncV3Metadata>();
            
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
                    var previousItem = combinedList[item.Id];
                    var previousItemTime = previousItem.LastModifiedServerTime;
                    var currItemTime = item.LastModifiedServerTime;

                    // The incoming record replaces the stored one only when it differs and its
                    // LastModifiedServerTime is strictly later. Example: stored 10:00 and incoming
                    // 10:05, so it is replaced; both at 10:00 but with different devices, so the
                    // first list's record stays.
                    if (!previousItem.Equals(item) && !(previousItemTime >= currItemTime))
                    {
                        combinedList[item.Id] = item;
                    }
                }
            }

            return combinedList;
        }

        public static Dictionary<string, bool> GetUniqueGlobalIds(Dictionary<string, SyncV3Metadata> globalLogMetas,
            Dictionary<string, SyncV3Metadata> globalDetailMetas, Dictionary<string, SyncV3Metadata> globalDeleteMetas)
        {
            // Used as a set: every value is true and only the keys matter, so an Id found in
            // several dictionaries appears once.
            var ids = new Dictionary<string, bool>();
            foreach (var logKeyPair in globalLogMetas)
            {
                ids[logKeyPair.Key] = true;
            }

            foreach (var detailKeyPair in globalDetailMetas)
            {
                ids[detailKeyPair.Key] = true;
            }

            foreach (var deleteKeyPair in globalDeleteMetas)
            {
                ids[deleteKeyPair.Key] = true;
            }

            return ids;
        }
    }
}
