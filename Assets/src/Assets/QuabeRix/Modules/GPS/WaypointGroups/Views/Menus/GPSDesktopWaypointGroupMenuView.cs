/*
 * Desktop menu that opens and closes the waypoint group display by toggling its GameObject; Init
 * passes the cache and selection state to the controller and hooks Open to a static event, which
 * OnDestroy unhooks.
 */
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.UI.DeviceCommunication;
using Assets.Scripts.UI.GUI.Desktop.HeaderMenu;
using Assets.Scripts.UI.ViewState;
using Assets.QuabeRix.Modules.GPS.WaypointGroups.Views.Menus;
using UnityEngine;

namespace Assets.QuabeRix.Modules.GPS.WaypointGroups.Views.Menus
{
	internal class GPSDesktopWaypointGroupMenuView : MonoBehaviour, IMenuView
	{
		[SerializeField]
		private GPSWaypointGroupDisplayController _waypointGroupDisplayController;

		public void Init(ILocalCache localCache, SelectionState selectionState)
		{
			_waypointGroupDisplayController.Init(localCache, selectionState);
			// Static event, so the menu can be opened from the dive computer panel without holding
			// a reference to it.
			DiveComputerPanelController.OpenTheWaypointGroupMenuBecauseThisUICrapIsNestedSoFnDeepAndTheresNoBetterWayRightNow -= Open;
			// Removing first keeps exactly one subscription if Init runs more than once.
			DiveComputerPanelController.OpenTheWaypointGroupMenuBecauseThisUICrapIsNestedSoFnDeepAndTheresNoBetterWayRightNow += Open;
		}

		public void Open()
		{
			_waypointGroupDisplayController.gameObject.SetActive(true);
		}

		public void Close()
		{
			_waypointGroupDisplayController.gameObject.SetActive(false);
		}

		public bool IsOpen()
		{
			// Reports false after Open if a parent object is inactive.
			return _waypointGroupDisplayController.gameObject.activeInHierarchy;
		}

		private void OnDestroy()
		{
			// Without this the static event would keep calling Open on a destroyed view.
			DiveComputerPanelController.OpenTheWaypointGroupMenuBecauseThisUICrapIsNestedSoFnDeepAndTheresNoBetterWayRightNow -= Open;
		}

	}
}
