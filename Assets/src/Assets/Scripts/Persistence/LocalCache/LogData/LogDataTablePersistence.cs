/*
 * Wraps one SQLite connection for the log_data table, which holds each dive's source bytes and
 * format. SetConnection lets the same instance follow a replaced connection.
 */
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Persistence.LocalCache.LogData
{
    /// <summary>
    /// Reads and writes rows of the log_data table (a dive's source bytes with their format).
    /// </summary>
    public class LogDataTablePersistence
    {
        private SQLiteConnection _connection;

        public LogDataTablePersistence(SQLiteConnection connection)
        {
            _connection = connection;
        }

        public void SetConnection(SQLiteConnection connection)
        {
            _connection = connection;
        }

        public void WriteLogData(params log_data[] logDatas)
        {
            // InsertOrReplaceAll replaces any existing row that has the same primary key.
            _connection.InsertOrReplaceAll(logDatas);
        }

        public log_data GetLogData(string logId)
        {
            // Returns null when no row has this id.
            return _connection.Table<log_data>().FirstOrDefault(x => x.log_id == logId);
        }

        public log_data[] GetLogData(string[] logIds)
        {
            var ids = new HashSet<string>(logIds);
            // Loads the whole table and filters it in memory. Missing ids are simply absent, and a
            // duplicated id in logIds still gives one row.
            return _connection.Table<log_data>().AsEnumerable().Where(x => ids.Contains(x.log_id)).ToArray();
        }

        public log_data[] GetLogDatas()
        {
            return _connection.Table<log_data>().ToArray();
        }

        public string[] GetAllLogIds()
        {
            return _connection.QueryScalars<string>("SELECT log_id FROM log_data").ToArray();
        }

        public void DeleteLog(string logId)
        {
            // The id is bound as a parameter rather than pasted into the SQL text.
            _connection.Execute("DELETE FROM log_data WHERE log_id = ?", logId);
        }

        public void DeleteLogs(IEnumerable<string> logIds)
        {
            // All deletes run in one transaction, so they commit together and an exception rolls
            // the whole batch back.
            _connection.RunInTransaction(() =>
            {
                foreach (var logId in logIds)
                {
                    DeleteLog(logId);
                }
            });
        }
    }
}
