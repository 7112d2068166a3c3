/*
 * Every frame, calls a close action when the left mouse button is pressed outside a given
 * RectTransform. Init must run first; until then the camera stack and the action are null and
 * nothing happens.
 */
using Assets.Scripts;
using UnityEngine;

namespace Assets.QuabeRix.TELBETEC.Helpers
{
    internal class CloseOnOutsideClick : MonoBehaviour
    {
        private CameraStack _cameraStack;
        private RectTransform _targetRect;
        private System.Action _closeAction;

        public void Init(RectTransform targetRect, System.Action closeAction)
        {
            // Takes the first CameraStack found in the scene; if there is none, the check stays
            // off.
            _cameraStack = FindObjectOfType<CameraStack>();
            _targetRect = targetRect;
            _closeAction = closeAction;
        }

        private void Update()
        {
            CloseIfClickedOutsideOfRect();
        }

        private void CloseIfClickedOutsideOfRect()
        {
            if (_cameraStack == null || _closeAction == null) return;
            if (!Input.GetMouseButtonDown(0)) return;
            if (_cameraStack.MouseIsInRect(_targetRect)) return;

            _closeAction?.Invoke();
        }
    }
}
