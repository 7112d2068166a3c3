/*
 * Keeps the scale of the UI canvases in step with the screen DPI and runs the DPI hotkeys. Init is
 * called once with the autocomplete controller. It waits a frame, subscribes ChangeScaleFactor to
 * DPISettings.DpiChanged, creates the hotkey commander and requests a first DPI update. Update
 * does nothing until Init finishes. After that, a change in resolution or DPI is recorded, and the
 * refresh waits for the first frame with no further change. ChangeScaleFactor applies
 * ScreenDPIPref to the two serialized canvases, the autocomplete canvas and any canvases
 * registered through AddCanvas.
 */
using System;
using System.Collections.Generic;
using Assets.QuabeRix.Modules.HotkeyCommander;
using QuabeRix.Modules.AutoComplete;
using UnityEngine;

namespace Assets.Scripts {
    public class ApplicationWatchDog : MonoBehaviour {
        [SerializeField] private Canvas _canvas;
        [SerializeField] private Canvas _overlayCanvas;
        private Canvas _autocompleteCanvas;
        /// <summary>
        /// Extra canvases that follow the DPI scale, added and removed at runtime.
        /// </summary>
        private List<Canvas> Canvases = new List<Canvas>();

        private Resolution _resolution;
        private float _lastScreenDPI;
        /// <summary>
        /// Starts true so that the first stable frame after Init also triggers a refresh.
        /// </summary>
        private bool _scheduledResizeUpdate = true;
        private KeyboardHotkeyCommander _hotKeyCommander;
        private bool _isInitialized;

        /// <summary>
        /// As an async void method, Init returns to its caller at the first await, and the caller
        /// cannot observe exceptions thrown after that point.
        /// </summary>
        public async void Init(MainAutoCompleteController mainAutoCompleteController) {
            _autocompleteCanvas = mainAutoCompleteController.GetComponent<Canvas>();

            // The DpiChanged subscription happens only after this frame wait, so DPI changes
            // raised earlier do not reach the canvases.
            await new WaitForUpdate();
            DPISettings.DpiChanged += ChangeScaleFactor;
            _hotKeyCommander = new KeyboardHotkeyCommander(new DPIHotkeyRunner());
            DPISettings.UpdateScreenDPI(); //Initial scale.
            // Set last, so Update starts only once the handler and the hotkey commander exist.
            _isInitialized = true;
        }

        private void Update() {
            if(!_isInitialized) return;

            UpdateDesktopResolution();
            UpdateHotkeyCommander();
        }

        private void UpdateHotkeyCommander() {
            if(_hotKeyCommander == null) return;
            _hotKeyCommander.HotkeyUpdateCheck();
        }

        private void UpdateDesktopResolution() {
            // The resolution starts at 0 by 0, so the first frame always records a change, for
            // example 1920x1080. The next unchanged frame then refreshes. A DPI move from 96 to
            // 96.5 is ignored, while a move from 96 to 98 counts.
            if(_resolution.height != Screen.height || _resolution.width != Screen.width || Mathf.Abs(_lastScreenDPI - Screen.dpi) > 1f) {
                _resolution.width = Screen.width;
                _resolution.height = Screen.height;
                _lastScreenDPI = Screen.dpi;

                //Screen.dpi is not reliable. This must be called to delay the next refresh.
                _scheduledResizeUpdate = true;
            }
            else if(_scheduledResizeUpdate) {
                // The flag is cleared before the update, so each settled change causes a single
                // refresh.
                _scheduledResizeUpdate = false;

                DPISettings.UpdateScreenDPI();
            }
        }

        private void ChangeScaleFactor() {
            _canvas.scaleFactor = DPISettings.ScreenDPIPref;
            _overlayCanvas.scaleFactor = DPISettings.ScreenDPIPref;
            // This canvas is assigned in Init before the handler is subscribed, so it is set
            // whenever the handler runs.
            _autocompleteCanvas.scaleFactor = DPISettings.ScreenDPIPref;

            foreach(var canvas in Canvases) {
                canvas.scaleFactor = DPISettings.ScreenDPIPref;
            }

            // Forces the canvases to recompute layout now instead of waiting until later in the
            // frame.
            Canvas.ForceUpdateCanvases();
        }

        public void AddCanvas(Canvas canvas) {
            if(!Canvases.Contains(canvas)) {
                Canvases.Add(canvas);
                // A new canvas takes the current scale at once, so it matches the others before
                // the next DPI change. Adding a canvas twice does nothing.
                canvas.scaleFactor = DPISettings.ScreenDPIPref;
            }
        }

        public void RemoveCanvas(Canvas canvas) {
            // Removal stops future updates but leaves the canvas's current scale factor unchanged.
            if(Canvases.Contains(canvas)) {
                Canvases.Remove(canvas);
            }
        }
    }
}
