using System.Linq;
using System.IO;

namespace Assets.Scripts.Persistence.LocalCache
{
    /// <summary>
    /// Reads dive log databases other than the open one (another account's, an imported file).
    /// </summary>
    public static partial class DiveLogExternalDatabaseUtil
    {
        /// <summary>
        /// The number of dive logs in the database file; 0 when there is no such file or it holds no dive log table yet.
        /// </summary>
        public static int GetDiveCountFromDatabase(string databaseFilePath)
        {
            if (string.IsNullOrEmpty(databaseFilePath) || !File.Exists(databaseFilePath))
                return 0;

            using (var connection = new SQLite.SQLiteConnection(databaseFilePath, SQLite.SQLiteOpenFlags.ReadOnly))
            {
                // A dive stands in dive_logs (older logbooks) or as raw log data in log_data, or both.
                var idQueries = new[] { ("dive_logs", "SELECT diveId FROM dive_logs"), ("log_data", "SELECT log_id FROM log_data") }
                    .Where(table => connection.GetTableInfo(table.Item1).Count > 0).Select(table => table.Item2).ToList();
                if (idQueries.Count == 0)
                    return 0;

                return connection.ExecuteScalar<int>("SELECT COUNT(*) FROM (" + string.Join(" UNION ", idQueries) + ")");
            }
        }
    }
}
