/*
 * Requests a URI and delivers the Response to a callback; the timeout defaults to 10.
 */
using Mapbox.Map;
using System;
namespace Mapbox.Platform
{
	public interface IFileSource
	{
		IAsyncRequest Request(string uri, Action<Response> callback, int timeout = 10, CanonicalTileId tileId = default(CanonicalTileId), string tilesetId = null);
	}
}
