/*
 * Slides a notification rect in from 500 units right of a target rect and follows that target when
 * its sibling index changes. MoveIn places MoveRect at the offset, waits, places it again, then
 * tweens it to the target with LitMotion over MOVE_TIME. UpdateIndexPosition tweens again when the
 * index changes; during a tween it sets a flag, and OnMoveComplete replays the request. MoveOut
 * slides right without a completion callback.
 */
using LitMotion;
using LitMotion.Extensions;
using UnityEngine;

namespace QuabeRix.TELBETEC.Widgets.Notification
{
    public class NotiMover : MonoBehaviour
    {
        const float RIGHT_OFFSET = 500;

        public const float MOVE_TIME = 1;
        
        /// <summary>
        /// Read on each use, so every tween aims at the target's current position.
        /// </summary>
        Vector3  TargetPosition=>TargetRect.position;

        [SerializeField] 
        public RectTransform MoveRect;
        [SerializeField] 
        private RectTransform TargetRect;
        
        private bool _isMoving = false;
        private bool _updatePositionWhenReady = false;
        
        
        private int _indexPosition = 0;
        
        public async void MoveIn()
        {
            MoveRect.position = new Vector3(TargetPosition.x +RIGHT_OFFSET, TargetPosition.y, TargetPosition.z);
            await new WaitForEndOfFrame();
            
            await new WaitForUpdate();
            // The target position is read again after the waits, so the start point follows
            // wherever the target is by then.
            MoveRect.position = new Vector3(TargetPosition.x +RIGHT_OFFSET, TargetPosition.y, TargetPosition.z);
            
            LMotion.Create(MoveRect.position, TargetPosition, MOVE_TIME)
                .WithEase(Ease.InOutSine)
                .WithOnComplete(OnMoveComplete)
                .BindToPosition(MoveRect);
            
            // Recording the targeted index stops a later update from moving again unless the index
            // really changed.
            _indexPosition = TargetRect.GetSiblingIndex();
            _isMoving = true;
        }

        public void UpdateIndexPosition()
        {
            
            if (_isMoving)
            {
                // The request is deferred rather than starting a second tween over a running one.
                _updatePositionWhenReady = true;
                return;
            }
            var newIndexPos = TargetRect.GetSiblingIndex();
            if (_indexPosition==newIndexPos)
                return;
            _indexPosition = newIndexPos;
            
            if (MoveRect == null)
                return;
            LMotion.Create(MoveRect.position, TargetPosition, MOVE_TIME)
                .WithEase(Ease.InOutSine)
                .WithOnComplete(OnMoveComplete)
                .BindToPosition(MoveRect);
            _isMoving = true;
        }

        private void OnMoveComplete()
        {
            _isMoving = false;
            if (_updatePositionWhenReady)
            {
                _updatePositionWhenReady = false;
                // The replay compares against the current index, so it moves only if the index
                // changed during the tween.
                UpdateIndexPosition();
            }
        }

        internal void MoveOut()
        {
            if (MoveRect == null)
                return;
            // No completion callback, so _isMoving is left as it was.
            LMotion.Create(MoveRect.position, 
                    new Vector3(MoveRect.position.x+RIGHT_OFFSET, MoveRect.position.y, MoveRect.position.z), 
                    MOVE_TIME)
                .WithEase(Ease.InOutSine)
                .BindToPosition(MoveRect);
        }
    }
}
