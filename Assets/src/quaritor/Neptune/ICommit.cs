/*
 * Contract for asynchronously committing a list of items, returning a typed StoreResult.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace quaritor.Neptune
{
	public interface ICommit
	{
		Task<StoreResult<T>> CommitAsync<T>(List<T> items, params object[] otherData);
	}
}
