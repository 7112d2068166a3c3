/*
 * Contract for an asynchronous server call returning a result of type T.
 */
using System.Threading.Tasks;

namespace quaritor.Neptune.Integrations.Sync
{
	public interface IServerInvoker
	{
		Task<T> Invoke<T>();
	}
}
