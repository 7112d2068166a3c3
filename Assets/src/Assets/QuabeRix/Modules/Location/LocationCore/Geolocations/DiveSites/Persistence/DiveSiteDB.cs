/*
 * Keeps dive sites in a SQLite table of dive_site rows at the given file path, and uses
 * DiveSiteMapper to convert between those rows and GeolocationSite. Each call opens its own
 * connection and disposes it at the end, so no connection is shared between calls. The constructor
 * is the only place that creates the table.
 */
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Persistence;
using System.Collections.Generic;
using System.Threading.Tasks;
using SQLiteOpenFlags = SQLite.SQLiteOpenFlags;

namespace Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites.Persistence
{
    public class DiveSiteDB : IStoreDiveSites
    {
        private string _dbPath;

        public DiveSiteDB(string dbPath)
        {
            _dbPath = dbPath;
            // This runs at construction so that later queries and writes find the table, and the
            // Create flag also makes the database file if none is at the path.
            EnsureTableExists();
        }
        private void EnsureTableExists()
        {
            using (var conn = CreateNewConnection())
            {
                if (!SQLLiteUtil.DoesTableExist<dive_site>(conn))
                    conn.CreateTable<dive_site>();
            }
        }
        private SQLiteConnection CreateNewConnection()
        {
            return new SQLiteConnection(_dbPath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create);
        }

        public async Task<List<GeolocationSite>> GetAllDiveSites()
        {
            using (var conn = CreateNewConnection()){
                string query = "SELECT * FROM dive_site";
                var targetSchemas = conn.Query<dive_site>(query);
                return DiveSiteMapper.MapSaveModelsToSites(targetSchemas);
            }
        }

        public void SaveDiveSite(GeolocationSite diveSite)
        {
            using (var conn = CreateNewConnection())
            {
                var databaseModel = DiveSiteMapper.MapSiteToSaveModel(diveSite);
                // This replaces any row that has the same Guid primary key, so saving an edited
                // site updates its row instead of adding a copy.
                conn.InsertOrReplace(databaseModel);
                conn.Commit();
            }
        }

        public void DeleteDiveSite(GeolocationSite diveSite)
        {
            using (var conn = CreateNewConnection())
            {
                var saveModel = DiveSiteMapper.MapSiteToSaveModel(diveSite);
                // The row to delete is found by its Guid key, so a model rebuilt from the site
                // removes the stored row.
                conn.Delete(saveModel);
                conn.Commit();
            }
        }

        public void ClearAll()
        {
            using (var conn = CreateNewConnection())
            {
                // This drops the whole table, not just its rows, and only a new DiveSiteDB for
                // this path creates the table again.
                if (SQLLiteUtil.DoesTableExist<dive_site>(conn))
                    conn.DropTable<dive_site>();
            }
        }
    }
}
