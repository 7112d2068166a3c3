/*
 * Turns keyboard presses into OxyPlot key events for the plot view on the same GameObject. Each
 * frame, when the view allows input, every key in _keyboardInputs that went down this frame is
 * mapped to an action, the action to an OxyKey, and that key is sent to the view's controller with
 * the modifiers held at that moment. VectrocityModifierKeys builds those modifier flags from
 * Unity's key state, so a held Ctrl turns an Up press into Up with Control.
 */
using System.Collections.Generic;
using Assets.Scripts.Graph.VectrocityOxyplot.PlotView.VectrocityUserInput;
using Assets.Scripts.VectrocityOxyplot.PlotView;
using OxyPlot;
using OxyPlot.Axes;
using UnityEngine;

namespace Assets.Scripts.Graph.VectrocityOxyplot.PloteView.VectrocityUserInput
{
    /// <summary>
    /// RequireComponent keeps a VectrocityPlotView on this GameObject, which Awake relies on when
    /// it caches the view with no null check.
    /// </summary>
    [RequireComponent(typeof(VectrocityPlotView))]
    public class VectrocityGeneralInput : MonoBehaviour
    {
        private VectrocityPlotView _vectrocityPlotView;

        private void Awake()
        {
            _vectrocityPlotView = GetComponent<VectrocityPlotView>();
        }

        private void Update()
        {
            // Polling stops while the view is inactive, has input disabled, or another UI element
            // holds the selection; see CanRenderUserInput.
            if (_vectrocityPlotView.CanRenderUserInput())
            {
                HandleKeypresses();
            }
        }

        /// <summary>
        /// Second step of the translation: an action with no entry here is dropped silently by
        /// HandleInputAction.
        /// </summary>
        private Dictionary<VectrocityInputActions, OxyKey> _oxyActionTranslations = new Dictionary<VectrocityInputActions, OxyKey>()
            {
                { VectrocityInputActions.Reset, OxyKey.Home },
                { VectrocityInputActions.ZoomIn, OxyKey.Add},
                { VectrocityInputActions.ZoomOut, OxyKey.Subtract },
                { VectrocityInputActions.MoveUp, OxyKey.Up },
                { VectrocityInputActions.MoveRight, OxyKey.Right },
                { VectrocityInputActions.MoveDown, OxyKey.Down },
                { VectrocityInputActions.MoveLeft, OxyKey.Left }
            };


        /// <summary>
        /// Several keys may share one action, e.g. Home and A both reset. Every entry is checked
        /// each frame, so pressing Home and A in the same frame sends Reset twice.
        /// </summary>
        private Dictionary<KeyCode, VectrocityInputActions> _keyboardInputs =
            new Dictionary<KeyCode, VectrocityInputActions>
            {
                {KeyCode.Home, VectrocityInputActions.Reset},
                {KeyCode.A, VectrocityInputActions.Reset},
                {KeyCode.PageUp, VectrocityInputActions.ZoomIn},
                {KeyCode.Plus, VectrocityInputActions.ZoomIn},
                {KeyCode.KeypadPlus, VectrocityInputActions.ZoomIn},
                {KeyCode.PageDown, VectrocityInputActions.ZoomOut},
                {KeyCode.Minus, VectrocityInputActions.ZoomOut},
                {KeyCode.KeypadMinus, VectrocityInputActions.ZoomOut},
                {KeyCode.UpArrow, VectrocityInputActions.MoveUp},
                {KeyCode.RightArrow, VectrocityInputActions.MoveRight},
                {KeyCode.DownArrow, VectrocityInputActions.MoveDown},
                {KeyCode.LeftArrow, VectrocityInputActions.MoveLeft}
            };
        
        /// <summary>
        /// Public entry that skips the CanRenderUserInput check made in Update, so a direct caller
        /// sends the key whatever the selection or input state.
        /// </summary>
        public void HandleInputAction(VectrocityInputActions action)
        {
            if (_oxyActionTranslations.ContainsKey(action))
            {
                var oxyKey = _oxyActionTranslations[action];
                // Modifiers are read when the action is sent, not stored with the key press.
                var oxModifierKeys = VectrocityModifierKeys.GetModifierKeys();
                _vectrocityPlotView.ActualController.HandleKeyDown(_vectrocityPlotView, new OxyKeyEventArgs
                {
                    Key = oxyKey,
                    ModifierKeys = oxModifierKeys
                });
            }
        }

        private void HandleKeypresses()
        {
            foreach (var kvp in _keyboardInputs)
            {
                if (Input.GetKeyDown(kvp.Key))
                {
                    HandleInputAction(kvp.Value);
                }
            }
        }
        
    }

    public static class VectrocityModifierKeys
    {
        public static OxyModifierKeys GetModifierKeys()
        {
            // Flags start at None and each held group ORs in its bit; e.g. Left Shift with Right
            // Control gives Control | Shift.
            var returnedOxyModifierKeys = OxyModifierKeys.None;
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                returnedOxyModifierKeys |= OxyModifierKeys.Control;
            }

            if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
            {
                returnedOxyModifierKeys |= OxyModifierKeys.Alt;
            }

            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            {
                returnedOxyModifierKeys |= OxyModifierKeys.Shift;
            }

            // Command and Windows keys both set the Windows flag, so either platform's key gives
            // the same modifier.
            if (Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand) || Input.GetKey(KeyCode.LeftWindows)|| 
                Input.GetKey(KeyCode.RightWindows))
            {
                returnedOxyModifierKeys |= OxyModifierKeys.Windows;
            }

            return returnedOxyModifierKeys;
        }
    }
    
}
