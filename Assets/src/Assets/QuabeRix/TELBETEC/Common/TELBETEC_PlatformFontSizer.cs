/*
 * When it wakes, applies a font size chosen by text type to the TextMesh Pro or legacy UI Text
 * component on its GameObject. The sizes come from TELBETEC_FontSizeResolver.
 */
using UnityEngine;

namespace Assets.QuabeRix.TELBETEC.Common
{
    /// <summary>
    /// Add this script to override font size if component is placed inside a prefab that gets created programmatically.
    /// </summary>
    public class TELBETEC_PlatformFontSizer : MonoBehaviour
    {
        [SerializeField] private TextType _textType;

        private void Awake()
        {
            TMPro.TextMeshProUGUI pro = GetComponent<TMPro.TextMeshProUGUI>();
            // A TextMesh Pro component takes priority. The legacy Text is looked up only when
            // there is none, and with neither component nothing changes.
            if (pro != null)
            {
                pro.fontSize = GetFontForTextType();
                return;
            }

            UnityEngine.UI.Text uiText = GetComponent<UnityEngine.UI.Text>();
            if(uiText == null)
            {
                return;
            }

            uiText.fontSize = GetFontForTextType();
        }

        private int GetFontForTextType()
        {
            // Header and Small have their own sizes; any other TextType value gets the normal text
            // size.
            if(_textType == TextType.Header)
            {
                return TELBETEC_FontSizeResolver.GetHeaderFontSize();
            }
            else if(_textType == TextType.Small)
            {
                return TELBETEC_FontSizeResolver.GetValidationTextSize();
            }
            else
            {
                return TELBETEC_FontSizeResolver.GetTextFontSize();
            }
        }
    }
}
