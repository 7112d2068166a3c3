/*
 * Tracks a RectTransform's size and position against stored snapshots so callers can poll for
 * changes. Sizes are compared as truncated integers, so a width going from 100.2 to 100.9 does not
 * count as a change. A position counts as changed once it moves more than 0.001 world units. The
 * snapshots start at zero and change only when the Update methods are called, so the first check
 * reports a change for any rect with a non-zero size or a position away from the origin.
 */
using UnityEngine;

namespace Assets.QuabeRix.TELBETEC.Helpers
{
    public class RectDimensionsWatchDog
    {
        private RectTransform _targetRectTransform;
        private Vector2 _dimensions = new Vector2(0,0);
        private Vector2 _position = new Vector2(0,0);

        public RectDimensionsWatchDog(RectTransform targetRectTransform)
        {
            _targetRectTransform = targetRectTransform;
        }

        public bool DimensionsChanged()
        {
            if (_targetRectTransform == null) return false;
            if ((int)_dimensions.x != (int)_targetRectTransform.rect.width) return true;
            if ((int)_dimensions.y != (int)_targetRectTransform.rect.height) return true;

            return false;
        }
        
        public bool PositionChanged()
        {
            if (_targetRectTransform == null) return false;
            
            var distance = Mathf.Abs(Vector2.Distance(_position, (Vector2)_targetRectTransform.position));
            return distance > 0.001f;
        }

        public void UpdateRectDimensions()
        {
            if (_targetRectTransform == null) return;
            
            _dimensions.x = (int)_targetRectTransform.rect.width;
            _dimensions.y = (int)_targetRectTransform.rect.height;
        }
        
        public void UpdateRectPosition()
        {
            _position = _targetRectTransform.position;
        }
    }
}
