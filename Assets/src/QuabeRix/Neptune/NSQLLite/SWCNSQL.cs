using System.IO;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites.Persistence;
using quaritor.Neptune.Integrations.Sync;
using quaritor.Neptune.Stores.Database.SQLLite;

namespace QuabeRix.Neptune.NSQLLite
{
    /// <summary>
    /// The app's Neptune store on the active user's dive-site database (beside the user's database,
    /// where the dive-site store keeps the sites); it follows profile switches, and the deltas and
    /// dive_site tables are made when it opens a database.
    /// </summary>
    public class SWCNSQL
    {
        public readonly NeptuneSQL NSQL;
        private readonly SQLiteConnectionReference _siteDb = new SQLiteConnectionReference();

        public SWCNSQL(quaritor.Neptune.Stores.Database.SQLLite.SQLiteConnectionReference connectionReference)
        {
            NSQL = new NeptuneSQL(_siteDb);
            connectionReference.OnConnectionOpened += OpenSiteDb;
            if (connectionReference.Connection != null) OpenSiteDb(connectionReference.Connection);
        }

        private void OpenSiteDb(Assets.Scripts.Persistence.SQLiteConnection userDb)
        {
            _siteDb.ChangePath(Path.Combine(Path.GetDirectoryName(userDb.DatabasePath), DiveSiteDBFactory.DiveSiteDatabaseName));
            CreateTables();
        }

        public void CreateTables()
        {
            NSQL.Connection?.CreateTable<StoreDelta>();
            NSQL.Connection?.CreateTable<dive_site>();
        }
    }
}
