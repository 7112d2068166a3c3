using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites;

namespace Assets.Scripts.PanelInterfaces
{
  /// <summary>
  /// A details panel that looks up the dive sites of the dives it shows.
  /// </summary>
  public interface INeedTheDiveSiteRepository
  {
    void SetDiveSiteRepository(DiveSiteRepository diveSiteRepository);
  }
}
