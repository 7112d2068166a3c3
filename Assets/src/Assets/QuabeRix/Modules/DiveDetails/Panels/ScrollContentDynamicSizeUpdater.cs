using UnityEngine;
using Assets.QuabeRix.TELBETEC.Helpers;

namespace Assets.QuabeRix.Modules.DiveDetails.Panels
{

    ///
    /// this class listens to a scroll content container for changes in it's 
    /// rect dimensions. This plugin is to be used together with the `ContentSizeFitter`
    /// unity component and `Vertical Layout Group`, with this class it'll update
    /// the widths of the elements based in content size height changes and the 
    /// specified `_scrollContentRect` provided - You can specify the the width slack to 
    /// include it's x offset so the lists can line up proper...
    /// 
    /// The problems this plugin solves: 
    ///   - The `ContentSizeFitter` component will dynamically update the container rect height when needed
    ///      but the element width can remain unchanged...so combining it with this class
    ///      solves the issue of you need to size components accordingly.
    ///   - utilizes `RectDimensionsWatchDog` so the width is only updated when the content rect dimensions change...
    ///
    class ScrollContentDynamicSizeUpdater : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _scrollContentRect;


        private RectTransform _thisRect;
        private RectDimensionsWatchDog _rectDimensionsWatchDog;

        /// <summary>
        /// The watchdog is created once, so _scrollContentRect must be assigned before Awake;
        /// swapping it later is not tracked.
        /// </summary>
        void Awake()
        {
            _thisRect = this.GetComponent<RectTransform>();
            _rectDimensionsWatchDog = new RectDimensionsWatchDog(_scrollContentRect);
        }

        void Update()
        {
            // A missing content rect leaves this element's size untouched.
            if (_scrollContentRect == null || _rectDimensionsWatchDog == null)
            {
                return;
            }

            if (_rectDimensionsWatchDog.DimensionsChanged())
            {
                // Only the width follows the content rect; the height is kept so the layout group
                // can drive it.
                _thisRect.sizeDelta = new Vector2(_scrollContentRect.rect.width, _thisRect.rect.height);
                // Stores the new dimensions so the width is written once per change rather than
                // every frame.
                _rectDimensionsWatchDog.UpdateRectDimensions();
            }
        }
    }
}
