/*
 * Shows one dive's details in a mobile window made of collapsible panels (summary, environment,
 * gas, gear, problems, computer and graph) and writes the user's edits back to the dive through a
 * local cache. Initialize must run first: it stores the cache and wires every input field, button
 * and dropdown. OpenDetails then loads a dive by id, clears the input fields and fills each panel,
 * and it defers the graph render by a short delay. Text and dropdown edits change an XMLNode
 * inside the loaded dive's details, refresh that node's timestamp and push the whole details
 * object to the cache. The date and time pickers write DiveDate directly. The loaded dive and its
 * displayable records are shared state that every callback reads when it fires.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.DataModels.Extensions;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.Persistence.Legacy.XMLRecords.Records;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.UI.DiveDetails.Config;
using Assets.Scripts.UI.GUI;
using Assets.Scripts.UI.GUI.CommonUI.Details.Gases;
using Assets.Scripts.UI.GUI.Desktop.Panels.Computer;
using Assets.Scripts.UI.GUI.Mobile;
using Assets.Scripts.UI.GUI.Mobile.Details;
using Assets.Scripts.UI.ViewState;
using Assets.Scripts.Utility;
using Assets.Scripts.Utility.UIMapping;
using Assets.QuabeRix.Modules.Graph.Controllers;
using I2.Loc;
using MaterialUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.DiveDetails
{
    /// <summary>
    /// Mobile window for a single dive's details; Open, Close and IsOpen satisfy IMobileWindow and
    /// toggle either Frame or this component's own GameObject.
    /// </summary>
    public class MobileDetailsController : MonoBehaviour, IMobileWindow
    {
        /// <summary>
        /// Optional root to show and hide; when it is null, Open, Close and IsOpen act on this
        /// component's GameObject instead.
        /// </summary>
        public GameObject Frame;
        /// <summary>
        /// Placeholder that Open activates when no dive is loaded; OpenDetails hides it again.
        /// </summary>
        public GameObject NoDiveSelectedFrame;
        /// <summary>
        /// Single-line entry panel, used by StartRequest for fields of type InputField.
        /// </summary>
        public UserInputFieldPanel UserInputFieldPanel;
		/// <summary>
		/// Multi-line entry panel, used by StartRequest for TextArea, None and Number fields.
		/// </summary>
		public UserInputFieldPanelTextArea UserInputFieldPanelTextArea;
		
        /// <summary>
        /// Set by Initialize and used for every dive lookup and write, so Initialize has to run
        /// before OpenDetails or any edit callback.
        /// </summary>
        private ILocalCache _cache;
        /// <summary>
        /// Currently loaded dive; null until OpenDetails finds one, and set back to null when the
        /// cache returns null for an id.
        /// </summary>
        private DiveLog.DataModel.DiveLog _diveLog;

        [Header("Header Title")]
        public Text DiveInfoTitleHeader;
        public Button DeleteButton;

        [Header("Graph")]
        public PanelToggle GraphPanelToggle;
        /// <summary>
        /// Renders the dive profile; OpenGraph calls it after a short delay.
        /// </summary>
        [SerializeField] private GraphPanel _graphPanel;
        /// <summary>
        /// Progress indicator that stays active from the end of OpenDetails until OpenGraph
        /// finishes drawing.
        /// </summary>
        [SerializeField] private GameObject _graphRenderInProgress;

        [Header("Summary")]
        public PanelToggle SummaryPanelToggle;
        public Text DiveInfoLabelsText;
        public Text DiveInfoValuesText;
        public InputFieldData DiveNumberInputFieldData;
        public InputFieldData SiteInputFieldData;
        public InputFieldData LocationInputFieldData;
        public InputFieldData BuddyInputFieldData;
        public InputFieldData NotesInputFieldData;
        public MaterialButton ChangeDateButton;
        public MaterialButton ChangeTimeButton;

        [Header("Environment")]
        public PanelToggle EnvironmentPanelToggle;
        public Text TempInfoLabelsText;
        public Text TempInfoValuesText;
        public InputFieldData AirTemperature_InputFieldData;
        public InputFieldData Visibility_InputFieldData;
        public InputFieldData EnvironmentNotesInputField;
        public Dropdown WeatherDropdown;
        public Dropdown PlatformDropdown;
        public Dropdown EnvironmentDropdown;
        public Dropdown ConditionsDropdown;

        [Header("Gas")]
        public GasesPanelController GasesPanelController;
        public PanelToggle GasPanelToggle;
        public InputFieldData GasNotes_InputFieldData;

        [Header("Gear")]
        public PanelToggle GearPanelToggle;
        public InputFieldData TankSize_InputFieldData;
        public InputFieldData Weight_InputFieldData;
        public InputFieldData GearNotes_InputFieldData;
        public Dropdown DressDropdown;
        public Dropdown ApparatusDropdown;

        [Header("Problems")]
        public PanelToggle ProblemsPanelToggle;
        public Dropdown ThermalComfortDropdown;
        public Dropdown WorkloadDropdown;
        public Dropdown ProblemsDropdown;
        public Dropdown EquipmentMalfunctionsDropdown;
        public Dropdown AnySymptomsDropdown;
        public Dropdown ExposureToAltitudeOptionsDropdown;
        public InputFieldData ProblemsNotes_InputFieldData;

        [Header("Computer")]
        public PanelToggle ComputerPanelToggle;
        public Text ComputerInfoLabelsText1;
        public Text ComputerInfoValuesText1;
        public Text ComputerInfoLabelsText2;
        public Text ComputerInfoValuesText2;

        /// <summary>
        /// Displayable records fetched once per OpenDetails and reused by the stats calculation,
        /// the computer panel and the deferred graph.
        /// </summary>
        private List<DiveLogRecord> _displayableDiveLogRecords;

        /// <summary>
        /// Stores the cache, prepares the dropdown config and the gases panel, then wires the input
        /// callbacks. Each call adds fresh listeners with AddListener, so calling it twice
        /// registers every listener twice.
        /// </summary>
        public void Initialize(ILocalCache cache, SelectionState state)
        {
            _cache = cache;
            DiveDetailsConfig.Initialize();

            // The gases panel receives the same cache and selection state, and it fills its own
            // content.
            GasesPanelController.Initialize(cache, state);

            // Wiring comes last; the callbacks only dereference _cache and _diveLog when they
            // fire, not while they are being set up.
            InitializeInputFields();
        }
        
        /// <summary>
        /// Uses three edit routes. Fields that commit on end of edit write straight through. Fields
        /// that open an entry panel on selection write through its callback. Dropdowns store the
        /// key that matches the chosen option.
        /// </summary>
        private void InitializeInputFields()
		{
			///////////////////////////////////////
			// Summary panel
			SetOnEditCallbackForInputFieldNumber(DiveNumberInputFieldData, UpdateDiveNumber);
			
			// Selecting these fields opens an entry panel instead of editing in place; the value
			// is saved only when the panel returns a non-cancel result.
			SetSelectedCallbackForInputFieldData(SiteInputFieldData);
			SetSelectedCallbackForInputFieldData(BuddyInputFieldData);
			SetSelectedCallbackForInputFieldData(LocationInputFieldData);
			SetSelectedCallbackForInputFieldData(NotesInputFieldData);
			// The date and time are edited through picker dialogs, not through text fields.
			ChangeDateButton.buttonObject.onClick.AddListener(OnChangeDiveDate);
			ChangeTimeButton.buttonObject.onClick.AddListener(OnChangeDiveTimePicker);
			
			
			///////////////////////////////////////
			// Environment panel
			SetOnEndEditCallbackForInputFieldData(AirTemperature_InputFieldData);
			SetSelectedCallbackForInputFieldData(Visibility_InputFieldData);

			SetSelectedCallbackForInputFieldData(EnvironmentNotesInputField);
			
			// Each lambda picks which node of the details to compare and overwrite; it runs at
			// event time against whichever dive is loaded.
			SetChangedDropdownCallback(WeatherDropdown, DiveDetailsDropdownValueFactory.WeatherDropdownKeys, details => details.Weather);
			SetChangedDropdownCallback(PlatformDropdown, DiveDetailsDropdownValueFactory.PlatformDropdownKeys, details => details.Platform);
			SetChangedDropdownCallback(EnvironmentDropdown, DiveDetailsDropdownValueFactory.EnvironmentDropdownKeys, details => details.Environment);
			SetChangedDropdownCallback(ConditionsDropdown, DiveDetailsDropdownValueFactory.ConditionsDropdownKeys, details => details.Conditions);
			
			
			///////////////////////////////////////
			// Gas panel - Nothing currently
			
			
			///////////////////////////////////////
			// Gear panel
			SetSelectedCallbackForInputFieldData(GasNotes_InputFieldData);
			// Tank size and weight follow the same end-edit route as air temperature.
			SetOnEndEditCallbackForInputFieldData(TankSize_InputFieldData);
			SetOnEndEditCallbackForInputFieldData(Weight_InputFieldData);
			SetSelectedCallbackForInputFieldData(GearNotes_InputFieldData);
			SetChangedDropdownCallback(DressDropdown, DiveDetailsDropdownValueFactory.DressDropdownKeys, details => details.Dress);
			SetChangedDropdownCallback(ApparatusDropdown, DiveDetailsDropdownValueFactory.ApparatusDropdownKeys, details => details.Apparatus);

			
			///////////////////////////////////////
			// Problems panel
			SetChangedDropdownCallback(ThermalComfortDropdown, DiveDetailsDropdownValueFactory.ThermalComfortDropdownKeys, details => details.ThermalComfort);
			SetChangedDropdownCallback(WorkloadDropdown, DiveDetailsDropdownValueFactory.WorkloadDropdownKeys, details => details.Workload);
			SetChangedDropdownCallback(ProblemsDropdown, DiveDetailsDropdownValueFactory.ProblemsDropdownKeys, details => details.Problems);
			SetChangedDropdownCallback(EquipmentMalfunctionsDropdown, DiveDetailsDropdownValueFactory.EquipmentMalfunctionsDropdownKeys, details => details.Malfunctions);
			SetChangedDropdownCallback(AnySymptomsDropdown, DiveDetailsDropdownValueFactory.AnySymptomsDropdownKeys, details => details.Symptoms);
			SetChangedDropdownCallback(ExposureToAltitudeOptionsDropdown, DiveDetailsDropdownValueFactory.ExposureToAltitudeOptionsDropdownKeys, details => details.ExposureToAltitude);
			SetSelectedCallbackForInputFieldData(ProblemsNotes_InputFieldData);


			///////////////////////////////////////
			// Computer panel - Just display only
		}

        /// <summary>
        /// Assigns the selection callback with "=", so it replaces any earlier callback on that
        /// field. The lambda captures the field so the entry panel knows which field to fill.
        /// </summary>
        private void SetSelectedCallbackForInputFieldData(InputFieldData inputFieldData)
        {
            inputFieldData.OnSelectedCallback = delegate (BaseEventData data)
            {
                StartRequest(inputFieldData);
            };
        }

        /// <summary>
        /// Commits the field's final text under its FieldName when editing ends;
        /// UpdateDiveLogDetails skips the write if the value is unchanged.
        /// </summary>
        private void SetOnEndEditCallbackForInputFieldData(InputFieldData inputFieldData)
        {
            inputFieldData.InputField.onEndEdit.AddListener(delegate (string value)
            {
                UpdateDiveLogDetails(inputFieldData.FieldName, value);
            });
        }
        
        /// <summary>
        /// Normalises a dive number on end of edit. Trim removes '#' from both ends and a failed
        /// TryParse leaves 0. For example, "#42" is stored as "42", and "abc" or an empty string is
        /// stored as "0".
        /// </summary>
        private void SetOnEditCallbackForInputFieldNumber(InputFieldData inputFieldData, Action updateAction)
		{
			inputFieldData.InputField.onEndEdit.AddListener(delegate (string value)
			{
				// Switches the field to integer input each time a commit happens, so later typing
				// is limited to digits.
				inputFieldData.InputField.contentType = InputField.ContentType.IntegerNumber;
				string diveNumberString = value.Trim('#');
				int diveNumber = 0;
				Int32.TryParse(diveNumberString, out diveNumber);
				value = diveNumber.ToString();
				UpdateDiveLogDetails(inputFieldData.FieldName, value);
				// Runs after the write so that the refresh reads back the value just stored.
				updateAction?.Invoke();
			});
		}


        /// <summary>
        /// Stores a dropdown choice as a key from selectionIdKeys at the same index as the selected
        /// option. It writes only when the selected option's text differs from the node's current
        /// value, with a null value treated as "".
        /// </summary>
        private void SetChangedDropdownCallback(Dropdown dropdown, List<string> selectionIdKeys, Func<DiveLogDetails, XMLNode> getXmlNodeFromDetails)
        {
            dropdown.onValueChanged.AddListener(delegate(int a)
            {
                // Evaluated on each change, so it targets the dive loaded at that moment, not the
                // one loaded when the listener was wired.
                XMLNode xmlNode = getXmlNodeFromDetails(_diveLog.DiveLogDetails);
                string xmlNodeValue = "";
                try {
                    // An index outside the options list throws ArgumentOutOfRangeException, which
                    // is a SystemException; it is logged and the compared text becomes "".
                    xmlNodeValue = dropdown.options[dropdown.value].text ?? "";
                } catch (SystemException e) { 
                 	LogManager.Trace($"SetChangedDropCallback: Error[{e}]");
                    xmlNodeValue = "";
                }

                // Only update if there is a change
                if (xmlNodeValue == (xmlNode.Value ?? ""))
                    return;

                // Indexes the key list by option position, so the stored value is the key rather
                // than the displayed, localized text.
                string key = selectionIdKeys[dropdown.value];
                xmlNode.Value = key;
                // Refreshes the node's timestamp alongside the value before the details are saved.
                xmlNode.UpdateTimestamp();
                
                // Sends the whole details object to the cache, not just the changed node.
                _cache.UpdateDiveLogDetails(_diveLog.DiveLogDetails);
            });
        }
        
        /// <summary>
        /// Opens a date picker seeded from the dive's date, with a fixed fallback year when no date
        /// is set.
        /// </summary>
        private void OnChangeDiveDate()
		{
			// This is niche, but it takes months for the prompt to even budge from January
			// So make sure it gets a date before the next few months, but its not the minimum
			// possible date so as not to show as invalid
			DateTime initialDate = _diveLog.DiveLogDetails.DiveDate;
			// DateTime.MinValue marks a dive with no date; seeding the picker from it would start
			// in year 1.
			if (_diveLog.DiveLogDetails.DiveDate == DateTime.MinValue)
			{
				initialDate = new DateTime(2004, 1, 1);
			}
			DialogManager.ShowDatePicker(initialDate.Year, initialDate.Month, initialDate.Day,
				delegate (DateTime pickedDate)
				{
					// Adds the stored time of day to the picked date, so a dive at 10:30 keeps
					// 10:30 on its new day.
					_diveLog.DiveLogDetails.DiveDate = pickedDate + _diveLog.DiveLogDetails.DiveDate.TimeOfDay;
					_cache.UpdateDiveLogDetails(_diveLog.DiveLogDetails);
					// Refreshes only the date button; the summary values show times, which this
					// edit does not change.
					SetDiveDateField();
				});
		}
		
		/// <summary>
		/// Opens a time picker seeded from the current DiveDate and keeps the date part when
		/// applying the result.
		/// </summary>
		private void OnChangeDiveTimePicker()
		{
			DialogManager.ShowTimePicker(_diveLog.DiveLogDetails.DiveDate,
				delegate (DateTime pickedTime)
				{
					// Keeps the stored date and takes only the picked time of day. For example, a
					// dive on some day at 10:30 picked as 14:05 becomes the same day at 14:05.
					_diveLog.DiveLogDetails.DiveDate = _diveLog.DiveLogDetails.DiveDate.Date + pickedTime.TimeOfDay;
					_cache.UpdateDiveLogDetails(_diveLog.DiveLogDetails);
					SetTimeField();
					// Start and end times in the summary are derived from DiveDate, so they are
					// recomputed along with the time button.
					SetDiveInfoValues(_diveLog, (int)Settings.LengthUnit);
				});
		}
		
		/// <summary>
		/// Loads a dive by id and fills every panel. It shows the window first, clears the input
		/// fields, fetches the dive and its displayable records, computes stats, fills each panel
		/// in turn, and finally schedules the graph.
		/// </summary>
		public void OpenDetails(string diveId)
        {
            // Open checks the previous _diveLog, so it may briefly show the placeholder; the next
            // two lines hide the placeholder and show the delete button regardless of that check.
            Open();
            NoDiveSelectedFrame.SetActive(false);
            DeleteButton.gameObject.SetActive(true);
            
            // Clears the input texts before the lookup, so a failed lookup does not leave the
            // previous dive's text in the fields.
            ClearData();
            
            //Get information from cache
            _diveLog = _cache.GetDiveLog(diveId);

            // Can't show if there is no dive
            if (_diveLog == null)
            {
	            // With no dive found, only the input texts are cleared; labels, dropdowns and the
	            // graph keep their earlier content.
	            return;
			}

            DiveLog.DataModel.DiveLog diveLog = _diveLog;
            // The user's length unit, read once here for the summary values.
            int unit = (int) Settings.LengthUnit;
            
            // These records feed the stats calculation, the computer panel's end-surface GF value
            // and the deferred graph.
            _displayableDiveLogRecords = _cache.GetDisplayableDiveLogRecords(diveId);

            // Calculate the temperature and depth properties from the displayable dive log records
            _diveLog.CalculateTemperatureAndDepthStats(_displayableDiveLogRecords);
            
            
            //Summary Start*******************************************
            SetDiveInfoTitleHeader(diveLog.GetDiveNumber());
            
            // Runs after the temperature and depth calculation above, so the depth values read
            // below come from the displayable records.
            SetDiveNumberField();
            SetDiveInfoLabels();
			SetDiveInfoValues(diveLog, unit);
            SetDiveDateField();
            SetTimeField();
            
            // SetText fills both the editable field and its display text.
            SetText(LocationInputFieldData, diveLog.DiveLogDetails.Location.Value);
            SetText(SiteInputFieldData, diveLog.DiveLogDetails.Site.Value);
            SetText(BuddyInputFieldData, diveLog.DiveLogDetails.Buddy.Value);
            SetText(NotesInputFieldData, diveLog.DiveLogDetails.Notes.Value);
            
            // Converts the max depth from the dive's own unit system into the user's length unit.
            // The "#.0" format gives one decimal and drops a zero integer part, so 0.5 becomes
            // ".5" and 18.25 becomes "18.3".
            string summaryInfo = UnitConverter
                .ConvertDepth(diveLog.DiveLogFooter.MaxDiveDepth,
                    diveLog.DiveLogHeader.DepthUnitSystem, (int)Settings.LengthUnit).ToString("#.0");
            // The summary panel's collapsed title shows the max depth followed by the unit string.
            SummaryPanelToggle.SetTitles("dive_details/summary", summaryInfo + UnitFormatter.GetUnitString((int)Settings.LengthUnit));
            
            //Summary End*******************************************

            //Environment Start*******************************************
            string[] EnvironmentLabels =
            {
                ScriptLocalization.dive_details.min_temperature + ": ",
                ScriptLocalization.dive_details.max_temperature + ": ",
                ScriptLocalization.dive_details.average_temperature + ": "
            };
            // Labels are newline-joined so that each one lines up with the matching value line in
            // TempInfoValuesText.
            TempInfoLabelsText.text = UIStandards.ApplyTitleColour(string.Join("\n", EnvironmentLabels));

            // Each dropdown gets the localized options and the index of the stored key in its key
            // list, so the saved choice is preselected.
            DetailsUiHelper.SetupDropdown(WeatherDropdown, DiveDetailsDropdownValueFactory.WeatherDropdownLocalizedValues, DetailsUiHelper.GetDropdownTargetIndex(DiveDetailsDropdownValueFactory.WeatherDropdownKeys, diveLog.DiveLogDetails.Weather.Value));
            DetailsUiHelper.SetupDropdown(PlatformDropdown, DiveDetailsDropdownValueFactory.PlatformDropdownLocalizedValues, DetailsUiHelper.GetDropdownTargetIndex(DiveDetailsDropdownValueFactory.PlatformDropdownKeys, diveLog.DiveLogDetails.Platform.Value));
            DetailsUiHelper.SetupDropdown(EnvironmentDropdown, DiveDetailsDropdownValueFactory.EnvironmentDropdownLocalizedValues, DetailsUiHelper.GetDropdownTargetIndex(DiveDetailsDropdownValueFactory.EnvironmentDropdownKeys, diveLog.DiveLogDetails.Environment.Value));
            DetailsUiHelper.SetupDropdown(ConditionsDropdown, DiveDetailsDropdownValueFactory.ConditionsDropdownLocalizedValues, DetailsUiHelper.GetDropdownTargetIndex(DiveDetailsDropdownValueFactory.ConditionsDropdownKeys, diveLog.DiveLogDetails.Conditions.Value));

            //Put temps into the right units and format string to show one decimal place
            string titleUnit = UIStandards.ApplyUnitsColour(Settings.FriendlyTemperatureUnit);
            // The dive's temperature unit is inferred from its depth unit system, by casting that
            // to LengthUnits and mapping it to a temperature unit.
            Settings.TemperatureUnits diveUnits = Settings.ToTemperatureUnits((Settings.LengthUnits) diveLog.DiveLogHeader.DepthUnitSystem);

            // Minimum, maximum and average temperatures, converted to the user's unit, rounded to
            // one decimal and suffixed with the coloured unit, in the same order as
            // EnvironmentLabels.
            string[] infoStrings = new string[]
            {

                UnitConverter.PreciseRound(UnitConverter.ConvertTemperature(diveLog.MinimumTemperature, diveUnits, Settings.TemperatureUnit), 1) + titleUnit,
                UnitConverter.PreciseRound(UnitConverter.ConvertTemperature(diveLog.MaximumTemperature, diveUnits, Settings.TemperatureUnit), 1) + titleUnit,
                UnitConverter.PreciseRound(UnitConverter.ConvertTemperature(diveLog.AverageTemperature, diveUnits, Settings.TemperatureUnit), 1) + titleUnit,
            };
            // Joins the three temperature lines and colours them as values.
            string Summaryinfo = string.Join("\n", infoStrings);

            Summaryinfo = UIStandards.ApplyValueColour(Summaryinfo);
            TempInfoValuesText.text = Summaryinfo;

            // These two fields set only InputField.text; unlike SetText, they do not update the
            // InputText display.
            Visibility_InputFieldData.InputField.text = diveLog.DiveLogDetails.Visibility.Value;
            AirTemperature_InputFieldData.InputField.text = diveLog.DiveLogDetails.AirTemperature.Value;

            // The environment title repeats the average temperature but uses the plain unit string
            // without colour markup.
            string environmentTitle = UnitConverter.PreciseRound(UnitConverter.ConvertTemperature(diveLog.AverageTemperature,diveUnits, Settings.TemperatureUnit), 1) + Settings.FriendlyTemperatureUnit;
            
            SetText(EnvironmentNotesInputField, diveLog.DiveLogDetails.EnvironmentNotes.Value);
            EnvironmentPanelToggle.SetTitles("dive_details/environment", environmentTitle ?? "");
            //Environment End*******************************************
            
            // Gas Start *******************************************
            GasPanelToggle.SetTitles("dive_details/gas", "");
            // Gas End *******************************************
            
            
            // Gear Start *******************************************
            DetailsUiHelper.SetupDropdown(DressDropdown, DiveDetailsDropdownValueFactory.DressDropdownLocalizedValues, DetailsUiHelper.GetDropdownTargetIndex(DiveDetailsDropdownValueFactory.DressDropdownKeys, diveLog.DiveLogDetails.Dress.Value));
            DetailsUiHelper.SetupDropdown(ApparatusDropdown, DiveDetailsDropdownValueFactory.ApparatusDropdownLocalizedValues, DetailsUiHelper.GetDropdownTargetIndex(DiveDetailsDropdownValueFactory.ApparatusDropdownKeys, diveLog.DiveLogDetails.Apparatus.Value));
            // Tank size and weight are shown exactly as stored text.
            UpdateTankSize();
            UpdateWeight();
            SetText(GearNotes_InputFieldData, diveLog.DiveLogDetails.GearNotes.Value);

            GearPanelToggle.SetTitles("dive_details/gear", "");
            // Gear End *******************************************
            
            // Problems Start *******************************************
            DetailsUiHelper.SetupDropdown(ThermalComfortDropdown, DiveDetailsDropdownValueFactory.ThermalComfortDropdownLocalizedValues, DetailsUiHelper.GetDropdownTargetIndex(DiveDetailsDropdownValueFactory.ThermalComfortDropdownKeys, diveLog.DiveLogDetails.ThermalComfort.Value));
            DetailsUiHelper.SetupDropdown(WorkloadDropdown, DiveDetailsDropdownValueFactory.WorkloadDropdownLocalizedValues, DetailsUiHelper.GetDropdownTargetIndex(DiveDetailsDropdownValueFactory.WorkloadDropdownKeys, diveLog.DiveLogDetails.Workload.Value));

            DetailsUiHelper.SetupDropdown(ProblemsDropdown, DiveDetailsDropdownValueFactory.ProblemsDropdownLocalizedValues, DetailsUiHelper.GetDropdownTargetIndex(DiveDetailsDropdownValueFactory.ProblemsDropdownKeys, diveLog.DiveLogDetails.Problems.Value));
            DetailsUiHelper.SetupDropdown(EquipmentMalfunctionsDropdown, DiveDetailsDropdownValueFactory.EquipmentMalfunctionsDropdownLocalizedValues, DetailsUiHelper.GetDropdownTargetIndex(DiveDetailsDropdownValueFactory.EquipmentMalfunctionsDropdownKeys, diveLog.DiveLogDetails.Malfunctions.Value));
            DetailsUiHelper.SetupDropdown(AnySymptomsDropdown, DiveDetailsDropdownValueFactory.AnySymptomsDropdownLocalizedValues, DetailsUiHelper.GetDropdownTargetIndex(DiveDetailsDropdownValueFactory.AnySymptomsDropdownKeys, diveLog.DiveLogDetails.Symptoms.Value));
            DetailsUiHelper.SetupDropdown(ExposureToAltitudeOptionsDropdown, DiveDetailsDropdownValueFactory.ExposureToAltitudeDropdownLocalizedValues, DetailsUiHelper.GetDropdownTargetIndex(DiveDetailsDropdownValueFactory.ExposureToAltitudeOptionsDropdownKeys, diveLog.DiveLogDetails.ExposureToAltitude.Value));

            SetText(ProblemsNotes_InputFieldData, diveLog.DiveLogDetails.IssueNotes.Value);
            
            ProblemsPanelToggle.SetTitles("dive_details/problems", "");
            // Problems End *******************************************

            // Computer Start *******************************************
            //FreeDive
            if (diveLog.DiveLogHeader.DisplayMode == (int) DisplayMode.FreeDive)
            {
                // The free-dive check comes first, so a free dive shows the free-dive layout
                // whatever its deco model.
                SetComputerInfoFreeDive(diveLog, _displayableDiveLogRecords);
            } else if (diveLog.DiveLogHeader.DecoModel == (int) DecoModel.DCIEM)
            {
                // DCIEM dives get a layout without conservatism; every other deco model falls
                // through to the general deco layout.
                SetComputerInfoDCIEM(diveLog, _displayableDiveLogRecords);
            } else
            {
	            // All other modes use the same summary details
				SetComputerInfoDeco(diveLog, _displayableDiveLogRecords);
            }

            // The computer panel's title carries no summary value.
            ComputerPanelToggle.SetTitles("dive_details/dive_computer", "");
            // Computer End *******************************************

            // Graph Start *******************************************
            _graphRenderInProgress.SetActive(true);
            // Defers the graph render by 0.1 seconds while the progress indicator shows. OpenGraph
            // reads _diveLog and the records when it fires, so opening another dive within that
            // window draws the later dive, once for each pending call.
            Invoke(nameof(OpenGraph), 0.1f);
        }

        /// <summary>
        /// Draws the graph for the loaded dive, sets the graph title to the dive's duration and
        /// hides the progress indicator.
        /// </summary>
        private void OpenGraph()
        {
	        _graphPanel.DisplayDive(_diveLog, _displayableDiveLogRecords);
            // The formatted dive time becomes the graph title; a null result falls back to "".
            GraphPanelToggle.SetTitles("menu/graph", UnitFormatter.GetFormattedTimeString(_diveLog.DiveLogFooter.DiveTimeInSeconds) ?? "");
            _graphRenderInProgress.SetActive(false);
        }
        // Graph End *******************************************

		private void SetDiveInfoValues(DiveLog.DataModel.DiveLog diveLog, int settingsLengthUnit)
		{
			// Builds five lines in the order of SetDiveInfoLabels: max depth, average depth, start
			// time, dive length and end time. Depths are converted into the given length unit.
			string maxDepth = UnitFormatter.GetDepthStringInColour(diveLog.DiveLogFooter.MaxDiveDepth,
				diveLog.DiveLogHeader.DepthUnitSystem, settingsLengthUnit);
			string avgDepth = UnitFormatter.GetDepthStringInColour(diveLog.AverageDepth,
				diveLog.DiveLogHeader.DepthUnitSystem, settingsLengthUnit);
			string diveTime = UnitFormatter.GetFormattedTimeInColour(diveLog.DiveLogFooter.DiveTimeInSeconds);
			// The start time comes from the loaded dive's DiveDate rather than from the diveLog
			// parameter.
			string startTime = UnitFormatter.FormatTime(_diveLog.DiveLogDetails.DiveDate, Settings.TimeFormat);
			DateTime endTime = _diveLog.DiveLogDetails.DiveDate;
			// End time is the start plus the dive duration; for example, a 10:00 start with 2700
			// seconds gives 10:45.
			endTime = endTime.AddSeconds(diveLog.DiveLogFooter.DiveTimeInSeconds);
			string endTimeString = UnitFormatter.FormatTime(endTime, Settings.TimeFormat);
			string diveInfo = maxDepth + Environment.NewLine
				+ avgDepth + Environment.NewLine
				+ startTime + Environment.NewLine
				+ diveTime + Environment.NewLine
				+ endTimeString;

			// Replaces the whole value block, so every change to the start time needs this full
			// rebuild.
			DiveInfoValuesText.text = diveInfo;
		}
		
		private void SetDiveDateField()
		{
			// Shows the dive date on the date button using the user's date format.
			ChangeDateButton.text.text = UnitFormatter.FormatDateString(_diveLog.DiveLogDetails.DiveDate, Settings.DateFormat);
		}

		private void SetTimeField()
		{
			// Shows the time of day of DiveDate on the time button using the user's time format.
			ChangeTimeButton.text.text = UnitFormatter.FormatTime(_diveLog.DiveLogDetails.DiveDate, Settings.TimeFormat);
		}
		
		private void SetDiveInfoTitleHeader(string id)
		{
			// The header is the localized dive-number prefix followed by the given text.
			DiveInfoTitleHeader.text = ScriptLocalization.dive_details.dive_num_hash + id;
		}
		private void SetDiveNumberField()
		{
			// Reads the number back from the loaded dive, so the field shows what GetDiveNumber
			// returns rather than what was typed.
			string diveNumberOrId = _diveLog.GetDiveNumber();
			SetText(DiveNumberInputFieldData, diveNumberOrId);
		}

		/// <summary>
		/// Called after a dive-number commit, so that the field and the header both show the value
		/// now stored in the log.
		/// </summary>
		private void UpdateDiveNumber()
		{
			SetDiveNumberField();
			SetDiveInfoTitleHeader(_diveLog.GetDiveNumber());
		}

		private void UpdateWeight()
		{
			// Shows the stored weight text, which is written unparsed by the end-edit callback.
			SetText(Weight_InputFieldData, _diveLog.DiveLogDetails.Weight.Value);
		}

		private void UpdateTankSize()
		{
			// Shows the stored tank size text, which is written unparsed by the end-edit callback.
			SetText(TankSize_InputFieldData, _diveLog.DiveLogDetails.TankSize.Value);
		}
		
		private void SetDiveInfoLabels()
		{
			// Five title-coloured labels whose order must match the lines built in
			// SetDiveInfoValues.
			string info = UIStandards.ApplyTitleColour(
				ScriptLocalization.dive_details.max_depth + ": " + Environment.NewLine
				+ ScriptLocalization.dive_details.average_depth + ": " + Environment.NewLine
				+ ScriptLocalization.dive_details.start_time + ": " + Environment.NewLine
				+ ScriptLocalization.dive_details.dive_length + ": " + Environment.NewLine
				+ ScriptLocalization.dive_details.end_time+ Environment.NewLine);

			DiveInfoLabelsText.text = info;
		}
		// Summary End*********************
		
		// Gear start*********************
		private static string GetTankTitleText(string defaultTitle, string userTankName, bool tankIsDcSupplied)
		{
			// Adds the user's tank name only when the tank is supplied and the name is not empty.
			// For example, "Tank" with the name "Main" gives "Tank (Main) :", and otherwise it
			// gives "Tank:".
			if (!tankIsDcSupplied || string.IsNullOrEmpty(userTankName))
			{
				return defaultTitle + ":";
			}
			return defaultTitle + " (" + userTankName + ") :";
		}
		// Gear end*********************
		
		// Computer Start *********************
		private void SetComputerInfoFreeDive(DiveLog.DataModel.DiveLog diveLog, List<DiveLogRecord> displayableDiveLogRecords)
        {
            // The common block fills the first pair of text columns; this method fills the second
            // pair with the free-dive fields.
            SetCommonComputerInfo(diveLog, displayableDiveLogRecords);

            //Summary Labels
            string [] labels =
            {
                ScriptLocalization.dive_details.mode + ": ",
                ScriptLocalization.dive_details.sample_rate + ": ",
                ScriptLocalization.dive_details.salinity_setting + ": ",
                ScriptLocalization.dive_details.surface_interval + ": ",
                ScriptLocalization.dive_details.surface_pressure + ": ",
                ScriptLocalization.dive_details.average_depth + ": ",                
            };
            // Labels and values are both joined with "\n", so line n of one column pairs with line
            // n of the other.
            String labelsString = string.Join("\n", labels);
            ComputerInfoLabelsText2.text = UIStandards.ApplyTitleColour(labelsString);

            //Summary values
            string depth = UnitFormatter.GetDepthStringInColour(diveLog.AverageDepth, diveLog.DiveLogHeader.DepthUnitSystem, (int)Settings.LengthUnit);
            // The surface interval comes from the header's SurfaceTime and is already coloured by
            // the formatter.
            string interval = UnitFormatter.GetSurfaceIntervalStringInColour(diveLog.DiveLogHeader.SurfaceTime);
            // Six values in the same order as the six labels above.
            string[] values = new string[]
            {
                diveLog.GetDiveModeText(),
                ComputerPanelView.GetSampleSecondsString(diveLog.DiveLogHeader.SampleRateMs),
                diveLog.DiveLogHeader.GetSalinityString(),
                interval,
                UnitFormatter.GetSurfacePressure(diveLog.DiveLogHeader.SurfacePressure),
                depth
            };
            String valuesString = string.Join("\n", values);
            valuesString = UIStandards.ApplyValueColour(valuesString);
            ComputerInfoValuesText2.text = valuesString;
        }

        /// <summary>
        /// Second column for DCIEM dives: the shared fields plus deco model, CNS at start and end,
        /// average depth and last stop depth, but no conservatism.
        /// </summary>
        private void SetComputerInfoDCIEM(DiveLog.DataModel.DiveLog diveLog, List<DiveLogRecord> displayableDiveLogRecords)
        {
            SetCommonComputerInfo(diveLog, displayableDiveLogRecords);

            //Summary Labels
            string[] labels =
            {
                ScriptLocalization.dive_details.mode + ": ",
                ScriptLocalization.dive_details.sample_rate + ": ",
                ScriptLocalization.dive_details.salinity_setting + ": ",
                ScriptLocalization.dive_details.surface_interval + ": ",
                ScriptLocalization.dive_details.surface_pressure + ": ",
                ScriptLocalization.dive_details.deco_model + ": ",
                ScriptLocalization.dive_details.cns_start + ": ",
                ScriptLocalization.dive_details.cns_end + ": ",
                ScriptLocalization.dive_details.average_depth + ": ",
                ScriptLocalization.dive_details.last_stop_depth + ": ",
            };
            String labelsString = string.Join("\n", labels);
            ComputerInfoLabelsText2.text = UIStandards.ApplyTitleColour(labelsString);

            //Summary values
            string interval = UnitFormatter.GetSurfaceIntervalStringInColour(diveLog.DiveLogHeader.SurfaceTime);
            string depth = UnitFormatter.GetDepthStringInColour(diveLog.AverageDepth, diveLog.DiveLogHeader.DepthUnitSystem, (int)Settings.LengthUnit);
            // Converts the last stop depth into the user's unit, with one decimal and a coloured
            // unit suffix.
            string lastStopDepth = UnitConverter
                .ConvertDepth(diveLog.DiveLogHeader.LastStopDepth, diveLog.DiveLogHeader.DepthUnitSystem, (int)Settings.LengthUnit).ToString("#.0") + UIStandards.ApplyUnitsColour(UnitFormatter.GetUnitString((int)Settings.LengthUnit));
            // A raw last stop depth of 0 is replaced by the localized not-applicable abbreviation,
            // which carries no unit.
            if (diveLog.DiveLogHeader.LastStopDepth == 0)
            {
                lastStopDepth = ScriptLocalization.dive_computer.not_applicable_abbreviation;
            }

            // Ten values whose order must match the ten labels; the CNS figures are shown as raw
            // numbers with a coloured percent sign.
            string[] values = new string[]
            {
                diveLog.GetDiveModeText(),
                ComputerPanelView.GetSampleSecondsString(diveLog.DiveLogHeader.SampleRateMs),
                diveLog.DiveLogHeader.GetSalinityString(),
                interval,
                UnitFormatter.GetSurfacePressure(diveLog.DiveLogHeader.SurfacePressure),
                DiveLogDisplayFieldFormatter.DecoModelString(diveLog.DiveLogHeader.DecoModel),
                diveLog.DiveLogHeader.CnsPercent + UIStandards.ApplyUnitsColour("%"),
                diveLog.DiveLogFooter.CnsPercent + UIStandards.ApplyUnitsColour("%"),
                depth,
                lastStopDepth
            };

            String valuesString = string.Join("\n", values);
            valuesString = UIStandards.ApplyValueColour(valuesString);
            ComputerInfoValuesText2.text = valuesString;
        }

        /// <summary>
        /// Second column for all other dive modes: the DCIEM layout plus a conservatism line after
        /// the deco model.
        /// </summary>
        private void SetComputerInfoDeco(DiveLog.DataModel.DiveLog diveLog, List<DiveLogRecord> displayableDiveLogRecords)
        {
            SetCommonComputerInfo(diveLog, displayableDiveLogRecords);

            //Summary Labels
            string[] labels =
            {
                ScriptLocalization.dive_details.mode + ": ",
                ScriptLocalization.dive_details.sample_rate + ": ",
                ScriptLocalization.dive_details.salinity_setting + ": ",
                ScriptLocalization.dive_details.surface_interval + ": ",
                ScriptLocalization.dive_details.surface_pressure + ": ",
                ScriptLocalization.dive_details.deco_model + ": ",
                ScriptLocalization.dive_details.conservatism + ": ",
                ScriptLocalization.dive_details.cns_start + ": ",
                ScriptLocalization.dive_details.cns_end + ": ",
                ScriptLocalization.dive_details.average_depth + ": ",
                ScriptLocalization.dive_details.last_stop_depth + ": ",
            };
            String labelsString = string.Join("\n", labels);
            ComputerInfoLabelsText2.text = UIStandards.ApplyTitleColour(labelsString);

            //Summary values
            string interval = UnitFormatter.GetSurfaceIntervalStringInColour(diveLog.DiveLogHeader.SurfaceTime);
            string depth = UnitFormatter.GetDepthStringInColour(diveLog.AverageDepth, diveLog.DiveLogHeader.DepthUnitSystem, (int)Settings.LengthUnit);
            // Same last-stop conversion as the DCIEM layout, with 0 shown as not applicable.
            string lastStopDepth = UnitConverter
                .ConvertDepth(diveLog.DiveLogHeader.LastStopDepth, diveLog.DiveLogHeader.DepthUnitSystem, (int)Settings.LengthUnit).ToString("#.0") + UIStandards.ApplyUnitsColour(UnitFormatter.GetUnitString((int)Settings.LengthUnit));
            if (diveLog.DiveLogHeader.LastStopDepth == 0)
            {
                lastStopDepth = ScriptLocalization.dive_computer.not_applicable_abbreviation;
            }

            // Eleven values matching the eleven labels, with conservatism in seventh place.
            string[] values = new string[]
            {
                diveLog.GetDiveModeText(),
                ComputerPanelView.GetSampleSecondsString(diveLog.DiveLogHeader.SampleRateMs),
                diveLog.DiveLogHeader.GetSalinityString(),
                interval,
                UnitFormatter.GetSurfacePressure(diveLog.DiveLogHeader.SurfacePressure),
                DiveLogDisplayFieldFormatter.DecoModelString(diveLog.DiveLogHeader.DecoModel),
                DiveLogDisplayFieldFormatter.GetConservatismString(diveLog),
                diveLog.DiveLogHeader.CnsPercent + UIStandards.ApplyUnitsColour("%"),
                diveLog.DiveLogFooter.CnsPercent + UIStandards.ApplyUnitsColour("%"),
                depth,
                lastStopDepth
            };
            String valuesString = string.Join("\n", values);
            valuesString = UIStandards.ApplyValueColour(valuesString);
            ComputerInfoValuesText2.text = valuesString;
        }

        /// <summary>
        /// Fills the first column shared by every layout. It builds 14 labels and 14 values, and
        /// for DCIEM dives it removes index 10 (end-surface GF) from both arrays so that the lines
        /// stay paired.
        /// </summary>
        private void SetCommonComputerInfo(DiveLog.DataModel.DiveLog diveLog, List<DiveLogRecord> displayableDiveLogRecords)
        {
            string[] labels =
            {
                ScriptLocalization.common.model + ": ",
                ScriptLocalization.dive_details.serial_number + ": ",
                ScriptLocalization.dive_details.firmware_version + ": ",
                ScriptLocalization.dive_details.log_version + ": ",
                ScriptLocalization.dive_details.db_version + ": ",
                ScriptLocalization.dive_details.battery_type + ": ",
                ScriptLocalization.dive_details.bat_start + ": ",
                ScriptLocalization.dive_details.bat_end + ": ",
                ScriptLocalization.dive_details.timezone_offset + ": ",
                ScriptLocalization.dive_details.daylight_savings + ": ",
                ScriptLocalization.dive_details.end_surface_gf + ": ",
                ScriptLocalization.dive_details.controller_oem + ": ",
                ScriptLocalization.common.computer_language + ": ",
                ScriptLocalization.dive_computer.label_data_format + ": "
            };

            // Do not show deco stuff for DCIEM
            if (diveLog.DiveLogHeader.DecoModel == (int)DecoModel.DCIEM)
            {
                var stringList = labels.ToList();
                // Index 10 is the end_surface_gf label; inserting a label before it would make
                // this removal drop the wrong line.
                stringList.RemoveAt(10); //removal for #(10) end_surface_gf
                labels = stringList.ToArray();
            }

            // Labels are joined with " \n" and values with "\n"; only the line breaks need to
            // match for the columns to line up.
            String labels1String = String.Join(" \n", labels);
            ComputerInfoLabelsText1.text = UIStandards.ApplyTitleColour(labels1String);

            //End surface GF text
            string gfRet = ScriptLocalization.dive_details.not_available;
            // End-surface GF is the Gf99 of the last displayable record; with no records it shows
            // the localized not-available text.
            if (displayableDiveLogRecords.Count > 0)
            {
                gfRet = displayableDiveLogRecords.Last().Gf99 + UIStandards.ApplyUnitsColour("%");
            }

            // Values in label order. The firmware version is in uppercase hex (26 shows as "v1A"),
            // the battery voltages have two decimals, and the time zone offset in minutes is
            // divided by 60, so -150 shows as -2.5h.
            string[] values1 = new string[]
            {
                diveLog.FinalLog.FriendlyProductName(),
                diveLog.DiveLogDetails.SerialNumber,
                "v" + diveLog.DiveLogHeader.FirmwareVersion.ToString("X"),
                "v" + diveLog.GetLogVersion().ToString(),
                "v" + diveLog.DbVersion,
                diveLog.DiveLogHeader.GetBatteryType(),
                String.Format("{0:0.00}", diveLog.DiveLogHeader.InternalBatteryVoltage) + UIStandards.ApplyUnitsColour("v"),
                String.Format("{0:0.00}",diveLog.DiveLogFooter.InternalBatteryVoltage) + UIStandards.ApplyUnitsColour("v"),
                diveLog.DiveLogHeader.TimeZoneOffsetInMinutes / 60f + UIStandards.ApplyUnitsColour("h"),
                diveLog.DiveLogHeader.DayLightSavings ? ScriptLocalization.common.on : ScriptLocalization.common.off,
                gfRet,
                diveLog.GetOemName(),
                FirmwareLanguage.FromIntLocalized(diveLog.DiveLogHeader.Language),
                diveLog.DiveLogDataFormat
            };
            // Do not show deco stuff for DCIEM
            if (diveLog.DiveLogHeader.DecoModel == (int)DecoModel.DCIEM)
            {
                var stringList1 = values1.ToList();
                // Removes the GF value at the same index as its label so that the two columns keep
                // the same length.
                stringList1.RemoveAt(10); //removal for #(10) end_surface_gf
                values1 = stringList1.ToArray();
            }

            // Joined with plain "\n" and then coloured as values in one pass.
            String values1String = string.Join("\n", values1);

            values1String = UIStandards.ApplyValueColour(values1String);
            ComputerInfoValuesText1.text = values1String;    
        }
        // Computer End *********************

        private static void UpdateUnits(Component target)
        {
            // Finds a child Text named "Units" under the target and writes the current tank unit
            // setting into it.
            target.gameObject.GetChildByName<Text>("Units").text = Settings.TankUnit.ToString();
        }

        private static void SetText(InputFieldData inputFieldData, string text)
        {
            // Sets both the editable field and its separate display text so they show the same
            // value.
            inputFieldData.InputField.text = text;
            inputFieldData.InputText.text = text;
        }

        /// <summary>
        /// Blanks the text of every input field before a dive loads; dropdowns, label texts,
        /// InputText displays and the graph are not reset here.
        /// </summary>
        private void ClearData()
        {
            ClearText(NotesInputFieldData);
            ClearText(LocationInputFieldData);
            ClearText(DiveNumberInputFieldData);
            ClearText(SiteInputFieldData);
            ClearText(BuddyInputFieldData);
            ClearText(Visibility_InputFieldData);
            ClearText(AirTemperature_InputFieldData);
            ClearText(GearNotes_InputFieldData);
            ClearText(ProblemsNotes_InputFieldData);
            ClearText(TankSize_InputFieldData);
            ClearText(Weight_InputFieldData);
            ClearText(EnvironmentNotesInputField);
        }

        private static void ClearText(InputFieldData inputFieldData)
        {
            // SetTextWithoutNotify clears the text without raising onValueChanged.
            inputFieldData.InputField.SetTextWithoutNotify(string.Empty);
        }
        // Main End******************************************
		
		public void Open()
        {
            // Display the nodataSelected if there is no diveLog
            if (_diveLog == null)
            {
                // With no dive loaded, shows the placeholder, blanks the header and hides the
                // delete button.
                NoDiveSelectedFrame.SetActive(true);
                DiveInfoTitleHeader.text = "";
                DeleteButton.gameObject.SetActive(false);
            }

            // Without a Frame, the component's own GameObject is the window.
            if (Frame == null)
                gameObject.SetActive(true);

            Frame?.SetActive(true);
        }

        public void Close()
        {
            // Mirrors Open: hides this GameObject when there is no Frame, otherwise hides the
            // Frame.
            if (Frame == null)
                gameObject.SetActive(false);

            Frame?.SetActive(false);
        }

        public bool IsOpen()
        {
            // activeInHierarchy also counts as closed a window whose parent is inactive.
            return Frame == null ? gameObject.activeInHierarchy : Frame.activeInHierarchy;
        }


        /// <summary>
        /// Picks the entry panel by field type. InputField uses the single-line panel; TextArea,
        /// None and Number use the text-area panel; DropDown does nothing; any other value throws.
        /// </summary>
        private void StartRequest(InputFieldData fieldData)
        {
            switch (fieldData.ElementFieldType)
            {
                case ElementFieldType.InputField:
                    UserInputFieldPanel.RequestString(fieldData, OnRequestStringFromUserCallback);
                    break;
				case ElementFieldType.TextArea:
					UserInputFieldPanelTextArea.RequestString(fieldData, OnRequestStringFromUserCallback);
					break;

                case ElementFieldType.None:
                    UserInputFieldPanelTextArea.RequestString(fieldData, OnRequestStringFromUserCallback);
					break;
                case ElementFieldType.Number:
                    UserInputFieldPanelTextArea.RequestString(fieldData, OnRequestStringFromUserCallback);
                    break;
				case ElementFieldType.DropDown:
					break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
		}

		/// <summary>
		/// Handles the entry panel's result. Interaction on the field is disabled first, even on
		/// cancel; a cancel changes nothing, and otherwise the field shows and stores the returned
		/// value.
		/// </summary>
		private void OnRequestStringFromUserCallback(InputFieldUserResult result)
		{
			DisableInputFieldDataToSupportScrollInputFieldFixer(result.FieldData);

			if (result.UserAction == InputFieldUserResult.ACTION_CANCEL)
				return;

			result.FieldData.InputField.text = result.Value;
			// The write is skipped inside UpdateDiveLogDetails when the value matches what is
			// already stored.
			UpdateDiveLogDetails(result.FieldData.FieldName, result.Value);
		
			// Need to force enabling/disabling of self to get the scrolling behaviour to update
			result.FieldData.InputField.gameObject.SetActive(false);
			// Turning the field's GameObject off and back on makes its scrolling layout pick up
			// the new text.
			result.FieldData.InputField.gameObject.SetActive(true);
		}

		/// <summary>
		/// Turns off interaction on both the Unity InputField and the InputFieldData wrapper.
		/// </summary>
		private static void DisableInputFieldDataToSupportScrollInputFieldFixer(InputFieldData fieldData)
        {
            fieldData.InputField.interactable = false;
            fieldData.interactable = false;
        }
		
		/// <summary>
		/// Looks up the node for fieldName and overwrites its value and timestamp, then saves the
		/// details. An unchanged value, with null treated as "", returns before the cache write.
		/// </summary>
		private void UpdateDiveLogDetails(string fieldName, string value)
		{
			try
			{
				// The field name selects an accessor that returns the matching node of the loaded
				// dive.
				XMLNode xmlNode = DiveDetailsXmlNodeAction.GetXmlNodeAction(fieldName).Invoke(_diveLog);
				
				// Only update if there is a change
				if (value == (xmlNode.Value ?? ""))
					return;
				
				xmlNode.Value = value;
				xmlNode.UpdateTimestamp();
			}
			catch(Exception ex)
			{
				// Any exception from the lookup or the write is logged at error level; execution
				// then continues to the cache write below.
				LogManager.Trace($"MobileDetailsController.UpdateDiveLog: Error fieldName[{fieldName}] \n{ex}", 
					LogManager.LOGLEVEL.ERROR);
			}
			

			// Runs after a successful change or after a logged exception, but not after the
			// unchanged-value return.
			_cache.UpdateDiveLogDetails(_diveLog.DiveLogDetails);
		}
	}
}
