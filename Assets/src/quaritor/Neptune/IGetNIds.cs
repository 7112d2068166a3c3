/*
 * Contract that asynchronously returns a list of string NIds for type T.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace quaritor.Neptune
{
	public interface IGetNIds
	{
		Task<List<string>> GetNIds<T>(params object[] otherData);
	}
}
