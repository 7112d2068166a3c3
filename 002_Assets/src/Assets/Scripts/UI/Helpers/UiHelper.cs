using Assets.Scripts.Persistence.LocalCache;
using DiveLogModels;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Helpers
{
    public class UiHelper
    {
        /// <summary>
        /// Logs instead of throwing when the Text is unassigned, naming the source object if given.
        /// </summary>
        public static void SetText(Text uiText, string text, GameObject source = null)
        {
            if (uiText == null)
            {
                Debug.Log("UiHelper.SetText" + GetSourceName(source) + ": is missing for [" + text + "]", source);
            }
            else
            {
                uiText.text = text;
            }
        }

        private static string GetSourceName(GameObject source)
        {
            if (source != null)
                return $"[{source.name}]";

            return "";
        }
    }
}
