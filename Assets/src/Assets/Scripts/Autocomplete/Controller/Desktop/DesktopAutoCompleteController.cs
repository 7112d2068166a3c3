/*
 * Drives the desktop autocomplete dropdown for dive log input fields. Input components report
 * selection, edits and deselection here; suggestions come from an inner AutoCompleteController
 * capped at five entries, and the canvas draws them. The canvas calls back here for resize,
 * pointer events and arrow-key navigation, and pointer events that land inside the active field
 * are forwarded to its InputField. The selected input component and its SuggestionsNavigationIndex
 * are shared across these paths: index 0 means the user's own text and 1..N point at suggestion
 * N-1. The suggestion index is rebuilt from the local cache whenever the cache is invalidated, and
 * WriteNode adds single edits to it.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Autocomplete.View.Desktop;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Persistence.Legacy.XMLRecords.Records;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Autocomplete.Controller.Desktop
{
    public class DesktopAutoCompleteController
    {
        private float _initialScale;

        /// <summary>
        /// Input component that owns the current suggestion list. It is null until the first
        /// PopulateSuggestions, and the pointer handlers and ClearSuggestions return early while it
        /// is null.
        /// </summary>
        private DesktopAutoCompleteInputComponent _selectedInputComponent;

        private readonly AutoCompleteController _autoCompleteController;

        private readonly DesktopAutoCompleteCanvas _desktopAutoCompleteCanvas;

        private static int AUTOCOMPLETE_MAX_SUGGESTIONS = 5;

        public DesktopAutoCompleteController(DesktopAutoCompleteCanvas desktopAutoCompleteCanvas, ILocalCache localCache)
        {
            _desktopAutoCompleteCanvas = desktopAutoCompleteCanvas;
            _autoCompleteController = new AutoCompleteController(AUTOCOMPLETE_MAX_SUGGESTIONS);

            // Hands the canvas its callbacks for resize, pointer down, pointer click, pointer up
            // and arrow-key navigation.
            _desktopAutoCompleteCanvas.Initialize(this.CanvasOnDimensionChange, this.CanvasOnPointerDown, this.CanvasOnPointerClick, this.CanvasOnPointerUp, this.UpdateNavigation);

            // Every invalidation of the cache rebuilds the whole suggestion index from the current
            // dive log list.
            localCache.Invalidated += (a, b) =>
                {
                    this.BuildIndex(localCache.GetDiveLogList());
                };
        }

        private void CanvasOnPointerUp(PointerEventData pointerEventData)
        {
            if (_selectedInputComponent == null)
            {
                return;
            }

            if (_desktopAutoCompleteCanvas == null)
            {
                return;
            }

            // Only pointer releases inside the selected field are passed on to its InputField, so
            // the field still receives the release it would have had.
            if (this.IsEventInSelectedInputComponent(pointerEventData))
            {
                _selectedInputComponent.GetComponent<InputField>().OnPointerUp(pointerEventData);
            }
        }

        private void CanvasOnPointerClick(PointerEventData pointerEventData)
        {
            if (_selectedInputComponent == null)
            {
                return;
            }

            if (_desktopAutoCompleteCanvas == null)
            {
                return;
            }

            if (this.IsEventInSelectedInputComponent(pointerEventData))
            {
                _selectedInputComponent.GetComponent<InputField>().OnPointerClick(pointerEventData);
            }
        }

        private void CanvasOnPointerDown(PointerEventData pointerEventData)
        {
            if (_selectedInputComponent == null)
            {
                return;
            }

            if (_desktopAutoCompleteCanvas == null)
            {
                return;
            }

            // A press inside the field goes to its InputField. A press anywhere else closes the
            // list the same way ClearSuggestions does, resetting the index to the typed text and
            // removing highlights.
            if (this.IsEventInSelectedInputComponent(pointerEventData))
            {
                _selectedInputComponent.GetComponent<InputField>().OnPointerDown(pointerEventData);
            }
            else
            {
                _selectedInputComponent.SuggestionsNavigationIndex = 0;
                _desktopAutoCompleteCanvas.ClearSuggestions();
                this.ClearNavigationView();
            }
        }

        private bool IsEventInSelectedInputComponent(PointerEventData pointerEventData)
        {
            // Builds a rect from the bottom-left (corner 0) and top-right (corner 2) world corners
            // and tests the raycast hit against it. For example, corners (10,20) and (110,50) give
            // a 100 by 30 rect.
            RectTransform inputBounds = _selectedInputComponent.GetComponent<RectTransform>();
            Vector3[] corners = new Vector3[4];
            inputBounds.GetWorldCorners(corners);

            float width = corners[2].x - corners[0].x;
           float height = corners[2].y - corners[0].y;
            Rect inputRect = new Rect(corners[0].x, corners[0].y, width, height);

            return inputRect.Contains(pointerEventData.pointerCurrentRaycast.worldPosition);
        }

        private void CanvasOnDimensionChange()
        {
            // A dimension change closes the list instead of repositioning it.
            this.ClearSuggestions();
        }

        public void PopulateSuggestions(
            DesktopAutoCompleteInputComponent inputComponent,
            string fieldName,
            string value,
            List<string> suggestions)
        {
            // The component is stored before clearing, so the clear resets the index on the new
            // field, not the previous one.
            _selectedInputComponent = inputComponent;
            this.ClearSuggestions();

            _desktopAutoCompleteCanvas.SetActive(true);

            // This callback runs when a suggestion is chosen. It writes the text, closes the list,
            // submits the field and marks it unselected; while IsSelected stays false,
            // OnInputValueChanged will not requery.
            _desktopAutoCompleteCanvas.PopulateSuggestions(inputComponent, suggestions,
                x =>
                {
                    inputComponent.InputText = x;
                    this.ClearSuggestions();
                    inputComponent.Submit();
                    inputComponent.IsSelected = false;
                });
        }

        private void ClearSuggestions()
        {
            if (_selectedInputComponent == null)
            {
                return;
            }

            if (_desktopAutoCompleteCanvas == null)
            {
                return;
            }

            _selectedInputComponent.SuggestionsNavigationIndex = 0;
            _desktopAutoCompleteCanvas.ClearSuggestions();
            this.ClearNavigationView();
        }

        private void UpdateNavigation()
        {
            // Input.GetKeyDown is true only in the frame a key goes down, so this must run every
            // frame for arrow keys to register. Nothing happens while the canvas is disabled or
            // has no active suggestions.
            if (_desktopAutoCompleteCanvas.IsEnabled)
            {
                int suggestionCount = _desktopAutoCompleteCanvas.ActiveSuggestionComponents.Count;
                if (suggestionCount > 0)
                {
                    if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.UpArrow))
                    {
                        // The typed text is saved before leaving position 0, so that returning to
                        // 0 can restore it.
                        if (_selectedInputComponent.SuggestionsNavigationIndex == 0)
                        {
                            _selectedInputComponent.SaveText();
                        }

                        var containerCount = suggestionCount;
                        // DirectionMod flips which arrow moves forward: with -1 Down moves
                        // forward, and with 1 Up does.
                        int directionMod = _desktopAutoCompleteCanvas.DirectionMod;

                        if ((directionMod == -1 && Input.GetKeyDown(KeyCode.DownArrow)) ||
                             directionMod == 1 && Input.GetKeyDown(KeyCode.UpArrow))
                        {
                            // The forward step wraps over N+1 positions. With 3 suggestions the
                            // index runs 0, 1, 2, 3, then (3+1)%4 = 0, back to the typed text.
                            _selectedInputComponent.SuggestionsNavigationIndex =
                                Mathf.Abs((_selectedInputComponent.SuggestionsNavigationIndex + 1) % (containerCount + 1));
                        }

                        if ((directionMod == -1 && Input.GetKeyDown(KeyCode.UpArrow)) ||
                             (directionMod == 1 && Input.GetKeyDown(KeyCode.DownArrow)))
                        {
                            // The backward step wraps from 0 to N, the last suggestion. With 3
                            // suggestions, 0 goes to 3 and 2 goes to 1.
                            _selectedInputComponent.SuggestionsNavigationIndex =
                                _selectedInputComponent.SuggestionsNavigationIndex - 1 == -1
                                    ? containerCount
                                    : _selectedInputComponent.SuggestionsNavigationIndex - 1;
                        }

                        // All highlights are cleared first, so at most one suggestion is shown
                        // selected, and none at index 0.
                        this.ClearNavigationView();

                        if (_selectedInputComponent.SuggestionsNavigationIndex == 0)
                        {
                            _selectedInputComponent.RestoreText();
                        }
                        else
                        {
                            // Position i maps to suggestion i-1, which is highlighted and its text
                            // shown through SuggestInput.
                            var component = _desktopAutoCompleteCanvas.GetSuggestionComponent(
                                    _selectedInputComponent.SuggestionsNavigationIndex - 1);
                                component.SetSelected(true);
                                _selectedInputComponent.SuggestInput = component.Text;
                        }
                    }
                }
            }
        }

        private void ClearNavigationView()
        {
            // This iterates SuggestionComponents, not the ActiveSuggestionComponents that
            // navigation counts.
            foreach (var component in _desktopAutoCompleteCanvas.SuggestionComponents)
            {
                component.SetSelected(false);
            }
        }

        public void OnInputValueChanged(string field, DesktopAutoCompleteInputComponent inputComponent)
        {
            // Requeries only while the field is selected and its SuggestionInput flag is false;
            // otherwise the current list is left as it is.
            if (inputComponent.IsSelected && !inputComponent.SuggestionInput)
            {
                string inputText = inputComponent.InputText;
                        List<string> suggestions = _autoCompleteController.GetAutoCompleteSuggestions(field, inputText);
                
                this.PopulateSuggestions(inputComponent, field, inputText, suggestions);
            }
        }

        public void OnInputSelected(string field, DesktopAutoCompleteInputComponent inputComponent)
        {
            string inputText = inputComponent.InputText;
            // Selecting a field queries suggestions for whatever text it currently holds.
            List<string> suggestions = _autoCompleteController.GetAutoCompleteSuggestions(field, inputText);

            this.PopulateSuggestions(inputComponent, field, inputText, suggestions);
        }

        /// <Summary>
        /// Event is triggered on both mouse clicks and keyboard submission events.
        /// Use pointer data to determine if this was triggered by a mouseclick.
        /// </Summary>
        public void OnInputDeselected(BaseEventData eventData, DesktopAutoCompleteInputComponent desktopAutoCompleteInputComponent)
        {
            // Submits before anything else, so the value is committed whether or not the list
            // stays open.
            desktopAutoCompleteInputComponent.Submit();

            // If we are just clicking on things, keep the autocomplete open.
            if (eventData != null && IsMouseOverASuggestion(eventData))
            {
                return;
            }

            // With null event data, or with the mouse away from every active suggestion, the field
            // is unselected and the list closed.
            _selectedInputComponent.IsSelected = false;
            ClearSuggestions();
        }

        private bool IsMouseOverASuggestion(BaseEventData eventData)
        {
            // Unlike the pointer handlers, this uses the raw mouse position. It is projected to
            // world space at the main camera's near clip plane and tested against each active
            // suggestion's rect built from corners 0 and 2.
            var pos = Input.mousePosition;
            pos.z = Camera.main.nearClipPlane;
            var point = Camera.main.ScreenToWorldPoint(pos);

            foreach (var suggestion in _desktopAutoCompleteCanvas.ActiveSuggestionComponents)
            {
                RectTransform inputBounds = suggestion.GetComponent<RectTransform>();
                Vector3[] corners = new Vector3[4];
                inputBounds.GetWorldCorners(corners);

                float width = corners[2].x - corners[0].x;
                float height = corners[2].y - corners[0].y;
                Rect inputRect = new Rect(corners[0].x, corners[0].y, width, height);

                if (inputRect.Contains(point))
                {
                    return true;
                }
            }

            return false;
        }

        public void WriteNode(string field, XMLNode node, string diveId, System.DateTime diveDate)
        {
            // Records one edited field value for a dive, with its id and date, in the inner
            // controller's index.
            _autoCompleteController.WriteNode(field, node, diveId, diveDate);
        }

        public void BuildIndex(List<DiveLog.DataModel.DiveLog> diveLogs)
        {
            // Takes a full list of logs, as the cache invalidation handler passes.
            _autoCompleteController.BuildIndex(diveLogs);
        }
    }
}
