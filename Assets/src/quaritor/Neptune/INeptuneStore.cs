namespace quaritor.Neptune
{
	/// <summary>
	/// A store that a pipeline reads from and writes to: get, commit, delete and list ids.
	/// </summary>
	public interface INeptuneStore : ICommit, IGet, IDelete, IGetNIds
	{
	}
}
