using TMPro;
using UnityEngine;

namespace Assets.QuabeRix.TELBETEC.Common
{
    /// <summary>
    /// Used to display a message something like "Dive 1 Entry Time" with a value "20:30".
    /// </summary>
    public class TELBETEC_DisplayField : MonoBehaviour
    {
        /// <summary>
        /// Both fields must be assigned; SetDetails writes to them without a null check.
        /// </summary>
        [SerializeField] public TextMeshProUGUI TitleText;
        [SerializeField] public TextMeshProUGUI DisplayText;

        /// <summary>
        /// Sets the title and the value in one call.
        /// </summary>
        public void SetDetails(string title, string displayText)
        {
            TitleText.text = title;
            DisplayText.text = displayText;
        }
    }
}
