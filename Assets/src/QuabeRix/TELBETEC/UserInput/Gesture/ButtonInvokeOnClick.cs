using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.TELBETEC.UserInput.Gesture
{
    /// <summary>
    /// this is used if someone wants to click <see cref="GestureDetector"/>'s invoke events and have
    /// it fire on the button Onclick, mostly used by utilities windows where their close button is different than what they are showing
    /// </summary>
    public class ButtonInvokeOnClick : MonoBehaviour
    {
        [SerializeField]
        private Button _button;

        /// <summary>
        /// Fires the button's onClick listeners directly, without any pointer event.
        /// </summary>
        public void InvokeOnClick()
        {
            _button.onClick.Invoke();
        }
    }
}
