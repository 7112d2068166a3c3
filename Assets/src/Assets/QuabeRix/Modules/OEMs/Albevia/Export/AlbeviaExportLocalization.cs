/*
 * Sets the label of the component it sits on to the localized export prompt, formatted with the
 * displayable URL. It does this on Awake and again whenever the display language changes, updating
 * a legacy Text, a TextMeshPro component, or both if present.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.OEMs.Albevia.Export
{
    internal class AlbeviaExportLocalization : MonoBehaviour
    {
        Text _text;
        TextMeshProUGUI _tmp;

        private void Awake()
        {
            _text = GetComponent<Text>();
            _tmp = GetComponent<TextMeshProUGUI>();
            UpdateDisplayLanguage();
            Settings.displayLanguageChanged += UpdateDisplayLanguage;
        }

        private void UpdateDisplayLanguage()
        {
            string exportToAlbeviaLabel = string.Format(ScriptLocalization.file.f_export_to_0, AlbeviaController.DISPLAYABLE_ALBEVIA_URL);
            if (_text != null)
            { 
                _text.text = exportToAlbeviaLabel;
            }
            if (_tmp != null)
            {
                _tmp.text = exportToAlbeviaLabel;
            }

        }
    }
}
