/*
 * Sizes the search bar to a fixed 50 height and a width of 500, or to the parent's width minus 40
 * when the parent is narrower than 500. It reapplies the size whenever a watchdog reports that the
 * parent's dimensions changed.
 */
using Assets.QuabeRix.TELBETEC.Helpers;
using System;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Location.Integrations.SearchUI
{
    class GPSSearchBarSizer : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer _roundedCornersBackground;
        
        private Action                          _searchInputChanged;
        private RectTransform                   _parentRect;
        private RectTransform                   _rectTransform;
        private RectDimensionsWatchDog          _rectWatchDog;

        public void Init(RectTransform parentRect)
        {
            _rectTransform = GetComponent<RectTransform>();

            _parentRect     = parentRect;
            _rectWatchDog   = new(parentRect);

            UpdateRect();
        }

        private void Update()
        {
            // Nothing happens until Init has created the watchdog.
            if (_rectWatchDog == null || _rectWatchDog.DimensionsChanged() == false)
                return;

            _rectWatchDog.UpdateRectDimensions();
            UpdateRect();
        }

        public void UpdateRect()
        {
            var height = 50f;
            var width = 500f;

            // For example, a parent 420 wide gives a width of 380, while a parent 600 wide keeps
            // 500.
            if(_parentRect.rect.width < 500f)
                width = _parentRect.rect.width - 40f;
            
            Vector2 Size = new Vector2(width, height);
            // The same size goes to the sprite and to the rect so the rounded background matches
            // the bar.
            _roundedCornersBackground.size = Size;
            _rectTransform.sizeDelta            = Size;
        }
    }
}
