using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Persistence
{
    /// <summary>
    /// Small helpers over a SQLite database file or connection.
    /// </summary>
    public static class SQLLiteUtil
    {
        public class CorruptionCheckResult
        {
            /// <summary>
            /// "ok" for a sound database, else SQLite's first report line.
            /// </summary>
            public string Info;
        }

        public static bool DoesTableExist<T>(SQLite.SQLiteConnection connection)
        {
            var tableName = connection.GetMapping<T>().TableName;
            try
            {
                return connection.ExecuteScalar<int>("SELECT count(*) FROM sqlite_master WHERE type = 'table' AND name = ?", tableName) > 0;
            }
            catch (SQLite.SQLiteException e) when (e.Result == SQLite.SQLite3.Result.NonDBFile)
            {
                // A file that is not a database holds no tables.
                return false;
            }
        }

        /// <summary>
        /// The ids as a quoted, comma-separated SQL list for an IN (...) clause; quotes inside an id
        /// are doubled.
        /// </summary>
        public static string GetINConditionValues(IEnumerable<string> ids)
        {
            return ids == null ? "" : string.Join(",", ids.Select(id => "'" + id.Replace("'", "''") + "'"));
        }

        /// <summary>
        /// Writes a compressed copy of the database file beside it, with ".gz" added to its name.
        /// </summary>
        public static void CreateCompressedBackup(string pathToDatabase)
        {
            System.IO.File.WriteAllBytes(pathToDatabase + ".gz", Extensions.ByteUtil.ToCompressedByteArray(System.IO.File.ReadAllBytes(pathToDatabase)));
        }

        public static CorruptionCheckResult CorruptionCheck(string pathToDatabase)
        {
            var connection = new SQLiteConnection(pathToDatabase, SQLite.SQLiteOpenFlags.ReadOnly, false);
            try
            {
                return new CorruptionCheckResult { Info = connection.ExecuteScalar<string>("PRAGMA integrity_check") };
            }
            finally
            {
                connection.Close();
            }
        }
    }
}
