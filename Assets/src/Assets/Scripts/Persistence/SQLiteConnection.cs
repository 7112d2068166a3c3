using System.Collections;
using SQLite;

namespace Assets.Scripts.Persistence
{
    /// <summary>
    /// The app's SQLite connection: sqlite-net's, with the constructor forms and the batch write
    /// its callers use.
    /// </summary>
    public class SQLiteConnection : SQLite.SQLiteConnection
    {
        public SQLiteConnection(string connectionString, bool storeDateTimeAsTicks = true)
            : base(connectionString, storeDateTimeAsTicks)
        {
        }

        public SQLiteConnection(string connectionString, SQLiteOpenFlags openFlags, bool storeDateTimeAsTicks = true)
            : base(connectionString, openFlags, storeDateTimeAsTicks)
        {
        }

        /// <summary>
        /// Inserts or replaces every object in one transaction; returns the number of rows written.
        /// </summary>
        public int InsertOrReplaceAll(IEnumerable objects)
        {
            var count = 0;
            RunInTransaction(() =>
            {
                foreach (var item in objects)
                {
                    count += InsertOrReplace(item);
                }
            });
            return count;
        }
    }
}
