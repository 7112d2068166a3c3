/*
 * Switches a RectTransform's anchors between a portrait pair and a landscape pair. At runtime it
 * listens for changes from the scene's MobileDeviceRotationManager, subscribing in Start. For
 * editor testing, Update forces the inspector-chosen orientation every frame while _editMode is
 * on. Only the anchors change, so existing offsets are applied against the new anchors.
 */
using UnityEngine;

namespace QuabeRix.TELBETEC.Helpers
{
    public class RectTransformOrientationAnchorChanger : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _rectTransform;

        [Header("Portrait Mode")]
        [SerializeField]
        private Vector2 _portraitAnchorMin = Vector2.zero;
        [SerializeField]
        private Vector2 _portraitAnchorMax = Vector2.one;

        [Header("Landscape Mode")]
        [SerializeField]
        private Vector2 _landscapeAnchorMin = Vector2.zero;
        [SerializeField]
        private Vector2 _landscapeAnchorMax = Vector2.one;

        [Header("Editor Testing")]
        [SerializeField]
        private bool _editMode;
        [SerializeField]
        private ScreenOrientation _orientation = ScreenOrientation.Portrait;

        public void Start()
        {
            // Needs a MobileDeviceRotationManager in the scene when Start runs. The listener is
            // never removed, which is why OnOrientationChange checks for destruction.
            FindObjectOfType<Assets.Scripts.UI.GUI.Mobile.DeviceOrientation.MobileDeviceRotationManager>().AddOrientationListener(OnOrientationChange);
        }

        public void Update()
        {
            // With edit mode on, this overrides any orientation callback on the very next frame.
            if(!_editMode) { return; }
            
            if(_orientation == ScreenOrientation.Portrait)
            {
                SetPortrait();
                return;
            }

            SetLandscape();
        }

        public void OnOrientationChange(ScreenOrientation orientation)
        {
            // The rotation manager may outlive this component; ignore callbacks once destroyed.
            if (this == null) { return; }

            // Only Portrait selects the portrait anchors; every other orientation, including
            // upside-down portrait, gets the landscape anchors.
            if (orientation == ScreenOrientation.Portrait)
            {
                SetPortrait();
                return;
            }

            SetLandscape();
        }

        private void SetPortrait()
        {
            // Anchors are set as a pair, so min and max always come from the same orientation.
            _rectTransform.anchorMin = _portraitAnchorMin;
            _rectTransform.anchorMax = _portraitAnchorMax;
        }

        private void SetLandscape()
        {
            _rectTransform.anchorMin = _landscapeAnchorMin;
            _rectTransform.anchorMax = _landscapeAnchorMax;
        }
    }
}
