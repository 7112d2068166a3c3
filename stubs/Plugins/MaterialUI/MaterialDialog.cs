// Stand-in for MaterialUI's dialog base and its title/button sections: a dialog is a GameObject under the DialogManager.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace MaterialUI
{
    public class MaterialDialog : MonoBehaviour
    {
        public bool isModal;
        public bool destroyOnHide = true;
        public Action callbackHideAnimationOver;

        public RectTransform rectTransform => GetComponent<RectTransform>() ?? gameObject.AddComponent<RectTransform>();

        /// <summary>Readies a dialog built in the scene: it starts hidden until Show.</summary>
        public void Initialize()
        {
            gameObject.SetActive(false);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void ShowModal()
        {
            isModal = true;
            Show();
        }

        /// <summary>Hides the dialog, tells callbackHideAnimationOver, and destroys it when destroyOnHide is set.</summary>
        public void Hide()
        {
            // Hides at once with no animation, so callbackHideAnimationOver runs inside Hide, not
            // after a hide animation as in MaterialUI.
            gameObject.SetActive(false);
            callbackHideAnimationOver?.Invoke();
            if (destroyOnHide)
                Destroy(gameObject);
        }
    }

    public class DialogTitleSection
    {
        public Text text;
        public VectorImage vectorImageData;

        internal DialogTitleSection(Transform parent)
        {
            vectorImageData = UiBuild.Child(parent, "TitleIcon").AddComponent<VectorImage>();
            vectorImageData.gameObject.SetActive(false);
            text = UiBuild.AddText(parent, "Title", "");
        }

        public void SetTitle(string titleText, ImageData icon = null)
        {
            text.text = titleText ?? "";
            vectorImageData.SetImage(icon);
            vectorImageData.gameObject.SetActive(icon != null);
        }
    }

    /// <summary>Affirmative, dismissive and neutral buttons; each runs its action and then hides the dialog (a neutral one may keep it open).</summary>
    public class DialogButtonSection
    {
        public MaterialButton affirmativeButton;
        public MaterialButton dismissiveButton;
        public MaterialButton neutralButton;

        internal DialogButtonSection(Transform parent)
        {
            var section = UiBuild.Child(parent, "Buttons").transform;
            neutralButton = UiBuild.AddButton(section, "NeutralButton", "");
            neutralButton.gameObject.SetActive(false);
            dismissiveButton = UiBuild.AddButton(section, "DismissiveButton", "Cancel");
            affirmativeButton = UiBuild.AddButton(section, "AffirmativeButton", "OK");
        }

        internal void SetButtons(MaterialDialog dialog, Action affirmative, string affirmativeText,
            Action dismissive, string dismissiveText, Action neutral = null, string neutralText = null, bool neutralHides = true)
        {
            Set(dialog, affirmativeButton, affirmative, affirmativeText ?? "OK", true, true);
            Set(dialog, dismissiveButton, dismissive, dismissiveText, dismissive != null || !string.IsNullOrEmpty(dismissiveText), true);
            Set(dialog, neutralButton, neutral, neutralText, neutral != null || !string.IsNullOrEmpty(neutralText), neutralHides);
        }

        private static void Set(MaterialDialog dialog, MaterialButton button, Action action, string label, bool shown, bool hides)
        {
            button.text.text = label ?? "";
            button.buttonObject.onClick.RemoveAllListeners();
            button.buttonObject.onClick.AddListener(() =>
            {
                action?.Invoke();
                if (hides) dialog.Hide();
            });
            button.gameObject.SetActive(shown);
        }
    }
}
