using System.Linq;
using Assets.Scripts.Persistence.LocalCache;

namespace Assets.Scripts.UI.ViewState
{
    /// <summary>
    /// Keeps the selection in step with the local cache: dives that leave the cache (deleted, or
    /// another profile loaded) leave the selection too.
    /// </summary>
    public class SelectionStateController
    {
        private SelectionState _selectionState;
        private ILocalCache _localCache;

        public void Initialize(SelectionState selectionState, ILocalCache localCache)
        {
            _selectionState = selectionState;
            _localCache = localCache;
            _localCache.Invalidated += (sender, invalidateEvent) => DropMissingDives();
        }

        private void DropMissingDives()
        {
            var known = _localCache.GetDiveLogList(null).Select(log => log.GetDiveID()).ToHashSet();
            var kept = _selectionState.SelectedDives.Where(known.Contains).ToList();
            if (kept.Count != _selectionState.SelectedDives.Count)
            {
                _selectionState.SelectedDives = kept;
            }
        }
    }
}
