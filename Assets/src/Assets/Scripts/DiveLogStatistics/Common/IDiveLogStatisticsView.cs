/*
 * Is the screen side of dive log statistics. The controller sets it up once through Initialize,
 * then renders each window model and checks whether it is shown.
 */
using System.Collections.Generic;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.UI.ViewState;

namespace Assets.Scripts.DiveLogStatistics.Common
{
    /// <summary>
    /// The statistics screen that DiveLogStatisticsController fills.
    /// </summary>
    public interface IDiveLogStatisticsView
    {
        /// <summary>
        /// Hands the view its category keys, the controller to call back, the local cache and the
        /// selection state.
        /// </summary>
        void Initialize(List<string> categoryOptionKeys, DiveLogStatisticsController controller,
            ILocalCache localCache, SelectionState selectionState);

        void Render(DiveLogStatisticsWindowModel model);

        bool IsVisible();
    }
}
