/*
 * Turns edited objects into StoreDelta lists. It normalizes the sync timestamp fields, diffs each
 * updated item against the original with the same NId, and merges the result with earlier deltas
 * that share the same Id. Items are cast to ISyncableObject and related interfaces, so types that
 * don't implement them fail with an InvalidCastException.
 */
using System.Collections.Generic;
using System.Linq;
using CalraTo;
using UnityEngine;

namespace quaritor.Neptune.Integrations.Sync
{
    public static class DeltaProcessUtils
    {
        public static List<StoreDelta> ProcessItems<T>(List<T> updatedItems,
            List<T> originalItems,
            List<StoreDelta> existingDeltas)
        {
            // This runs before diffing and changes the items in place, so the replaced sentinel
            // values take part in the diff.
            EnsureSyncValues(updatedItems);

            List<StoreDelta> newDeltas = CreateDeltaList(updatedItems, originalItems);

            return MergeDeltas(existingDeltas, newDeltas);
        }

        static void EnsureSyncValues<T>(List<T> items)
        {
            var syncItems = items.Cast<ISyncableObject>().ToList();

            foreach (var oInstance in syncItems)
            {
                // long.MinValue in DeletedAt or CreatedAt is turned into -1.
                if (oInstance.DeletedAt == long.MinValue)
                {
                    oInstance.DeletedAt = -1;
                }
                if (oInstance.CreatedAt == long.MinValue)
                {
                    oInstance.CreatedAt = -1;
                }
            }
        }

        private static List<StoreDelta> CreateDeltaList<T>(List<T> items, List<T> originalItems)
        {
            List<StoreDelta> newDeltas = new List<StoreDelta>();

            // Originals are looked up by NId later, so sorting only fixes the order of the
            // resulting deltas.
            var sortedItems = items.OrderBy(x => ((INeptuneId)x).NId).ToList();
            var sortedOriginalItems = originalItems.OrderBy(x => ((INeptuneObject)x).NId).ToList();
            Debug.Log("TODO: Ensure that the lists are the same length after the basics are done");

            var tableName = SyncClass.GetSyncClassName<T>();
            var tableIdKey = SyncId.GetSyncIdName<T>();

            foreach (var oInstance in sortedItems)
            {
                ISyncableObject iOI = (ISyncableObject)oInstance;
                // FirstOrDefault gives the default value when no original has this NId, and that
                // value is what gets diffed.
                var oOriginal = (T)(ISyncableObject)sortedOriginalItems.FirstOrDefault(x => ((ISyncableObject)x).NId == ((ISyncableObject)oInstance).NId);
                var json = oOriginal?.ToJson(true);
                var differences = ObjectDiffer.GetDifferences(oOriginal, oInstance, true);

                //Set Update
                var oTimeStamp = iOI.ModifiedAt;

                var newDelta = DeltaLib.CreateDelta(tableName, tableIdKey, iOI.NId, oTimeStamp);
                foreach (var difference in differences)
                {
                    newDelta.Updates[difference.Key] = difference.Value;
                    newDelta.UnixTimeStamps[difference.Key] = oTimeStamp;
                }

                // Items with no differences produce no delta at all.
                if (differences.Count > 0)
                {
                    newDeltas.Add(newDelta);
                }
              
            }

            return newDeltas;
        }

        /// <summary>
        /// Only deltas for the new changes are returned. Earlier deltas with no matching new Id are
        /// left out of the result.
        /// </summary>
        static List<StoreDelta> MergeDeltas(List<StoreDelta> existingDeltas, List<StoreDelta> newDeltas)
        {
            var mergedDeltas = new List<StoreDelta>();
            foreach (var updateDelta in newDeltas)
            {
                var existingDelta = existingDeltas.FirstOrDefault(x => x.Id == updateDelta.Id);
                var newDelta = MergeDelta(existingDelta, updateDelta);
                mergedDeltas.Add(newDelta);
            }

            return mergedDeltas;
        }

        /// <summary>
        /// The first parameter receives the earlier stored delta and the second the fresh one. When
        /// both exist, the fresh delta is the target: it picks up stored entries that are newer or
        /// that it lacks, and the fresh object is returned.
        /// </summary>
        static StoreDelta MergeDelta(StoreDelta delta, StoreDelta existingDelta)
        {
            if (existingDelta == null)
            {
                return delta;
            }

            // No stored delta for this Id, so the fresh delta is returned as it is.
            if (delta == null)
            {
                return existingDelta;
            }

            DeltaLib.UpdateSourceDelta(existingDelta, delta);

            return existingDelta;
        }
    }
}
