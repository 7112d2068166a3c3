/*
 * Redraws a panel component whenever the local dive cache is invalidated, the dive selection
 * changes or global settings or the display language change. SetDiveCacheAndSelectionState must
 * run before any event can arrive. It finds the sibling IWannaViewThisDive component and
 * subscribes the handlers. Every event ends in ReloadDisplay, which shows a dive only when exactly
 * one is selected.
 */
using System.Collections.Generic;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.PanelInterfaces;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.UI.ViewState;
using UnityEngine;

namespace Assets.Scripts
{
	/// <summary>
	/// Base class for all components of dive_display_panel
	/// </summary>
	public class DiveDisplayPanel : MonoBehaviour, IDiveDisplayPanel
	{
		private ILocalCache      _localCache;
		private SelectionState    _selectionState;

		private IWannaViewThisDive _displayPanel;

		// reference to dive cache manager and selection state manager
		public void SetDiveCacheAndSelectionState(ILocalCache localCache, SelectionState selectionState)
		{
			_localCache = localCache;
			_selectionState = selectionState;

			InitializeDisplayPanel();
			// Removing before adding keeps each handler subscribed once when setup runs again with
			// the same cache and selection state. Handlers on objects passed earlier are not
			// removed.
			UnRegisterForDisplayReload();
			RegisterForDisplayReload();
		}

		private void InitializeDisplayPanel()
		{
			if (_displayPanel == null)
			{
				_displayPanel = (IWannaViewThisDive) GetComponent( typeof( IWannaViewThisDive ) );
			}
		}

		private void UnRegisterForDisplayReload()
		{
			_localCache.Invalidated -= OnCacheInvalidated;

			_selectionState.OnDivesSelected -=      OnDivesSelected;
			Settings.SettingsChanged -=           ReloadDisplay;
			Settings.displayLanguageChanged -=    ReloadDisplay;
		}

		private void RegisterForDisplayReload()
		{
			_localCache.Invalidated += OnCacheInvalidated;

			_selectionState.OnDivesSelected +=      OnDivesSelected;
			Settings.SettingsChanged +=           ReloadDisplay;
			Settings.displayLanguageChanged +=    ReloadDisplay;
		}

		/// <summary>
		/// Settings events are static and would keep calling this component after destruction. The
		/// null check skips the removal when setup never ran.
		/// </summary>
		private void OnDestroy()
		{
			if (_localCache != null)
			{
				UnRegisterForDisplayReload();
			}
		}

		private void OnCacheInvalidated(object ignore, InvalidateEvent<string> param)
		{
			ReloadDisplay();
		}

		private void OnDivesSelected(List<string> list)
		{
			ReloadDisplay();
		}

		private void ReloadDisplay()
		{
			// Events that arrive while the GameObject is inactive in the hierarchy are dropped,
			// not queued.
			if ( gameObject.activeInHierarchy )
			{
				// With zero or several dives selected the panel is hidden. With exactly one, its
				// log and raw records are fetched by that id and passed to the panel.
				if ( _selectionState.SelectedDives.Count == 1 )
				{
					DiveLog.DataModel.DiveLog diveLog = _localCache.GetDiveLog( _selectionState.SelectedDives[ 0 ] );
					List<DiveLogRecord> rawRecords = _localCache.GetRawDiveLogRecords(_selectionState.SelectedDives[ 0 ] );
					_displayPanel.DisplayDive( diveLog, rawRecords );
				}
				else
				{
					_displayPanel.HideDisplay();
				}
			}
		}
	}
}
