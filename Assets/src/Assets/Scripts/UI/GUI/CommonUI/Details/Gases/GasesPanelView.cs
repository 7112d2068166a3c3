/*
 * Holds the Inspector references of the gases panel and turns a GasesPanelModel into widget state.
 * Initialize wires each tank widget to its start and end callbacks and connects the notes field to
 * its end-of-edit callback and the shared auto-save and validation helpers. It also prepares the
 * SAC widget and leaves the panel disabled. DisplayModel enables the panel and fills it, and
 * Disable locks it again and shows the overlay.
 */
using System;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.UI.DiveDetails;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI.CommonUI.Details.Gases
{
    public class GasesPanelView : MonoBehaviour
    {
        [Header("Tank Widgets")]
        public TankPanelWidget Tank1;
        public TankPanelWidget Tank2;
        public TankPanelWidget Tank3;
        public TankPanelWidget Tank4;
        public SacWidget SacWidget;

        [Header("Programmed Gases")]
        public Text OcGasInfoLabelsText;
        public Text OcGasInfoValuesText;
        public Text CcGasInfoLabelsText;
        public Text CcGasInfoValuesText;

        [Header("Notes")]
        public InputField GasNotesInputField;

        [Header("Disable Overlay")]
        public GameObject DisableOverlay;

        #region PUBLIC METHODS
        /// <summary>
        /// Requires onTankPressureChanged functions to pass back the tank pressure in the settings unit
        /// </summary>
        public void Initialize(
            Action<string> onTank1PressureStartInSettingsUnitsChanged,
            Action<string> onTank2PressureStartInSettingsUnitsChanged,
            Action<string> onTank3PressureStartInSettingsUnitsChanged,
            Action<string> onTank4PressureStartInSettingsUnitsChanged,
            Action<string>onTank1PressureEndInSettingsUnitsChanged,
            Action<string> onTank2PressureEndInSettingsUnitsChanged,
            Action<string> onTank3PressureEndInSettingsUnitsChanged,
            Action<string> onTank4PressureEndInSettingsUnitsChanged,
            Action<string> onGasNotesChanged)
        {
            Tank1.Initialize(onTank1PressureStartInSettingsUnitsChanged, onTank1PressureEndInSettingsUnitsChanged);
            Tank2.Initialize(onTank2PressureStartInSettingsUnitsChanged, onTank2PressureEndInSettingsUnitsChanged);
            Tank3.Initialize(onTank3PressureStartInSettingsUnitsChanged, onTank3PressureEndInSettingsUnitsChanged);
            Tank4.Initialize(onTank4PressureStartInSettingsUnitsChanged, onTank4PressureEndInSettingsUnitsChanged);
            
            // onGasNotesChanged must not be null, because the lambda calls it directly whenever
            // editing of the notes ends.
            GasNotesInputField.onEndEdit.AddListener(value => onGasNotesChanged(value));
            DetailsUiHelper.AddAutoSaveTimerForOnValueChanged(GasNotesInputField);
            DetailsUiHelper.AddOnValidateInputActionsTo(new[]
            {
                GasNotesInputField
            });

            SacWidget.Initialize();
            // Starting disabled keeps the notes field non-interactive and the overlay visible
            // until the controller has a dive to show.
            Disable();
        }

        public void DisplayModel(GasesPanelModel data)
        {
            DetailsUiHelper.SetInteractables(true, GasNotesInputField);
            DetailsUiHelper.UpdateUnattendedInputField(GasNotesInputField, data.GasNotes);

            OcGasInfoLabelsText.text = UIStandards.ApplyTitleColour(ScriptLocalization.dive_details.programmed_oc_gases + ": ");
            // Each programmed gas goes on its own line beside a single label. An empty gas list
            // gives an empty values text.
            OcGasInfoValuesText.text = UIStandards.ApplyValueColour(string.Join("\n", data.OcGases));
            CcGasInfoLabelsText.text = UIStandards.ApplyTitleColour(ScriptLocalization.dive_details.programmed_cc_gases + ": ");
            CcGasInfoValuesText.text = UIStandards.ApplyValueColour(string.Join("\n", data.CcGases));

            // The model must carry at least four tanks, since Tanks[0] to Tanks[3] map directly to
            // Tank1 to Tank4.
            Tank1.DisplayModel(data.Tanks[0]);
            Tank2.DisplayModel(data.Tanks[1]);
            Tank3.DisplayModel(data.Tanks[2]);
            Tank4.DisplayModel(data.Tanks[3]);
            
            SacWidget.DisplayModel(data.SacModels);
            // The overlay is optional, so both DisplayModel and Disable check it for null before
            // toggling it.
            if (DisableOverlay != null)
            {
                DisableOverlay.SetActive(false);
            }

            // The notes text is replaced only while the user is not typing, so a reload caused by
            // another change does not overwrite text mid-edit. It is also set without firing
            // onValueChanged listeners.
            if (!GasNotesInputField.isFocused)
            {
                GasNotesInputField.SetTextWithoutNotify(data.GasNotes);
            }
        }

        public void Disable()
        {
            Tank1.Disable();
            Tank2.Disable();
            Tank3.Disable();
            Tank4.Disable();

            DetailsUiHelper.SetInteractables(false, GasNotesInputField);

            if (DisableOverlay != null)
            {
                DisableOverlay.SetActive(true);
            }
        }
        #endregion
    }
}
