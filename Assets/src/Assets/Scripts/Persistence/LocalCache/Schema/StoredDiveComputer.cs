/*
 * SQLite row, keyed by serial number, holding a stored dive computer as JSON text.
 */
using SQLite;

namespace Assets.Scripts.Persistence.LocalCache.Schema
{
	public class StoredDiveComputer
	{
		[PrimaryKey]
		[Unique]
		public long SerialNumber { get; set; }

		public uint Version { get; set; }

		public string JsonData { get; set; }
	}
}
