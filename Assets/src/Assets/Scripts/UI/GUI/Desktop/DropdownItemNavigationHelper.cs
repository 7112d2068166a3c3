/*
 * Keeps a keyboard-selected dropdown item visible. When non-pointer navigation lands on an item
 * outside the scroll view, it scrolls so the item sits inside with a margin of 30% of its height.
 * Pointer events are ignored, since a clicked item is already visible.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI.Desktop
{
    public class DropdownItemNavigationHelper : MonoBehaviour, IUpdateSelectedHandler
    {
        private const float SCROLL_MARGIN = 0.3f;
        public ScrollRect ScrollRect;

        public void OnUpdateSelected(BaseEventData eventData)
        {
            if (eventData is PointerEventData)
            {
                return;
            }

            // When not assigned, the ScrollRect is looked up three levels up the hierarchy and
            // cached; if none is found the event is ignored.
            if (ScrollRect == null)
            {
                var scrollRectFetched = transform.parent.parent.parent.GetComponent<ScrollRect>();
                if (scrollRectFetched == null)
                {
                    return;
                }

                ScrollRect = scrollRectFetched;
            }

            var contentHeight = ScrollRect.content.rect.height;
            var viewPortHeight = ScrollRect.viewport.rect.height;

            var posY = eventData.selectedObject.transform.localPosition.y;
            var topEdgeOfItem = posY + (eventData.selectedObject.GetComponent<RectTransform>().rect.height / 2);
            var bottomEdgeOfItem = posY - (eventData.selectedObject.GetComponent<RectTransform>().rect.height / 2);

            //Position of scroll rect top edge from content top
            var topEdgeViewPortFromContent = ((contentHeight - viewPortHeight) * ScrollRect.normalizedPosition.y) - contentHeight;

            var bottomEdgeViewPortFromContent = topEdgeViewPortFromContent + viewPortHeight;

            float offsetY;
            // If the item's top lies beyond the viewport's far edge, or its bottom before the near
            // edge, a target offset including the margin is computed. Otherwise the item is
            // already visible and nothing moves.
            if (topEdgeOfItem > bottomEdgeViewPortFromContent)
            {
                offsetY = topEdgeOfItem - viewPortHeight + (eventData.selectedObject.GetComponent<RectTransform>().rect.height * SCROLL_MARGIN);
            }
            else if (bottomEdgeOfItem < topEdgeViewPortFromContent)
            {
                offsetY = bottomEdgeOfItem - (eventData.selectedObject.GetComponent<RectTransform>().rect.height * SCROLL_MARGIN);
            }
            else
            {
                return;
            }

            // Inverts the viewport-edge formula above to turn the offset back into a normalized
            // position, then clamps it to 0..1 so the view never scrolls past the content.
            var normalisedValue = (offsetY + contentHeight) / (contentHeight - viewPortHeight);

            ScrollRect.normalizedPosition = new Vector2(0, Mathf.Clamp01(normalisedValue));
        }
    }
}
