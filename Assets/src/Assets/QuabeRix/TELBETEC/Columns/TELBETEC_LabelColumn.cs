/*
 * Writes a string array, in order, onto a fixed set of legacy UI Text labels.
 */
using UnityEngine;

namespace Assets.QuabeRix.TELBETEC.Columns
{
    public class TELBETEC_LabelColumn : MonoBehaviour
    {
        [SerializeField] private UnityEngine.UI.Text[] _columnLabels = null;

        public void SetColumnLabels(string[] labels)
        {
            for(int i = 0; i < _columnLabels.Length; i++)
            {
                // Labels beyond the strings are hidden, and strings beyond the labels are ignored.
                // For example, 4 labels and 2 strings fills two labels and hides two.
                if(i >= labels.Length)
                {
                    _columnLabels[i].gameObject.SetActive(false);
                }
                else
                {
                    _columnLabels[i].text = labels[i];
                }
            }
        }
    }
}
