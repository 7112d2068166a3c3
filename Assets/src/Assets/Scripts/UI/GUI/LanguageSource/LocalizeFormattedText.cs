using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI.LanguageSource
{
    /// <summary>Puts a localized format term ("f_..."), filled with its parameters, into a text.</summary>
    public static class LocalizeFormattedText
    {
        public static void SetTextTermParams(Text text, string term, params object[] args)
        {
            text.text = string.Format(LocalizeHelper.Get(term), args);
        }
    }
}
