/*
 * Helper placed on canvases for inspecting localized text. Each instance registers in the static
 * Spies list on Start. The shared static scan fields hold the last inspected term, its current and
 * English translations and the UI object; LocalizationSpyUi displays and shares these.
 * RecursiveTextOnOMG makes Text components raycast targets so they can be hit, and
 * AttemptReverseLookup finds a term from text already on screen.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI.Marketing;


namespace Assets.Scripts.Testing.UI
{
    public class LocalizationSpy : MonoBehaviour
    {
        /// <summary>
        /// Entries are added in Start and never removed, so destroyed spies stay in the list and
        /// readers must skip them.
        /// </summary>
        public static readonly List<LocalizationSpy> Spies = new List<LocalizationSpy>();

        private GraphicRaycaster raycaster;

        private EventSystem eventSystem;

        private static MonoBehaviour _routineRunner;

        public static string scanUiElement;
        public static string scanTerm;
        public static string scanLanguage;
        public static string scanLocalized;
        public static string scanEnglish;
        public static GameObject scanObject;

        public void Start()
        {
            raycaster = GetComponent<GraphicRaycaster>();
            eventSystem = GetComponent<EventSystem>();
            _routineRunner = this;

            Spies.Add(this);
        }


        
        /// <summary>
        /// Walks from the object up to the root, so names run child first; Button under Panel under
        /// Canvas with levels 2 gives Button.Panel.
        /// </summary>
        public static string GetNamePath(GameObject obj, int levels = 3)
        {
            var transform = obj.gameObject.transform;
            var names = new List<string>();

            while (transform != null)
            {
                names.Add(transform.name);
                transform = transform.parent;
            }

            return string.Join(".", names.Take(levels));
        }

        private string OutTerm(string term)
        {
            scanTerm = term;
            scanLanguage = LocalizationManager.CurrentLanguage;
            scanLocalized = LocalizationManager.GetTranslation(term);
            // Asks for the same term in English, whatever the current language is.
            scanEnglish = LocalizationManager.GetTranslation(term, true, 0, true, false, null, "English");

            return "Term: " + scanTerm + " Translation (" +scanLanguage + "): " + scanLocalized + "\nEnglish: " + scanEnglish;
        }

        /// <summary>
        /// Matches the displayed text exactly against the current language's column of the first
        /// source only. When several terms share that translation, the first match wins.
        /// </summary>
        private bool AttemptReverseLookup(Text textComponent)
        {
            if (textComponent == null)
            {
                return false;
            }
            var terms = LocalizationManager.Sources[0].mDictionary;

            int languageIndex = LocalizationManager.Sources[0].GetLanguageIndex(LocalizationManager.CurrentLanguage);
            if (languageIndex == -1)
            {
                return false;
            }
            var translatedText = textComponent.text;

            var term = terms.Values.FirstOrDefault(td => td.Languages[languageIndex] == translatedText);
            if (term == null)
            {
                return false;
            }
            else
            {
                OutTerm(term.Term);

                return true;
            }
        }



        /// <summary>
        /// Depth first over the whole subtree, including the transform passed in.
        /// </summary>
        public static void RecursiveTextOnOMG(Transform transform, bool setOn)
        {
            var text = transform.GetComponent<Text>();
            if (text != null)
            {
                text.raycastTarget = setOn;
            }

            for (int i = 0; i < transform.childCount; i++)
            {
                RecursiveTextOnOMG(transform.GetChild(i), setOn);
            }
        }
    }
}
