/*
 * Anything that can produce its own request URL.
 */
namespace Mapbox.Platform
{
	public interface IResource
	{
		string GetUrl();
	}
}
