/*
 * Shows the summary of the selected dive logs: depth, start, end and length as read-only text. It
 * offers editable dive number, location, site, buddy and notes fields, plus buttons that change
 * the dive date and time. SetDiveSiteRepository has to run before InitDisplayPanel, which hands
 * the repository to the location sub-panel and wires every control to the shared _diveLogs list.
 * DisplayDives refills that list, forwards it to the location sub-panel and fills the controls
 * from the first log. The date and time pickers write their result into every selected log and
 * save each one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Castle.Core.Internal;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using I2.Loc;
using MaterialUI;
using DiveLogModels;
using ExtendedCoreParserUtilities;
using CalraTo;
using Assets.Scripts.DiveLogs.Utils.DiveLogUtils;
using Assets.Scripts.UI.GUI.Desktop;
using Assets.Scripts.Utility;
using Assets.Scripts.PanelInterfaces;
using Assets.QuabeRix.Modules.DiveDetails;
using Assets.QuabeRix.Modules.Analytics.AppBehaviour;
using QuabeRix.Modules.AutoComplete;
using Assets.QuabeRix.Modules.Location.Integrations.DiveLogMap;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites;
using Assets.QuabeRix.TELBETEC.Helpers;
using Assets.Scripts.Persistence.LocalCache.LogData;

namespace Assets.Scripts.UI.GUI.Panels.Summary
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    public class DiveSummaryPanel : MonoBehaviour, IWannaDisplayTheseDives, INeedTheDiveSiteRepository
    {
        [Header( "Text Fields" )]
        [SerializeField] private TextMeshProUGUI _maxDepthValue;
        [SerializeField] private TextMeshProUGUI _avgDepthValue;
        [SerializeField] private TextMeshProUGUI _startTimeValue;
        [SerializeField] private TextMeshProUGUI _diveLengthValue;
        [SerializeField] private TextMeshProUGUI _endTimeValue;

        [Header( "Input Fields" )]
        [SerializeField] private TMP_InputField _diveNumberInputField;
        [SerializeField] private TMP_InputField _locationInputField;
        [SerializeField] private TMP_InputField _siteInputField;
        [SerializeField] private TMP_InputField _buddyInputField;
        [SerializeField] private TMP_InputField _notesInputField;

        [Header( "Date-Time Jazz" )]
        [SerializeField] private Button _changeDiveDateButton;
        [SerializeField] private Button _changeDiveTimeButton;
        [SerializeField] private TextMeshProUGUI _changeDiveDateText;
        [SerializeField] private TextMeshProUGUI _changeDiveTimeText;

        [SerializeField] private DiveLogSummaryPanelLocation _summaryPanelLocation;
        /// <summary>
        /// A plain GameObject switched on to hide the panel and off to show it, null-checked at
        /// each use.
        /// </summary>
        [SerializeField] private GameObject _disableOverlay;
        [SerializeField] private GameObject _cannotSnycWarningLabel;

        /// <summary>
        /// The same list object is given to the bindings and edit actions, so it is cleared and
        /// refilled, never replaced.
        /// </summary>
        private List<DiveLog> _diveLogs = new List<DiveLog>();
        /// <summary>
        /// Holds null until SetDiveSiteRepository runs; InitDisplayPanel passes on whatever it
        /// holds at that moment.
        /// </summary>
        private DiveSiteRepository _diveSiteRepository;


        public void InitDisplayPanel()
        {
            BindStandardFields();
            BindAutoCompleteFields();

            _summaryPanelLocation.InitDisplayPanel( _diveSiteRepository );

            HideDisplay();
        }


        public void SetDiveSiteRepository( DiveSiteRepository diveSiteRepository )
        {
            _diveSiteRepository = diveSiteRepository;
        }


        #region UI Initialisation


        /// <summary>
        /// Notes get input validation and the auto-save timer, while the dive number only gets a
        /// plain binding. The button listeners read _diveLogs when clicked, not when added.
        /// </summary>
        private void BindStandardFields()
        {
            DiveDetailsUIHelper.AddOnValidateInputActionsTo( _notesInputField );
            DiveDetailsUIHelper.AddAutoSaveTimerForOnValueChanged( _notesInputField );

            _changeDiveDateButton.onClick.AddListener( () => OnChangeDiveDateButtonClicked() );
            _changeDiveTimeButton.onClick.AddListener( () => OnChangeTimeButtonclicked() );

            DiveDetailsXMLNodeUtil.BindInputFieldToXMLNode( _diveNumberInputField, _diveLogs, log => log.DiveLogDetails.DiveNumber );
            DiveDetailsXMLNodeUtil.BindInputFieldToXMLNode( _notesInputField, _diveLogs, log => log.DiveLogDetails.Notes );
        }


        private void BindAutoCompleteFields()
        {
            MainAutoCompleteController autoCompleteController = FindObjectOfType<MainAutoCompleteController>();

            Action<string> locationInputAction = DiveDetailsXMLNodeUtil.GetInputBindingActionForXMLNodeEdit( _diveLogs, dl => dl.DiveLogDetails.Location );
            DiveDetailsUIHelper.AddAutoCompleteComponent( _locationInputField, AutoCompleteController.AUTOCOMPLETE_FIELD_LOCATION, locationInputAction, autoCompleteController );
            // Records an analytics event when editing ends with a non-empty location; it checks
            // the field's current text rather than the value passed in.
            _locationInputField.onEndEdit.AddListener( value =>
            {
                if ( _locationInputField.text != "" )
                {
                    AppBehaviourAnalyticsTracker.RegisterUserEvent( UserActions.UA_EditedLegacyLocation, "" );
                }
            } );

            Action<string> siteInputAction = DiveDetailsXMLNodeUtil.GetInputBindingActionForXMLNodeEdit( _diveLogs, dl => dl.DiveLogDetails.Site );
            DiveDetailsUIHelper.AddAutoCompleteComponent( _siteInputField, AutoCompleteController.AUTOCOMPLETE_FIELD_SITE, siteInputAction, autoCompleteController );

            Action<string> buddyInputAction = DiveDetailsXMLNodeUtil.GetInputBindingActionForXMLNodeEdit( _diveLogs, dl => dl.DiveLogDetails.Buddy );
            DiveDetailsUIHelper.AddAutoCompleteComponent( _buddyInputField, AutoCompleteController.AUTOCOMPLETE_FIELD_BUDDY, buddyInputAction, autoCompleteController );
        }


        /// <summary>
        /// Attaches mobile drag handling for the five editable fields to the nearest parent input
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

            ScrollViewInputFieldUtils.InitMobileFieldDragComponent( scrollViewHandle, cameraStack, _diveNumberInputField );
            ScrollViewInputFieldUtils.InitMobileFieldDragComponent( scrollViewHandle, cameraStack, _locationInputField );
            ScrollViewInputFieldUtils.InitMobileFieldDragComponent( scrollViewHandle, cameraStack, _siteInputField );
            ScrollViewInputFieldUtils.InitMobileFieldDragComponent( scrollViewHandle, cameraStack, _buddyInputField );
            ScrollViewInputFieldUtils.InitMobileFieldDragComponent( scrollViewHandle, cameraStack, _notesInputField );
        }


        #endregion


        #region Date-Time functions


        /// <summary>
        /// Opens the date picker at the first selected log's date; the picker callback then applies
        /// the chosen day to every selected log.
        /// </summary>
        private void OnChangeDiveDateButtonClicked()
        {
            DateTime startDate = _diveLogs[0].DiveLogDetails.DiveDate;
            DialogManager.ShowDatePicker( startDate.Year, startDate.Month, startDate.Day, ( pickedDate ) =>
            {
                UpdateDate( pickedDate );
            } );
        }


        /// <summary>
        /// Only the calendar day changes: each log keeps its own time of day, so dives at 09:30 and
        /// 14:00 stay at those times on the picked day. Each log is saved separately.
        /// </summary>
        private void UpdateDate( DateTime pickedDate )
        {
            for ( int i = 0; i < _diveLogs.Count; i++ )
            {
                _diveLogs[i].DiveLogDetails.DiveDate = pickedDate.Date + _diveLogs[i].DiveLogDetails.DiveDate.TimeOfDay;
                _diveLogs[i].DiveLogDetails.SaveDiveLogDetails();
            }
        }


        /// <summary>
        /// Creates the desktop time picker dialog by its name, seeded with the first log's
        /// date-time and the current localization culture, and routes the result to
        /// UpdateDesktopTime.
        /// </summary>
        private void OnChangeTimeButtonclicked()
        {
            DateTime startDate = _diveLogs[0].DiveLogDetails.DiveDate;
            DesktopDialogTimePicker newTimePickerDialog = DialogManager.CreateCustomDialog<DesktopDialogTimePicker>( "DesktopDialogTimePicker" );
            newTimePickerDialog.Initialize( startDate, UpdateDesktopTime, LocalizationManager.CurrentCulture );
            newTimePickerDialog.Show();
        }


        /// <summary>
        /// The reverse of UpdateDate: each log keeps its day and takes the picked time of day, so a
        /// picked 14:15 moves a 09:30 dive to 14:15 on its own day. Afterwards the start and end
        /// labels are recomputed from the first log.
        /// </summary>
        private void UpdateDesktopTime( DateTime pickedDate )
        {
            for ( int i = 0; i < _diveLogs.Count; i++ )
            {
                _diveLogs[i].DiveLogDetails.DiveDate = _diveLogs[i].DiveLogDetails.DiveDate.Date + pickedDate.TimeOfDay;
                _diveLogs[i].DiveLogDetails.SaveDiveLogDetails();
            }

            UpdateDateTimeFields( _diveLogs[0] );
        }


        #endregion


        #region IWannaDisplayTheseDives implementation


        /// <summary>
        /// Clears the old selection and shows the overlay first, so a null or empty list leaves the
        /// panel hidden with nothing bound.
        /// </summary>
        public void DisplayDives( List<DiveLog> diveLogList )
        {
            _diveLogs.Clear();
            HideDisplay();

            if ( diveLogList.IsNullOrEmpty() ) return;
            _diveLogs.AddRange( diveLogList );

            DiveLog diveLog = diveLogList.First();
            if ( diveLog == null ) return;

            // The location sub-panel receives the full list, while PopulateUI reads only the first
            // log.
            _summaryPanelLocation.DisplayDives( diveLogList );
            PopulateUI( diveLog );

            // This has to come after PopulateUI, which has just made the dive number editable.
            // With several dives selected the dive number field is locked, while the other fields
            // stay editable.
            if ( diveLogList.Count > 1 )
            {
                DiveDetailsUIHelper.SetInteractables( false, _diveNumberInputField );
            }
        }


        private void PopulateUI( DiveLog diveLog )
        {
            // Re-enables every editable control, including a dive number locked by an earlier
            // multi-dive selection, then drops the overlay before the values are filled.
            DiveDetailsUIHelper.SetInteractables( true, _diveNumberInputField, _locationInputField, _siteInputField, _buddyInputField, _notesInputField, _changeDiveDateButton, _changeDiveTimeButton );

            if ( _disableOverlay != null )
            {
                _disableOverlay.SetActive( false );
            }

            FormatAndDisplayImmutableData( diveLog );

            // Unlike the other fields, the dive number comes from DiveLogMetaDataResolver rather
            // than straight from the details node.
            DiveDetailsUIHelper.UpdateUnattendedInputField( _diveNumberInputField, DiveLogMetaDataResolver.GetDiveNumber( diveLog ) );
            DiveDetailsUIHelper.UpdateUnattendedInputField( _locationInputField, diveLog.DiveLogDetails.Location.Value );
            DiveDetailsUIHelper.UpdateUnattendedInputField( _siteInputField, diveLog.DiveLogDetails.Site.Value );
            DiveDetailsUIHelper.UpdateUnattendedInputField( _buddyInputField, diveLog.DiveLogDetails.Buddy.Value );
            DiveDetailsUIHelper.UpdateUnattendedInputField( _notesInputField, diveLog.DiveLogDetails.Notes.Value );

            _changeDiveDateText.text = UnitFormatter.FormatDateString( diveLog.DiveLogDetails.DiveDate, Settings.DateFormat );
            _changeDiveTimeText.text = UnitFormatter.FormatTime( diveLog.DiveLogDetails.DiveDate, Settings.TimeFormat );

            // The warning label is visible exactly when the log's mode is not syncable.
            _cannotSnycWarningLabel.SetActive( !(LogDataUtil.IsLogSyncable(diveLog.DiveLogHeader.Mode)) );

            // The start and end labels are filled last, from the same stored date as the button
            // texts.
            UpdateDateTimeFields( diveLog );
        }


        //The data updated by this method cannot be edited by the user.
        private void FormatAndDisplayImmutableData( DiveLog diveLog )
        {
            DisplayAverageDepth( diveLog );

            // Max depth is converted from the log's depth unit system to the user's length setting
            // and always shows one decimal through F1, so 30 becomes 30.0. The coloured unit
            // follows, and the whole string is then wrapped in the value colour.
            string convertedMaxDepth = (UnitConverter.ConvertDepth( diveLog.DiveLogFooter.MaxDiveDepth, diveLog.DiveLogHeader.DepthUnitSystem, ( int ) Settings.LengthUnit ).ToString( "F1" ) + UIStandards.ApplyUnitsColour( UnitFormatter.GetLengthUnitString( ( int ) Settings.LengthUnit ) ));
            convertedMaxDepth = UIStandards.ApplyValueColour( convertedMaxDepth );
            _maxDepthValue.text = convertedMaxDepth;

            // The duration comes from the footer's second count, formatted with the UI standards.
            var diveTime = UnitFormatter.FriendlyTimeFromSecondsWithUIStandards( diveLog.DiveLogFooter.DiveTimeInSeconds );
            _diveLengthValue.text = diveTime;
        }


        private void DisplayAverageDepth( DiveLog diveLog )
        {
            // An average depth at float.MinValue marks a missing value and shows the placeholder
            // instead.
            if ( diveLog.InterpretedLogData.AverageDepth <= float.MinValue )
            {
                _avgDepthValue.text = DiveDetailsUIHelper.GetNoInfoUIPlaceholder();
                return;
            }

            // The #.0 format drops a zero integer part, so 0.46 shows as .5 and 12.34 as 12.3,
            // unlike the F1 used for max depth.
            string convertedAvgDepth = UnitConverter.ConvertDepth( diveLog.InterpretedLogData.AverageDepth, diveLog.DiveLogHeader.DepthUnitSystem, ( int ) Settings.LengthUnit ).ToString( "#.0" ) + UIStandards.ApplyUnitsColour( UnitFormatter.GetLengthUnitString( ( int ) Settings.LengthUnit ) );
            convertedAvgDepth = UIStandards.ApplyValueColour( convertedAvgDepth );
            _avgDepthValue.text = convertedAvgDepth;
        }


        private void UpdateDateTimeFields( DiveLog diveLog )
        {
            string startTime = UnitFormatter.FormatTime( diveLog.DiveLogDetails.DiveDate, Settings.TimeFormat );
            // The end time is the stored dive date plus the footer duration, e.g. a 09:30 start
            // with 3000 seconds ends at 10:20.
            string endTime = UnitFormatter.FormatTime( diveLog.DiveLogDetails.DiveDate.AddSeconds( diveLog.DiveLogFooter.DiveTimeInSeconds ), Settings.TimeFormat );

            _startTimeValue.text = startTime;
            _endTimeValue.text = endTime;
        }


        /// <summary>
        /// Only activates the overlay; the fields and _diveLogs keep their contents until the next
        /// DisplayDives.
        /// </summary>
        public void HideDisplay()
        {
            if ( _disableOverlay != null )
            {
                _disableOverlay.SetActive( true );
            }
        }


        #endregion
    }
}
