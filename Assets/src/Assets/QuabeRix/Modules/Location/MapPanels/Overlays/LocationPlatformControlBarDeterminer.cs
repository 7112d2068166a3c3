/*
 * Chooses the panel's control bar: it deactivates the mobile bar and always returns the desktop
 * bar, which the caller then initializes.
 */
using Assets.QuabeRix.Modules.Location.MapUI.ControlBar;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Location.MapPanels.Overlays
{
    class LocationPlatformControlBarDeterminer : MonoBehaviour
    {

        [SerializeField]
        private GPSControlBar _desktopControlBar;

        [SerializeField]
        private GPSControlBar _mobileControlBar;

        public GPSControlBar GetControlBarForPlatform()
        {
            _mobileControlBar.gameObject.SetActive(false);
            return _desktopControlBar;
        }
    }
}
