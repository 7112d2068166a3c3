/*
 * Persists linked dive computers as JSON rows keyed by serial number in SQLite, plus a table
 * mapping connection ids to serial numbers. Upsert writes both rows together. Lookups by
 * connection id read the mapping first. Remove clears the stored, mapping and custom-settings
 * tables for a serial number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Persistence;
using Assets.Scripts.Persistence.LocalCache.Schema;
using CalraTo;
using QuabeRix.Neptune.NSQLLite;
using PrimaryKeyAttribute = SQLite.PrimaryKeyAttribute;
using UniqueAttribute = SQLite.UniqueAttribute;
using SQLiteException = SQLite.SQLiteException;


namespace QuabeRix.Modules.DiveComputer.Persistence
{
    public class StoredDiveComputer
    {
        /// <summary>
        /// The serial number is the key, so saving a computer again replaces its row.
        /// </summary>
        [PrimaryKey, Unique]
        public long SerialNumber { get; set; }
        public uint Version { get; set; }
        public string JsonData { get; set; }
    }
    
    public class StoredDiveComputerService
    {
        public const uint CURRENT_STORED_COMPUTER_VERSION = 1;
        public const uint CURRENT_CONNECTION_ID_VERSION = 1;
        
        private SQLiteConnectionReference ConnectionReference;
        SQLiteConnection Connection => ConnectionReference.Connection;
        
        public StoredDiveComputerService(SQLiteConnectionReference connection)
        {
            this.ConnectionReference = connection;
        }
        
        public IEnumerable<StoredDiveComputer> GetAll()
        {
            try
            {
                // Unlike CustomDiveComputerService.GetComputers, a failure here is logged and
                // rethrown.
                return Connection.Table<StoredDiveComputer>().ToArray();
            }
            catch (SQLiteException ex)
            {
                UnityEngine.Debug.LogError($"SQLite Exception {ex.Message}");
                throw;
            }
        }
        
        public StoredDiveComputer GetByConnectionId(string ConnectionId)
        {
            try
            {
                // Returns null when the connection id has no mapping. Otherwise it returns the
                // result of GetBySerialNumber, which is also null if the stored row is gone.
                var idToDevice = Connection.Table<IdToDiveComputer>().FirstOrDefault(idTDc => idTDc.DiveComputerConnectionId == ConnectionId);
                if (idToDevice == null) return null; 
                return GetBySerialNumber(idToDevice.SerialNumber);
            }
            catch (SQLiteException ex)
            {
                UnityEngine.Debug.LogError($"SQLite Exception {ex.Message}");
                throw;
            }
        }
        
        public StoredDiveComputer GetBySerialNumber(long SerialNumber)
        {
            try
            {
                return Connection.Table<StoredDiveComputer>().Where(dc => dc.SerialNumber == SerialNumber).FirstOrDefault();
            }
            catch (SQLiteException ex)
            {
                UnityEngine.Debug.LogError($"SQLite Exception {ex.Message}");
                throw;
            }
        }
        
        public void Upsert(CachedLinkedDevice computer, string deviceId)
        {
            // Both writes use InsertOrReplace, so saving the same computer again overwrites its
            // stored row instead of failing. The row always gets CURRENT_STORED_COMPUTER_VERSION.
            Connection.InsertOrReplace(new StoredDiveComputer
            {
                SerialNumber = computer.SerialNumber,
                Version = CURRENT_STORED_COMPUTER_VERSION,
                JsonData = computer.ToJson()
            });
            
            Connection.InsertOrReplace(new IdToDiveComputer
            {
                DiveComputerConnectionId = deviceId,
                SerialNumber = computer.SerialNumber,
                Version = CURRENT_CONNECTION_ID_VERSION
            });
        }

        /// <summary>
        /// Each Delete&lt;T&gt; removes the row whose primary key equals the given value, and the
        /// same serial number is passed to all three tables.
        /// </summary>
        public void Remove(long SerialNumber)
        {
            Connection.Delete<StoredDiveComputer>(SerialNumber);
            Connection.Delete<IdToDiveComputer>(SerialNumber);
            Connection.Delete<CustomDiveComputer>(SerialNumber);
        }
    }
}
