/*
 * Classifies a SQLite file by the tables it contains. A file with dive_info passes the desktop
 * check. A file with SWC_TableVersion, dive_logs and dive_log_records but no dive_info passes the
 * other check, so no file passes both. The path overloads open the file read-only, run the
 * connection check and close the connection.
 */
using Assets.Scripts.Persistence.LocalCache.Schema;
using SQLiteOpenFlags = SQLite.SQLiteOpenFlags;

namespace Assets.Scripts.Persistence.LocalCache
{
    public static class TordefenDatabaseDescriminator
    {
        public static bool IsTordefenDesktopDatabase(string filepath)
        {
            // Opening read-only means probing the file cannot change it.
            var connection = new SQLiteConnection(filepath, SQLiteOpenFlags.ReadOnly, false);
            var result = IsTordefenDesktopDatabase(connection);
            connection.Close();
            return result;
        }

        public static bool IsQuabeRixDatabase(string filepath)
        {
            var connection = new SQLiteConnection(filepath, SQLiteOpenFlags.ReadOnly, false);
            // Delegates to the connection-based table check below; the overload's name differs
            // from the check it calls.
            bool isCloud = IsShearwaterDatabase(connection);
            connection.Close();
            return isCloud;
        }

        public static bool IsShearwaterDatabase(SQLiteConnection connection)
        {
            if (!SQLLiteUtil.DoesTableExist<SWC_TableVersion>(connection) ||
                !SQLLiteUtil.DoesTableExist<dive_logs>(connection) ||
                !SQLLiteUtil.DoesTableExist<dive_log_records>(connection) ||
                SQLLiteUtil.DoesTableExist<dive_info>(connection))
            {
                return false;
            }
            return true;
        }

        public static bool IsTordefenDesktopDatabase(SQLiteConnection connection)
        {
            if(!SQLLiteUtil.DoesTableExist<dive_info>(connection))
            {
                return false;
            }
            return true;
        }
    }
}
