/*
 * A pending request that can be cancelled and checked for completion.
 */
using Mapbox.Unity.Utilities;

namespace Mapbox.Platform
{
	public interface IAsyncRequest
	{
		bool IsCompleted { get; }
		void Cancel();
		HttpRequestType RequestType { get; }
	}
}
