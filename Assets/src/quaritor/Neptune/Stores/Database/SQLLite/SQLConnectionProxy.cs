/*
 * Holds a swappable SQLite connection in two forms. SQLConnectionProxy keeps whatever connection
 * it is given and raises OnConnectionChanged on each SetConnection; since its constructor calls
 * SetConnection before anyone can subscribe, only later changes are announced.
 * SQLiteConnectionReference owns a path-based connection that it opens, closes and reopens itself.
 * Its Connection is null while it is closed.
 */
using System;

using Assets.Scripts.Persistence;
using SQLiteOpenFlags = SQLite.SQLiteOpenFlags;

namespace quaritor.Neptune.Stores.Database.SQLLite
{
    public class SQLConnectionProxy
    {
        private SQLiteConnection _connection;
        public Action<SQLiteConnection> OnConnectionChanged;

        public string DataPath { get; private set; }

        public SQLConnectionProxy(SQLiteConnection connection)
        {
            SetConnection(connection);
        }

        public void SetConnection(SQLiteConnection connection)
        {
            _connection = connection;
            OnConnectionChanged?.Invoke(_connection);
        }

        public SQLiteConnection Connection => _connection;
    }

    public class SQLiteConnectionReference
    {
        private string _path;
        private SQLiteConnection _connection;

        /// <summary>
        /// Raised with the new connection each time one is opened after a Close (ChangePath included).
        /// </summary>
        public event Action<SQLiteConnection> OnConnectionOpened;

        protected SQLiteConnectionReference()
        {
        }

        public SQLiteConnectionReference(string path)
        {
            _path = path;
            // The flags allow read-write access and create the file if it is absent, and DateTime
            // values are not stored as ticks; opening here does not raise OnConnectionOpened.
            _connection = new SQLiteConnection(_path, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create, storeDateTimeAsTicks: false);
        }

        public SQLiteConnection Connection => _connection;

        public void Open()
        {
            // Open does nothing while a connection is held, so a second call neither reopens the
            // connection nor raises the event.
            if (_connection != null) return;
            _connection = new SQLiteConnection(_path, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create, storeDateTimeAsTicks: false);
            OnConnectionOpened?.Invoke(_connection);
        }

        public void Close()
        {
            if (_connection == null) return;
            _connection.Close();
            _connection = null;
        }

        public void ChangePath(string path)
        {
            _path = path;
            // Close must come before Open, since Open does nothing while the old connection is
            // still held.
            Close();
            Open();
        }


    }
}
