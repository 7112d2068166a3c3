/*
 * Byte-sized enum naming a store operation: none, get, commit or delete.
 */
namespace quaritor.Neptune
{
	public enum ActionType : byte
	{
		None,
		Get,
		Commit,
		Delete
	}
}
