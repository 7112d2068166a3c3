/*
 * Neptune object extended with deletion and sync timestamps and a TimestampsDelta.
 */
using quaritor.Neptune;

namespace quaritor.Neptune.Integrations.Sync
{
	public interface ISyncableObject : INeptuneObject, INeptuneId
	{
		long DeletedAt { get; set; }

		TimestampsDelta UnixTimeStamps { get; set; }

		long SyncedAt { get; set; }
	}
}
