/*
 * Contract for asynchronously deleting items by string id, returning a typed StoreResult.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace quaritor.Neptune
{
	public interface IDelete
	{
		Task<StoreResult<T>> DeleteAsync<T>(List<string> ids, params object[] otherData);
	}
}
