using Assets.QuabeRix.Modules.Graph.DiveGraph.GraphModels;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphUserInput
{
    // This class is meant to regulate whether input events are passed along, and only needed because there
    // are multiple input controller types depending upon the user's target device.
    // Not intended to know about game state - get that in a different way!
    internal class GraphUserInputController : MonoBehaviour
    {
        private GraphUserTouchInput _graphUserTouchInput;
        private GraphUserMouseInput _graphUserMouseInput;

        private GraphInteractionType _graphInteractionType;

        /// <summary>
        /// Both components are looked up on this same object, and either one may be missing.
        /// </summary>
        private void Awake()
        {
            // These next two input types inherit from OxyPlot BaseManipulator, which handles
            // various events that are telegraphed from Unity's input system
            _graphUserTouchInput = GetComponent<GraphUserTouchInput>();
            _graphUserMouseInput = GetComponent<GraphUserMouseInput>();

        }

        private void Update()
        {
            // Without a mouse input component no input is forwarded. Touch input is never driven
            // from Update.
            if (_graphUserMouseInput == null)
            {
                return;
            }
            HandleDesktopInput();
        }

        private void HandleDesktopInput()
        {
            _graphUserMouseInput.HandleMouseHover();
            _graphUserMouseInput.HandleMouseActions();
        }

        private void HandleMobileInput() //unused
        {
            // A two finger touch takes priority and ends any hover, so the two do not both run.
            if (_graphUserTouchInput.TwoFingerTouchInProgress())
            {
                _graphUserTouchInput.HandleTouch();
                _graphUserMouseInput.HandleMouseHoverComplete();
            }
            else
            {
                _graphUserTouchInput.EndTouchesIfNeeded();
                _graphUserMouseInput.HandleMouseHover();

                // Single touch or click actions are forwarded only while the interaction type is
                // Selection.
                if (_graphInteractionType == GraphInteractionType.Selection)
                {
                    _graphUserMouseInput.HandleMouseActions();
                }
            }
        }

        /// <summary>
        /// The int is cast straight to the enum, so a value outside the enum is stored without any
        /// check.
        /// </summary>
        public void SetInteractionType(int preference)
        {
            _graphInteractionType = (GraphInteractionType)preference;
        }
    }
}
