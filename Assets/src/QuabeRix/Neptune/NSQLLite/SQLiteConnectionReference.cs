namespace QuabeRix.Neptune.NSQLLite
{
    /// <summary>
    /// The Neptune store's connection reference, under the name the app's services use.
    /// </summary>
    public class SQLiteConnectionReference : quaritor.Neptune.Stores.Database.SQLLite.SQLiteConnectionReference
    {
        public SQLiteConnectionReference(string path) : base(path)
        {
        }

        /// <summary>No connection until ChangePath names the database.</summary>
        public SQLiteConnectionReference() : base()
        {
        }
    }
}
