using UnityEngine;
using UnityEngine.Events;

using Assets.Scripts;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel.Models;

/// <summary>
/// This script controls the orange strip and obfuscators.
///
/// The obfuscators share the full width of the panel and are positioned from the mouse positions passed in.
/// The left and right info panels and their buttons are anchored around the strip.
/// </summary>
namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.DataSelection
{
    class GraphUserSelectionUIController : MonoBehaviour
    {
        [Header("Info Panels")]
        [SerializeField] private GraphInfoDisplayPanel _leftInfoDisplayPanel;
        [SerializeField] private GraphInfoDisplayPanel _rightInfoDisplayPanel;
        [SerializeField] private GameObject _hoverDragResizeObject; //This parent cursor object contains the blue "left-right" cursor on it's left side.
        //The hoverable region for it is the total size of the orange strip.

        [Header("Obfuscators")]
        [SerializeField] private RectTransform _leftObfuscator;
        [SerializeField] private RectTransform _rightObfuscator;

        [Header("Left Side User Interactable")]
        [SerializeField] private RectTransform _leftObfuscatorHandle; //For mouse position checking
        [SerializeField] private RectTransform _leftResizeIcon;
        [SerializeField] private DataSelectionButtonPanel _leftButtonPanel;

        [Header("Right Side User Interactable")]
        [SerializeField] private RectTransform _rightObfuscatorHandle;
        [SerializeField] private RectTransform _rightResizeIcon;
        [SerializeField] private DataSelectionButtonPanel _rightButtonPanel;


        private RectTransform _squareMaskTotalRect;
        private Vector3 _leftSelectionMousePosition = UnityEngine.Vector3.zero; //Icon appears on this point

        private Camera _screenCamera;
        /// <summary>
        /// Set by the first panel update and cleared by StopZoomUpdate or HideSelectionFeature. It
        /// makes PrepObjectForZoom's setup run once per selection and keeps the hover cursor
        /// hidden.
        /// </summary>
        private bool _selectionInProgress;

        public void Init(UnityAction zoomButtonClicked, UnityAction resetButtonClicked)
        {
            // Uses the CameraStack scene camera rather than Camera.main, so a CameraStack must
            // exist in the scene. Every screen-to-world conversion in this class goes through this
            // camera.
            _screenCamera = FindObjectOfType<CameraStack>().GetSceneCamera(); //Cache this
            _squareMaskTotalRect = GetComponent<RectTransform>();
            _leftButtonPanel.Init(zoomButtonClicked, resetButtonClicked);
            _rightButtonPanel.Init(zoomButtonClicked, resetButtonClicked);
            // Anchors the button panels to the info panels before hiding everything, so the
            // buttons appear with their panels later.
            SetupPanels();
            HideSelectionFeature();
        }

        private void SetupPanels()
        {
            _leftInfoDisplayPanel.Init(false);
            _rightInfoDisplayPanel.Init(false);

            ToggleObfuscators(false);
            _leftButtonPanel.AnchorButtonsToDisplayPanel(_leftInfoDisplayPanel, true);
            _rightButtonPanel.AnchorButtonsToDisplayPanel(_rightInfoDisplayPanel, false);
        }

        public void StopZoomUpdate()
        {
            _selectionInProgress = false;
        }

        /// <summary>
        /// Resets the orange strip selection tool.
        /// </summary>
        public void HideSelectionFeature()
        {
            _selectionInProgress = false;
            _leftInfoDisplayPanel.HideTracker();
            _rightInfoDisplayPanel.HideTracker();
            _hoverDragResizeObject.gameObject.SetActive(false);
            ToggleObfuscators(false);
        }

        public void UpdateDragOptionCursorPosition()
        {
            if (_selectionInProgress || _rightObfuscator.gameObject.activeInHierarchy)
            {
                _hoverDragResizeObject.gameObject.SetActive(false);
                return;
            }
            _hoverDragResizeObject.gameObject.SetActive(true);

            Vector3 screenPos;
            // Projects the mouse onto the mask rect's plane, then copies only x, so the cursor
            // object keeps its height and depth.
            RectTransformUtility.ScreenPointToWorldPointInRectangle(_squareMaskTotalRect, UnityEngine.Input.mousePosition, _screenCamera, out screenPos);
            Vector3 pos = _hoverDragResizeObject.transform.position;
            pos.x = screenPos.x;
            _hoverDragResizeObject.transform.position = pos;
        }

        private void PrepObjectForZoom()
        {
            if (_selectionInProgress) { return; }
            _selectionInProgress = true;
            _hoverDragResizeObject.gameObject.SetActive(false);
            SetObfuscatorWidth();
            transform.SetAsLastSibling();
            ToggleObfuscators(true);
        }

        private void SetObfuscatorWidth()
        {
            var fullWidth = _squareMaskTotalRect.rect.width;
            _leftObfuscator.sizeDelta = new Vector2(fullWidth, _leftObfuscator.sizeDelta.y);
            _rightObfuscator.sizeDelta = new Vector2(fullWidth, _rightObfuscator.sizeDelta.y);
        }
        /// <summary>
        /// Updates the left obfuscator and info panel for the given screen position.
        /// </summary>
        /// <param name="mousePosition">Screen position of the left end of the selection.</param>
        public void UpdateLeftSelectionPanel(Vector3 mousePosition, string targetText, InfoPanelHoverTextPreference  hoverTextPreference)
        {
            PrepObjectForZoom();
            _leftSelectionMousePosition = _screenCamera.ScreenToWorldPoint(mousePosition);
            UpdateObfuscatorPos(_leftObfuscator, mousePosition);

            if (hoverTextPreference != InfoPanelHoverTextPreference.None)
            {
                _leftInfoDisplayPanel.ShowAndUpdateTracker(mousePosition, targetText);
            }
        }

        public void UpdateRightSelectionPanel(Vector3 mousePosition, string targetText, InfoPanelHoverTextPreference hoverTextPreference)
        {
            PrepObjectForZoom();
            UpdateObfuscatorPos(_rightObfuscator, mousePosition);

            if (hoverTextPreference != InfoPanelHoverTextPreference.None)
            {
                _rightInfoDisplayPanel.ShowAndUpdateTracker(mousePosition, targetText);
            }
        }

        private void ToggleObfuscators(bool active)
        {
            // Biases the left panel with the last stored left position on both show and hide;
            // before any left update, that position is the zero vector.
            _leftInfoDisplayPanel.BiasPanelLeft(true, _leftSelectionMousePosition);
            _leftObfuscator.gameObject.SetActive(active);
            _rightObfuscator.gameObject.SetActive(active);
        }

        private void UpdateObfuscatorPos(RectTransform targetObfuscator, Vector3 targetPosition)
        {
            var targetWorldPos = _screenCamera.ScreenToWorldPoint(targetPosition);
            // Only x follows the mouse: y keeps its current value and z is forced to 0.
            targetObfuscator.transform.position = new Vector3(targetWorldPos.x, targetObfuscator.transform.position.y, 0);
        }
        /// <summary>
        /// A point counts as inside the handle if it falls within either the handle rect or the
        /// resize icon rect, each tested in its own local space.
        /// </summary>
        public bool MouseIsInLeftHandle(Vector3 worldMousePos)
        {
            var localObfHandleMousePos = _leftObfuscatorHandle.transform.InverseTransformPoint(worldMousePos);
            bool isInsideObf = _leftObfuscatorHandle.rect.Contains(localObfHandleMousePos);

            var localResizeMousePos = _leftResizeIcon.transform.InverseTransformPoint(worldMousePos);
            bool isInsideResize = _leftResizeIcon.rect.Contains(localResizeMousePos);

            return isInsideObf || isInsideResize;
        }
        /// <summary>
        /// Runs the same test as the left handle, but against the right handle and its icon.
        /// </summary>
        public bool MouseIsInRightHandle(Vector3 worldMousePos)
        {
            var localObfHandleMousePos = _rightObfuscatorHandle.transform.InverseTransformPoint(worldMousePos);
            bool isInsideObf = _rightObfuscatorHandle.rect.Contains(localObfHandleMousePos);

            var localResizeMousePos = _rightResizeIcon.transform.InverseTransformPoint(worldMousePos);
            bool isInsideResize = _rightResizeIcon.rect.Contains(localResizeMousePos);

            return isInsideObf || isInsideResize;
        }
    }
}
