/*
 * Contract for asynchronously fetching items by string id, returning a typed StoreResult.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace quaritor.Neptune
{
	public interface IGet
	{
		Task<StoreResult<T>> GetAsync<T>(List<string> ids, params object[] otherData);
	}
}
