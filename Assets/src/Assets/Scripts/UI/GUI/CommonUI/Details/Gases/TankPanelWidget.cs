/*
 * Shows and edits one tank's start and end pressures, serial number and pressure change.
 * GasesPanel calls Initialize once with callbacks that store edits, then calls DisplayModel each
 * time a dive is shown and Disable when none is. previousDiveId carries over between DisplayModel
 * calls, so the panel's open or closed state is reset only when the dive changes. While the same
 * dive is redisplayed, a user's manual toggle is left alone.
 */
using System;
using System.Globalization;
using Assets.Scripts.UI.GUI.Mobile.Details;
using Assets.QuabeRix.Modules.DiveDetails;
using Assets.QuabeRix.TELBETEC.Helpers;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.GUI.CommonUI.Details.Gases
{
    /// <summary>
    /// Widget to display a tank panel
    /// </summary>
    public class TankPanelWidget : MonoBehaviour
    {
        [SerializeField]
        private PanelToggle _panelToggle;
        [SerializeField]
        private TextMeshProUGUI _tankLabelText;
        [SerializeField]
        private TextMeshProUGUI _tankSerialText;
        [SerializeField]
        private TMP_InputField _tankPressureStartInputField;
        [SerializeField]
        private TMP_InputField _tankPressureEndInputField;
        [SerializeField]
        private TextMeshProUGUI _tankPressureStartUnitsText;
        [SerializeField]
        private TextMeshProUGUI _tankPressureEndUnitsText;
        [SerializeField]
        private TextMeshProUGUI _tankPressureChangeText;

        /// <summary>
        /// DiveId of the last model displayed; null until the first DisplayModel call.
        /// </summary>
        private string previousDiveId;
    
        public void Initialize(
            Action<string> onTankPressureStartInSettingsUnitsChanged,
            Action<string> onTankPressureEndInSettingsUnitsChanged)
        {
            // Edits reach the callbacks when editing of a field ends, with the text as typed;
            // GasesPanel converts it before storing.
            _tankPressureStartInputField.onEndEdit.AddListener(value => onTankPressureStartInSettingsUnitsChanged(value));
            _tankPressureEndInputField.onEndEdit.AddListener(value => onTankPressureEndInSettingsUnitsChanged(value));
            DiveDetailsUIHelper.AddOnValidateInputActionsTo(_tankPressureStartInputField, _tankPressureEndInputField);
        }

        public void SetMobileScrollFix(InputScrollViewHelper scrollViewHelper, CameraStack cameraStack)
        {
            ScrollViewInputFieldUtils.InitMobileFieldDragComponent(scrollViewHelper, cameraStack, _tankPressureStartInputField);
            ScrollViewInputFieldUtils.InitMobileFieldDragComponent(scrollViewHelper, cameraStack, _tankPressureEndInputField);
        }
    
        public void DisplayModel(TankModel tankModel)
        {
            string label = tankModel.Name;
            string serialNumber = tankModel.SerialNumberString;

            // Stored pressures are culture-invariant, so they are reparsed and written back into
            // the model in the current culture, e.g. '200.5' becomes '200,5' where the decimal
            // separator is a comma. Text that does not parse is shown unchanged.
            if (float.TryParse(tankModel.StartPressureInSettingsUnits, NumberStyles.Any, CultureInfo.InvariantCulture, out var startPressure))
            {
                tankModel.StartPressureInSettingsUnits = startPressure.ToString(CultureInfo.CurrentCulture);
            } 
            
            if (float.TryParse(tankModel.EndPressureInSettingsUnits, NumberStyles.Any, CultureInfo.InvariantCulture, out var endPressure))
            {
                tankModel.EndPressureInSettingsUnits = endPressure.ToString(CultureInfo.CurrentCulture);
            } 
            
            string startPressureString = tankModel.StartPressureInSettingsUnits;
            string endPressureString =  tankModel.EndPressureInSettingsUnits;
            
            string settingsUnitColoured = UIStandards.ApplyUnitsColour(Settings.TankUnit.ToString());
            
            // Re-enables both fields, undoing an earlier Disable.
            DiveDetailsUIHelper.SetInteractables(true, _tankPressureStartInputField, _tankPressureEndInputField);
            
            DiveDetailsUIHelper.UpdateUnattendedInputField(_tankPressureStartInputField, startPressureString);
            DiveDetailsUIHelper.UpdateUnattendedInputField(_tankPressureEndInputField, endPressureString);
            
            
            _tankPressureStartUnitsText.text = settingsUnitColoured;
            _tankPressureEndUnitsText.text = settingsUnitColoured;

            // A non-negative change is shown with units and opens the panel, e.g. 150 shows '150
            // <unit>'. A negative change shows the not-applicable abbreviation and closes the
            // panel. In both cases the panel is moved only when the dive differs from the previous
            // call.
            if (tankModel.ChangeInPressureInSettingsUnits >= 0)
            {
                _tankPressureChangeText.text = String.Format("{0} {1}", tankModel.ChangeInPressureInSettingsUnits, settingsUnitColoured);
                
                if (previousDiveId != tankModel.DiveId)
                {
                    _panelToggle.OpenPanel();
                }
            }
            else
            {
                _tankPressureChangeText.text = I2.Loc.ScriptLocalization.dive_computer.not_applicable_abbreviation;
                
                if (previousDiveId != tankModel.DiveId)
                {
                    _panelToggle.ClosePanel();
                }
            }
        
            _tankLabelText.text = label;
            // A null or empty serial leaves the line blank instead of showing a bare 'Sn '.
            _tankSerialText.text = string.IsNullOrEmpty(serialNumber) ? "" : "Sn " + serialNumber;

            previousDiveId = tankModel.DiveId;
        }

        /// <summary>
        /// Called by GasesPanel.HideDisplay when no dive is shown; turns off editing of both
        /// pressure fields.
        /// </summary>
        public void Disable()
        {
            DiveDetailsUIHelper.SetInteractables(false, _tankPressureStartInputField, _tankPressureEndInputField);
        }
    }
}
