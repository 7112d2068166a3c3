/*
 * Moves one RectTransform in world space so it sits past another along X, along Y, or both, plus
 * an inspector offset. Each axis adds the target's world position to its size scaled by
 * lossyScale, so _self lands on the target's far edge only when the target's pivot is at its left
 * or bottom. Align runs on every enable, and Align(RectTransform) swaps the target first.
 */
using UnityEngine;

namespace QuabeRix.TELBETEC.Helpers
{
    /// <summary>
    /// Aligns the <see cref="_self"/> rect to the target rect. IE: <see cref="_target"/>
    /// </summary>
    public class AlignRectToAnother : MonoBehaviour
    {
        [SerializeField] private RectTransform _self;
        [SerializeField] private RectTransform _target;
        
        [SerializeField] private Vector3 _offset;
        
        [SerializeField] private bool _alignHorizontal;
        [SerializeField] private bool _alignVertical;

        private void Awake()
        {
            // The alignment methods use _self without a check, so fall back to this object's own
            // RectTransform.
            if(_self==null)
                _self = GetComponent<RectTransform>();
        }

        private void Start()
        {
        }

        private void OnEnable()
        {
            //need to be aligned on enable as the UI comes in and out... 
            Align();
        }

        public void Align(RectTransform transform)
        {
            // The new target is kept, so the alignment done on each later enable uses it too.
            _target = transform;
            Align();
        }

        public void Align()
        {
            if (_alignHorizontal)
            {
                AlignHorizontalPosition();
            }
            
            if (_alignVertical)
            {
                AlignVerticalPosition();
            }
        }

        public void AlignHorizontalPosition()
        {
            // Nothing moves until a target exists; only X changes here, and _self keeps its Y and
            // Z.
            if (_target == null)
                return;
            
            var targetPos = _target.position;
            var targetWidth = _target.sizeDelta.x * _target.lossyScale.x;
            var selfPos = _self.position;
            // Example: target x 100, sizeDelta.x 200, lossyScale.x 0.5, offset.x 10 gives newX =
            // 100 + 100 + 10 = 210.
            var newX = targetPos.x + targetWidth + _offset.x;
            _self.position = new Vector3(newX, selfPos.y, selfPos.z);
            
            Debug.Log($"AlignHorizontalPosition: {newX} {selfPos.y} {selfPos.z}");
        }

        public void AlignVerticalPosition()
        {
            
            if (_target == null)
                return;
            
            var targetPos = _target.position;
            var targetHeight = _target.sizeDelta.y * _target.lossyScale.y;
            var selfPos = _self.position;
            // Same sum on Y: target y 40, height 60 at scale 1, offset.y 5 gives newY 105.
            var newY = targetPos.y +targetHeight + _offset.y;
            _self.position = new Vector3(selfPos.x, newY, selfPos.z);
            
            Debug.Log($"AlignVerticalPosition: {selfPos.x} {newY} {selfPos.z}");
        }
    } 
}
