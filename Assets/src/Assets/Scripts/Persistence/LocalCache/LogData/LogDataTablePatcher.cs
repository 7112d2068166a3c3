/*
 * Makes sure the log_data table exists in the SQLite database, creating it with an index on log_id
 * when missing; an existing table is left as it is.
 */
using CreateFlags = SQLite.CreateFlags;

namespace Assets.Scripts.Persistence.LocalCache.LogData
{
    public static class LogDataTablePatcher
    {
        public static void PatchTable(SQLiteConnection connection)
        {
            var exists = SQLLiteUtil.DoesTableExist<log_data>(connection);
            if (exists==true)
            {
                return;
            }
            CreateTable(connection);
        }

        public static void CreateTable(SQLiteConnection connection)
        {
            var statement =
    "CREATE INDEX index_for_log_data_log_id ON log_data(log_id)";

            // The index statement has no IF NOT EXISTS, so CreateTable suits only a database that
            // lacks the table.
            connection.CreateTable<log_data>(CreateFlags.None);
            connection.Execute(statement);
        }
    }
}
