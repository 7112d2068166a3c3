/*
 * Wraps one Text element of a summary row so that the panel can set its displayed value from a
 * string.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.Graph.Views
{
    public class GraphDiveSummaryField : MonoBehaviour
    {
        [SerializeField]
        private Text valueField;

        public void SetTextValue(string value)
        {
            valueField.text = value;
        }
    }
}
