/*
 * Shows a tooltip panel and a data cursor over a graph and keeps the tooltip inside the graph
 * area. Init must run first: it creates both objects from the serialized reference package's
 * prefabs and hides them, and until then ShowAndUpdateTracker does nothing. Each update moves the
 * cursor to the pointer inside the mask, sets the text, and places the panel beside the pointer on
 * the side set by the left-bias flag. It then clamps the panel to the graph rect. A hover panel
 * with a Left or Right position preference is pinned to a fixed point instead of following the
 * pointer.
 */
using CollectionExtensions = Castle.Core.Internal.CollectionExtensions;
using Assets.Scripts.Source.OxyPlot.Rendering.RenderContext;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphInfoPanel
{
    public class GraphInfoDisplayPanel : MonoBehaviour
    {
        [SerializeField]
        VectrosityReferencePackage _vectrosityReferencePackage;
        Camera _screenCamera;
        GameObject _infoPanel;
        GameObject _dataCursor;
        Text _tooltipTextComponent;
        RectTransform _tipRectTransform;
        RectTransform _maskRectTransform;
        /// <summary>
        /// When true the panel is placed to the left of the pointer; HideTracker resets it to
        /// false.
        /// </summary>
        bool _biasLeft;
        bool _panalIsHoverPanel; // side-stepping adding command pattern - just use bool

        public void Init(bool isHoverPanel)
        {
            _panalIsHoverPanel = isHoverPanel;
            _screenCamera = Camera.main;
            // Both creators are guarded, so calling Init again reuses the existing objects, and
            // HideTracker then leaves both hidden until the next update.
            CreateInfoPanelPrefab();
            CreateDataCursorPrefab();
            HideTracker();
        }

        private void CreateInfoPanelPrefab()
        {
            if (_infoPanel != null)
            {
                return;
            }
            _infoPanel = Instantiate(_vectrosityReferencePackage.TooltipPrefab);
            _infoPanel.transform.SetParent(_vectrosityReferencePackage.VectorCanvas.transform, false);
            _infoPanel.layer = gameObject.layer;

            _tooltipTextComponent = _infoPanel.GetComponentInChildren<Text>();
            _tipRectTransform = _infoPanel.GetComponent<RectTransform>();

#region Editor only

            if (Application.isEditor)
            {
                _infoPanel.name = "Info Panel";
            }
#endregion
        }

        private void CreateDataCursorPrefab()
        {
            if (_dataCursor == null)
            {
                // The mask rect is both the cursor's parent and the rect the pointer is projected
                // onto in UpdateDataCursor.
                _maskRectTransform = _vectrosityReferencePackage.Mask.GetComponent<RectTransform>();
                _dataCursor = Instantiate(_vectrosityReferencePackage.CursorPrefab);
                _dataCursor.transform.SetParent(_maskRectTransform, true);

                #region Editor only
                if (Application.isEditor)
                {
                    _dataCursor.name = "Data Cursor";
                }
                #endregion
            }
            
        }

        public RectTransform GetPanelTipRectTransform()
        {
            return _tipRectTransform;
        }

        public void HideTracker()
        {
            _infoPanel?.SetActive(false);
            _dataCursor?.SetActive(false);
            _biasLeft = false;
        }

        public void ShowAndUpdateTracker(Vector3 mousePosition, string targetText)
        {
            if (_infoPanel == null)
            {
                return;
            }

            // The cursor moves even when there is no text, so it keeps tracking the pointer while
            // the panel stays hidden.
            UpdateDataCursor(mousePosition);

            if (CollectionExtensions.IsNullOrEmpty(targetText))
            {
                _infoPanel.SetActive(false);
                return;
            }

            SetInfoPanelText(targetText);
            UpdatePanelPosition(mousePosition);
            _infoPanel.SetActive(true);
        }

        private void UpdateDataCursor(Vector3 mousePosition)
        {
            // ignoreAnchor true makes the cursor always follow the pointer, even when a hover
            // panel is pinned by the position preference.
            var worldPoint = GetMousePositionInRect(_maskRectTransform, mousePosition, true);
            _dataCursor.transform.localPosition = _dataCursor.transform.parent.InverseTransformPoint(worldPoint);

            _dataCursor.SetActive(true);
        }

        private void SetInfoPanelText(string targetText)
        {
            if (CollectionExtensions.IsNullOrEmpty(targetText))
            {
                _tooltipTextComponent.text = "";
                return;
            }
            _tooltipTextComponent.text = targetText;
        }

        private GraphPanelPositionPreference GetPanelPositionPref()
        {
            var prefValue = GraphPreferences.GetInfoPanelPositionPreference();
            // Stored values that are not members of the enum fall back to None, which lets the
            // panel follow the pointer.
            if (System.Enum.IsDefined(typeof(GraphPanelPositionPreference), prefValue))
            {
                return (GraphPanelPositionPreference)prefValue;
            }

            return GraphPanelPositionPreference.None;
        }

        /// <summary>
        /// Returns a world point: the pointer cast through the Init camera onto targetRect's plane,
        /// or, for a hover panel with a Left or Right preference and ignoreAnchor false, a point
        /// one GraphDisplayRect width left or right of its position and one height above it.
        /// </summary>
        private Vector3 GetMousePositionInRect(RectTransform targetRect, Vector3 mousePosition, bool ignoreAnchor = false)
        {
            var positionPref = GetPanelPositionPref();
            if (!ignoreAnchor && _panalIsHoverPanel && (positionPref == GraphPanelPositionPreference.Left))
            {
                var rectPos = _vectrosityReferencePackage.GraphDisplayRect.position;
                return new Vector3(
                    rectPos.x - _vectrosityReferencePackage.GraphDisplayRect.rect.width,
                    rectPos.y + _vectrosityReferencePackage.GraphDisplayRect.rect.height,
                    0);
            }

            if (!ignoreAnchor && _panalIsHoverPanel && (positionPref == GraphPanelPositionPreference.Right))
            {
                var rectPos = _vectrosityReferencePackage.GraphDisplayRect.position;
                return new Vector3(rectPos.x + _vectrosityReferencePackage.GraphDisplayRect.rect.width,
                    rectPos.y + _vectrosityReferencePackage.GraphDisplayRect.rect.height,
                    0);
            }

            Vector3 worldPoint;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(targetRect, mousePosition, _screenCamera, out worldPoint);
            return worldPoint;
        }

        public void BiasPanelLeft(bool biasLeft, Vector3 mousePosition)
        {
            // Repositions only when the side changes, so repeated calls with the same value leave
            // the panel where it is.
            if (_biasLeft != biasLeft)
            {
                _biasLeft = biasLeft;
                UpdatePanelPosition(mousePosition);
            }
        }

        private void UpdatePanelPosition(Vector3 mousePosition)
        {
            if (_tipRectTransform == null)
            {
                return;
            }

            // The panel's centre is offset half its size plus 14 units from the pointer, so its
            // edge sits beside the pointer rather than over it: a 200 by 80 panel gets (114, 40),
            // or (-114, 40) when biased left.
            var padding = 14;
            var offsetX = (_tipRectTransform.sizeDelta.x / 2) + padding;

            if (_biasLeft)
            {
                offsetX = (_tipRectTransform.sizeDelta.x / -2) - padding;
            }

            var offsetY = _tipRectTransform.sizeDelta.y / 2;
            var o = new Vector3(offsetX, offsetY, 0);
            var worldPoint = GetMousePositionInRect(_vectrosityReferencePackage.GraphDisplayRect, mousePosition);

            _tipRectTransform.transform.localPosition = _tipRectTransform.transform.parent.InverseTransformPoint(worldPoint) + o;
            EnsureTooltipStaysOnScreen(offsetX, offsetY);
        }

        private void EnsureTooltipStaysOnScreen(float offsetX, float offsetY)
        {
            var xPos = GetNewXPosition(offsetX);
            var yPos = GetNewPanelYPosition(offsetY);

            _tipRectTransform.transform.localPosition = new Vector3(xPos, yPos, _tipRectTransform.transform.localPosition.z);
        }

        /// <summary>
        /// Both checks measure from the unclamped position, with 0 as the left limit and
        /// GraphDisplayRect's width as the right limit in the parent's local space. Example: width
        /// 960, x 900 and offsetX 114 give an overflow of 54, so x becomes 846. With a 200-wide
        /// panel, x 60 is 40 short of the limit 100, so x becomes 100.
        /// </summary>
        private float GetNewXPosition(float offsetX)
        {
            var newXPos = _tipRectTransform.transform.localPosition.x;

            // for right side off-screen
            var rightOffScreen = _tipRectTransform.localPosition.x + offsetX - _vectrosityReferencePackage.GraphDisplayRect.rect.width;
            if (rightOffScreen > 0)
            {
                newXPos = newXPos - rightOffScreen;
            }

            // for left side off-screen
            var leftLimitX = 0 + (_tipRectTransform.sizeDelta.x / 2);
            var leftOffScreen = _tipRectTransform.localPosition.x;

            if (leftOffScreen < leftLimitX)
            {
                newXPos = newXPos + leftLimitX - leftOffScreen;
            }
            return newXPos;
        }

        /// <summary>
        /// Top overflow is how far y + offsetY goes past the graph height, and the panel is pulled
        /// down by that amount. Bottom overflow is a negative y - offsetY, and the panel is pushed
        /// up by that amount: offsetY 40 and y 20 give -20, so y becomes 40 and the panel's lower
        /// edge sits on 0.
        /// </summary>
        private float GetNewPanelYPosition(float offsetY)
        {
            // for top off-screen
            var newYPos = _tipRectTransform.transform.localPosition.y;
            var topOffScreen = _tipRectTransform.localPosition.y + offsetY - _vectrosityReferencePackage.GraphDisplayRect.rect.height;
            if (topOffScreen > 0)
            {
                newYPos = newYPos - topOffScreen;
            }

            // for bottom off-screen
            var bottomOffScreen = _tipRectTransform.localPosition.y - offsetY;
            if (bottomOffScreen < 0)
            {
                newYPos = newYPos - bottomOffScreen;
            }
            return newYPos;
        }
    }
    
}
