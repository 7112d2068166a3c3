/*
 * Opens a web link from a designer-configured asset. It first checks for a network connection and,
 * when none is found, shows a localized alert naming the link instead. The instance method
 * forwards the stored Url to the static helper, which other code can also call directly.
 */
using I2.Loc;
using MaterialUI;
using CalraTo;
using Assets.Scripts.UI.GUI.LanguageSource;
using UnityEngine;

namespace Assets.Scripts.UI.GUI.CommonWidgets
{
    [CreateAssetMenu(menuName = "Tordefen/Language/UrlOpener")]
    public class ButtonUrlOpener : ScriptableObject
    {
        [DrawMemberNamesAssignValue(typeof(UrlSource))]
        public string Url = "https://duckduckgo.com/";

        public void OpenUrl()
        {
            OpenURL(Url);
        }

        public static void OpenURL(string url)
        {
            if (!Utility.InternetVerifier.IsInternetOn())
            {
                DialogManager.ShowAlert(string.Format(ScriptLocalization.profile.f_about_window_open_url_you_need_0, url),
                    ScriptLocalization.profile.no_network_detected);
                return;
            }

            try
            {
                Application.OpenURL(url);
            }
            catch (System.Exception ex)
            {
                // A failure to launch the link is only traced, so no exception reaches the caller.
                LogManager.Trace($"ButtonUrlOpener.OpenUrl: Unable to open link [{url}]\n{ex}");
            }
        }
    }
}
