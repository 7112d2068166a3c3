/*
 * Disables a Button component for a serialized number of seconds, then enables it again, using a
 * coroutine started by DisableButton.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.TELBETEC.Buttons
{
    public class ButtonDisableTime : MonoBehaviour
    {
        [SerializeField]
        private float _timeToDisable = 0.5f;

        [SerializeField]
        private Button _button;

        public void DisableButton()
        {
            StartCoroutine(DisableButtonCoroutine());
        }

        private IEnumerator DisableButtonCoroutine()
        {
            _button.enabled = false;
            // WaitForSeconds uses scaled time, so a time scale of zero keeps the button disabled.
            // Calling DisableButton again during the wait starts a second coroutine, and each
            // coroutine re-enables the button when its own wait ends.
            yield return new WaitForSeconds(_timeToDisable);
            _button.enabled = true;
        }
    }
}
