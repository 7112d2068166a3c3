/*
 * Imagery layer settings: source type, retina, compression and mipmaps, each settable alone or all
 * together through SetProperties.
 */
namespace Mapbox.Unity.Map
{
	public interface IImageryLayer : ILayer
	{
		ImagerySourceType LayerSource { get; }
		void SetLayerSource(ImagerySourceType imageSource);
		void UseRetina(bool useRetina);
		void UseCompression(bool useCompression);
		void UseMipMap(bool useMipMap);
		void SetProperties(ImagerySourceType imageSource, bool useRetina, bool useCompression, bool useMipMap);
	}
}
