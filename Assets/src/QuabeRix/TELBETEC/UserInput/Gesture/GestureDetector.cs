/*
 * Turns a UI drag on this object into one of four swipe events. OnBeginDrag records the start
 * point, and OnDrag keeps overwriting the latest point. OnEndDrag then classifies the net movement
 * once, along whichever axis moved further, in screen pixels. An event fires only when that
 * movement exceeds swipeThreshold, so each drag raises at most one event.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace QuabeRix.TELBETEC.UserInput.Gesture
{
    public class GestureDetector : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        [Tooltip("Minimum distance for a swipe to be registered")]
        [SerializeField] private float swipeThreshold = 50f;

        [Header("Unity Inspector Events")]
        public UnityEvent onSwipeUp;
        public UnityEvent onSwipeDown;
        public UnityEvent onSwipeLeft;
        public UnityEvent onSwipeRight;

        private Vector2 _startTouchPosition;
        private Vector2 _endTouchPosition;
        /// <summary>
        /// Cleared at the end of every drag, so each drag is evaluated once.
        /// </summary>
        private bool _isSwiping = false;


        public void OnBeginDrag(PointerEventData eventData)
        {
            _startTouchPosition = eventData.position;
            _isSwiping = true;
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Only OnDrag updates the end point; the position passed to OnEndDrag is not used.
            _endTouchPosition = eventData.position;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (_isSwiping)
            {
                HandleSwipe();
            }
            _isSwiping = false;
        }

        private void HandleSwipe()
        {
            // Example: a drag from (100,100) to (180,130) gives deltaX 80 and deltaY 30, so it is
            // horizontal, and 80 > 50 fires onSwipeRight. Equal movement on both axes takes the
            // vertical branch, and movement within ±threshold fires nothing.
            float deltaX = _endTouchPosition.x - _startTouchPosition.x;
            float deltaY = _endTouchPosition.y - _startTouchPosition.y;

            // Determine if the gesture is primarily horizontal or vertical
            if (Mathf.Abs(deltaX) > Mathf.Abs(deltaY))
            {
                // Horizontal swipe
                if (deltaX > swipeThreshold)
                {
                    onSwipeRight?.Invoke();
                }
                else if (deltaX < -swipeThreshold)
                {
                    onSwipeLeft?.Invoke();
                }
            }
            else
            {
                // Vertical swipe
                if (deltaY > swipeThreshold)
                {
                    onSwipeUp?.Invoke();
                }
                else if (deltaY < -swipeThreshold)
                {
                    onSwipeDown?.Invoke();
                }
            }
        }
    }
}
