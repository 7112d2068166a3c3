/*
 * Scrolls a ScrollRect's content vertically toward a given child RectTransform, adding a
 * configured offset. It leaves the content still when the child is already within a configured
 * distance.
 */
using Assets.QuabeRix.Modules.DiveDetails.Config;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI.CommonWidgets
{
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollViewToPosition : MonoBehaviour
    {         
        private ScrollRect _scrollRect;

        private void Awake()
        {
            _scrollRect = GetComponent<ScrollRect>();

            // When no ScrollRect is found, Awake throws, so ScrollTo can rely on _scrollRect being
            // set.
            if (_scrollRect != null) return;
            
            Debug.LogError("No found InputField for " + name + " MobileInput");
            throw new MissingComponentException();
        }

        public void ScrollTo(RectTransform rectTransform)
        {
            // Updates layout first so the positions read below reflect pending changes.
            Canvas.ForceUpdateCanvases();
            
            // The current x of the content is kept so that only the vertical position changes.
            var verticalNormalizedScrollPosition = _scrollRect.content.anchoredPosition.x;

            //making sure the Viewport is included into the equation
            Vector2 viewportLocalPosition = _scrollRect.transform.InverseTransformPoint(_scrollRect.viewport.rect.position);
            Vector2 contentLocalPosition = _scrollRect.transform.InverseTransformPoint(_scrollRect.content.position);
            Vector2 childLocalPosition = _scrollRect.transform.InverseTransformPoint(rectTransform.position);

            // In the ScrollRect's local space, content minus child gives the content shift that
            // aligns the child with the content's position.
            Vector2 result = contentLocalPosition - childLocalPosition;
            result.x = verticalNormalizedScrollPosition;

            result.y += DiveDetailsConfig.MobileSnapToFieldOffset;

            float distance = Mathf.Abs(viewportLocalPosition.y);
            // Example: child y -120 and viewport distance 100 give a gap of 220, and the move
            // happens only if that reaches the configured minimum.
            if (Mathf.Abs(childLocalPosition.y - distance) < DiveDetailsConfig.MobileSnapToMinimumDifferenceToMove) return;

            _scrollRect.content.anchoredPosition = result;
        }
    }
}
