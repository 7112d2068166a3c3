/*
 * Contract for a panel that receives the local dive cache and the current selection state.
 */
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.UI.ViewState;

namespace Assets.Scripts.PanelInterfaces
{
  public interface IDiveDisplayPanel
  {
    void SetDiveCacheAndSelectionState(ILocalCache localCache, SelectionState selectionState);
  }
}
