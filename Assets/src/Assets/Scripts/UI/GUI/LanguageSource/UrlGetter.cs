/*
 * Wraps the support address in a mail tag whose visible text is the address itself.
 */
namespace Assets.Scripts.UI.GUI.LanguageSource
{
    public class UrlGetter
    {
        public static string SupportEmailLink =>
            $"<mail=\"{UrlSource.SupportEmail}\">{UrlSource.SupportEmail}</mail>";
    }
}
