/*
 * Sets text and click handlers on Unity UI elements, logging instead of throwing when the element
 * reference is missing. The log names the source object when one is given and passes it as the log
 * context.
 */
using Assets.Scripts.Persistence.LocalCache;
using DiveLogModels;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Helpers
{
    public class UiHelper
    {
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

        /// <summary>
        /// Replaces the button's click listeners with action; logs instead of throwing when the
        /// Button is unassigned, naming the source object if given.
        /// </summary>
        public static void SetButtonAction(Button button, UnityEngine.Events.UnityAction action, GameObject source = null)
        {
            if (button == null)
            {
                Debug.Log("UiHelper.SetButtonAction" + GetSourceName(source) + ": button is missing", source);
                return;
            }

            // RemoveAllListeners clears only listeners added from code, so listeners wired in the
            // Inspector keep firing alongside the new action.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(action);
        }

        private static string GetSourceName(GameObject source)
        {
            // A source named Header gives UiHelper.SetText[Header]; without a source the prefix
            // carries no name.
            if (source != null)
                return $"[{source.name}]";

            return "";
        }
    }
}
