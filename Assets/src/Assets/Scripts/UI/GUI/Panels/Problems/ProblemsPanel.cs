/*
 * Edits the problem details of the selected dives: six dropdowns and a free-text field for issue
 * notes. The dropdowns cover thermal comfort, workload, problems, equipment malfunctions, symptoms
 * and altitude exposure. InitDisplayPanel binds each control once to the shared _diveLogs list,
 * with a selector that picks one detail node from a log, and then covers the panel with the
 * overlay. DisplayDives refills that same list and copies the first log's values into the
 * controls, so the start-up bindings act on whichever dives are shown now.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.PanelInterfaces;
using DiveLogModels;
using Assets.QuabeRix.TELBETEC.Helpers;
using Assets.QuabeRix.Modules.DiveDetails;
using Assets.QuabeRix.Modules.DiveDetails.Panels;
using Castle.Core.Internal;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI.Panels.Problems
{
    using DiveLog = DiveLog.DataModel.DiveLog;
	public class ProblemsPanel : MonoBehaviour, IWannaDisplayTheseDives
	{
		[SerializeField] private TMP_Dropdown _thermalComfortDropdown;
		[SerializeField] private TMP_Dropdown _workloadDropdown;
		[SerializeField] private TMP_Dropdown _problemsDropdown;
		[SerializeField] private TMP_Dropdown _equipmentMalfunctionsDropdown;
		[SerializeField] private TMP_Dropdown _anySymptomsDropdown;
		[SerializeField] private TMP_Dropdown _exposureToAltitudeDropdown;
		[SerializeField] private TMP_InputField _issueNotesInputField;
		[SerializeField] private DetailsDisableOverlay _disableOverlay;

		/// <summary>
		/// DisplayDives fills this list, and every binding in BindCommonFields is given a reference
		/// to it. It is cleared and refilled but never replaced, so the bindings made once at
		/// start-up keep pointing at the current selection.
		/// </summary>
		private readonly List<DiveLog> _diveLogs = new List<DiveLog>();

		public void InitDisplayPanel()
		{
			// Only the notes field gets input validation and an autosave timer. Dropdown changes
			// go through the bindings set up next.
			DiveDetailsUIHelper.AddOnValidateInputActionsTo(_issueNotesInputField);
			DiveDetailsUIHelper.AddAutoSaveTimerForOnValueChanged(_issueNotesInputField);
			BindCommonFields();
			// Binding comes before hiding, so the controls are wired even while the overlay covers
			// them.
			HideDisplay();
		}

		private void BindCommonFields()
		{
			// Thermal Comfort
			_thermalComfortDropdown.AddOptions(DiveDetailsDropdownValueFactory.ThermalComfortDropdownLocalizedValues);
			DiveDetailsXMLNodeUtil.BindDropdownToXMLNode(_thermalComfortDropdown, DiveDetailsDropdownValueFactory.ThermalComfortDropdownKeys, _diveLogs, (log) => log.DiveLogDetails.ThermalComfort);

			// Workload
			_workloadDropdown.AddOptions(DiveDetailsDropdownValueFactory.WorkloadDropdownLocalizedValues);
			DiveDetailsXMLNodeUtil.BindDropdownToXMLNode(_workloadDropdown, DiveDetailsDropdownValueFactory.WorkloadDropdownKeys, _diveLogs, (log) => log.DiveLogDetails.Workload);

			// Problems
			_problemsDropdown.AddOptions(DiveDetailsDropdownValueFactory.ProblemsDropdownLocalizedValues);
			DiveDetailsXMLNodeUtil.BindDropdownToXMLNode(_problemsDropdown, DiveDetailsDropdownValueFactory.ProblemsDropdownKeys, _diveLogs, (log) => log.DiveLogDetails.Problems);

			// Equipment Malfunctions
			_equipmentMalfunctionsDropdown.AddOptions(DiveDetailsDropdownValueFactory.EquipmentMalfunctionsDropdownLocalizedValues);
			DiveDetailsXMLNodeUtil.BindDropdownToXMLNode(_equipmentMalfunctionsDropdown, DiveDetailsDropdownValueFactory.EquipmentMalfunctionsDropdownKeys, _diveLogs, (log) => log.DiveLogDetails.Malfunctions);

			// Symptoms
			_anySymptomsDropdown.AddOptions(DiveDetailsDropdownValueFactory.AnySymptomsDropdownLocalizedValues);
			DiveDetailsXMLNodeUtil.BindDropdownToXMLNode(_anySymptomsDropdown, DiveDetailsDropdownValueFactory.AnySymptomsDropdownKeys, _diveLogs, (log) => log.DiveLogDetails.Symptoms);

			// Exposure To Altitude
			_exposureToAltitudeDropdown.AddOptions(DiveDetailsDropdownValueFactory.ExposureToAltitudeDropdownLocalizedValues);
			// This binding uses ExposureToAltitudeOptionsDropdownKeys, and so does the index
			// lookup in PopulateUI, which keeps the stored key and the shown option in step.
			DiveDetailsXMLNodeUtil.BindDropdownToXMLNode(_exposureToAltitudeDropdown, DiveDetailsDropdownValueFactory.ExposureToAltitudeOptionsDropdownKeys, _diveLogs, (log) => log.DiveLogDetails.ExposureToAltitude);

			// Issue Notes
			DiveDetailsXMLNodeUtil.BindInputFieldToXMLNode(_issueNotesInputField, _diveLogs, (log) => log.DiveLogDetails.IssueNotes);
		}

		private void InitMobileScrollAdaptation()
		{
			var inputScrollView = ScrollViewInputFieldUtils.FindClosestParentInputScrollView(gameObject);
			var cameraStack = FindObjectOfType<CameraStack>();
			if (inputScrollView == null || cameraStack == null)
			{
				return;
			}

			ScrollViewInputFieldUtils.InitMobileFieldDragComponent(inputScrollView, cameraStack, _issueNotesInputField);
		}

		public void DisplayDives(List<DiveLog> diveLogList)
		{
			_diveLogs.Clear();

			// The previous selection is dropped and the overlay shown first, so a null or empty
			// list leaves the panel covered with no logs held.
			HideDisplay();

			if (diveLogList.IsNullOrEmpty())
			{
				return;
			}

			_diveLogs.AddRange(diveLogList);

			// Only the first log supplies the values shown, while the bindings hold the whole
			// list. If that first entry is null, the logs stay held but the panel stays covered.
			var parentDiveLog = diveLogList.First();
			if (parentDiveLog == null)
			{
				return;
			}

			//Update UIs
			PopulateUI(parentDiveLog);
		}

		private void PopulateUI(DiveLog diveLog)
		{
			// All seven controls are enabled and the overlay removed before any values are
			// written. DisplayDives calls this only when the first log is non-null.
			DiveDetailsUIHelper.SetInteractables(true, _thermalComfortDropdown, _workloadDropdown, _problemsDropdown, _equipmentMalfunctionsDropdown, _anySymptomsDropdown, _exposureToAltitudeDropdown, _issueNotesInputField);

			_disableOverlay?.Disable();

			// Issue Comments
			DiveDetailsUIHelper.UpdateUnattendedInputField(_issueNotesInputField, diveLog.DiveLogDetails.IssueNotes.Value);

			// Dropdowns
			DiveDetailsUIHelper.SetupDropdown(_thermalComfortDropdown, DiveDetailsDropdownValueFactory.ThermalComfortDropdownLocalizedValues, DiveDetailsUIHelper.GetDropdownTargetIndex(DiveDetailsDropdownValueFactory.ThermalComfortDropdownKeys, diveLog.DiveLogDetails.ThermalComfort.Value));
			DiveDetailsUIHelper.SetupDropdown(_workloadDropdown, DiveDetailsDropdownValueFactory.WorkloadDropdownLocalizedValues, DiveDetailsUIHelper.GetDropdownTargetIndex(DiveDetailsDropdownValueFactory.WorkloadDropdownKeys, diveLog.DiveLogDetails.Workload.Value));
			DiveDetailsUIHelper.SetupDropdown(_problemsDropdown, DiveDetailsDropdownValueFactory.ProblemsDropdownLocalizedValues, DiveDetailsUIHelper.GetDropdownTargetIndex(DiveDetailsDropdownValueFactory.ProblemsDropdownKeys, diveLog.DiveLogDetails.Problems.Value));
			DiveDetailsUIHelper.SetupDropdown(_equipmentMalfunctionsDropdown, DiveDetailsDropdownValueFactory.EquipmentMalfunctionsDropdownLocalizedValues, DiveDetailsUIHelper.GetDropdownTargetIndex(DiveDetailsDropdownValueFactory.EquipmentMalfunctionsDropdownKeys, diveLog.DiveLogDetails.Malfunctions.Value));
			DiveDetailsUIHelper.SetupDropdown(_anySymptomsDropdown, DiveDetailsDropdownValueFactory.AnySymptomsDropdownLocalizedValues, DiveDetailsUIHelper.GetDropdownTargetIndex(DiveDetailsDropdownValueFactory.AnySymptomsDropdownKeys, diveLog.DiveLogDetails.Symptoms.Value));
			DiveDetailsUIHelper.SetupDropdown(_exposureToAltitudeDropdown, DiveDetailsDropdownValueFactory.ExposureToAltitudeDropdownLocalizedValues, DiveDetailsUIHelper.GetDropdownTargetIndex(DiveDetailsDropdownValueFactory.ExposureToAltitudeOptionsDropdownKeys, diveLog.DiveLogDetails.ExposureToAltitude.Value));
		}

		public void HideDisplay()
		{
			// With no overlay assigned, this does nothing and the controls keep their last state.
			_disableOverlay?.ShowPleaseSelectDive();
		}
	}
}
