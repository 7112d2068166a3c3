/*
 * Provides two pieces of status feedback. ToastStatus is a toast panel that slides between
 * _hiddenOffset and its resting position while fading a CanvasGroup, all driven by coroutines.
 * Start snaps it hidden, Show sets the text and may run one in-hold-out sequence at a time, and
 * Tween performs each frame-by-frame move. ToastStatusController listens to SyncStatus events.
 * When toasts are enabled in Settings and the state has changed, it posts a localized notification
 * with a matching sub-icon through the NotificationController.
 */
using System.Collections;
using Assets.Scripts.Sync;
using QuabeRix.TELBETEC.Widgets.Notification;
using UnityEngine;
using UnityEngine.UI;
using MaterialUI;
using I2.Loc;


namespace Assets.Scripts.UI.GUI.CommonUI
{
    public class ToastStatus : MonoBehaviour
    {
        public string Text => _text.text;

        [SerializeField] private GameObject _target;

        // animations.

        [SerializeField] private float _animInDuration = 1f;
        [SerializeField] private float _animOutDuration = 1f;
        [SerializeField] private float _preInShowDelay = 0.2f;
        [SerializeField] private float _onShowDuration = 0.5f;
        

        [SerializeField] private CanvasGroup canvasGroup;

        [SerializeField] private Text _text;

        [SerializeField] private Vector3 _hiddenOffset;

        public string Tag;

        /// <summary>
        /// 0 when idle and 1 while Animate runs; Animate resets it to 0 at its end.
        /// </summary>
        private int _animState = 0;

        public void Start()
        {
            // Hide runs a zero-length Tween. Its loop is skipped and the final lines set alpha 0
            // and the hidden offset at once.
            Hide(0f, 0f);
        }

        public void Show(string text = "", float duration = -1)
        {
            SetText(text);

            // Only a positive duration starts the animation, so the default of -1 just replaces
            // the text. The timing of the animation comes from the serialized fields.
            if (duration > 0.0f)
            {
                // A Show during a running animation updates the text but neither restarts nor
                // extends the animation.
                if (_animState > 0)
                {
                    return;
                }
                _animState = 1;
                StartCoroutine(Animate(_animInDuration, _animOutDuration, _onShowDuration));
            }
        }

        public void Hide(float duration = 1f, float delay = 0f) { StartCoroutine(Tween(0f, Vector3.zero, _hiddenOffset, 1f, 0f)); }

        public void SetText(string text)
        {
            // Null or empty input keeps the current text, so Show() with no text replays the last
            // message.
            if (string.IsNullOrEmpty(text)) return;

            _text.text = text; 
        }

        public IEnumerator Tween(float duration, Vector3 startPosition, Vector3 targetPosition,
            float startFade, float endFade)
        {
            var startTime = Time.time;
            var endTime = Time.time + duration;
            
            var time = Time.time;
            // Time advances by Time.smoothDeltaTime instead of being reread, so progress follows
            // the smoothed frame time. For example, with duration 1 starting at time 10, once the
            // frames sum to 0.5 s the lerp is 0.5 and alpha is halfway.
            while (time < endTime)
            {
                var lerp = Mathf.InverseLerp(startTime, endTime, time);
                canvasGroup.alpha = Mathf.Lerp(startFade, endFade, lerp);
                // Moves this component's own transform, not _target.
                transform.localPosition = Vector3.Lerp(startPosition, targetPosition, lerp);
                
                time = time + Time.smoothDeltaTime;
                yield return null;
            }

            // The loop exits before lerp reaches 1, so the end values are applied here.
            canvasGroup.alpha = Mathf.Lerp(startFade, endFade, 1.0f);
            transform.localPosition = Vector3.Lerp(startPosition, targetPosition, 1.0f);

            
        }

        public IEnumerator Animate(float inDuration, float outDuration, float delay)
        {
            // With the default fields the sequence lasts one frame plus 0.2 + 1 + 0.5 + 1 = 2.7
            // seconds.
            yield return null;
            yield return new WaitForSeconds(_preInShowDelay);
            yield return StartCoroutine(Tween(inDuration, _hiddenOffset, Vector3.zero, 0f, 1f));
            yield return new WaitForSeconds(delay);
            yield return StartCoroutine(Tween(outDuration, Vector3.zero, _hiddenOffset, 1f, 0f));
            _animState = 0;
        }
        
    }

    public class ToastStatusController : MonoBehaviour
    {
        [SerializeField] private ToastStatus _toastStatus;
        
        private NotificationController _notifier;
        
        public void Init(SyncStatus syncStatus, NotificationController notificationController)
        {
            syncStatus.OnSyncStatus += SyncStatusChange;
            _notifier = notificationController;
        }
        
        private void SyncStatusChange(SyncStatus.SyncStatusContext status)
        {
            // Toasts are off when this setting is 0 or less.
            if (Settings.ToastEnabledState <= 0) return;
            
            var triggeredRemoteChange = status.TriggeredRemoteChange;

            string text = "";
            string subIcon = "hourglass";

            // Only state transitions produce a toast; repeated events with the same state do
            // nothing.
            if (status.StatusState == status.PreviousStatusState) return;

            switch (status.StatusState)
            {
                case SyncStatus.SyncStatusState.Syncing:
                    text = ScriptLocalization.sync.syncing_in_progress_text;
                    subIcon = "hourglass";
                    
                    break;
                case SyncStatus.SyncStatusState.LocalPendingChanges:
                    text = ScriptLocalization.sync.status_local_pending;
                    subIcon = "cloud_upload";
                    break;
                case SyncStatus.SyncStatusState.RemotePendingChanges:
                    text = ScriptLocalization.sync.status_remote_pending;
                    subIcon = "cloud_downloaded";
                    break;
                // Error and any other state leave the text empty, so no notification is posted.
                case SyncStatus.SyncStatusState.Error:
                default:
                    break;
            }

            // This also skips a state whose localized text happens to be empty.
            if (string.IsNullOrEmpty(text)) return;

            Notification notification = _notifier.Show(text, "");
            notification.Content.SubIcon = subIcon;
            // Update is called after SubIcon is changed on the notification that is already shown,
            // and ReleaseIn(5000) then sets when it is released.
            notification.Update();
            notification.ReleaseIn(5000);
        }
    }
}
