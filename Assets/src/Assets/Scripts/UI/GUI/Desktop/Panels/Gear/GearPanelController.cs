/*
 * Drives the gear details panel for a single selected dive. Initialize stores the cache and
 * selection state, subscribes ReloadDisplay to cache, settings, language and selection events, and
 * gives the view edit callbacks for dress, apparatus and notes plus autocomplete models for tank
 * size and weight. ReloadDisplay copies the selected dive's gear fields into a GearPanelModel for
 * the view.
 */
using System.Linq;
using Assets.Scripts.Autocomplete.Controller;
using Assets.Scripts.Autocomplete.Controller.Desktop;
using Assets.Scripts.Autocomplete.View.Common;
using Assets.Scripts.Autocomplete.View.Desktop;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.UI.GUI.Desktop.Panels.Environment;
using Assets.Scripts.UI.ViewState;
using Assets.Scripts.Utility;
using UnityEngine;

namespace Assets.Scripts.UI.GUI.Desktop.Panels.Gear
{
    [RequireComponent(typeof(GearPanelView))]
    public class GearPanelController : MonoBehaviour
    {
        public GearPanelView GearPanelView;
        
        private ILocalCache _localCache;
        private SelectionState _selectionState;
        
        public void Initialize(ILocalCache localCache, SelectionState selectionState, DesktopAutoCompleteController autoCompleteController)
        {
            _localCache = localCache;
            _selectionState = selectionState;

            // Handlers are lambdas that are never removed; each extra Initialize call adds another
            // reload per event.
            _localCache.Invalidated += (_, _) => ReloadDisplay();
            Settings.SettingsChanged += ReloadDisplay;
            Settings.displayLanguageChanged += ReloadDisplay;
            _selectionState.OnDivesSelected += _ => ReloadDisplay();
            
            // The first three arguments are plain edit callbacks targeting a DiveLogDetails node,
            // while tank size and weight get autocomplete models built from their field constants,
            // in the order the view's parameters expect.
            GearPanelView.Initialize(
                DetailsUiHelper.GenerateOnEditedActionForXmlNode(_localCache, _selectionState, log => log.DiveLogDetails.Dress),
                DetailsUiHelper.GenerateOnEditedActionForXmlNode(_localCache, _selectionState, log => log.DiveLogDetails.Apparatus),
                DetailsUiHelper.GenerateOnEditedActionForXmlNode(_localCache, _selectionState, log => log.DiveLogDetails.GearNotes),
                DesktopAutoCompleteModelFactory.BuildAutoCompleteComponentModel(AutoCompleteController.AUTOCOMPLETE_FIELD_TANK_SIZE, log => log.DiveLogDetails.TankSize, _localCache, _selectionState, autoCompleteController),
                DesktopAutoCompleteModelFactory.BuildAutoCompleteComponentModel(AutoCompleteController.AUTOCOMPLETE_FIELD_WEIGHT, log => log.DiveLogDetails.Weight, _localCache, _selectionState, autoCompleteController)
            );
        }

        private void ReloadDisplay()
        {
            switch (_selectionState.SelectedDives.Count)
            {
                case 0:
                    GearPanelView.Disable();
                    break;
                case 1:
                    DisplaySingleDive(_localCache.GetDiveLog(_selectionState.SelectedDives[0]));
                    break;
                // More than one selected dive leaves the panel unchanged rather than disabling it.
                default:
                    return;
            }
        }

        private void DisplaySingleDive(Assets.Scripts.DiveLog.DataModel.DiveLog diveLog)
        {
            // Only the logbook details are read, so unlike the other panels no sample records are
            // fetched here.
            var gearPanelModel = new GearPanelModel
            {
                Dress = diveLog.DiveLogDetails.Dress.Value,
                GearNotes = diveLog.DiveLogDetails.GearNotes.Value,
                Apparatus = diveLog.DiveLogDetails.Apparatus.Value,
                Weight = diveLog.DiveLogDetails.Weight.Value,
                TankSize = diveLog.DiveLogDetails.TankSize.Value
            };
            
            GearPanelView.DisplaySingleDive(gearPanelModel);
        }
    }
}
