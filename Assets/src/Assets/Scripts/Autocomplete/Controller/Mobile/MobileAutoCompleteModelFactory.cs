/*
 * Builds the model for one mobile autocomplete input. It pairs the field name with a submit action
 * from DetailsUiHelper, which receives the controller's WriteNode as its write callback, and it
 * passes input selection straight to the controller's OnInputSelected. The same controller
 * instance supplies both delegates, so edits and suggestion queries share one index.
 */
using Assets.Scripts.Autocomplete.Model;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Persistence.Legacy.XMLRecords.Records;
using Assets.Scripts.UI.GUI;
using Assets.Scripts.UI.GUI.CommonUI.Details;
using Assets.Scripts.UI.ViewState;
using System;

namespace Assets.Scripts.Autocomplete.Controller.Mobile
{
    public static class MobileAutoCompleteModelFactory
    {
        /// <summary>
        /// getXmlNodeAction picks which node of a dive log this field edits, and localCache and
        /// selectionState are forwarded to DetailsUiHelper unchanged.
        /// </summary>
        public static MobileAutoCompleteComponentModel BuildAutoCompleteComponentModel(
            string field,
            DiveDetailInputWidget widget,
            Func<DiveLog.DataModel.DiveLog, XMLNode> getXmlNodeAction,
            ILocalCache localCache,
            SelectionState selectionState,
            MobileAutoCompleteController mobileAutoCompleteController)
        {
            return new MobileAutoCompleteComponentModel
            {
                Field = field,
                OnSubmitAction = DetailsUiHelper.GenerateOnEditedAutoCompleteActionForXmlNode(
                    localCache,
                    selectionState,
                    getXmlNodeAction,
                    field,
                    mobileAutoCompleteController.WriteNode),
                OnInputSelectedAction = mobileAutoCompleteController.OnInputSelected,
            };

        }
    }
}
