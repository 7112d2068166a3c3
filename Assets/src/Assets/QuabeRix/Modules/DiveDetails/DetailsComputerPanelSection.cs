/*
 * Fills one titled section of paired label and value text slots. The title gets a trailing colon.
 * Slots past the end of the supplied array are hidden, and the earlier ones are shown and
 * overwritten, so a section can show fewer rows than it has slots.
 */
using NativeShareNamespace;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.DiveDetails
{
    public class DetailsComputerPanelSection : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _sectionTitle;
        [SerializeField]
        private TextMeshProUGUI[] _labels;
        [SerializeField]
        private TextMeshProUGUI[] _values;

        public void SetSectionLabels(string title, string[] labels)
        {
            _sectionTitle.text = title + ":";

            SetLabels(labels);
        }

        private void SetLabels(string[] labels)
        {
            for (int i = 0; i < _values.Length; i++)
            {
                if(i >=  labels.Length)
                {
                    _labels[i].gameObject.SetActive(false);
                    continue;
                }
                _labels[i].gameObject.SetActive(true);
                _labels[i].text = labels[i];
            }
        }

        /// <summary>
        /// Values and labels are set by separate calls, so each slot's label and value visibility
        /// follow their own array lengths. Passing arrays of equal length keeps the rows paired.
        /// </summary>
        public void SetSectionValues(string[] values)
        {
            for (int i = 0; i < _values.Length; i++)
            {
                if (i >= values.Length)
                {
                    _values[i].gameObject.SetActive(false);
                    continue;
                }

                _values[i].gameObject.SetActive(true);
                _values[i].text = values[i];
            }
        }
    }
}
