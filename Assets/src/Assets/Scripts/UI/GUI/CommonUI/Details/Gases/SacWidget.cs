/*
 * Shows one SAC rate at a time, picked from a dropdown with an entry per tank. DisplayModel drops
 * entries whose rate is the not-applicable abbreviation. It then fills the dropdown in the same
 * order as SacModels, so a dropdown index is an array index, and shows the first entry. Initialize
 * must have run for later selections to reach UpdateSacDisplay.
 */
using System.Linq;
using I2.Loc;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.GUI.CommonUI.Details.Gases
{
    public class SacWidget : MonoBehaviour
    {
        [Header("Computer Calculated SAC")]
        [SerializeField]
        private TMP_Dropdown _sacDropDown;
        [SerializeField]
        private TextMeshProUGUI _title;
        [SerializeField]
        private TextMeshProUGUI _value;

        public SacModel[] SacModels;

        public void Initialize()
        {
            _sacDropDown.onValueChanged.AddListener(UpdateSacDisplay);
        }

        private void UpdateSacDisplay(int index)
        {
            if (SacModels == null || index < 0 || index > SacModels.Length)
            {
                return;
            }
            
            // The rate is followed by the coloured tank unit per minute, e.g. a rate string of 1.2
            // shows as '1.2 <unit>/min'.
            string settingsUnits = UIStandards.ApplyUnitsColour(Settings.FriendlyTankUnit + "/min");
            _title.text = SacModels[index].IsComputerRecorded ? ScriptLocalization.dive_details.sac_recorded : ScriptLocalization.dive_details.sac_calculated;
            _value.text = SacModels[index].AverageSacRateString + " " + settingsUnits;
        }

        public void DisplayModel(SacModel[] sacModels)
        {
            sacModels = sacModels.Where(x => !x.AverageSacRateString.Equals(ScriptLocalization.dive_computer.not_applicable_abbreviation)).ToArray();
            
            // The widget is activated before the empty check so it reappears after an earlier
            // Disable, and is hidden again if no entries are left.
            gameObject.SetActive(true);
            SacModels = sacModels;

            if (SacModels.Length == 0)
            {
                Disable();
                return;
            }

            _sacDropDown.ClearOptions();
            _sacDropDown.options = SacModels.Select(model => new TMP_Dropdown.OptionData(model.Title)).ToList();

            if (_sacDropDown.options.Count <= 0)
            {
                Disable();
                return;
            }

            _sacDropDown.value = 0;
            // The explicit call refreshes the labels even when the dropdown already sat at index
            // 0.
            UpdateSacDisplay(0);
        }

        public void Disable()
        {
            gameObject.SetActive(false);
        }
    }
}
