/*
 * Stores per-computer custom settings as JSON rows in SQLite, looked up by serial number or by a
 * connection id mapped to one. Writes go through AddOrUpdate, which stamps the row with the
 * clock's time and the service's version and then raises onAddOrUpdate. DBRecordUpdates migrates
 * older custom rows. It reads each row's linked stored record and recomputes the auto-connect and
 * auto-download defaults. An extension converts a legacy DiveComputer into a CachedLinkedDevice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalraTo;
using Assets.Scripts.Persistence;
using Assets.Scripts.Communication.DeviceCommunication.Discovery;
using QuabeRix.Neptune.NSQLLite;
using QuabeRix.Modules.DiveComputer;
using PrimaryKeyAttribute = SQLite.PrimaryKeyAttribute;
using UniqueAttribute = SQLite.UniqueAttribute;
using SQLiteException = SQLite.SQLiteException;

namespace QuabeRix.Modules.DiveComputer.Persistence
{
    public class CustomDiveComputerService
    {
        public const uint CURRENT_CUSTOM_COMPUTER_VERSION = 2;
        readonly SQLiteConnectionReference ConnectionReference;
        SQLiteConnection Connection => ConnectionReference.Connection;    
        /// <summary>
        /// This version is written into every row saved by AddOrUpdate. It comes from the
        /// constructor, not from CURRENT_CUSTOM_COMPUTER_VERSION.
        /// </summary>
        readonly uint _dbVersion;

        public Action<CustomDiveComputerModel> onAddOrUpdate;

        /// <summary>
        /// Replaceable clock used for UpdateTime.
        /// </summary>
        public static Func<DateTime> DateTimeNow = () => DateTime.UtcNow;
        
        public CustomDiveComputerService(SQLiteConnectionReference connection, uint dbVersion)
        {
            this.ConnectionReference = connection;
            this._dbVersion = dbVersion;
        }

        public IEnumerable<CustomDiveComputer> GetComputers()
        {
            try
            {
                // ToArray runs the query here, so SQLite errors surface inside this try.
                return Connection.Table<CustomDiveComputer>().ToArray();
            }
            catch (SQLiteException ex)
            {
                CalraTo.LogManager.Trace($"SQLite Exception {ex.Message}", LogManager.LOGLEVEL.ERROR);
                // Unlike the single-row lookups below, a read failure here is logged and treated
                // as no computers.
                return Array.Empty<CustomDiveComputer>();
            }
        }
        
        public CustomDiveComputerModel GetByConnectionId(string ConnectionId)
        {
            try
            {
                // Works in two steps: map the connection id to a serial number, then load the
                // custom row for that serial. A missing mapping or a missing row gives null.
                var idToDevice = Connection.Table<Assets.Scripts.Persistence.LocalCache.Schema.IdToDiveComputer>().FirstOrDefault(idTDc => idTDc.DiveComputerConnectionId == ConnectionId);
                if (idToDevice == null) return null;
                return GetBySerialNumber(idToDevice.SerialNumber);
            }
            catch (SQLiteException ex)
            {
                CalraTo.LogManager.Trace($"SQLite Exception {ex.Message}", LogManager.LOGLEVEL.ERROR);
                throw;
            }
        }
        
        public CustomDiveComputerModel GetBySerialNumber(long SerialNumber)
        {
            try
            {
                return Connection.Table<CustomDiveComputer>().FirstOrDefault(dc => dc.SerialNumber == SerialNumber)?.Data;
            }
            catch (SQLiteException ex)
            {
                CalraTo.LogManager.Trace($"SQLite Exception {ex.Message}", LogManager.LOGLEVEL.ERROR);
                throw;
            }
        }
        
        public void AddOrUpdate(long serialNumber, CustomDiveComputerModel computer)
        {
            // InsertOrReplace replaces any row that conflicts on the table's key instead of
            // failing.
            Connection.InsertOrReplace(new CustomDiveComputer
            {
                UpdateTime = DateTimeNow(),
                SerialNumber = serialNumber,
                Version = this._dbVersion,
                JsonData = computer.ToJson()
            });
            // Listeners are called only after the write succeeds; an exception from the insert
            // skips them.
            onAddOrUpdate?.Invoke(computer);
        }
        
        public static void DBRecordUpdates(StoredDiveComputerService storedDiveComputerService, CustomDiveComputerService customDiveComputerService)
        {
            var storedDiveComputers = storedDiveComputerService.GetAll();
            foreach (var customComputer in customDiveComputerService.GetComputers()) {
                try
                {
                    // Rows already at version 2 are left alone, so repeated runs only touch rows
                    // still at another version.
                    if (customComputer.Version == CURRENT_CUSTOM_COMPUTER_VERSION) continue;
                    var storedDiveComputer = storedDiveComputers.FirstOrDefault(x => x.SerialNumber == customComputer.SerialNumber);
                    // A custom row with no stored computer of the same serial makes this throw,
                    // and the catch logs it and moves on to the next row.
                    var cachedLinkedDeive = Newtonsoft.Json.JsonConvert.DeserializeObject<CachedLinkedDevice>(storedDiveComputer.JsonData);
                    var customComputerData = customComputer.Data;
                    var isBluetoothConnection = cachedLinkedDeive.ConnectionType == ConnectionType.BLUETOOTH_LOW_ENERGY;
                    var isQuickConnectSupported = QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent.DCAgentUtil.IsFullQuickConnctSupport(cachedLinkedDeive);
                    // Auto-connect is enabled only for Bluetooth LE; every other type is
                    // forced to 0.
                    customComputerData.AutoConnect = isBluetoothConnection ? DiveComputerContext.DefaultAutoConnect : 0;
                    // Auto-download needs both Bluetooth LE and full quick-connect support, e.g. a
                    // BLE device without quick connect gets 0.
                    customComputerData.AutoDownload = (isBluetoothConnection && isQuickConnectSupported) ? DiveComputerContext.DefaultAutoDownload : 0;
                    customComputer.JsonData = Newtonsoft.Json.JsonConvert.SerializeObject(customComputerData);
                    // Rewrites the row through AddOrUpdate, which stamps this service's _dbVersion
                    // and fires onAddOrUpdate for each migrated computer.
                    customDiveComputerService.AddOrUpdate(customComputer.SerialNumber, customComputerData);
                }
                catch (Exception ex)
                {
                    LogManager.Trace("DB custom update error: " + ex.Message);
                }
            }
        }
    }

    public static class LegacyDiveComputerToCachedLinkDeviceExtension
    {
        public static CachedLinkedDevice ToCachedLinkedDevice(this QuabeRix.Modules.DiveComputer.Legacy.DivingComputer.DiveComputer dc)
        {
            var cachedLinkedDevice = new CachedLinkedDevice();
            cachedLinkedDevice.FWID = dc.HardwareType;
            cachedLinkedDevice.DeviceName = QuabeRix.Modules.DiveComputer.Legacy.DiveCANDeviceVOExtensions.GetModelNameFromFWID(dc.HardwareType);
            cachedLinkedDevice.FirmwareLanguage = dc.GetFirmwareLangMap();
            // Takes the first space-separated token and drops its first character, e.g. "V45
            // build" gives "45". The result is parsed as decimal, unlike ParseFirmwareVersion.
            var firmwareVersionString = dc.SoftwareVersion.Split(" ")[0].Remove(0, 1);
            try
            {
                cachedLinkedDevice.FirmwareVersion = int.Parse(firmwareVersionString);
            }
            catch {}
            return cachedLinkedDevice;
        }
    }
}
