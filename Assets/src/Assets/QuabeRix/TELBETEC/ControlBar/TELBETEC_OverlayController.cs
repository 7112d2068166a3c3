/*
 * Opens menu overlays one at a time from a serialized set. Each overlay is wired to
 * ToggleOverlayByIndex, which closes every overlay and then optionally opens one. Each close-all
 * reports to the callback given to Init. Escape or BackButtonPressed closes any open overlays
 * first, and otherwise raises the static back event.
 */
using Assets.QuabeRix.TELBETEC.Overlays;
using Castle.Core.Internal;
using System;
using UnityEngine;

namespace Assets.QuabeRix.TELBETEC.ControlBar
{
    public class TELBETEC_OverlayController : MonoBehaviour
    {
        /// <summary>
        /// The event is static, so it is shared by every instance. It is raised only when back or
        /// Escape arrives with no overlay open.
        /// </summary>
        public static event Action OverlayControllerBackButtonPressed = null;

        [SerializeField] private TELBETEC_MenuOverlay[] _menuOverlays = null;

        private Action _allOverlaysClosedCallback = null;

        public void Init(Action allOverlaysClosedCallback)
        {
            gameObject.SetActive(true);
            // The close callback is stored last, so this first close-all does not report to it.
            CloseAllOverlays();
            InitializeMenuOverlayToggles();
            _allOverlaysClosedCallback = allOverlaysClosedCallback;
        }

        private void InitializeMenuOverlayToggles()
        {
            for(int i = 0; i < _menuOverlays.Length; i++)
            {
                _menuOverlays[i].Init(i, ToggleOverlayByIndex);
            }
        }

        public void ToggleOverlayByIndex(int overlayIndex, bool toOn)
        {
            bool hasOverlayOpen = HasOverlayOpen();
            // Closing all also invokes the all-closed callback, even when another overlay opens
            // right after.
            CloseAllOverlays();

            if(toOn == true)
            {
                // Animates only when nothing was open before, so switching from overlay 0 to
                // overlay 1 opens overlay 1 instantly.
                _menuOverlays[overlayIndex].OpenOverlay(!hasOverlayOpen);
            }
        }

        public void CloseAllOverlays()
        {
            if(_menuOverlays.IsNullOrEmpty() == true)
            {
                return;
            }
            for (int i = 0; i < _menuOverlays.Length; i++)
            {
                // Closing without notify keeps overlays from calling back into
                // ToggleOverlayByIndex, which would close them all again.
                _menuOverlays[i].CloseOverlay(false);
            }

            _allOverlaysClosedCallback?.Invoke();
        }

        public bool HasOverlayOpen()
        {
            foreach(var overlay in _menuOverlays)
            {
                // activeInHierarchy also reads false while this controller's own object is
                // inactive.
                if(overlay.gameObject.activeInHierarchy == true)
                {
                    return true;
                }
            }

            return false;
        }

        private void Update()
        {
            if (!Input.GetKeyDown(KeyCode.Escape))
            {
                return;
            }

            BackButtonPressed();
        }

        public void BackButtonPressed()
        {
            if (HasOverlayOpen() == true)
            {
                CloseAllOverlays();
                return;
            }

            OverlayControllerBackButtonPressed?.Invoke();
        }
    }
}
