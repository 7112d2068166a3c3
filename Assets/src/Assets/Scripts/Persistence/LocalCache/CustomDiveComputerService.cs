/*
 * Keeps per-computer custom settings in a SQLite table keyed by serial number, with each row
 * holding JSON that is read back through CustomDiveComputer.Data. Lookups go either by serial
 * number or through the IdToDiveComputer table, which maps a connection id to a serial number.
 * Every write stamps the row with the version passed to the constructor and the time from
 * DateTimeNow, then raises onAddOrUpdate. DBRecordUpdates is a static pass that rewrites rows
 * whose version is not the current one. It sets their auto-connect and auto-download flags from
 * the connection type of the stored computer with the same serial number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Communication.DeviceCommunication.Discovery;
using Assets.Scripts.Persistence.LocalCache.Schema;
using QuabeRix.Modules.DiveComputer;
using QuabeRix.Modules.DiveComputer.Persistence;
using CalraTo;
using CustomDiveComputer = Assets.Scripts.Persistence.LocalCache.Schema.CustomDiveComputer;
using CustomDiveComputerModel = Assets.Scripts.Persistence.LocalCache.Schema.CustomDiveComputerModel;
using SQLiteException = SQLite.SQLiteException;
using StoredDiveComputer = Assets.Scripts.Persistence.LocalCache.Schema.StoredDiveComputer;

namespace Assets.Scripts.Persistence.LocalCache
{
	public class CustomDiveComputerService
	{
		/// <summary>
		/// Replaceable clock used for UpdateTime; it defaults to UTC.
		/// </summary>
		public static Func<DateTime> DateTimeNow = () => DateTime.UtcNow;

		private SQLiteConnection _connection;

		private readonly uint _dbVersion;

		public Action<CustomDiveComputerModel> onAddOrUpdate;

		/// <summary>
		/// Rows already at the current version are skipped. A computer whose linked device is not
		/// Bluetooth LE gets 0 for both flags. Any failure, including having no stored computer
		/// with the same serial number, is logged at INFO level and only that row is skipped.
		/// GetComputers returns an array, so rewriting rows inside the loop does not disturb the
		/// iteration.
		/// </summary>
		public static void DBRecordUpdates(ILocalCache localCache)
		{
			StoredDiveComputer[] storedDiveComputers = localCache.GetStoredDiveComputers();
			foreach (CustomDiveComputer item in localCache.CustomDCService.GetComputers())
			{
				try
				{
					if (item.Version == DataService.CURRENT_CUSTOM_COMPUTER_VERSION)
					{
						continue;
					}
					CachedLinkedDevice cachedLinkedDevice = Newtonsoft.Json.JsonConvert.DeserializeObject<CachedLinkedDevice>(storedDiveComputers.FirstOrDefault((StoredDiveComputer x) => x.SerialNumber == item.SerialNumber).JsonData);
					CustomDiveComputerModel customDiveComputerModel = item.Data;
					customDiveComputerModel.AutoConnect = ((cachedLinkedDevice.ConnectionType == ConnectionType.BLUETOOTH_LOW_ENERGY) ? DiveComputerContext.DefaultAutoConnect : 0);
					customDiveComputerModel.AutoDownload = ((cachedLinkedDevice.ConnectionType == ConnectionType.BLUETOOTH_LOW_ENERGY) ? DiveComputerContext.DefaultAutoDownload : 0);
					item.JsonData = Newtonsoft.Json.JsonConvert.SerializeObject(customDiveComputerModel);
					localCache.CustomDCService.AddOrUpdate(item.SerialNumber, customDiveComputerModel);
				}
				catch (Exception ex)
				{
					LogManager.Trace("DB custom update error: " + ex.Message, LogManager.LOGLEVEL.INFO);
				}
			}
		}

		public CustomDiveComputerService(SQLiteConnection connection, uint dbVersion)
		{
			_connection = connection;
			_dbVersion = dbVersion;
		}

		public void SetConnection(SQLiteConnection connection)
		{
			_connection = connection;
		}

		public IEnumerable<CustomDiveComputer> GetComputers()
		{
			try
			{
				// ToArray runs the query inside the try, so SQLite errors are logged before they
				// are rethrown.
				return _connection.Table<CustomDiveComputer>().ToArray();
			}
			catch (SQLiteException ex)
			{
				LogManager.Trace("SQLite Exception " + ex.Message, LogManager.LOGLEVEL.ERROR);
				throw;
			}
		}

		public CustomDiveComputerModel GetByConnectionId(string ConnectionId)
		{
			try
			{
				// Two-step lookup. It returns null when no mapping exists, and also when the
				// mapped serial number has no row.
				IdToDiveComputer idToDiveComputer = _connection.Table<IdToDiveComputer>().FirstOrDefault((IdToDiveComputer idTDc) => idTDc.DiveComputerConnectionId == ConnectionId);
				if (idToDiveComputer == null)
				{
					return null;
				}
				return GetBySerialNumber(idToDiveComputer.SerialNumber);
			}
			catch (SQLiteException ex)
			{
				LogManager.Trace("SQLite Exception " + ex.Message, LogManager.LOGLEVEL.ERROR);
				throw;
			}
		}

		public CustomDiveComputerModel GetBySerialNumber(long SerialNumber)
		{
			try
			{
				// Returns null when no row matches; Data deserialises the JSON on first access.
				return _connection.Table<CustomDiveComputer>().FirstOrDefault((CustomDiveComputer dc) => dc.SerialNumber == SerialNumber)?.Data;
			}
			catch (SQLiteException ex)
			{
				LogManager.Trace("SQLite Exception " + ex.Message, LogManager.LOGLEVEL.ERROR);
				throw;
			}
		}

		public void AddOrUpdate(long serialNumber, CustomDiveComputerModel computer)
		{
			// InsertOrReplace replaces the whole row with the same serial number, so an update
			// also resets UpdateTime and Version.
			_connection.InsertOrReplace(new CustomDiveComputer
			{
				UpdateTime = DateTimeNow(),
				SerialNumber = serialNumber,
				Version = _dbVersion,
				JsonData = computer.ToJson(false)
			});
			// Raised only after the write has returned without throwing.
			onAddOrUpdate?.Invoke(computer);
		}
	}
}
