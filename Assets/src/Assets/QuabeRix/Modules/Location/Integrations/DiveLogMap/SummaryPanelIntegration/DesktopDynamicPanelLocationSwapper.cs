/*
 * On desktop, swaps a details panel for the location panel in the same layout slot and keeps the
 * location panel sized to that slot. Init must run first. It finds the target rect, wires the back
 * button to swap back and call the close action, starts in the hidden state, and creates the
 * watchdog that Update polls. Update runs only while this object is active, that is while the
 * location panel is shown. During that time it resizes the layout element whenever the target rect
 * changes and treats a left click outside that rect as pressing back.
 */
using System;
using Assets.QuabeRix.TELBETEC.Helpers;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts;

namespace Assets.QuabeRix.Modules.Location.Integrations.DiveLogMap.SummaryPanelIntegration
{
    internal class DesktopDynamicPanelLocationSwapper : MonoBehaviour
    {
        [SerializeField] Button _backButton;

        [Header("Outside of prefab")]
        [SerializeField] GameObject _targetDetailsPanel;
        [SerializeField] Image _scrollviewImage;
        [SerializeField] Mask _scrollViewMask;

        RectTransform _targetRect;
        RectDimensionsWatchDog _rectWatchDog;
        LayoutElement _layoutElement;
        CameraStack _cameraStack;

        public void Init(Action closeAction)
        {
            // This rect, two levels above the details panel, is both the source of the sizes and
            // the area that counts as inside for clicks.
            _targetRect = _targetDetailsPanel.transform.parent.parent.GetComponent<RectTransform>();
            _backButton.onClick.AddListener(() =>
            {
                SwapFromLocationPanel();
                closeAction?.Invoke();
            });

            // Starts with the details panel, scroll image and mask on, and this object inactive.
            SwapFromLocationPanel();

            _cameraStack = FindObjectOfType<CameraStack>();
            _layoutElement = GetComponent<LayoutElement>();

            _rectWatchDog = new RectDimensionsWatchDog(_targetRect);
        }

        public void SwapToLocationPanel()
        {
            _targetDetailsPanel.gameObject.SetActive(false);
            _scrollviewImage.enabled = false;
            _scrollViewMask.enabled = false;
            gameObject.SetActive(true);
        }

        public void SwapFromLocationPanel()
        {
            gameObject.SetActive(false);
            _targetDetailsPanel.gameObject.SetActive(true);
            _scrollviewImage.enabled = true;
            _scrollViewMask.enabled = true;
        }

        private void Update()
        {
            // Null until Init runs, so nothing happens before that.
            if (_rectWatchDog == null)
            {
                return;
            }

            if (_rectWatchDog.DimensionsChanged())
            {
                _rectWatchDog.UpdateRectDimensions();
                UpdateRect();
            }

            CloseIfClickOutside();
        }

        private void UpdateRect()
        {
            _layoutElement.preferredWidth = _targetRect.rect.width;
            // Height is 95% of the target, e.g. an 800-high rect gives 760.
            _layoutElement.preferredHeight = _targetRect.rect.height * .95f;
        }

        void CloseIfClickOutside()
        { 
            if (Input.GetMouseButtonDown(0)) 
            {
                if (_cameraStack.MouseIsInRect(_targetRect))
                    return;

                // Invoking the button's event runs the same listener as a real click: swap back,
                // then call closeAction.
                _backButton.onClick?.Invoke();
            }
        }
    }
}
