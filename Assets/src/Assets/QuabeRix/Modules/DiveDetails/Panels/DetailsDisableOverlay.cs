/*
 * Shows or hides its own GameObject as an overlay. Some states write a localized message into the
 * overlay text first.
 */
using UnityEngine;
using TMPro;
using I2.Loc;

namespace Assets.QuabeRix.Modules.DiveDetails.Panels
{
    public class DetailsDisableOverlay : MonoBehaviour
    {
        [SerializeField]
        TextMeshProUGUI _displayText;

        public void Disable()
        {
            this.gameObject.SetActive(false);
        }

        public void ShowPleaseSelectDive()
        {
            _displayText.text = ScriptLocalization.file.please_select_a_dive;
            this.gameObject.SetActive(true);
        }

        public void ShowLoading()
        {
            // Only shows the overlay and leaves whatever text was set last.
            this.gameObject.SetActive(true);
        }

        public void ShowNotAvailable()
        {
            ShowNotAvailableAsCustom(ScriptLocalization.dive_details.not_available);
        }

        /// <summary>
        /// Takes any text, including text that is not localized, and shows the overlay with it.
        /// </summary>
        public void ShowNotAvailableAsCustom(string text)
        {
            _displayText.text = text;
            this.gameObject.SetActive(true);
        }
    }

}
