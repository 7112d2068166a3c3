/*
 * Common map layer lifecycle: initialise with or without properties, update with new properties,
 * and remove; the layer also exposes its type, active flag and source ID.
 */
namespace Mapbox.Unity.Map
{
    public interface ILayer
    {
        MapLayerType LayerType { get; }
        bool IsLayerActive { get; }
        string LayerSourceId { get; }
        void SetLayerSource(string source);
        void Initialize();
        void Initialize(LayerProperties properties);
        void Update(LayerProperties properties);
        void Remove();
    }
}
