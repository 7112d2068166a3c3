/*
 * Builds the local cache on a database file inside a fixed "loadinguser" folder under the default
 * users path. The folder is created first, then the connection reference is pointed at the file
 * and the schema is brought to its minimum version. If that update returns a non-zero code, the
 * file is deleted and recreated before the cache is built. Any exception along the way shows a
 * critical startup dialog and yields null.
 */
using QuabeRix.Neptune.NSQLLite;
using System.IO;
using RalbeVia;

namespace Assets.Scripts.Persistence.LocalCache
{
    public static class LocalCacheInitializer
    {
        public static ILocalCache CreateNewLocalCache(SQLiteConnectionReference reference)
        {
            try
            {
                // Must run before CreateDataService, because the database file lives in this
                // folder.
                CreateDefaultUsersPath();
                return new LocalCache(CreateDataService(reference));
            }
            catch (System.Exception e)
            {
                ApplicationDialogues.ShowCriticalStartupError(e, 11, null);
            }
            // Reached only after the error dialog, so callers must expect a null cache.
            return null;
        }

        static DataService CreateDataService(SQLiteConnectionReference connectionReference)
        {
            var loadingUserPath = Path.Combine(UserAccountsPersistence.DefaultUsersPath, "loadinguser");
            var loadingDbPath = Path.Combine(loadingUserPath, "dive_data.db");
            connectionReference.ChangePath(loadingDbPath);
            var dataService = new DataService(connectionReference);
            var apiResult = dataService.UpdateDbToMinVersion();
            if (apiResult.Code != 0)
            {
                dataService = UpdateDataService(dataService, loadingDbPath);
            }

            return dataService;
        }

        static void CreateDefaultUsersPath()
        {
            var path = Path.Combine(UserAccountsPersistence.DefaultUsersPath, "loadinguser");
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        static DataService UpdateDataService(DataService dataService, string path )
        {
            // Closed before File.Delete so that this service no longer holds the file open.
            dataService.CloseConnection();
            File.Delete(path);
            // The caller returns this new service, opened on the recreated file.
            dataService = new DataService(path);
            dataService.UpdateDbToMinVersion();
            return dataService;
        }
    }
}
