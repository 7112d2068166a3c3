/*
 * Unity view for the gear panel: two dropdowns for dress and apparatus and three input fields for
 * tank size, weight and notes, plus an overlay shown while disabled. Initialize fills the
 * dropdowns, connects every control to the controller's callbacks and leaves the panel disabled;
 * DisplaySingleDive re-enables the controls and loads one dive's values, and Disable locks them
 * again.
 */
using System;
using Assets.Scripts.Autocomplete.Model;
using Assets.Scripts.Autocomplete.View.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI.Desktop.Panels.Gear
{
    public class GearPanelView : MonoBehaviour
    {
        #region Gear
        [Header("Gear")]
        public Dropdown DressDropdown;
        public Dropdown ApparatusDropDown;
        public InputField TankSizeInputField;
        public InputField WeightInputField;
        public InputField GearNotesInputField;
        #endregion

        #region Disable Overlay
        [Header("Disable Overlay")] 
        public GameObject DisableOverlay;
        #endregion
        
        public void Initialize(Action<string> onDressChanged, Action<string> onApparatusChanged, Action<string> onGearNotesChanged, DesktopAutoCompleteComponentModel tankSizeDesktopAutoCompleteComponentModel, DesktopAutoCompleteComponentModel weightDesktopAutoCompleteComponentModel)
        {
            #region Gear
            // AddOptions appends to any existing options, so calling Initialize twice would list
            // every choice twice.
            DressDropdown.AddOptions(DiveDetailsDropdownValueFactory.DressDropdownLocalizedValues);
            ApparatusDropDown.AddOptions(DiveDetailsDropdownValueFactory.ApparatusDropdownLocalizedValues);
            
            // Notes are reported only when editing ends, not on every keystroke.
            GearNotesInputField.onEndEdit.AddListener(value => { onGearNotesChanged(value); });
            
            DetailsUiHelper.AddOnValidateInputActionsTo(GearNotesInputField);
            DetailsUiHelper.AddAutoSaveTimerForOnValueChanged(GearNotesInputField);

            // The dropdown reports an index, which is translated to the stored key through
            // DressDropdownKeys, with that option's visible text also passed to the lookup.
            DressDropdown.onValueChanged.AddListener(value =>
            {
                onDressChanged(
                    DetailsUiHelper.SafeLookupDropdownKey(DiveDetailsDropdownValueFactory.DressDropdownKeys, value, DressDropdown.options[value].text)
                );
            });

            ApparatusDropDown.onValueChanged.AddListener(value =>
            {
                onApparatusChanged(
                    DetailsUiHelper.SafeLookupDropdownKey(DiveDetailsDropdownValueFactory.ApparatusDropdownKeys, value, ApparatusDropDown.options[value].text)
                );
            });

            AutoCompleteInputComponentFactory.AddDesktopAutoCompleteComponent(TankSizeInputField, tankSizeDesktopAutoCompleteComponentModel);
            AutoCompleteInputComponentFactory.AddDesktopAutoCompleteComponent(WeightInputField, weightDesktopAutoCompleteComponentModel);
            #endregion
            
            // The panel stays locked until the controller calls DisplaySingleDive.
            Disable();
        }

        public void DisplaySingleDive(GearPanelModel gearPanelModel)
        {
            // Controls are unlocked and the overlay hidden before any values are written.
            DetailsUiHelper.SetInteractables(true, DressDropdown, ApparatusDropDown, TankSizeInputField, WeightInputField, GearNotesInputField);
            DisableOverlay.SetActive(false);
            #region Gear
            DetailsUiHelper.UpdateUnattendedInputField(TankSizeInputField, gearPanelModel.TankSize);
            DetailsUiHelper.UpdateUnattendedInputField(WeightInputField, gearPanelModel.Weight);
            DetailsUiHelper.UpdateUnattendedInputField(GearNotesInputField, gearPanelModel.GearNotes);
            // The stored key is mapped back to a dropdown index, and SetupDropdown receives the
            // localized values together with that index.
            DetailsUiHelper.SetupDropdown(DressDropdown, DiveDetailsDropdownValueFactory.DressDropdownLocalizedValues, DetailsUiHelper.GetDropdownTargetIndex(DiveDetailsDropdownValueFactory.DressDropdownKeys, gearPanelModel.Dress));
            DetailsUiHelper.SetupDropdown(ApparatusDropDown, DiveDetailsDropdownValueFactory.ApparatusDropdownLocalizedValues, DetailsUiHelper.GetDropdownTargetIndex(DiveDetailsDropdownValueFactory.ApparatusDropdownKeys, gearPanelModel.Apparatus));
            #endregion
        }

        public void Disable()
        {
            // Used when no dive is selected: all five controls stop accepting input and the
            // overlay covers them.
            DetailsUiHelper.SetInteractables(false, DressDropdown, ApparatusDropDown, TankSizeInputField, WeightInputField, GearNotesInputField);
            DisableOverlay.SetActive(true);
        }
    }
}
