/*
 * Scrolls a ScrollRect's content toward a target rect, animating the move with a coroutine over
 * about 0.2 seconds. ScrollRectToTop works in the ScrollRect's local space: it takes the offset
 * between the content origin and the target's top-left corner and turns that into a content
 * position. It returns early if the goal is already within a configured distance; otherwise it
 * starts the animation, which calls the optional callback at the end. ScrollTheViewByDelta moves
 * the content right away, without animation.
 */
using System.Collections;
using Assets.QuabeRix.Modules.DiveDetails.Config;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.TELBETEC.Helpers
{
    [RequireComponent(typeof(ScrollRect))]
    public class InputScrollViewHelper : MonoBehaviour
    {
        private const float TargetScrollTime = 0.2f;
        private ScrollRect _scrollRect;

        private void Awake()
        {
            _scrollRect = GetComponent<ScrollRect>();
        }

        public void ScrollRectToTop(RectTransform targetRect, float verticalOffset = 0, System.Action callback = null)
        {
            // This returns before Awake has run, and in that case the callback is never called.
            if (_scrollRect == null) return;
            
            // Forces a layout pass so the world corners read below match the current layout.
            Canvas.ForceUpdateCanvases();
            var corners = new Vector3[4];
            targetRect.GetWorldCorners(corners);
            // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right in that
            // order, so index 1 is the top-left.
            var topLeftWorldCorner = corners[1];
            var contentX = _scrollRect.content.anchoredPosition.x;
            var viewportPosition = (Vector2) _scrollRect.transform.InverseTransformPoint(_scrollRect.viewport.rect.position);
            var contentPosition = (Vector2)_scrollRect.transform.InverseTransformPoint(_scrollRect.content.transform.position);
            var goalPointRelativeToHighLight = (Vector2)_scrollRect.transform.InverseTransformPoint(topLeftWorldCorner);
            
            //this is the real offset compared to the scroll content
            var differenceBetweenContentAndGoalPoint = contentPosition - goalPointRelativeToHighLight;
            // The content keeps its current horizontal position, so only vertical scrolling
            // happens.
            differenceBetweenContentAndGoalPoint.x = contentX;
            differenceBetweenContentAndGoalPoint.y += DiveDetailsConfig.MobileSnapToFieldOffset;
            // A positive verticalOffset lowers the target y by that many units.
            differenceBetweenContentAndGoalPoint.y -= verticalOffset;
            var viewportYPositionAbs = Mathf.Abs(viewportPosition.y);

            // If the goal corner's y is closer to the absolute viewport y than the configured
            // minimum, no scroll starts and the callback is not called.
            var minimumDifferenceRequired =
                Mathf.Abs(goalPointRelativeToHighLight.y - viewportYPositionAbs) < DiveDetailsConfig.MobileSnapToMinimumDifferenceToMove;

            if (minimumDifferenceRequired) return;
            
            StartCoroutine(MoveToPositionSmoothly(differenceBetweenContentAndGoalPoint,callback));
        }

        private IEnumerator MoveToPositionSmoothly(Vector2 targetPosition,System.Action completeAction)
        {
            // step is the whole distance, so moving step/TargetScrollTime per second arrives in
            // about 0.2 s; a 100-unit gap moves at 500 units per second, and MoveTowards never
            // overshoots.
            var step = Vector2.Distance(_scrollRect.content.anchoredPosition, targetPosition);
            var timePassed = 0f;

            while (timePassed <= TargetScrollTime)
            {
                if (!gameObject.activeInHierarchy) break;
                // The timer and each step both use unscaled time, so timeScale does not
                // change how far the scroll gets.
                timePassed += Time.unscaledDeltaTime;
                var deltaStep = (step / (TargetScrollTime) * Time.unscaledDeltaTime);
                _scrollRect.content.anchoredPosition =
                    Vector2.MoveTowards(_scrollRect.content.anchoredPosition, targetPosition, deltaStep);
                yield return null;
            }
            
            completeAction?.Invoke();
        }

        public void ScrollTheViewByDelta(Vector2 delta)
        {
            // There is no clamping and no animation.
            _scrollRect.content.anchoredPosition += delta;
        }
    }
}
