/*
 * Removes rows whose parent row no longer exists: dive_details rows without a matching log_data
 * row, and rows in the two SyncV3 metadata tables without matching dive_logs or dive_details rows.
 * Each search is a LEFT JOIN filtered on a null parent key. The matches are deleted by key inside
 * one transaction per table, and any non-zero count is logged. Running CullOrphanedDiveDetails
 * before CullOrphanedMetadata lets detail metadata whose details were just removed be caught in
 * the same pass.
 */
using System.Collections.Generic;
using Assets.Scripts.Persistence.LocalCache.Schema;
using SQLite;

namespace Assets.Scripts.Persistence.LocalCache
{
    public static class TableOrphanCleaner 
    {
        static void CulledLog(string tableName, int count)
        {
            // Zero counts are skipped, so a run that finds nothing logs nothing.
            if (count == 0)
            {
                return;
            }
            UnityEngine.Debug.Log($"Table {tableName} culled {count} orphaned records.");
        }

        public static void CullOrphanedDiveDetails(SQLiteConnection connection)
        {
            //Find orphaned records.
            var culledDetails = "SELECT dive_details.* from dive_details left join log_data on dive_details.DiveId = log_data.log_id where log_data.log_id is null";
            // The query runs before the transaction opens. The list it returns is what gets
            // deleted and counted.
            List<dive_details> diveDetailsToCull = connection.Query<dive_details>(culledDetails);
            // One transaction commits all row deletes together instead of committing once per row.
            connection.BeginTransaction();
            foreach (dive_details entry in diveDetailsToCull)
            {
                connection.Delete<dive_details>(entry.DiveId);
            }
            connection.Commit();
            CulledLog("dive details", diveDetailsToCull.Count);
        }

        public static void CullOrphanedMetadata(SQLiteConnection _connection)
        {
            //Find and delete orphaned SyncV3MetadataDiveLog records.
            string culledSyncV3LogQuery = "select syncv3metadatadivelog.Id from syncv3metadatadivelog left join dive_logs on SyncV3MetadataDiveLog.Id = dive_logs.diveid where dive_logs.diveid is null";
            // Only Id is selected, since that is all Delete needs; the other fields of the mapped
            // objects stay at their defaults.
            List<SyncV3MetadataDiveLog> culledSyncLogRecords = _connection.Query<SyncV3MetadataDiveLog>(culledSyncV3LogQuery);
            _connection.BeginTransaction();
            foreach(SyncV3MetadataDiveLog bob in culledSyncLogRecords)
            {
                _connection.Delete<SyncV3MetadataDiveLog>(bob.Id);
            }
            _connection.Commit();

            //Find and delete orphaned SyncV3MetadataDiveDetail records.
            string culledSyncV3DetailQuery = "select SyncV3MetadataDiveDetail.Id from SyncV3MetadataDiveDetail left join dive_details on SyncV3MetadataDiveDetail.Id = dive_details.DiveId where dive_details.DiveId is null";
            List<SyncV3MetadataDiveDetail> culledSyncDetailRecords = _connection.Query<SyncV3MetadataDiveDetail>(culledSyncV3DetailQuery);
            _connection.BeginTransaction();
            foreach (SyncV3MetadataDiveDetail bob in culledSyncDetailRecords)
            {
                _connection.Delete<SyncV3MetadataDiveDetail>(bob.Id);
            }
            _connection.Commit();

            // Both counts are logged only after both commits succeed.
            CulledLog("SyncV3MetadataDiveLog", culledSyncLogRecords.Count);
            CulledLog("SyncV3MetadataDiveDetail", culledSyncDetailRecords.Count);
        }
    }
}
