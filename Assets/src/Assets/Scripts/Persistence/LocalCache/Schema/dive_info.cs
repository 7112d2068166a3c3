/*
 * sqlite-net row of user-entered dive annotations with an auto-increment id, holding text fields
 * and integer choice fields, and everEdited to tell whether any annotation is set.
 */
using SQLite;

namespace Assets.Scripts.Persistence.LocalCache.Schema
{
  public class dive_info
	{
		[PrimaryKey, AutoIncrement]
		public int id { get; set; }
		/// <summary>
		/// Unique makes sqlite-net index diveId so that no two rows share it; inserting a second
		/// row with the same diveId fails.
		/// </summary>
		[Unique]
		public long diveId { get; set; }
		public string date { get; set; }
		public string location { get; set; }
		public string site { get; set; }
		public string buddy { get; set; }
		public int environment { get; set; }
		public int platform { get; set; }
		public int dress { get; set; }
		public int apparatus { get; set; }
		public int breathingGas { get; set; }
		public int decompression { get; set; }
		public int thermalComfort { get; set; }
		public int workload { get; set; }
		public int problems { get; set; }
		public int equipmentMalfunctions { get; set; }
		public int anySymptoms { get; set; }
		public int exposureToAltitude { get; set; }
		public string custom1 { get; set; }
		public string custom2 { get; set; }
		public string custom3 { get; set; }
		public string notes { get; set; }
		public int timestamp { get; set; }

		/// <summary>
		/// True when any text annotation is non-empty or any choice field is nonzero. id, diveId,
		/// date and timestamp are ignored, so a row with only date and timestamp set returns false,
		/// while setting workload to 2 returns true.
		/// </summary>
		public bool everEdited()
		{
			return !string.IsNullOrEmpty(location) || !string.IsNullOrEmpty(site) || !string.IsNullOrEmpty(buddy)
				|| !string.IsNullOrEmpty(custom1) || !string.IsNullOrEmpty(custom2) || !string.IsNullOrEmpty(custom3) || !string.IsNullOrEmpty(notes)
				|| environment != 0 || platform != 0 || dress != 0 || apparatus != 0 || breathingGas != 0 || decompression != 0
				|| thermalComfort != 0 || workload != 0 || problems != 0 || equipmentMalfunctions != 0 || anySymptoms != 0 || exposureToAltitude != 0;
		}
	}
}
