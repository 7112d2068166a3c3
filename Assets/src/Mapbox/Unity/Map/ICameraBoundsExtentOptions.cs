/*
 * Tile provider options for camera-bounds extents, applied through SetOptions.
 */
namespace Mapbox.Unity.Map
{
    public interface ICameraBoundsExtentOptions : ITileProviderOptions
    {
        void SetOptions();
    }
}
