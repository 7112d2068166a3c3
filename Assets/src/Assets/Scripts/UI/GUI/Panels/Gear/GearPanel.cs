/*
 * Edits the gear details of the selected dives: dress and apparatus dropdowns, tank size and
 * weight fields with autocomplete, and free-text gear notes. InitDisplayPanel binds each control
 * once to the shared _diveLogs list, with a selector that picks one detail node from a log. It
 * then covers the panel with the overlay. DisplayDives later refills that same list and fills the
 * controls from its first log, so the bindings made at start-up act on whichever dives are shown
 * now.
 */
using System.Collections.Generic;
using System.Linq;
using QuabeRix.Modules.AutoComplete;
using Assets.Scripts.PanelInterfaces;
using DiveLogModels;
using Assets.QuabeRix.TELBETEC.Helpers;
using Assets.QuabeRix.Modules.DiveDetails;
using Assets.QuabeRix.Modules.DiveDetails.Panels;
using Castle.Core.Internal;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI.Panels.Gear
{
    using DiveLog = DiveLog.DataModel.DiveLog;
	public class GearPanel : MonoBehaviour, IWannaDisplayTheseDives
	{
		[SerializeField] private TMP_Dropdown _dressDropdown;
		[SerializeField] private TMP_Dropdown _apparatusDropDown;
		[SerializeField] private TMP_InputField _tankSizeInputField;
		[SerializeField] private TMP_InputField _weightInputField;
		[SerializeField] private TMP_InputField _gearNotesInputField;
		[SerializeField] private DetailsDisableOverlay _disableOverlay;

		/// <summary>
		/// DisplayDives fills this list, and every binding below is given a reference to it. It is
		/// cleared and refilled but never replaced, so those bindings keep pointing at the current
		/// selection.
		/// </summary>
		private readonly List<DiveLog> _diveLogs = new List<DiveLog>();

		public void InitDisplayPanel()
		{
			InitializeInputFieldBindings();
			// Bindings are made first, and the overlay then covers the panel until DisplayDives
			// gets a non-empty list.
			HideDisplay();
		}

		private void InitializeInputFieldBindings()
		{
			DiveDetailsUIHelper.AddOnValidateInputActionsTo(_gearNotesInputField);
			DiveDetailsUIHelper.AddAutoSaveTimerForOnValueChanged(_gearNotesInputField);
			BindCommonFields();
			BindAutoCompleteFields();
		}
		private void BindCommonFields()
		{
			// Dress
			_dressDropdown.ClearOptions();
			// ClearOptions removes any options already on the dropdown. Each localized entry must
			// sit at the same position as its entry in the keys list, because PopulateUI selects
			// from the localized list by an index taken from the keys.
			_dressDropdown.AddOptions(DiveDetailsDropdownValueFactory.DressDropdownLocalizedValues);
			DiveDetailsXMLNodeUtil.BindDropdownToXMLNode(_dressDropdown, DiveDetailsDropdownValueFactory.DressDropdownKeys, _diveLogs, (log) => log.DiveLogDetails.Dress);

			// Apparatus
			_apparatusDropDown.ClearOptions();
			_apparatusDropDown.AddOptions(DiveDetailsDropdownValueFactory.ApparatusDropdownLocalizedValues);
			DiveDetailsXMLNodeUtil.BindDropdownToXMLNode(_apparatusDropDown, DiveDetailsDropdownValueFactory.ApparatusDropdownKeys, _diveLogs, (log) => log.DiveLogDetails.Apparatus);

			DiveDetailsXMLNodeUtil.BindInputFieldToXMLNode(_gearNotesInputField, _diveLogs, (log) => log.DiveLogDetails.GearNotes);
		}

		private void BindAutoCompleteFields()
		{
			// FindObjectOfType returns null when no active MainAutoCompleteController is in the
			// scene, and that null is then passed to both autocomplete components.
			var controller = FindObjectOfType<MainAutoCompleteController>();
			// Tank size and weight are not bound directly. Their edits go through callbacks built
			// from the shared list and a node selector, and the autocomplete components receive
			// those callbacks.
			var tankSizeInputCallback = DiveDetailsXMLNodeUtil.GetInputBindingActionForXMLNodeEdit(_diveLogs, (log) => log.DiveLogDetails.TankSize);
			DiveDetailsUIHelper.AddAutoCompleteComponent(_tankSizeInputField, AutoCompleteController.AUTOCOMPLETE_FIELD_TANK_SIZE, tankSizeInputCallback, controller);

			var weightInputCallback = DiveDetailsXMLNodeUtil.GetInputBindingActionForXMLNodeEdit(_diveLogs, (log) => log.DiveLogDetails.Weight);
			DiveDetailsUIHelper.AddAutoCompleteComponent(_weightInputField, AutoCompleteController.AUTOCOMPLETE_FIELD_WEIGHT, weightInputCallback, controller);
		}

		private void InitMobileScrollAdaptation()
		{
			var inputScrollView = ScrollViewInputFieldUtils.FindClosestParentInputScrollView(gameObject);
			var cameraStack = FindObjectOfType<CameraStack>();
			if (inputScrollView == null || cameraStack == null)
			{
				return;
			}
			ScrollViewInputFieldUtils.InitMobileFieldDragComponent(inputScrollView, cameraStack, _tankSizeInputField);
			ScrollViewInputFieldUtils.InitMobileFieldDragComponent(inputScrollView, cameraStack, _weightInputField);
			ScrollViewInputFieldUtils.InitMobileFieldDragComponent(inputScrollView, cameraStack, _gearNotesInputField);
		}

		public void DisplayDives(List<DiveLog> diveLogList)
		{
			_diveLogs.Clear();

			// The old selection is dropped and the overlay shown first, so a null or empty list
			// leaves the panel covered with no logs held.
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
			DiveDetailsUIHelper.SetInteractables(true, _dressDropdown, _apparatusDropDown, _tankSizeInputField, _weightInputField, _gearNotesInputField);

			_disableOverlay?.Disable();

			// Gear comments
			DiveDetailsUIHelper.UpdateUnattendedInputField(_tankSizeInputField, diveLog.DiveLogDetails.TankSize.Value);
			DiveDetailsUIHelper.UpdateUnattendedInputField(_weightInputField, diveLog.DiveLogDetails.Weight.Value);
			DiveDetailsUIHelper.UpdateUnattendedInputField(_gearNotesInputField, diveLog.DiveLogDetails.GearNotes.Value);

			// Dropdowns
			DiveDetailsUIHelper.SetupDropdown(_dressDropdown, DiveDetailsDropdownValueFactory.DressDropdownLocalizedValues, DiveDetailsUIHelper.GetDropdownTargetIndex(DiveDetailsDropdownValueFactory.DressDropdownKeys, diveLog.DiveLogDetails.Dress.Value));
			DiveDetailsUIHelper.SetupDropdown(_apparatusDropDown, DiveDetailsDropdownValueFactory.ApparatusDropdownLocalizedValues, DiveDetailsUIHelper.GetDropdownTargetIndex(DiveDetailsDropdownValueFactory.ApparatusDropdownKeys, diveLog.DiveLogDetails.Apparatus.Value));
		}

		public void HideDisplay()
		{
			// With no overlay assigned, this does nothing and the controls stay as they were.
			_disableOverlay?.ShowPleaseSelectDive();
		}
	}
}
