/*
 * Shows and edits the environment details of the selected dive logs. It displays water temperature
 * statistics and surface pressure as read-only text, and offers four dropdowns and three input
 * fields bound to detail nodes of the logs. InitDisplayPanel runs once to append dropdown options
 * and wire every control to the shared _diveLogs list. DisplayDives then refills that same list
 * and fills the controls from the first log. HideDisplay and the end of PopulateUI switch the
 * overlay between the select-a-dive prompt and the visible panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Castle.Core.Internal;
using DiveLogModels;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Assets.QuabeRix.Modules.DiveDetails;
using Assets.QuabeRix.Modules.DiveDetails.Panels;
using QuabeRix.Modules.AutoComplete;
using Assets.QuabeRix.TELBETEC.Helpers;
using Assets.Scripts.DiveLogs.Utils.DiveLogUtils;
using Assets.Scripts.DiveLogs.Utils.DiveLogSampleUtils;
using Assets.Scripts.Utility;
using CalraTo;
using Assets.Scripts.PanelInterfaces;

namespace Assets.Scripts.UI.GUI.Panels.Environment
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    /// <summary>
    /// Edits typed into the controls only reach the logs once InitDisplayPanel has bound them;
    /// DisplayDives alone only fills the fields.
    /// </summary>
    public class EnvironmentPanel : MonoBehaviour, IWannaDisplayTheseDives
    {
        [Header( "Values" )] [SerializeField] private TextMeshProUGUI _minTempValue;
        [SerializeField] private TextMeshProUGUI _maxTempValue;
        [SerializeField] private TextMeshProUGUI _avgTempValue;
        [SerializeField] private TextMeshProUGUI _surfacePressureValue;

        [Header( "Dropdowns" )] [SerializeField] private TMP_Dropdown _weatherDropdown;
        [SerializeField] private TMP_Dropdown _platformDropdown;
        [SerializeField] private TMP_Dropdown _environmentDropdown;
        [SerializeField] private TMP_Dropdown _conditionsDropdown;

        [Header( "Inputs" )] [SerializeField] private TMP_InputField _airTempInputField;
        [SerializeField] private TMP_InputField _visibilityInputField;
        [SerializeField] private TMP_InputField _environmentNotesInputField;

        /// <summary>
        /// Every use goes through ?. so the panel also runs without an overlay assigned.
        /// </summary>
        [SerializeField] private DetailsDisableOverlay _disableOverlay;

        /// <summary>
        /// This list object is handed by reference to every binding and edit action. DisplayDives
        /// therefore clears and refills it instead of assigning a new list, which would leave the
        /// bindings editing the old logs.
        /// </summary>
        private List<DiveLog> _diveLogs = new List<DiveLog>();


        #region IWannaDisplayTheseDives Implementation


        /// <summary>
        /// Sets up input validation and the notes auto-save timer, binds all controls, then starts
        /// behind the prompt. AddOptions appends to a dropdown, so a second call would list every
        /// option twice.
        /// </summary>
        public void InitDisplayPanel()
        {
            DiveDetailsUIHelper.AddOnValidateInputActionsTo( _airTempInputField, _environmentNotesInputField );
            DiveDetailsUIHelper.AddAutoSaveTimerForOnValueChanged( _environmentNotesInputField );

            BindCommonFields();
            BindAutocompleteFields();

            HideDisplay();
        }


        /// <summary>
        /// Each dropdown gets its localized labels first, then a binding that maps the chosen index
        /// through the matching key list to the log node. Each label list and key list therefore
        /// have to share the same order and length.
        /// </summary>
        private void BindCommonFields()
        {
            _weatherDropdown.AddOptions( DiveDetailsDropdownValueFactory.WeatherDropdownLocalizedValues );
            DiveDetailsXMLNodeUtil.BindDropdownToXMLNode( _weatherDropdown, DiveDetailsDropdownValueFactory.WeatherDropdownKeys, _diveLogs, log => log.DiveLogDetails.Weather );

            _platformDropdown.AddOptions( DiveDetailsDropdownValueFactory.PlatformDropdownLocalizedValues );
            DiveDetailsXMLNodeUtil.BindDropdownToXMLNode( _platformDropdown, DiveDetailsDropdownValueFactory.PlatformDropdownKeys, _diveLogs, log => log.DiveLogDetails.Platform );

            _environmentDropdown.AddOptions( DiveDetailsDropdownValueFactory.EnvironmentDropdownLocalizedValues );
            DiveDetailsXMLNodeUtil.BindDropdownToXMLNode( _environmentDropdown, DiveDetailsDropdownValueFactory.EnvironmentDropdownKeys, _diveLogs, log => log.DiveLogDetails.Environment );

            _conditionsDropdown.AddOptions( DiveDetailsDropdownValueFactory.ConditionsDropdownLocalizedValues );
            DiveDetailsXMLNodeUtil.BindDropdownToXMLNode( _conditionsDropdown, DiveDetailsDropdownValueFactory.ConditionsDropdownKeys, _diveLogs, log => log.DiveLogDetails.Conditions );

            DiveDetailsXMLNodeUtil.BindInputFieldToXMLNode( _airTempInputField, _diveLogs, log => log.DiveLogDetails.AirTemperature );
            DiveDetailsXMLNodeUtil.BindInputFieldToXMLNode( _environmentNotesInputField, _diveLogs, log => log.DiveLogDetails.EnvironmentNotes );
        }


        /// <summary>
        /// Visibility is wired through an edit action handed to the autocomplete component instead
        /// of a direct binding.
        /// </summary>
        private void BindAutocompleteFields()
        {
            var autoCompleteController = FindObjectOfType<MainAutoCompleteController>();

            Action<string> visibilityInputAction = DiveDetailsXMLNodeUtil.GetInputBindingActionForXMLNodeEdit( _diveLogs, dl => dl.DiveLogDetails.Visibility );
            DiveDetailsUIHelper.AddAutoCompleteComponent( _visibilityInputField, AutoCompleteController.AUTOCOMPLETE_FIELD_VISIBILITY, visibilityInputAction, autoCompleteController );
        }


        /// <summary>
        /// Attaches mobile drag handling for the three editable fields to the nearest parent input
        /// scroll view; with no such scroll view or no CameraStack in the scene it does nothing.
        /// </summary>
        private void InitMobileScrollAdaptation()
        {
            InputScrollViewHelper scrollViewHandle = ScrollViewInputFieldUtils.FindClosestParentInputScrollView( gameObject );

            if ( scrollViewHandle == null )
                return;
  
            var cameraStack = FindObjectOfType<CameraStack>();
            if ( cameraStack == null )
                return;

            ScrollViewInputFieldUtils.InitMobileFieldDragComponent( scrollViewHandle, cameraStack, _airTempInputField );
            ScrollViewInputFieldUtils.InitMobileFieldDragComponent( scrollViewHandle, cameraStack, _visibilityInputField );
            ScrollViewInputFieldUtils.InitMobileFieldDragComponent( scrollViewHandle, cameraStack, _environmentNotesInputField );
        }


        /// <summary>
        /// Always clears the previous selection and shows the prompt first, so a null or empty list
        /// leaves the panel hidden with no logs bound. All selected logs go into _diveLogs for the
        /// bindings, but only the first one fills the controls.
        /// </summary>
        public void DisplayDives( List<DiveLog> diveLogList )
        {
            _diveLogs.Clear();
            HideDisplay();

            if ( diveLogList.IsNullOrEmpty() ) return;
            _diveLogs.AddRange( diveLogList );

            var diveLog = diveLogList.First();
            // A null first entry stops before PopulateUI, so the prompt stays up while _diveLogs
            // still holds the list.
            if ( diveLog == null ) return;

            PopulateUI( diveLog );
        }


        private void PopulateUI( DiveLog diveLog )
        {
            // Controls become interactable before their values are set, and the overlay is only
            // disabled at the end, once every field holds the new log's data.
            DiveDetailsUIHelper.SetInteractables( true, _weatherDropdown, _platformDropdown, _environmentDropdown, _conditionsDropdown, _airTempInputField, _visibilityInputField, _environmentNotesInputField );

            PopulateTempStats( diveLog );
            PopulateDropdowns( diveLog );

            DiveDetailsUIHelper.UpdateUnattendedInputField( _airTempInputField, diveLog.DiveLogDetails.AirTemperature.Value );
            DiveDetailsUIHelper.UpdateUnattendedInputField( _visibilityInputField, diveLog.DiveLogDetails.Visibility.Value );
            DiveDetailsUIHelper.UpdateUnattendedInputField( _environmentNotesInputField, diveLog.DiveLogDetails.EnvironmentNotes.Value );

            _surfacePressureValue.text = UnitFormatter.GetSurfacePressure( diveLog.DiveLogHeader.SurfacePressure );

            _disableOverlay?.Disable();
        }


        private void PopulateTempStats( DiveLog diveLog )
        {
            // The stored temperatures are read in the unit family of the log's depth system: its
            // depth unit is mapped to a temperature unit, which is then converted to the user's
            // setting.
            var selectedUnit = Settings.ToTemperatureUnits( ( SettingDefinitions.LengthUnits ) diveLog.DiveLogHeader.DepthUnitSystem );
            string convertedTempUnitStringColoured = " " + UIStandards.ApplyUnitsColour( SettingDefinitions.FriendlyTemperatureUnit( Settings.TemperatureUnit ) );

            // Each value is rounded to one decimal, e.g. 21.47 becomes 21.5, and is followed by a
            // space and the coloured unit label.
            float convertedMinTemp = UnitConverter.PreciseRound( UnitConverter.ConvertTemperature( diveLog.InterpretedLogData.MinTemp, selectedUnit, Settings.TemperatureUnit ), 1 );
            // A MinTemp of float.MaxValue, a MaxTemp of float.MinValue, or an average at either
            // extreme is treated as no value. Any value outside the sensor range for the log's
            // unit system also shows the no-info placeholder. The range test uses the raw,
            // unconverted value.
            bool minTempInRange = diveLog.InterpretedLogData.MinTemp < float.MaxValue && DiveLogEnvironmentUtils.TemperatureIsWithinSensorRange( diveLog.InterpretedLogData.MinTemp, DiveLogDepthUtil.DepthUnitsAreMetric( diveLog ) );
            _minTempValue.text = minTempInRange ? convertedMinTemp + convertedTempUnitStringColoured : DiveDetailsUIHelper.GetNoInfoUIPlaceholder();

            float convertedMaxTemp = UnitConverter.PreciseRound( UnitConverter.ConvertTemperature( diveLog.InterpretedLogData.MaxTemp, selectedUnit, Settings.TemperatureUnit ), 1 );
            bool maxTempInRange = diveLog.InterpretedLogData.MaxTemp > float.MinValue && DiveLogEnvironmentUtils.TemperatureIsWithinSensorRange( diveLog.InterpretedLogData.MaxTemp, DiveLogDepthUtil.DepthUnitsAreMetric( diveLog ) );
            _maxTempValue.text = maxTempInRange ? convertedMaxTemp + convertedTempUnitStringColoured : DiveDetailsUIHelper.GetNoInfoUIPlaceholder();

            float convertedAvgTemp = UnitConverter.PreciseRound( UnitConverter.ConvertTemperature( diveLog.InterpretedLogData.AverageTemp, selectedUnit, Settings.TemperatureUnit ), 1 );
            bool avgTempInRange = diveLog.InterpretedLogData.AverageTemp > float.MinValue && diveLog.InterpretedLogData.AverageTemp < float.MaxValue && DiveLogEnvironmentUtils.TemperatureIsWithinSensorRange( diveLog.InterpretedLogData.AverageTemp, DiveLogDepthUtil.DepthUnitsAreMetric( diveLog ) );
            _avgTempValue.text = avgTempInRange ? convertedAvgTemp + convertedTempUnitStringColoured : DiveDetailsUIHelper.GetNoInfoUIPlaceholder();
        }


        /// <summary>
        /// Selects in each dropdown the position of the log's stored key within its key list,
        /// re-applying the localized labels.
        /// </summary>
        private void PopulateDropdowns( DiveLog diveLog )
        {
            DiveDetailsUIHelper.SetupDropdown( _weatherDropdown, DiveDetailsDropdownValueFactory.WeatherDropdownLocalizedValues, DiveDetailsUIHelper.GetDropdownTargetIndex( DiveDetailsDropdownValueFactory.WeatherDropdownKeys, diveLog.DiveLogDetails.Weather.Value ) );
            DiveDetailsUIHelper.SetupDropdown( _platformDropdown, DiveDetailsDropdownValueFactory.PlatformDropdownLocalizedValues, DiveDetailsUIHelper.GetDropdownTargetIndex( DiveDetailsDropdownValueFactory.PlatformDropdownKeys, diveLog.DiveLogDetails.Platform.Value ) );
            DiveDetailsUIHelper.SetupDropdown( _environmentDropdown, DiveDetailsDropdownValueFactory.EnvironmentDropdownLocalizedValues, DiveDetailsUIHelper.GetDropdownTargetIndex( DiveDetailsDropdownValueFactory.EnvironmentDropdownKeys, diveLog.DiveLogDetails.Environment.Value ) );
            DiveDetailsUIHelper.SetupDropdown( _conditionsDropdown, DiveDetailsDropdownValueFactory.ConditionsDropdownLocalizedValues, DiveDetailsUIHelper.GetDropdownTargetIndex( DiveDetailsDropdownValueFactory.ConditionsDropdownKeys, diveLog.DiveLogDetails.Conditions.Value ) );
        }


        /// <summary>
        /// Only raises the prompt overlay; the fields keep their last values underneath.
        /// </summary>
        public void HideDisplay()
        {
            _disableOverlay?.ShowPleaseSelectDive();
        }


        #endregion
    }
}
