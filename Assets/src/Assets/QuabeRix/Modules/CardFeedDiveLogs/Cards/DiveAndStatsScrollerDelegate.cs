/*
 * Supplies the EnhancedScroller with the card feed: the number of rows, each row's height and a
 * filled, recycled cell view for each row. All data decisions go to an ICardDecider, which holds
 * the ordered card list; this class only maps each card's type to one of its prefabs and wires
 * button clicks to the callbacks passed in. The dive card layout (graph, small or medium) is
 * shared state read by both the height lookup and cell creation, so it is changed through
 * SetDiveCardType, which also rebuilds the decider's map.
 */
using System;
using DiveLogModels;
using EnhancedUI.EnhancedScroller;
using Assets.Scripts.Persistence.LocalCache;
using Assets.QuabeRix.Modules.CardFeedDiveLogs.View;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites;
using QuabeRix.Modules.DiveComputer.Persistence;
using Assets.QuabeRix.Modules.CardFeedDiveLogs.Cards;
using UnityEngine;

namespace Assets.QuabeRix.Modules.CardFeedDiveLogs.Cards
{
    public class DiveAndStatsScrollerDelegate : IEnhancedScrollerDelegate
    {
        private readonly DiveCardViewComponent _diveCardPrefabGraph;
        private readonly DiveCardViewComponent _diveCardPrefabSmall;
        private readonly DiveCardViewComponent _diveCardPrefabMedium;
        private readonly DiveCardPeriodStatsViewComponent _periodStatsCardPeriodPrefab;
        private readonly LifeTimeStatsCardViewComponent _lifetimeStatsCardPrefab;
        private readonly MessageCardViewComponent _messageCardPrefab;
        private readonly NewsCardViewComponent _newsCardPrefab;

        private readonly Action<string> _onOpenCardAction;
        private readonly Action _onOpenStatsCardAction;
        private readonly Action<string, DiveCardViewComponent> _requestDiveGraphAction;

        /// <summary>
        /// Layout used for every dive card row; GetCellViewSize and GetCellView both read it, so
        /// the reported height and the prefab taken come from the same layout.
        /// </summary>
        private DiveCardType _diveCardType = DiveCardType.Medium;

        /// <summary>
        /// Source of the card list, the type code for each index and the view models; this delegate
        /// keeps no card list of its own.
        /// </summary>
        private ICardDecider _cardDecider;
        private string _filterText;

        public DiveAndStatsScrollerDelegate(DiveCardViewComponent diveCardPrefabGraph, DiveCardViewComponent diveCardPrefabSmall, DiveCardViewComponent diveCardPrefabMedium, DiveCardPeriodStatsViewComponent periodStatsCardPeriodPrefab, LifeTimeStatsCardViewComponent lifetimeStatsCardPrefab, MessageCardViewComponent messageCardPrefab, NewsCardViewComponent newsCardPrefab, ICardDecider cardDecider, Action<string, DiveCardViewComponent> requestDiveGraphAction, Action<string> onOpenCardAction, Action onOpenStatsCardAction)
        {
            _diveCardPrefabGraph = diveCardPrefabGraph;
            _diveCardPrefabSmall = diveCardPrefabSmall;
            _diveCardPrefabMedium = diveCardPrefabMedium;
            _onOpenCardAction = onOpenCardAction;
            _onOpenStatsCardAction = onOpenStatsCardAction;
            _messageCardPrefab = messageCardPrefab;
            _lifetimeStatsCardPrefab = lifetimeStatsCardPrefab;
            _periodStatsCardPeriodPrefab = periodStatsCardPeriodPrefab;
            _cardDecider = cardDecider;
            _requestDiveGraphAction = requestDiveGraphAction;
            _newsCardPrefab = newsCardPrefab;
            // The decider is initialized here, once, before any scroller query reaches it.
            _cardDecider.Initialize();
        }

        #region IEnhancedScrollerDelegate

        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return _cardDecider.GetNumberOfCells(scroller);
        }

        /// <summary>
        /// Height comes from the prefab matching the card type at dataIndex, e.g. a dive card with
        /// the Small layout returns the small prefab's Height; a dive layout that matches no case
        /// breaks out, and it and any unknown type code land on the 200 fallback.
        /// </summary>
        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            switch(_cardDecider.GetCardType(dataIndex))
            {
                case CardDataType.DiveCard:
                    switch (_diveCardType)
                    {
                        case DiveCardType.Graph: return _diveCardPrefabGraph.Height;
                        case DiveCardType.Small: return _diveCardPrefabSmall.Height;
                        case DiveCardType.Medium: return _diveCardPrefabMedium.Height;
                    }
                    break;
                case CardDataType.PeriodStatsCard:
                    return _periodStatsCardPeriodPrefab.Height;
                case CardDataType.LifetimeStatsCard:
                    return _lifetimeStatsCardPrefab.Height;
                case CardDataType.MessageCard:
                    return _messageCardPrefab.Height;
                case CardDataType.NewsCard:
                    return _newsCardPrefab.Height;
            }
            return 200f;
        }

        public void RebuildMap()
        {
            _cardDecider.RebuildMap();
        }

        /// <summary>
        /// Asks the decider for a view model at cellIndex, takes a recycled cell view from the
        /// prefab matching the model's runtime type and fills it; a model of no known type yields
        /// null.
        /// </summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            var cardData = _cardDecider.GetCardData(cellIndex);

            if(cardData is DiveCardViewModel diveCardViewModel)
            {
                DiveCardViewComponent diveCard = null;
                switch (_diveCardType)
                {
                    case DiveCardType.Graph:
                        diveCard = scroller.GetCellView(_diveCardPrefabGraph) as DiveCardViewComponent;
                        break;
                    case DiveCardType.Small:
                        diveCard = scroller.GetCellView(_diveCardPrefabSmall) as DiveCardViewComponent;
                        break;
                    case DiveCardType.Medium:
                        diveCard = scroller.GetCellView(_diveCardPrefabMedium) as DiveCardViewComponent;
                        break;
                }

                // Listeners are cleared before one is added because the scroller reuses cell
                // views; without this a recycled card would keep the handlers of every dive it had
                // shown before.
                diveCard?.MainButton.onClick.RemoveAllListeners();
                diveCard?.MainButton.onClick.AddListener(() =>
                {
                    _onOpenCardAction.Invoke(diveCardViewModel.DiveId);
                });

                // Not awaited: the view goes back to the scroller at once and is filled after the
                // next update.
                PopulateDiveCardComponent(diveCard, diveCardViewModel);

                return diveCard;
            }
            else if(cardData is PeriodStatsCardViewModel statsCardViewModel)
            {
                var statsCard = scroller.GetCellView(_periodStatsCardPeriodPrefab) as DiveCardPeriodStatsViewComponent;
                PopulateStatsCardComponent(statsCard, statsCardViewModel);

                return statsCard;
            }
            else if (cardData is LifetimeStatsCardViewModel lifetimeStatsCardViewModel)
            {
                var lifeTimeStatsCard = scroller.GetCellView(_lifetimeStatsCardPrefab) as LifeTimeStatsCardViewComponent;
                lifeTimeStatsCard?.SetData(lifetimeStatsCardViewModel);

                // Same clear-then-add as for dive cards, so a recycled stats card keeps a single
                // handler that invokes the stats callback.
                lifeTimeStatsCard.MainButton.onClick.RemoveAllListeners();
                lifeTimeStatsCard.MainButton.onClick.AddListener(() =>
                {
                    _onOpenStatsCardAction.Invoke();
                });

                return lifeTimeStatsCard;
            }
            else if(cardData is MessageCardViewModel messageCardViewModel)
            {
                var messageCard = scroller.GetCellView(_messageCardPrefab) as MessageCardViewComponent;
                messageCard?.SetData(messageCardViewModel);
                return messageCard;
            }
            else if (cardData is NewsCardViewModel newsCardViewModel)
            {
                var newsCard = scroller.GetCellView(_newsCardPrefab) as NewsCardViewComponent;
                newsCard?.SetData(newsCardViewModel);
                return newsCard;
            }

            return null;
        }

        #endregion IEnhancedScrollerDelegate

        private void PopulateStatsCardComponent(DiveCardPeriodStatsViewComponent periodStatsCardPeriodComponent, PeriodStatsCardViewModel viewsCardViewModel)
        {
            periodStatsCardPeriodComponent?.SetData(viewsCardViewModel);
        }

        /// <summary>
        /// Waits one frame through WaitForUpdate, then sets the card's data and passes its dive ID
        /// together with the component to the graph-request callback.
        /// </summary>
        private async void PopulateDiveCardComponent(DiveCardViewComponent diveCardComponentOffScreen, DiveCardViewModel diveCardViewModel)
        {
            await new WaitForUpdate();
            diveCardComponentOffScreen.SetData(diveCardViewModel);
            _requestDiveGraphAction(diveCardViewModel.DiveId, diveCardComponentOffScreen);
        }
        #region Filter

        /// <summary>
        /// Hands the new filter to the decider and rebuilds its card list straight away, so cell
        /// counts and types reflect the filter on the next scroller query.
        /// </summary>
        public void UpdateFilter(Func<DiveLog, bool> filterFunc, string filterText)
        {
            _cardDecider.UpdateFilter(filterFunc, filterText);
            _cardDecider.RebuildMap();
        }

        #endregion Filter

        /// <summary>
        /// The map is rebuilt after the layout changes; from the next query every dive card row
        /// uses the new layout's prefab and height.
        /// </summary>
        internal void SetDiveCardType(DiveCardType type)
        {
            _diveCardType = type;
            _cardDecider.RebuildMap();
        }
    }
}
