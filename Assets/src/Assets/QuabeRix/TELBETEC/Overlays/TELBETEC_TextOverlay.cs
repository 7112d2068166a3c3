/*
 * Pop-up text box with three show modes: plain, until the next left click, or for a number of
 * seconds. Each show activates the object and replays a scale-in from flat to full height. A
 * pending timed hide from an earlier show is cancelled so that it cannot close the new text.
 */
using Assets.QuabeRix.TELBETEC.Animators;
using System.Collections;
using TMPro;
using UnityEngine;

namespace Assets.QuabeRix.TELBETEC.Overlays
{
    public class TELBETEC_TextOverlay : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI text;
        private TELBETEC_ScaleAnimator _scaleAnimator;
        private bool _closeWhenUserClicks = false;
        private Coroutine _waitRoutine;

        private void Awake()
        {
            _scaleAnimator = GetComponent<TELBETEC_ScaleAnimator>();
            HideOverlay();
        }

        public void ShowOverlayWithText(string targetText)
        {
            text.text = targetText;
            // Activation must come before AnimateScale, which otherwise jumps straight to the
            // final scale without animating.
            gameObject.SetActive(true);
            if (_waitRoutine != null)
            {
                StopCoroutine(_waitRoutine);
                _waitRoutine = null;
            }
            _scaleAnimator.AnimateScale(new Vector3(1, 0, 1), new Vector3(1, 1, 1), 0.1f);
        }

        public void ShowOverlayWithTextUntilUserClicks(string targetText)
        {
            ShowOverlayWithText(targetText);
            _closeWhenUserClicks = true;
        }

        public void ShowOverlayTextOverTime(string targetText, float secondsToWait)
        {
            ShowOverlayWithText(targetText);
            // WaitForSeconds follows scaled time, so a timeScale of 0 keeps the text up, unlike
            // the unscaled opening animation.
            _waitRoutine = StartCoroutine(WaitRoutine(secondsToWait, delegate { HideOverlay(); }));
        }

        public void HideOverlay()
        {
            // Deactivating also stops any running wait coroutine on this object.
            gameObject.SetActive(false);
        }

        private IEnumerator WaitRoutine(float seconds, System.Action waitComplete)
        {
            yield return new WaitForSeconds(seconds);
            waitComplete.Invoke();
        }

        private void Update()
        {
            // Update runs only while the object is active, so the flag takes effect at the first
            // left press after the text is shown.
            if(_closeWhenUserClicks == true && Input.GetMouseButtonDown(0))
            {
                _closeWhenUserClicks = false;
                gameObject.SetActive(false);
            }
        }
    }
}
