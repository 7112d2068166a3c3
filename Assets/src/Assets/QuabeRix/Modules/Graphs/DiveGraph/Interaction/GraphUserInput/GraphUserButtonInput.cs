/*
 * Turns key presses and on-screen action requests into OxyPlot key-down events. Each frame, Update
 * scans the Unity keys in _keyboardInputs and maps each pressed one to a graph action.
 * HandleInputAction translates that action into an OxyKey and sends it with the currently held
 * modifiers to the OxyplotRenderInterface on the same GameObject.
 */
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender;
using OxyPlot;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphUserInput
{
    internal class GraphUserButtonInput : MonoBehaviour
    {
        // GameObject Dependencies //
        private OxyplotRenderInterface _oxyplotRenderInterface;
        /// <summary>
        /// Only the actions listed here reach the plot; any other action passed to
        /// HandleInputAction is ignored.
        /// </summary>
        private Dictionary<GraphUserInputActions, OxyKey> _oxyActionTranslations = new Dictionary<GraphUserInputActions, OxyKey>()
        {
            { GraphUserInputActions.Reset, OxyKey.Home},
            { GraphUserInputActions.ZoomIn, OxyKey.Add},
            { GraphUserInputActions.ZoomOut, OxyKey.Subtract},
            { GraphUserInputActions.MoveUp, OxyKey.Up},
            { GraphUserInputActions.MoveRight, OxyKey.Right},
            { GraphUserInputActions.MoveDown, OxyKey.Down},
            { GraphUserInputActions.MoveLeft, OxyKey.Left},
        };

        /// <summary>
        /// Several keys share one action, such as PageUp, Plus and KeypadPlus for ZoomIn. Two of
        /// them pressed in the same frame send the action twice.
        /// </summary>
        private Dictionary<KeyCode, GraphUserInputActions> _keyboardInputs = new Dictionary<KeyCode, GraphUserInputActions>()
        {
            { KeyCode.Home, GraphUserInputActions.Reset },
            { KeyCode.A, GraphUserInputActions.Reset},

            { KeyCode.PageUp, GraphUserInputActions.ZoomIn},
            { KeyCode.Plus, GraphUserInputActions.ZoomIn},
            { KeyCode.KeypadPlus, GraphUserInputActions.ZoomIn},

            { KeyCode.PageDown, GraphUserInputActions.ZoomOut},
            { KeyCode.Minus, GraphUserInputActions.ZoomOut},
            { KeyCode.KeypadMinus, GraphUserInputActions.ZoomOut},

            { KeyCode.UpArrow, GraphUserInputActions.MoveUp},
            { KeyCode.RightArrow, GraphUserInputActions.MoveRight},
            { KeyCode.DownArrow, GraphUserInputActions.MoveDown},
            { KeyCode.LeftArrow, GraphUserInputActions.MoveLeft},
        };

        private void Awake()
        {
            // The render interface must sit on this same GameObject, because HandleInputAction
            // uses it without a null check.
            _oxyplotRenderInterface = GetComponent<OxyplotRenderInterface>();
        }

        private void Update()
        {
            HandleKeypresses(); //oxyplot handle the desktop specific behaviours
        }

        private void HandleKeypresses()
        {
            foreach (KeyValuePair<KeyCode, GraphUserInputActions> keyboardInput in _keyboardInputs)
            {
                // GetKeyDown is true only on the frame the key goes down, so holding a key sends
                // one action rather than one per frame.
                if (Input.GetKeyDown(keyboardInput.Key))
                {
                    HandleInputAction(keyboardInput.Value);
                }
            }
        }

        /// <summary>
        /// Public so that callers other than the keyboard scan can feed actions straight in.
        /// </summary>
        public void HandleInputAction(GraphUserInputActions action)
        {
            if (_oxyActionTranslations.ContainsKey(action))
            {
                OxyKey oxyKey = _oxyActionTranslations[action];
                // Modifiers are read at dispatch time. With Control held, Plus arrives as Add with
                // Control instead of plain Add.
                OxyModifierKeys oxyMod = GraphOxyModifierKeys.GetModifierKeys();

                _oxyplotRenderInterface.HandleKeyDown(oxyKey, oxyMod);
            }
        }
    }
}
