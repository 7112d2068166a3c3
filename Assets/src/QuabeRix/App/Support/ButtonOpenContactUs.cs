/*
 * Opens the contact-us flow from a button, but only when InternetVerifier reports a connection.
 * Otherwise it shows a localized alert and stops.
 */
using Assets.Scripts.Utility;
using Assets.Scripts.Utility.ContactUs;
using I2.Loc;
using MaterialUI;
using QuabeRix.TELBETEC.Widgets;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.App.Support
{
    public class ButtonOpenContactUs : MonoBehaviour
    {
        [SerializeField] private Button _button;

        private void Awake()
        {
            // The button must be assigned in the inspector, or Awake throws.
            _button.onClick.AddListener(OpenContactUS);
        }

        public void OpenContactUS()
        {
            if (!InternetVerifier.IsInternetOn())
            {
                //show popup for no internet connection
                DialogManager.ShowAlert(
                    ScriptLocalization.settings.more_window_contact_us_you_need,
                    ScriptLocalization.profile.no_network_detected,
                    null);
                return;
            }

            // The diagnostic text is URL-escaped before being handed over, presumably because it
            // ends up in a mail link.
            ContactUs.OpenContactUsWithDiagnosticData(
                EmailUtil.MyEscapeUrl(
                    EmailUtil.GetContactUsAdditionaInformation()
                )
            );
        }
    }
}
