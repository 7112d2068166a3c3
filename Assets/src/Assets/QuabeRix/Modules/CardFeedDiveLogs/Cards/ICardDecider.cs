using System;
using DiveLogModels;
using EnhancedUI.EnhancedScroller;

namespace Assets.QuabeRix.Modules.CardFeedDiveLogs.Cards
{
    /// <summary>
    /// Decides which cards the dive feed shows and in which order.
    /// </summary>
    public interface ICardDecider
    {
        void Initialize();
        void RebuildMap();
        void UpdateFilter(Func<DiveLog, bool> filterFunc, string filterText);
        ICardViewModel GetCardData(int cellIndex);
        int GetNumberOfCells(EnhancedScroller scroller);
        int GetCardType(int dataIndex);
    }
}
