using quaritor.Neptune.Integrations.Sync;
using quaritor.Neptune.Stores.Database.SQLLite;

namespace QuabeRix.Neptune.NSQLLite
{
    /// <summary>
    /// The app's Neptune store on the active user's database; the connection reference follows
    /// profile switches, and the deltas table is made when the store first opens a database.
    /// </summary>
    public class SWCNSQL
    {
        public readonly NeptuneSQL NSQL;

        public SWCNSQL(quaritor.Neptune.Stores.Database.SQLLite.SQLiteConnectionReference connectionReference)
        {
            NSQL = new NeptuneSQL(connectionReference);
            connectionReference.OnConnectionOpened += connection => CreateTables();
            CreateTables();
        }

        public void CreateTables()
        {
            NSQL.Connection?.CreateTable<StoreDelta>();
        }
    }
}
