/*
 * Pop-up menu panel that opens with a scale animation along one axis. It closes through its close
 * button or a left-click release outside itself. Init wires it to an index and a close callback;
 * closing with notify reports (index, false) to that callback. Update runs only while the panel is
 * active, so only an open panel checks each left release against itself, its exception rects and
 * its parent rect.
 */
using Assets.QuabeRix.TELBETEC.Animators;
using Castle.Core.Internal;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.TELBETEC.Overlays
{
    public class TELBETEC_MenuOverlay : MonoBehaviour
    {
        [SerializeField] private Button _closeButton = default;
        [SerializeField] private TextMeshProUGUI _headerLabel = null;
        [SerializeField] private ScrollRect _scrollRect = null;
        /// <summary>
        /// A click inside any active exception rect does not close the panel. _animateYAxis picks
        /// whether the opening animation grows the height or the width.
        /// </summary>
        [SerializeField] private RectTransform[] _exceptionRects = null;
        [SerializeField] private bool _animateYAxis = true;

        private Action<int, bool> _closeButtonPressed = null;
        private Vector3 _displayScale = new Vector3(1, 1, 1);
        private TELBETEC_ScaleAnimator _scaleAnimator = null;
        private RectTransform _overlayRect;
        private RectTransform _parentRect;
        private int _overlayIndex = -1;
        private Assets.Scripts.CameraStack _cameraStack;


        public void Init(int overlayIndex, Action<int, bool> closeButtonAction)
        {
            _overlayIndex = overlayIndex;
            _overlayRect = GetComponent<RectTransform>();
            // Requires a parent with a RectTransform, because the tap-outside check tests against
            // its rect.
            _parentRect = transform.parent.GetComponent<RectTransform>();
            _scaleAnimator = GetComponent<TELBETEC_ScaleAnimator>();
            _cameraStack = FindObjectOfType<Assets.Scripts.CameraStack>();
            // The callback is not stored yet, so this initial close notifies nobody.
            CloseOverlay();

            // The callback is stored only when there is a close button; without one, no close path
            // notifies the controller.
            if (_closeButton != null)
            {
                _closeButton.onClick.AddListener(() => { CloseOverlay(); });
                _closeButtonPressed = closeButtonAction;
            }
            if(_headerLabel == null)
            {
                return;
            }
            _headerLabel.fontSize = TELBETEC_FontSizeResolver.GetHeaderFontSize();
        }

        public void OpenOverlay(bool withAnimation = true)
        {
            // Opening a panel that is already open does nothing, so neither the scroll nor the
            // animation restarts.
            if(gameObject.activeInHierarchy == true)
            {
                // overlay is already open
                return;
            }

            StopAllCoroutines();
            gameObject.SetActive(true);

            // The panel starts collapsed to 0 on one axis and grows to full scale over 0.1 s, for
            // example (1,0,1) to (1,1,1) when animating Y.
            Vector3 desiredScale = _displayScale;
            if (_animateYAxis)
            {
                desiredScale.y = 0;
            }
            else
            {
                desiredScale.x = 0;
            }

            ScrollToTop();
            // Without animation, the scale is left as the scale animator's OnDisable snapped it
            // when the panel closed. Animating requires a TELBETEC_ScaleAnimator on this object.
            if(withAnimation)
            {
                _scaleAnimator.AnimateScale(desiredScale, _displayScale, 0.1f);
            }
        }

        public void CloseOverlay(bool withNotify = true)
        {
            StopAllCoroutines();
            gameObject.SetActive(false);
            if(withNotify == false)
            {
                return;
            }

            // The controller answers (index, false) by closing every overlay.
            _closeButtonPressed?.Invoke(_overlayIndex, false);
        }

        private void ScrollToTop()
        {
            if (_scrollRect)
            {
                // (0,1) is the top-left of the scroll content.
                _scrollRect.normalizedPosition = new Vector2(0, 1);
            }
        }

        public int GetOverlayIndex()
        {
            return _overlayIndex;
        }

        private void Update()
        {
            // Update does nothing until Init has found a camera stack.
            if(_cameraStack == null)
            {
                return;
            }

            CloseOverlayIfTappedOutside();
        }

        private void CloseOverlayIfTappedOutside()
        {
            if (Input.GetMouseButtonUp(0) == false)
            {
                return;
            }

            if (_cameraStack.MouseIsInRect(_overlayRect) == true)
            {
                return;
            }

            if(MouseInsideExceptionRect() == true)
            {
                return;
            }

            // A release outside both the panel and the exception rects closes the panel only if it
            // lies within the parent rect; releases beyond the parent are ignored.
            Vector3 mousePosition = _cameraStack.GetMouseScreenToWorldConversion();

            Vector3 parentInverse = _parentRect.InverseTransformPoint(mousePosition);
            if (_parentRect.rect.Contains(parentInverse) == true)
            {
                CloseOverlay(true);
            }
        }

        private bool MouseInsideExceptionRect()
        {
            if(_exceptionRects.IsNullOrEmpty() == true)
            {
                return false;
            }

            Vector3 mousePosition = _cameraStack.GetMouseScreenToWorldConversion();
            foreach(var rect in _exceptionRects)
            {
                // Hidden exception rects do not block closing.
                if(rect.gameObject.activeInHierarchy == false)
                {
                    continue;
                }

                Vector3 mouseInverse = rect.InverseTransformPoint(mousePosition);
                if (rect.rect.Contains(mouseInverse) == true)
                {
                    return true;
                }
            }

            return false;
        }

        private void CloseOverlayIfRightClickedInside()
        {
            if (Input.GetMouseButtonDown(1) && _cameraStack.MouseIsInRect(_overlayRect))
            {
                CloseOverlay(true);
            }
        }
    }
}
