/*
 * Wires the graph's zoom buttons to the button input handler and places the panel in a bottom
 * corner of its parent according to the stored preference. The panel is placed again whenever the
 * graph preferences change.
 */
using Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphUserInput
{
    class OxyControlPanel : MonoBehaviour
    {
        [SerializeField]
        Button[] _buttons;
        [SerializeField]
        GraphUserButtonInput _userButtonInput;

        RectTransform _rectTransform;

        public void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
            SetListeners();
            UpdateOxyPanelPosition();
            GraphPreferences.GraphPreferencesChanged += UpdateOxyPanelPosition;
        }

        private void SetListeners()
        {
            // Buttons are bound by index, so the array needs at least three entries in this order:
            // reset, zoom in, zoom out.
            _buttons[0].onClick.AddListener(ResetZoom);
            _buttons[1].onClick.AddListener(ZoomIn);
            _buttons[2].onClick.AddListener(ZoomOut);
        }

        private void HandleInput(GraphUserInputActions action)
        {
            _userButtonInput.HandleInputAction(action);
        }

        private void ResetZoom()
        {
            _userButtonInput.HandleInputAction(GraphUserInputActions.Reset);
        }

        private void ZoomIn()
        {
            _userButtonInput.HandleInputAction(GraphUserInputActions.ZoomIn);
        }

        private void ZoomOut()
        {
            _userButtonInput.HandleInputAction(GraphUserInputActions.ZoomOut);
        }

        public void UpdateOxyPanelPosition()
        {
            // Null only before Awake has run; Awake assigns it before the first call and before
            // subscribing.
            if (_rectTransform == null)
            {
                return;
            }
            // The panel is hidden first, so any preference other than Left or Right, including
            // undefined values from the cast, leaves it hidden.
            gameObject.SetActive(false);

            GraphPanelPositionPreference oxyPanelPositionPreference = (GraphPanelPositionPreference)GraphPreferences.GetOxyPanelPositionPreference();

            if (oxyPanelPositionPreference == GraphPanelPositionPreference.Left)
            {
                // Pivot and both anchors at (0,0), with a zero anchored position, put the panel's
                // lower-left corner on its parent's lower-left corner; (1,0) below does the same
                // on the lower-right corner.
                SetRectVector(Vector2.zero);
                _rectTransform.anchoredPosition = Vector2.zero;
                gameObject.SetActive(true);
            }
            else if (oxyPanelPositionPreference == GraphPanelPositionPreference.Right)
            {
                SetRectVector(new Vector2(1, 0));
                _rectTransform.anchoredPosition = Vector2.zero;
                gameObject.SetActive(true);
            }
        }

        private void SetRectVector(Vector2 targetVector)
        {
            _rectTransform.pivot = targetVector;
            _rectTransform.anchorMin = targetVector;
            _rectTransform.anchorMax = targetVector;
        }
    }
}
