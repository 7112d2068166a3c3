using Assets.Scripts.Persistence.LocalCache;

namespace Assets.Scripts.PanelInterfaces
{
  /// <summary>
  /// A details panel that reads more from the local cache than the dives it is handed.
  /// </summary>
  public interface IWantTheCacheForTheseDives
  {
    void SetLocalCache(ILocalCache localCache);
  }
}
