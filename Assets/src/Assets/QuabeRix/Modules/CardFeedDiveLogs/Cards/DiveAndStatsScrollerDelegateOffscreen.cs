using EnhancedUI.EnhancedScroller;
using System;
using Assets.QuabeRix.Modules.CardFeedDiveLogs.View;
using UnityEngine;
using Assets.Scripts.DiveLog.DataModel;

namespace Assets.QuabeRix.Modules.CardFeedDiveLogs.Cards
{
	/// <summary>
	/// This is a simple delegate for creating an EnhancedScroller with several types of cards
	/// (dive cards, period stats cards, lifetime stats cards and message cards).
	/// </summary>
	public class DiveAndStatsScrollerDelegateOffscreen : IEnhancedScrollerDelegate
	{
		/// <summary>
		/// Prefabs are used only to read card heights and as templates for recycled cell views.
		/// </summary>
		private readonly DiveCardViewComponentOffScreen         _diveCardPrefab;
		private readonly DiveCardPeriodStatsViewComponentOffScreen _periodStatsCardPeriodPrefab;
		private readonly LifeTimeStatsCardViewComponent         _lifetimeStatsCardPrefab;
		private readonly MessageCardViewComponent               _messageCardPrefab;
		private readonly Action<string>						    _onOpenCardAction;
		private readonly Action								    _onOpenStatsCardAction;
		private readonly Action<string, DiveCardViewComponentOffScreen>	_requestDiveGraphAction;

		private ICardDecider _cardDecider;
		private string       _filterText;

		public DiveAndStatsScrollerDelegateOffscreen(DiveCardViewComponentOffScreen diveCardPrefab, DiveCardPeriodStatsViewComponentOffScreen periodStatsCardPeriodPrefab, LifeTimeStatsCardViewComponent lifetimeStatsCardPrefab, MessageCardViewComponent messageCardPrefab, ICardDecider cardDecider,
                                                     Action<string, DiveCardViewComponentOffScreen> requestDiveGraphAction, Action<string> onOpenCardAction, Action onOpenStatsCardAction)
		{
			_diveCardPrefab = diveCardPrefab;
			_onOpenCardAction = onOpenCardAction;
			_onOpenStatsCardAction = onOpenStatsCardAction;
			_messageCardPrefab = messageCardPrefab;
			_lifetimeStatsCardPrefab = lifetimeStatsCardPrefab;
			_periodStatsCardPeriodPrefab = periodStatsCardPeriodPrefab;

			_cardDecider = cardDecider;
			_requestDiveGraphAction = requestDiveGraphAction;

			// initialize the card decider, this is then going to be used to specify which cards to create
			_cardDecider.Initialize();
		}

		#region IEnhancedScrollerDelegate Members

		/// <summary>
		/// The decider owns the card list, so the cell count and the card types always come from
		/// the same map.
		/// </summary>
		public int GetNumberOfCells(EnhancedScroller scroller)
		{
			return _cardDecider.GetNumberOfCells( scroller );
		}

		/// <summary>
		/// Unknown card types fall back to the dive card height, so the scroller still gets a
		/// positive size.
		/// </summary>
		public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
		{
			switch (_cardDecider.GetCardType(dataIndex))
			{
				case CardDataType.DiveCard:
					return _diveCardPrefab.Height;
				case CardDataType.PeriodStatsCard:
					return _periodStatsCardPeriodPrefab.Height;
				case CardDataType.LifetimeStatsCard:
					return _lifetimeStatsCardPrefab.Height;
				case CardDataType.MessageCard:
					return _messageCardPrefab.Height;
				default:
					return _diveCardPrefab.Height;
			}
		}

		/// <summary>
		///     triggers the re-building of the card map
		/// </summary>
		public void RebuildMap()
		{
			_cardDecider.RebuildMap();
		}

		/// <summary>
		/// Cell views are recycled, so click listeners are cleared before adding new ones.
		/// Otherwise one tap would fire the actions of every dive the view showed before. Returns
		/// null when the model matches no known card type.
		/// </summary>
		public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
		{
			var cardModel = _cardDecider.GetCardData(cellIndex);

			var diveCardViewModel = cardModel as DiveCardViewModel;
			if (diveCardViewModel != null)
			{
				// The result can be null if the recycled view is not of the expected type. Hence
				// the null-conditional calls.
				var diveCardComponent = scroller.GetCellView( _diveCardPrefab ) as DiveCardViewComponentOffScreen;
				diveCardComponent?.MainButton.onClick.RemoveAllListeners();
				diveCardComponent?.MainButton.onClick.AddListener(() => _onOpenCardAction.Invoke(diveCardViewModel.DiveId));
				PopulateDiveCardComponent(diveCardComponent, diveCardViewModel);
				return diveCardComponent;
			}

			var statsCardViewModel = cardModel as PeriodStatsCardViewModel;
			if (statsCardViewModel != null)
			{
				var periodStatsCardComponent = scroller.GetCellView( _periodStatsCardPeriodPrefab ) as DiveCardPeriodStatsViewComponentOffScreen;
				PopulateStatsCardComponent(periodStatsCardComponent, statsCardViewModel);
				return periodStatsCardComponent;
			}

			var lifetimeStatsCardViewModel = cardModel as LifetimeStatsCardViewModel;
			if (lifetimeStatsCardViewModel != null)
			{
				var lifetimeStatsCardComponent = scroller.GetCellView( _lifetimeStatsCardPrefab ) as LifeTimeStatsCardViewComponent;
				lifetimeStatsCardComponent?.SetData(lifetimeStatsCardViewModel);
				lifetimeStatsCardComponent.MainButton.onClick.RemoveAllListeners();
				lifetimeStatsCardComponent.MainButton.onClick.AddListener(() => _onOpenStatsCardAction.Invoke());

				return lifetimeStatsCardComponent;
			}

			var messageCardViewModel = cardModel as MessageCardViewModel;
			if (messageCardViewModel != null)
			{
				var messageCardComponent = scroller.GetCellView( _messageCardPrefab ) as MessageCardViewComponent;
				messageCardComponent?.SetData(messageCardViewModel);
				return messageCardComponent;
			}

			return null;
		}

		#endregion

		/// <summary>
		///     populates the period stats and send them to the component
		/// </summary>
		/// <param name="periodStatsCardPeriodComponent"> </param>
		/// <param name="viewsCardViewModel"> </param>
		private void PopulateStatsCardComponent(DiveCardPeriodStatsViewComponentOffScreen periodStatsCardPeriodComponent, PeriodStatsCardViewModel viewsCardViewModel)
		{
			periodStatsCardPeriodComponent?.SetData(viewsCardViewModel);
		}

		/// <summary>
		/// Populate the data for the dive card with all minor stats and request populating the more handheavy dive profile
		/// </summary>
		/// <param name="diveCardComponentOffScreen">off screen dive card component</param>
		/// <param name="diveCardViewModel"></param>
		private async void PopulateDiveCardComponent(DiveCardViewComponentOffScreen diveCardComponentOffScreen, DiveCardViewModel diveCardViewModel)
		{
			// populate the card with data, except the dive profile
			await new WaitForUpdate();
			diveCardComponentOffScreen.SetData(diveCardViewModel);
			// request data for the dive profile
			_requestDiveGraphAction.Invoke(diveCardViewModel.DiveId, diveCardComponentOffScreen);
		}

		/// <summary>
		/// Rebuilds all dive cards in the feed with the provided filter function.
		/// </summary>
		/// <param name="filterFunc"></param>
		/// <param name="filterText"></param>
		public void UpdateFilter(Func<DiveLog, bool> filterFunc, string filterText)
		{
			_cardDecider.UpdateFilter(filterFunc, filterText);
			_cardDecider.RebuildMap();
		}
	}
}
