/*
 * Animates a transform's local scale from a start value to a target over a fixed time, using a
 * coroutine driven by unscaled time. AnimateScale resets the scale and restarts the coroutine. The
 * coroutine records its target so that OnDisable can snap to it if the object is disabled
 * mid-animation.
 */
using System.Collections;
using UnityEngine;

namespace Assets.QuabeRix.TELBETEC.Animators
{
    public class TELBETEC_ScaleAnimator : MonoBehaviour
    {
        private Vector3 _lastTargetScale = new Vector3(1, 1, 1);

        private void OnDisable()
        {
            StopAllCoroutines();
            transform.localScale = _lastTargetScale;
        }

        public void AnimateScale(Vector3 fromScale, Vector3 toScale, float targetTime = 0.1f)
        {
            // Coroutines cannot start on an inactive GameObject, so an inactive object jumps
            // straight to the target scale instead.
            if(gameObject.activeInHierarchy == false)
            {
                transform.localScale = toScale;
                return;
            }

            StopAllCoroutines();
            transform.localScale = fromScale;
            StartCoroutine(AnimateScale(toScale, targetTime));
        }

        private IEnumerator AnimateScale(Vector3 targetScale, float targetTime)
        {
            _lastTargetScale = targetScale;
            // Speed is the full distance divided by targetTime. For example, (1,0,1) to (1,1,1)
            // over 0.1 s moves 10 units per second, about 0.17 per frame at 60 fps. The last pass
            // pushes timePassed past targetTime, so the total movement reaches the target, and
            // MoveTowards clamps any overshoot.
            var step = (Vector3.Distance(transform.localScale, targetScale));

            var timePassed = 0f;
            while (timePassed <= targetTime && gameObject.activeInHierarchy == true)
            {
                // The timer and each step both use unscaled time, so the loop also ends while
                // timeScale is 0.
                timePassed += Time.unscaledDeltaTime;
                var localStep = (step / targetTime) * Time.unscaledDeltaTime;
                transform.localScale = Vector3.MoveTowards(transform.localScale, targetScale, localStep);
                yield return null;
            }

        }
    }
}
