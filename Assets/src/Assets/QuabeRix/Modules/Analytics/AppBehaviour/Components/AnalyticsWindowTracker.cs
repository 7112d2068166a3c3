/*
 * Reports a window's TrackableWindows value to AppBehaviourAnalyticsTracker as the active window.
 * It does so whenever its Frame raises OnShow, and also whenever the pointer enters the object if
 * the inspector flag is set.
 */
using QuabeRix.TELBETEC.Frames;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.QuabeRix.Modules.Analytics.AppBehaviour.Components
{
    public class AnalyticsWindowTracker : MonoBehaviour, IPointerEnterHandler
    {
        [SerializeField]
        private TrackableWindows _trackableWindow;

        [SerializeField]
        [Tooltip("Register the window as in focus when the cursor hovers in its rect")]
        private bool _trackOnPointerEnter;

        [SerializeField]
        private Frame _frame;

        public void Awake()
        {
            // Awake falls back to a Frame on the same GameObject. If none is found, only
            // pointer-enter tracking can report this window.
            if(_frame == null)
            {
                _frame = GetComponent<Frame>();
            }

            SetupFrameHooks();
        }

        private void SetupFrameHooks()
        {
            if(_frame == null)
            {
                return;
            }

            _frame.OnShow += SetTrackableWindow;
        }

        public void SetTrackableWindow()
        {
            AppBehaviourAnalyticsTracker.TrackActiveWindow(_trackableWindow);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Pointer events need a Unity EventSystem in the scene and a raycast target on this
            // object.
            if (_trackOnPointerEnter == false)
            {
                return;
            }

            AppBehaviourAnalyticsTracker.TrackActiveWindow(_trackableWindow);
        }
    }
}
