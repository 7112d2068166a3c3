/*
 * Writes a value into Text through the composite Format string, with numbers formatted in the
 * current culture. For example, Format "{0:F1} m" with 2.36 gives "2.4 m".
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI.CommonWidgets
{
    public class SetTextFormat : MonoBehaviour
    {
        public Text Text;
        public string Format = "{0}";

        public void Set(string value)
        {
            Text.text = string.Format(Format, value);
        }

        public void Set(float value)
        {
            Text.text = string.Format(Format, value);
        }
    }
}
