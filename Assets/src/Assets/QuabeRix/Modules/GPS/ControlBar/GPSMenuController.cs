/*
 * Routes control-bar button presses either to overlay toggling or to the zoom, terrain and
 * center-on-user callbacks handed in through Init. Init must run first: it stores the callbacks,
 * picks the desktop bar as the platform bar and hides the mobile bar, then gives the overlay
 * controller that bar's reset method. Every desktop press first closes all overlays and resets the
 * desktop bar's buttons, then acts on the button index. Other classes use the public methods to
 * open overlay 0, close everything, or ask whether an overlay is open.
 */
using System;
using Assets.QuabeRix.TELBETEC.ControlBar;
using Assets.QuabeRix.Modules.GPS.Views.ControlBar;
using UnityEngine;
using System.Collections.Generic;
using Assets.QuabeRix.Modules.GPS.Models;
using Assets.QuabeRix.Modules.GPS.Utils;

namespace Assets.QuabeRix.Modules.GPS.ControlBar
{
    public class GPSMenuController : MonoBehaviour
    {
        [SerializeField]
        private GPSControlBar _desktopControlBar;
        [SerializeField]
        private GPSControlBar _mobileControlBar;
        [SerializeField]
        private TELBETEC_OverlayController _overlayController;

        /// <summary>
        /// Stays null until Init runs SetControlBarForPlatform, so ForceChangeStateOfOverlayByIndex
        /// must not be called before Init.
        /// </summary>
        private GPSControlBar _platformControlBar;
        private Action<bool> _zoomAction;
        private Action _toggleTerrainAction;
        private Action _centerOnUserLocationAction;

        public void Init(Action<bool>zoomAction, Action toggleTerrain, Action centerOnUserLocation)
        {
            _zoomAction = zoomAction;
            _centerOnUserLocationAction = centerOnUserLocation;
            _toggleTerrainAction = toggleTerrain;
           
            SetControlBarForPlatform();

            // This must come after SetControlBarForPlatform, because building a delegate from a
            // method on a null _platformControlBar would throw.
            _overlayController.Init(_platformControlBar.ResetButtonStates);
        }

        /// <summary>
        /// The desktop bar is always the one chosen here. Its presses go to DesktopButtonPressed,
        /// and the mobile bar's GameObject is deactivated.
        /// </summary>
        private void SetControlBarForPlatform()
		{
			_desktopControlBar.Init(DesktopButtonPressed);

			_platformControlBar = _desktopControlBar;
			_mobileControlBar.gameObject.SetActive(false);
		}

        private void MobileButtonPressed(int buttonIndex, bool toOn)
        {
            CloseAllOverlays();
            switch (buttonIndex)
            {
                case 0:
                    _overlayController.BackButtonPressed();
                    break;
                case 1:
                    _overlayController.ToggleOverlayByIndex(buttonIndex -1, toOn);
                    _platformControlBar.SetButtonActive(buttonIndex);
                    break;
                case 2:
                    _toggleTerrainAction?.Invoke();
                    break;
                case 3:
                    _centerOnUserLocationAction?.Invoke();
                    break;
            }
        }

        /// <summary>
        /// Index 0 toggles overlay 0 using the button's toOn state, 1 toggles terrain, and 2 and 3
        /// call the zoom callback with true and false. Any other index only closes the overlays.
        /// </summary>
        private void DesktopButtonPressed(int buttonIndex, bool toOn)
        {
            CloseAllOverlays();
            switch (buttonIndex)
            {
                case 0:
                    ForceChangeStateOfOverlayByIndex(buttonIndex, toOn);
                    break;
                case 1:
                    _toggleTerrainAction?.Invoke();
                    break;
                case 2:
                    _zoomAction?.Invoke(true);
                    break;
                case 3:
                    _zoomAction?.Invoke(false);
                    break;
            }
        }

        /// <summary>
        /// Toggles the overlay at this index and marks the bar button with the same index as
        /// active. The waypoint-group controller calls it with (0, true) to open overlay 0.
        /// </summary>
        public void ForceChangeStateOfOverlayByIndex(int buttonIndex, bool toOn)
        {
            _overlayController.ToggleOverlayByIndex(buttonIndex,toOn);
            _platformControlBar.SetButtonActive(buttonIndex);
        }

        public bool HasAnOverlayOpen()
        {
            return _overlayController.HasOverlayOpen();
        }

        /// <summary>
        /// Resets the desktop bar's button states first, then switches every overlay off.
        /// </summary>
        public void CloseAllOverlays()
        {
            _desktopControlBar.ResetButtonStates();
            _overlayController.ToggleAllOverlaysOff();
        }

        /// <summary>
        /// Opens overlay 0 only when no overlay is open and no waypoint passes CanDisplayWaypoint.
        /// For example, three waypoints that all fail the check open the panel, and so does an
        /// empty list. A null list would throw inside the foreach.
        /// </summary>
        public void ForcePanelOpenIfNoWaypointDataPresent(List<GPSWaypoint> waypoints)
        {
            if (HasAnOverlayOpen()) { return; }
            foreach (var item in waypoints)
            {
                if (GPSWaypointHelperUtil.CanDisplayWaypoint(item)) { return; }
            }

            ForceChangeStateOfOverlayByIndex(0, true);
        }
    }
}
