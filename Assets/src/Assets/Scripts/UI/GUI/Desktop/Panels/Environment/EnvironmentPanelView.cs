/*
 * A Unity panel view that connects a dive's environment dropdowns and input fields to callbacks
 * supplied by its caller, and fills those controls from a model for one selected dive. Initialize
 * must run first. It appends localized options to the four dropdowns, hooks the edit and selection
 * events to the callbacks, attaches autocomplete to the visibility field, and then locks the
 * panel. DisplaySingleDive unlocks the controls, writes the dive's values into them and rebuilds
 * the read-only info block. Dropdown choices reach the callbacks as keys from the factory's key
 * lists, not as the displayed text.
 */
using System;
using Assets.Scripts.Autocomplete.Model;
using Assets.Scripts.Autocomplete.View.Common;
using Assets.Scripts.Autocomplete.View.Desktop;
using Assets.Scripts.Utility;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI.Desktop.Panels.Environment
{
    /// <summary>
    /// Shows and edits one dive's environment fields, plus a read-only block of temperature and
    /// surface pressure values.
    /// </summary>
    public class EnvironmentPanelView : MonoBehaviour
    {
        #region Environment
        /// <summary>
        /// None of these references are checked for null, so each must be assigned before
        /// Initialize or Disable runs.
        /// </summary>
        [Header("Environment")]
        public Text EnvInfoLabelsText;
        /// <summary>
        /// Holds one value line per label line in EnvInfoLabelsText, in the same order.
        /// </summary>
        public Text EnvInfoValuesText;
        
        public Dropdown WeatherDropdown;
        public Dropdown PlatformDropdown;
        public Dropdown EnvironmentDropdown;
        public Dropdown ConditionsDropdown;
        
        public InputField AirTempInputField;
        public InputField VisibilityInputField;
        public InputField EnvironmentNotesInputField;
        #endregion

        #region Disable Overlay
        [Header("Disable Overlay")] 
        public GameObject DisableOverlay;
        #endregion
        
        /// <summary>
        /// AddOptions appends rather than replaces, and AddListener stacks handlers, so calling
        /// this twice would duplicate every option and fire each callback twice per edit.
        /// </summary>
        public void Initialize(Action<string> onAirTemperatureChanged, Action<string> onEnvironmentNotesChanged, Action<string> onWeatherChanged, Action<string> onPlatformChanged, Action<string> onEnvironmentChanged, Action<string> onConditionsChanged, DesktopAutoCompleteComponentModel visibilityDesktopAutoCompleteComponentModel)
        {
            #region Environment
            // The option order must match the matching key list index for index, because both the
            // selection handlers below and DisplaySingleDive translate between a position and a
            // key.
            WeatherDropdown.AddOptions(DiveDetailsDropdownValueFactory.WeatherDropdownLocalizedValues);
            PlatformDropdown.AddOptions(DiveDetailsDropdownValueFactory.PlatformDropdownLocalizedValues);
            EnvironmentDropdown.AddOptions(DiveDetailsDropdownValueFactory.EnvironmentDropdownLocalizedValues);
            ConditionsDropdown.AddOptions(DiveDetailsDropdownValueFactory.ConditionsDropdownLocalizedValues);
            
            // Validation is added to the air temperature and notes fields only; visibility
            // receives its input handling from the autocomplete component added below.
            DetailsUiHelper.AddOnValidateInputActionsTo(AirTempInputField, EnvironmentNotesInputField);
            
            // The callbacks receive the raw, unparsed field text when editing ends, which happens
            // when focus leaves the field or Enter is pressed.
            AirTempInputField.onEndEdit.AddListener(value => { onAirTemperatureChanged(value); });
            EnvironmentNotesInputField.onEndEdit.AddListener(value => { onEnvironmentNotesChanged(value); });
            // Only the notes field has an auto-save timer on value change; air temperature is
            // saved only when editing ends.
            DetailsUiHelper.AddAutoSaveTimerForOnValueChanged(EnvironmentNotesInputField);
            
            // The value passed in is the index of the selected option. It is turned into a key by
            // looking it up in the weather key list, and the option's displayed text is passed to
            // that lookup as well. The other three dropdowns follow the same pattern.
            WeatherDropdown.onValueChanged.AddListener(value =>
            {
                onWeatherChanged(DetailsUiHelper.SafeLookupDropdownKey(DiveDetailsDropdownValueFactory.WeatherDropdownKeys, value, WeatherDropdown.options[value].text)
                );
            });

            PlatformDropdown.onValueChanged.AddListener(value =>
            {
                onPlatformChanged(
                    DetailsUiHelper.SafeLookupDropdownKey(DiveDetailsDropdownValueFactory.PlatformDropdownKeys, value, PlatformDropdown.options[value].text)
                );
            });
            
            EnvironmentDropdown.onValueChanged.AddListener(value =>
            {
                onEnvironmentChanged(DetailsUiHelper.SafeLookupDropdownKey(DiveDetailsDropdownValueFactory.EnvironmentDropdownKeys, value, EnvironmentDropdown.options[value].text)
                    );
            });
            
            ConditionsDropdown.onValueChanged.AddListener(value =>
            {
                onConditionsChanged(DetailsUiHelper.SafeLookupDropdownKey(DiveDetailsDropdownValueFactory.ConditionsDropdownKeys, value, ConditionsDropdown.options[value].text)
                    );
            });
            
            // This method adds no end-edit listener for visibility, so its edits are handled only
            // through the autocomplete component built from the given model.
            AutoCompleteInputComponentFactory.AddDesktopAutoCompleteComponent(VisibilityInputField, visibilityDesktopAutoCompleteComponentModel);
            #endregion
            
            // The panel starts disabled until a dive is selected.
            Disable();
        }

        /// <summary>
        /// Expects Initialize to have filled the dropdown options already, because the stored keys
        /// are mapped to indexes within those same lists.
        /// </summary>
        public void DisplaySingleDive(EnvironmentPanelModel environmentPanelData)
        {
            DetailsUiHelper.SetInteractables(true, WeatherDropdown, PlatformDropdown, EnvironmentDropdown, ConditionsDropdown, AirTempInputField, VisibilityInputField, EnvironmentNotesInputField);
            DisableOverlay.SetActive(false);
            #region Environment
            DetailsUiHelper.UpdateUnattendedInputField(AirTempInputField, environmentPanelData.AirTemperature);
            DetailsUiHelper.UpdateUnattendedInputField(VisibilityInputField, environmentPanelData.Visibility);
            DetailsUiHelper.UpdateUnattendedInputField(EnvironmentNotesInputField, environmentPanelData.EnvironmentNotes);

            // The stored key is converted to its position in the key list. For example, if the
            // dive's Weather equals the third weather key, index 2 is selected.
            DetailsUiHelper.SetupDropdown(WeatherDropdown, DiveDetailsDropdownValueFactory.WeatherDropdownLocalizedValues, DetailsUiHelper.GetDropdownTargetIndex(DiveDetailsDropdownValueFactory.WeatherDropdownKeys, environmentPanelData.Weather));
            DetailsUiHelper.SetupDropdown(PlatformDropdown, DiveDetailsDropdownValueFactory.PlatformDropdownLocalizedValues, DetailsUiHelper.GetDropdownTargetIndex(DiveDetailsDropdownValueFactory.PlatformDropdownKeys, environmentPanelData.Platform));
            DetailsUiHelper.SetupDropdown(EnvironmentDropdown, DiveDetailsDropdownValueFactory.EnvironmentDropdownLocalizedValues, DetailsUiHelper.GetDropdownTargetIndex(DiveDetailsDropdownValueFactory.EnvironmentDropdownKeys, environmentPanelData.Environment));
            DetailsUiHelper.SetupDropdown(ConditionsDropdown, DiveDetailsDropdownValueFactory.ConditionsDropdownLocalizedValues, DetailsUiHelper.GetDropdownTargetIndex(DiveDetailsDropdownValueFactory.ConditionsDropdownKeys, environmentPanelData.Conditions));

            // The labels and the values are two separate Text components laid out side by side, so
            // the line order here must match the value lines built below: min, max, average, then
            // surface pressure.
            EnvInfoLabelsText.text =UIStandards.ApplyTitleColour(
                ScriptLocalization.dive_details.min_temperature + ": \n" + 
                                ScriptLocalization.dive_details.max_temperature + ":\n" + 
                                ScriptLocalization.dive_details.average_temperature + ": \n" +
                                ScriptLocalization.dive_details.surface_pressure + ": \n");
            // The unit suffix is added to the three temperature lines only. The pressure line's
            // entire text comes from UnitFormatter.
            var units = UIStandards.ApplyUnitsColour(Settings.FriendlyTemperatureUnit);
            // Float ToString uses the current culture, so the decimal separator follows the system
            // locale.
            var valuesText = environmentPanelData.MinTempInSettingsUnits.ToString() + units + System.Environment.NewLine + 
                environmentPanelData.MaxTempInSettingsUnits.ToString() + units + System.Environment.NewLine + 
                environmentPanelData.AverageTempInSettingsUnits.ToString()  + units + System.Environment.NewLine +
                UnitFormatter.GetSurfacePressure(environmentPanelData.SurfacePressuremBar);
            // A single colour call wraps the whole multi-line block, so all of the values share
            // one colour while the unit suffixes carry their own units colour inside it.
            EnvInfoValuesText.text = UIStandards.ApplyValueColour(valuesText);
            #endregion
        }

        /// <summary>
        /// Only the controls are locked and the overlay is shown. The field texts and dropdown
        /// selections are left as they are, so the last dive's values stay underneath the overlay.
        /// </summary>
        public void Disable()
        {
            DetailsUiHelper.SetInteractables(false, WeatherDropdown, PlatformDropdown, EnvironmentDropdown, ConditionsDropdown, AirTempInputField, VisibilityInputField, EnvironmentNotesInputField);
            DisableOverlay.SetActive(true);
        }
    }
}
