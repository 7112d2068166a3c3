/*
 * Switches between the waypoint-group display and the other canvas windows on mobile, and forces
 * landscape orientation while the display is open. Init initializes the display controller and its
 * safe area, subscribes Close and Open to two static events, and then closes so the view starts
 * hidden. While the view is open, Update polls for a landscape shift, and the orientation-updated
 * event reapplies the safe area. Close drops that subscription and returns from landscape mode.
 */
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.UI.DeviceCommunication;
using Assets.Scripts.UI.ViewState;
using Assets.QuabeRix.TELBETEC.ControlBar;
using Assets.QuabeRix.TELBETEC.Helpers;
using UnityEngine;

namespace Assets.QuabeRix.Modules.GPS.WaypointGroups.Views.Menus
{
	internal class GPSMobileWaypointGroupMenuView : MonoBehaviour
	{
		[SerializeField]
		private GPSWaypointGroupDisplayController _waypointGroupDisplayController;
		[SerializeField]
		private GameObject _canvasWindows;

		/// <summary>
		/// Taken from the display controller's GameObject during Init; Open and UpdateSafeArea
		/// depend on it.
		/// </summary>
		private TELBETEC_MobileSafeArea _safeArea;

		public void Init(ILocalCache localCache, SelectionState selectionState)
		{
			_waypointGroupDisplayController.Init(localCache, selectionState);
			_safeArea = _waypointGroupDisplayController.GetComponent<TELBETEC_MobileSafeArea>();
			_safeArea.Init();

			// Both subscriptions are static and are removed only in OnDestroy, so calling Init twice
			// would register Open and Close twice.
			TELBETEC_OverlayController.OverlayControllerBackButtonPressed += Close;
			DiveComputerPanelController.OpenTheWaypointGroupMenuBecauseThisUICrapIsNestedSoFnDeepAndTheresNoBetterWayRightNow += Open;

			// Starts hidden, with the other canvas windows shown.
			Close();
		}

		/// <summary>
		/// Landscape mode is set before the display is activated, so that the safe-area update
		/// works on the new layout.
		/// </summary>
		public void Open()
		{
			MobileOrientationSetter.SetLandscapeMode();
			_waypointGroupDisplayController.gameObject.SetActive(true);
			_canvasWindows.gameObject.SetActive(false);
			_safeArea.UpdateSafeArea();
			MobileOrientationSetter.LandscapeOrientationUpdated += UpdateSafeArea;
		}

		/// <summary>
		/// Removing an event handler that is not subscribed is a no-op in C#, so calling Close
		/// while already closed is harmless.
		/// </summary>
		public void Close()
		{
			_waypointGroupDisplayController.gameObject.SetActive(false);
			_canvasWindows.gameObject.SetActive(true);
			MobileOrientationSetter.LandscapeOrientationUpdated -= UpdateSafeArea;
			MobileOrientationSetter.ReturnFromLandscapeMode();
		}

		/// <summary>
		/// Polls for orientation changes only while the display object is active in the hierarchy.
		/// </summary>
		private void Update()
		{
			if (!_waypointGroupDisplayController.gameObject.activeInHierarchy){ return; }
			MobileOrientationSetter.CheckForLandscapeTypeShift();
		}

		private void UpdateSafeArea()
		{
			_safeArea.UpdateSafeArea();
		}

		/// <summary>
		/// Drops all three static subscriptions so that the events no longer reach a destroyed
		/// object.
		/// </summary>
		private void OnDestroy()
		{
			TELBETEC_OverlayController.OverlayControllerBackButtonPressed -= Close;
			DiveComputerPanelController.OpenTheWaypointGroupMenuBecauseThisUICrapIsNestedSoFnDeepAndTheresNoBetterWayRightNow -= Open;
			MobileOrientationSetter.LandscapeOrientationUpdated -= UpdateSafeArea;
		}
	}
}
