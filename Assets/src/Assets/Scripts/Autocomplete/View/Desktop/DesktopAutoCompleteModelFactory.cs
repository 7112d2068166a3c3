/*
 * Builds the model for one desktop autocomplete input. The submit action comes from
 * DetailsUiHelper, which receives the desktop controller's WriteNode as its write callback.
 * Select, deselect and value-change events go straight to the matching controller handlers, so one
 * controller instance handles both suggestion display and index updates for this field.
 */
using Assets.Scripts.Autocomplete.Controller.Desktop;
using Assets.Scripts.Autocomplete.Model;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Persistence.Legacy.XMLRecords.Records;
using Assets.Scripts.UI.GUI;
using Assets.Scripts.UI.ViewState;
using System;

namespace Assets.Scripts.Autocomplete.View.Desktop
{
    public static class DesktopAutoCompleteModelFactory
    {
        /// <summary>
        /// getXmlNodeAction chooses which node of a dive log this field edits; localCache and
        /// selectionState go to DetailsUiHelper unchanged.
        /// </summary>
        public static DesktopAutoCompleteComponentModel BuildAutoCompleteComponentModel(
            string field,
            Func<DiveLog.DataModel.DiveLog, XMLNode> getXmlNodeAction,
            ILocalCache localCache,
            SelectionState selectionState,
            DesktopAutoCompleteController desktopAutoCompleteController)
        {
            return new DesktopAutoCompleteComponentModel
            {
                Field = field,
                OnSubmitAction = DetailsUiHelper.GenerateOnEditedAutoCompleteActionForXmlNode(
                    localCache,
                    selectionState,
                    getXmlNodeAction,
                    field,
                    desktopAutoCompleteController.WriteNode),
                OnInputDeselectedAction = desktopAutoCompleteController.OnInputDeselected,
                OnInputSelectedAction = desktopAutoCompleteController.OnInputSelected,
                OnInputValueChangedAction = desktopAutoCompleteController.OnInputValueChanged
            };
        }
    }
}
