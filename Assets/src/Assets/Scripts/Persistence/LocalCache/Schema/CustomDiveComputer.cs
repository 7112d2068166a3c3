/*
 * SQLite row for a custom dive computer, keyed by serial number, with its settings held as JSON
 * text.
 */
using SQLite;
using System;
using Newtonsoft.Json;

namespace Assets.Scripts.Persistence.LocalCache.Schema
{
	public class CustomDiveComputer
	{
		[NonSerialized]
		private CustomDiveComputerModel _data;

		[PrimaryKey]
		[Unique]
		public long SerialNumber { get; set; }

		public uint Version { get; set; }

		public DateTime UpdateTime { get; set; }

		public string JsonData { get; set; }

		/// <summary>
		/// Deserialised once and cached, so setting JsonData afterwards does not change what Data
		/// returns.
		/// </summary>
		public CustomDiveComputerModel Data => _data ?? (_data = JsonConvert.DeserializeObject<CustomDiveComputerModel>(JsonData));
	}
}
