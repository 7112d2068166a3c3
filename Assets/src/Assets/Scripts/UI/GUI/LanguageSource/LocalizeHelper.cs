using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TextAnchor = UnityEngine.TextAnchor;
using Assets.Scripts.UI.GUI.Desktop;
using TMPro;
using System.Linq;
using System.Reflection;
using System.Dynamic;
using MaterialUI;
using I2.Loc;
namespace Assets.Scripts.UI.GUI.LanguageSource
{
    /// <summary>
    /// Simple static class that provides basic I2 localise functions with fallback and missing, etc. handing. It also handles the retrieval of the list of languages.
    /// </summary>
    public static class LocalizeHelper
    {
        /// <summary>
        /// Holder for our generic models property bag
        /// </summary>
        private static readonly Dictionary<string, object> WorkingDict = new Dictionary<string, object>();
        /// <summary>
        /// Retrieve a list of all languages that are supported by this version. See LanguageData.cs for the detailed lookup table.
        /// </summary>
        public static List<string> GetAllLanguages => LocalizationManager.GetAllLanguages(true);
        /// <summary>
        /// Find the current device language. If it's supported (see LanguageData.cs for the detailed lookup table), then return this as the base. Otherwise return "English" as a default.
        /// </summary>
        public static string GetSupportedDeviceLanguageWithFallback =>
            LocalizationManager.HasLanguage(LocalizationManager.GetCurrentDeviceLanguage(), true, true, true)
                ? LocalizationManager.GetCurrentDeviceLanguage()
                : "English";
        /// <summary>
        /// Wrap the LocalizationManager class for retrieving the translation. If the translation is not available, the term itself is returned.
        /// </summary>
        /// <param name="term">The string key to search for.</param>
        /// <param name="mb">An optional object to log the missing string to.</param>
        /// <returns>The translated string.</returns>
        public static string Get(string term, UnityEngine.Object mb = default)
        {
            string translated = LocalizationManager.GetTranslation(term);
            // A translation that is null, empty or contains "<!-" is treated as missing, so the
            // fallbacks below apply.
            if (!String.IsNullOrEmpty(translated) && !translated.Contains("<!-")) return translated;
            // With no object given, a missing translation falls back to the term itself.
            if (mb == default)
            {
                return term;
            }
            // Only a MonoBehaviour gets the missing term logged, and the log is tied to that
            // object so it can be selected in the editor.
            if (mb is MonoBehaviour)
            {
                Debug.Log($"LocalizeHelper.Get: Term [{term}]not found in {mb.GetType().Name} ", mb);
                return term;
            }
            // Any other object returns the unusable translation as it came back, which may be
            // null, empty or a "<!-" text, not the term.
            return translated;
        }
        /// <summary>
        /// Wrap the LocalizationManager class for retrieving the translation. If the term is not found on its own, it is searched as [category]/term in each of the given categories. See <see cref="Get"/>
        /// </summary>
        /// <param name="term">The string key to search for.</param>
        /// <param name="categories">An array of categories to search in.</param>
        /// <param name="go">An optional game object.</param>
        /// <returns>The translated string.</returns>
        public static string GetBySearch(string term, string[] categories, GameObject go = null)
        {
            var translated = LocalizationManager.GetTranslation(term);
            // The loop stops at the first category that yields a result without "<!-" or
            // "missing_". If every category fails, the last attempt's text is returned. A null
            // translation counts as missing. A null categories array throws when the first
            // lookup fails.
            for (var i = 0; (translated == null || translated.Contains("<!-") || translated.Contains("missing_")) && i < categories.Length; i++)
            {
                // For term "Depth" and categories {"Units","Dive"}, this tries "Units/Depth" and
                // then "Dive/Depth".
                translated = LocalizationManager.GetTranslation($"{categories[i]}/{term}");
            }

            return translated;
        }
        /// <summary>
        /// Practical wrapper method for updating the I2 LocalisationParamManager component
        /// </summary>
        /// <param name="go">The game object that has the LocalisationParamManager component preattached.
        /// The LocalisationParamManager component is preattached in some components such as the Localise, etc.</param>
        /// <param name="model">An ExpandoObject array used in the UI at some stages. Each ExpandoObject contains one logger model</param> 
        public static void SetLocalizeParamsFromModel(GameObject go, ExpandoObject model)
        {
            // WorkingDict is a single shared static, so it is cleared first to drop keys left by a
            // previous model. Calls must not overlap.
            WorkingDict.Clear();
            LocalizationParamsManager lpm = go.GetComponent<LocalizationParamsManager>();

            // here we add the ExpandoObject to the working dictionary object.

            foreach (var entry in model)
            {
                // Assigning by key rather than calling Add means a repeated key overwrites instead
                // of throwing.
                WorkingDict[entry.Key] = entry.Value;
            }

            // here we add the working dictionary to the LocalisationParamManager 
            // as per the documentation, although we need to resolve the terms automatically.

            foreach (KeyValuePair<string, object> entry in WorkingDict)
            {
                // A null value in the model throws here, since ToString is called on every value.
                lpm.SetParameterValue(entry.Key, entry.Value.ToString());
            }
        }
        /// <summary>
        /// Practical wrapper method for updating the I2 LocalisationParamManager component
        /// </summary>
        /// <param name="go">The game object that has the LocalisationParamManager component preattached.
        /// The LocalisationParamManager component is preattached in some components such as the Localise, etc.</param>
        /// <param name="model">The model whose public properties and fields supply the parameter values.</param> 
        public static void SetLocalizeParamsFromModel<T>(GameObject go, T model)
        {
            LocalizationParamsManager lpm = go.GetComponent<LocalizationParamsManager>();
            // The returned dictionary is the shared WorkingDict. It is only valid until the next
            // call that clears it.
            Dictionary<string, object> dataDict = GetDataDictFromModel<T>(model);
            foreach (KeyValuePair<string, object> entry in dataDict)
            {
                lpm.SetParameterValue(entry.Key, entry.Value.ToString());
            }
        }

        /// <summary>
        /// Builds a name-to-text map from the public instance properties and fields of the runtime
        /// type, not of T. Every value is converted to a string.
        /// </summary>
        private static Dictionary<string, object> GetDataDictFromModel<T>(T model)
        {
            WorkingDict.Clear();
            // GetType on a null model throws.
            var modelType = model.GetType();
            PropertyInfo[] propInfoArray = modelType.GetProperties(
                BindingFlags.Public | BindingFlags.Instance);
            FieldInfo[] publicFieldsArray = modelType.GetFields(
                BindingFlags.Public | BindingFlags.Instance);

            foreach (PropertyInfo pInfo in propInfoArray)
            {
                // Any property or field that holds null gives an empty string. An indexed property
                // throws, because GetValue is called without index arguments.
                WorkingDict[pInfo.Name] = Convert.ToString(pInfo.GetValue(model));
            }

            foreach (FieldInfo fInfo in publicFieldsArray)
            {
                // Fields are written after properties, so a field wins when a name collides.
                WorkingDict[fInfo.Name] = Convert.ToString(fInfo.GetValue(model));
            }

            return WorkingDict;
        }

        /// <summary>
        /// Practical wrapper method for updating the I2 Localise component
        /// </summary>
        /// <param name="text">The Text component within which this  Localise component is attached to. </param>
        /// <param name="term">The literal string key for which the Localise component is set up to use to search in the terms list. It is also used to 
        /// set the translated term, where it has been found in the localisation terms dictionary.</param>        
        /// <returns>A reference to the local component attached to <paramref name="text"/></returns>
        public static Localize SetTerm(Text text, string term)
        {
            var localize = text.GetComponent<Localize>();
            // Looks the component up first and only adds one when none is attached.
            if (localize == null)
                localize = text.GetAddComponent<Localize>();
            
            localize.SetTerm(term);
            return localize;
        }
    }
}
