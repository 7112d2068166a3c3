/*
 * Each time the object is enabled, the Button becomes non-interactable and turns interactable
 * again after a serialized delay.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.TELBETEC.Buttons
{
    public class ButtonTimeToEnable : MonoBehaviour
    {
        [SerializeField]
        private float _timeToEnable = 0.25f;

        [SerializeField]
        private Button _button;

        private void OnEnable()
        {
            _button.interactable = false;
            // Deactivating the GameObject stops this coroutine. If that happens during the delay,
            // the button stays non-interactable until the next OnEnable starts the wait again.
            StartCoroutine(EnableButton());
        }

        private IEnumerator EnableButton()
        {
            yield return new WaitForSeconds(_timeToEnable);
            _button.interactable = true;
        }
    }
}
