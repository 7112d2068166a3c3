/*
 * Identified object that also carries a model version and long created and modified timestamps.
 */
namespace quaritor.Neptune
{
	public interface INeptuneObject : INeptuneId
	{
		int ModelVersion { get; set; }

		long CreatedAt { get; set; }

		long ModifiedAt { get; set; }
	}
}
