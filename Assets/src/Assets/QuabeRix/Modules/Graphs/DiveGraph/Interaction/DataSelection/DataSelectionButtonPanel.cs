/*
 * Wires a zoom button and a reset button to actions supplied by the caller, then parents the
 * button group to an info panel's tip, offset sideways. Init must run first, since it caches the
 * RectTransform and offset width that anchoring uses. It also hides the zoom button and the whole
 * panel until AnchorButtonsToDisplayPanel turns the panel back on.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.DataSelection
{
    /// <summary>
    /// Simple manager for the generic preset buttons.
    /// Located alongside the info panel for graph hovering.
    /// </summary>
    class DataSelectionButtonPanel : MonoBehaviour
    {
        [SerializeField] private Button _zoomButton;
        [SerializeField] private Button _resetButton;

        private RectTransform _rectTransform;

        private float _width;

        public void Init(UnityAction zoomButtonClicked, UnityAction resetButtonClicked)
        {
            _rectTransform = GetComponent<RectTransform>();
            _zoomButton.onClick.AddListener(zoomButtonClicked);
            _resetButton.onClick.AddListener(resetButtonClicked);
            LayoutElement layoutElement = _zoomButton.GetComponent<LayoutElement>();
            // Pads the zoom button's preferred width by 10 units; for example, a preferred width
            // of 40 gives an offset of 50.
            _width = layoutElement.preferredWidth + 10;
            _zoomButton.gameObject.SetActive(false);
            gameObject.SetActive(false);
        }

        public void AnchorButtonsToDisplayPanel(GraphInfoDisplayPanel targetPanel, bool isLeftPanel)
        {
            var targetRectTran = targetPanel.GetPanelTipRectTransform();
            if(targetRectTran == null) { return; }
            transform.parent = targetRectTran;
            Vector2 anchoredPos = Vector2.zero;
            float buttonXOffset = _width;
            // Left panels push the buttons toward negative x, and right panels push them toward
            // positive x.
            anchoredPos.x = isLeftPanel ?  -buttonXOffset : buttonXOffset;
            _rectTransform.anchoredPosition = anchoredPos;
            gameObject.SetActive(true);
        }

      
    }
}
