/*
 * Drives one collapsible statistics panel. It shows a localized title and a "selected / total"
 * dive count, and fills two text blocks whose lines pair each statistic name with its value for
 * one column. A title button toggles the body open and closed.
 */
using Assets.Scripts.DiveLogStatistics.Common;
using Assets.Scripts.UI;
using Assets.Scripts.UI.GUI.CommonUI;
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.DiveLogStatistics.Mobile
{
    class StatCategoryView : MonoBehaviour
    {
        public Text CategoryTitleText;
        public Text LabelText;
        public Text ValueText;
        public Text NumOfDivesSelectedText;
        public GameObject DownArrow;
        public GameObject UpArrow;
        public Button CategoryTitleButton;
        public LayoutElement CategoryBodyLayoutElement;

        /// <summary>
        /// False means the body is shown. SetLabelsAndValues resets it to false, so each refresh
        /// reopens the panel.
        /// </summary>
        private bool _collapsed;

        public void Start()
        {
            DownArrow.SetActive(false);
            CategoryTitleButton.onClick.RemoveAllListeners();
            // All listeners are removed before adding the toggle, so it is registered exactly
            // once.
            CategoryTitleButton.onClick.AddListener(ToggleCollapseStatCategoryPrefab);
        }

        public void ToggleCollapseStatCategoryPrefab()
        {
            // The arrows and body take their state from the old _collapsed value before it flips.
            // Collapsing hides the body and up arrow and shows the down arrow.
            UpArrow.SetActive(_collapsed);
            DownArrow.SetActive(!_collapsed);
            CategoryBodyLayoutElement.gameObject.SetActive(_collapsed);
            _collapsed = !_collapsed;
        }

        public void SetCategoryTitle(string text)
        {
            CategoryTitleText.text = text;
            // The text is also set as the Localize term, so the displayed title is the translation
            // of that term.
            CategoryTitleText.GetComponent<Localize>().SetTerm(text);
        }

        public void SetNumOfDivesSelectedText(int numerator, int denominator)
        {
            // For example, 3 and 10 display as "3 / 10".
            NumOfDivesSelectedText.text = $"{numerator} / {denominator}";
        }

        public void SetLabelsAndValues(List<StatisticRowModel> modelStatisticsRowModels, int categoryIndex)
        {
            _collapsed = false;
            CategoryBodyLayoutElement.gameObject.SetActive(true);
            // Both strings get one line per row. This keeps each label on the same line as its
            // value in the two separate text fields.
            string labels = string.Empty, values = string.Empty;

            foreach (StatisticRowModel model in modelStatisticsRowModels)
            {
                labels += model.StatisticName + "\n";
                // Every row needs a cell at categoryIndex, which is the column index passed from
                // the view's Render loop.
                values += model.Cells[categoryIndex] + "\n";
            }

            LabelText.text = UIStandards.ApplyValueColour(labels);
            ValueText.text = values;
        }
    }
}
