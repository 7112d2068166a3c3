/*
 * Attached to a TMP input field inside a scroll view, this separates drags from taps. During a
 * drag, vertical movement is scaled down and passed to InputScrollViewHelper. Drag distance builds
 * up from pointer down to pointer up. A release inside the field after little movement scrolls the
 * field to the top, then activates it and invokes the selection callback. Init must be called
 * before any of this happens; without Init each pointer handler returns early.
 */
using Assets.Scripts;
using Assets.QuabeRix.TELBETEC.Helpers;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.DiveDetails.Mobile
{
    public class MobileFieldScrollDragComponent : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
    {
        /// <summary>
        /// Used both as the per-event movement needed to scroll and as the total drag that turns a
        /// release into a scroll instead of a tap.
        /// </summary>
        const float DragThreshold = 0.05f;
        InputScrollViewHelper _scrollViewHelper;
        CameraStack _cameraStack;
        TMP_InputField _inputField;
        RectTransform _inputRect;
        Action<PointerEventData> _fieldSelectedAction;
        /// <summary>
        /// Total scaled vertical movement since the last pointer down.
        /// </summary>
        private float _currentDrag = 0;

        public void Init(InputScrollViewHelper scrollViewHelper, CameraStack cameraStack)
        {
            _inputField = GetComponent<TMP_InputField>();
            _inputRect = _inputField.GetComponent<RectTransform>();
            _scrollViewHelper = scrollViewHelper;
            _cameraStack = cameraStack;
        }

        public void SetSelectedCallback(Action<PointerEventData> fieldSelectedAction)
        {
            _fieldSelectedAction = fieldSelectedAction;
        }

        /// <summary>
        /// Keeps the soft keyboard hidden; FireSelectAction clears this flag again when the field
        /// is really chosen.
        /// </summary>
        void ResetInputField()
        {
            if (_inputField == null)
            {
                return;
            }
            _inputField.shouldHideSoftKeyboard = true;
        }

        ////
        //// CAN DRAG method auto fired by interface
        ////
        public void OnDrag(PointerEventData eventData)
        {
            // Horizontal movement is dropped and vertical movement is scaled by 0.35. For example,
            // a delta y of -20 scrolls by -7 and adds 7 to the running drag total.
            Vector2 d = eventData.delta;
            d.x = 0;
            d.y = d.y * 0.35f;
            _currentDrag += Mathf.Abs(d.y);

            if (_scrollViewHelper == null)
            {
                return;
            }

            // This check uses the raw delta, not the scaled one, and comes after the total has
            // already been updated.
            if (Mathf.Abs(eventData.delta.y) < DragThreshold)
            {
                return;
            }

            _scrollViewHelper?.ScrollTheViewByDelta(d);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (_inputField == null)
            {
                return;
            }

            // Resetting here means each press measures only its own drag.
            _currentDrag = 0;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (_inputField == null)
            {
                return;
            }

            if (_cameraStack == null || _inputRect == null)
            {
                return;
            }

            // A release outside the field's rect selects nothing.
            if (!_cameraStack.MouseIsInRect(_inputRect))
            {
                return;
            }

            if (_scrollViewHelper == null)
            {
                // With no scroll helper there is nothing to snap to, so the field is selected at
                // once, however far the pointer moved.
                this.FireSelectAction(eventData);
            }
            else
            {
                // A release after a real drag, such as the total of 7 above, counts as a scroll,
                // so the field is not selected.
                if (_currentDrag > DragThreshold)
                {
                    ResetInputField();
                    return;
                }

                // Selection is deferred into a callback that is handed to ScrollRectToTop together
                // with an offset of 40.
                Action callBack = new Action(() =>
                {
                    this.FireSelectAction(eventData);
                });

                // snap to the input field as needed
                _scrollViewHelper.ScrollRectToTop(_inputRect, 40, callBack);
            }
        }

        void FireSelectAction(PointerEventData eventData)
        {
            // Allows the soft keyboard again before the field is activated.
            _inputField.shouldHideSoftKeyboard = false;
            _inputField.ActivateInputField();
            _fieldSelectedAction?.Invoke(eventData);
        }

        public void OnDeselect(BaseEventData eventData)
        {
            if (_inputField == null)
            {
                return;
            }

            // Hides the soft keyboard again when the field loses selection.
            ResetInputField();
        }

    }
}
