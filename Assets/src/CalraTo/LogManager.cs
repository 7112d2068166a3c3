namespace CalraTo
{
	/// <summary>
	/// The log manager under the name its newer callers use; it is the global LogManager.
	/// </summary>
	public class LogManager : global::LogManager
	{
	}
}
