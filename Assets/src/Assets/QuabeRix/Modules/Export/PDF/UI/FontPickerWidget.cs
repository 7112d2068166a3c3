/*
 * Shows the chosen PDF font and lets the user pick another from a filterable dialog. Awake
 * refreshes the installed font list, reads the stored choice (or a default candidate) and shows
 * it. The button opens the dialog over FontPickerData.FontNames, draws each row with
 * FontCellPopulator and hands the chosen name to SetFont, which stores it and updates the label
 * and SelectedFontFace.
 */
using Assets.Scripts.UI.GUI.CommonUI;
using EnhancedUI.EnhancedScroller;
using I2.Loc;

using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.Export.PDF.UI
{
    public class FontPickerWidget : MonoBehaviour
    {
        [SerializeField]
        private Button _fontSelectButton;
        [SerializeField]
        private Text _selectedFontText;
        [SerializeField]
        private EnhancedScrollerCellView _fontSelectTemplate;

        public string SelectedFontFace { get; private set; }

        public void Awake()
        {
            //PDF uses its own font family so nothing else required.
            //just the ability to pick a font.
            Init();
        }

        private void Init()
        {
            // The refresh must come first, because the default candidate is searched in FontNames;
            // if that list was never built, the lookup falls back to "NOT_FOUND".
            FontPickerData.UpdateFonts();
            SelectedFontFace = FontPickerData.GetPdfPickedFont();
            _selectedFontText.text = SelectedFontFace;
            _fontSelectButton.onClick.AddListener(() =>
            {
                FilterDialogue.Show(
                    ScriptLocalization.printing.title_font_picker,
                    FontPickerData.FontNames,
                    _fontSelectTemplate,
                    FontCellPopulator,
                    SetFont,
                    true);
            });
        }

        private void SetFont(string fontName)
        {
            FontPickerData.SetPdfPickedFont(fontName);
            _selectedFontText.text = fontName;
            SelectedFontFace = fontName;
        }

        private void FontCellPopulator(EnhancedScrollerCellView cellView, string fontName)
        {
            // The cell template needs at least two Text children in hierarchy order: the first
            // previews a sample character and the second shows the name. With fewer, indexing
            // throws.
            var textComponents = cellView.GetComponentsInChildren<Text>();
            var fontName_as_character = textComponents[0];
            var fontName_as_text = textComponents[1];
            // One OS font object, looked up by name, is shared by both texts so the row previews
            // that face.
            Font font = Font.CreateDynamicFontFromOSFont(fontName, fontName_as_character.fontSize);
            fontName_as_character.font = font;
            fontName_as_character.text = ScriptLocalization.printing.font_sample_character;
            fontName_as_text.font = font;
            fontName_as_text.text = fontName;
        }
    }
}
