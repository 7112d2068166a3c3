/*
 * Contract for an object carrying a settable string identifier, NId.
 */
namespace quaritor.Neptune
{
	public interface INeptuneId
	{
		string NId { get; set; }
	}
}
