/*
 * Drives autocomplete for input fields. InitController must run first: it creates the suggestion
 * engine, hands the canvas its pointer, resize and navigation callbacks, and rebuilds the index
 * whenever the local cache is invalidated. Input components report select, value-change and
 * deselect here; each path queries AutoCompleteController and repopulates the canvas, making that
 * component _selectedInputComponent. Pointer events the canvas reports are forwarded to the
 * selected field's TMP_InputField when they fall inside its rectangle, and a press outside
 * dismisses the suggestions. Arrow keys cycle a navigation index where 0 means the user's own
 * typed text and 1..n means suggestion n.
 */
using System.Collections.Generic;
using Assets.Scripts.Persistence.LocalCache;
using DiveLogModels;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace QuabeRix.Modules.AutoComplete
{
    public class MainAutoCompleteController : MonoBehaviour      {
        
        /// <summary>
        /// Null until the first PopulateSuggestions call. Dismissing suggestions leaves it set,
        /// which keeps the pointer and clear guards passing afterwards.
        /// </summary>
        private AutoCompleteInputComponent _selectedInputComponent;
        private AutoCompleteController _autoCompleteController;
        private AutoCompleteCanvas _autoCompleteCanvas;
        
        private float _initialScale;

        /// <summary>
        /// Passed to AutoCompleteController as the cap on returned suggestions.
        /// </summary>
        private static int AUTOCOMPLETE_MAX_SUGGESTIONS = 5;
        
        public void InitController(ILocalCache localCache)
        {
            _autoCompleteCanvas = GetComponent<AutoCompleteCanvas>();
            _autoCompleteController = new AutoCompleteController(AUTOCOMPLETE_MAX_SUGGESTIONS);
            
            _autoCompleteCanvas.Initialize(
                CanvasOnDimensionChange,
                CanvasOnPointerDown,
                CanvasOnPointerClick,
                CanvasOnPointerUp,
                UpdateNavigation);
            
            // The handler ignores its event arguments and rebuilds the whole index from
            // GetDiveLogList(null) on every invalidation.
            localCache.Invalidated += (a,b) => BuildIndex(localCache.GetDiveLogList(null));
        }
        
        /// <summary>
        /// The three pointer handlers share the same null guards, since events can arrive before
        /// any field has been selected.
        /// </summary>
        private void CanvasOnPointerUp(PointerEventData pointerEventData)
        {
            if (_selectedInputComponent == null)
            {
                return;
            }
            
            if (_autoCompleteCanvas == null)
            {
                return;
            }
            
            if (IsEventInSelectedInputComponent(pointerEventData))
            {
                var inputField = _selectedInputComponent.GetComponent<TMP_InputField>();
                inputField.OnPointerUp(pointerEventData);
            }
        }
              
        private void CanvasOnPointerClick(PointerEventData pointerEventData)
        {
            if (_selectedInputComponent == null)
            {
                return;
            }
            
            if (_autoCompleteCanvas == null)
            {
                return;
            }

            if (IsEventInSelectedInputComponent(pointerEventData))
            {
                var inputField = _selectedInputComponent.GetComponent<TMP_InputField>();
                inputField.OnPointerClick(pointerEventData);
            }
        }

        private void CanvasOnPointerDown(PointerEventData pointerEventData)
        {
            if (_selectedInputComponent == null)
            {
                return;
            }

            if (_autoCompleteCanvas == null)
            {
                return;
            }
            
            if (IsEventInSelectedInputComponent(pointerEventData))
            {
                var inputField = _selectedInputComponent.GetComponent<TMP_InputField>();
                inputField.OnPointerDown(pointerEventData);
            }
            else
            {
                // We clicked somewhere else, deselect the input component.
                _selectedInputComponent.SuggestionsNavigationIndex = 0;
                _autoCompleteCanvas.ClearSuggestions();
                ClearNavigationView();
            }
        }

        /// <summary>
        /// Builds an axis-aligned box from the bottom-left (corner 0) and top-right (corner 2)
        /// world corners. Only x and y are tested. For example, corners (10,20) and (110,50) give
        /// width 100 and height 30, so a hit at (60,30) is inside.
        /// </summary>
        private bool IsEventInSelectedInputComponent(PointerEventData pointerEventData)
        {
            RectTransform rectTransform = _selectedInputComponent.GetComponent<RectTransform>();
            
            // Get the world corners of the RectTransform
            Vector3[] worldCorners = new Vector3[4];
            rectTransform.GetWorldCorners(worldCorners);

            // Calculate the bounding box in world space
            float width = worldCorners[2].x - worldCorners[0].x;
            float height = worldCorners[2].y - worldCorners[0].y;
            Rect boundingBox = new Rect(worldCorners[0].x, worldCorners[0].y, width, height);
            
            return boundingBox.Contains(pointerEventData.pointerCurrentRaycast.worldPosition);
        }

        private void CanvasOnDimensionChange()
        {
            // Dismiss all suggestions.
            ClearSuggestions();
        }

        /// <summary>
        /// fieldName and value are not read. The selection is set before ClearSuggestions, whose
        /// guard needs it. A clicked suggestion fills the text, clears the list, submits and then
        /// deselects the field.
        /// </summary>
        public void PopulateSuggestions(AutoCompleteInputComponent inputComponent, string fieldName, string value,
            List<string> suggestions)
        {
            _selectedInputComponent = inputComponent;
            ClearSuggestions();
            _autoCompleteCanvas.SetActive(true);
            _autoCompleteCanvas.PopulateSuggestions(inputComponent, suggestions, clickedSuggestion =>
            {
                inputComponent.InputText = clickedSuggestion;
                ClearSuggestions();
                inputComponent.Submit();
                inputComponent.IsSelected = false;
            });
        }

        /// <summary>
        /// Does nothing until a field has been selected and the canvas exists. Resetting the index
        /// to 0 means the next arrow press saves the typed text again.
        /// </summary>
        private void ClearSuggestions()
        {
            if (_selectedInputComponent == null)
            {
                return;
            }
            
            if (_autoCompleteCanvas == null)
            {
                return;
            }

            _selectedInputComponent.SuggestionsNavigationIndex = 0;
            _autoCompleteCanvas.ClearSuggestions();
            ClearNavigationView();
        }
        
        /// <summary>
        /// Acts only when the canvas is enabled, shows at least one suggestion, and an arrow key
        /// went down this frame.
        /// </summary>
        private void UpdateNavigation()
        {
            if (!_autoCompleteCanvas.IsEnabled)
            {
                return;
            }

            var suggestionCount = _autoCompleteCanvas.ActiveSuggestionComponents.Count;
            if (suggestionCount <= 0)
            {
                return;
            }

            if (!Input.GetKeyDown(KeyCode.DownArrow) &&
                !Input.GetKeyDown(KeyCode.UpArrow))
            {
                return;
            }

            // The typed text is saved on leaving index 0, so returning to 0 can restore it.
            if (_selectedInputComponent.SuggestionsNavigationIndex == 0)
            {
                // Special index - if the user navigates to the 0 index
                // we need to remember what they have typed.
                _selectedInputComponent.SaveText();
            }


            var suggestionsNavigationCount = suggestionCount;
            // DirectionMod picks which arrow moves forward. With 1, Up increments; with -1, Down
            // increments.
            var directionMod = _autoCompleteCanvas.DirectionMod;

            if ((directionMod == -1 && Input.GetKeyDown(KeyCode.DownArrow)) ||
                (directionMod == 1 && Input.GetKeyDown(KeyCode.UpArrow)))
            {
                // Wraps over count+1 slots. With 3 suggestions, index 3 plus 1 gives 4 % 4 = 0,
                // returning to the typed text. The value is never negative, so Abs has no effect.
                _selectedInputComponent.SuggestionsNavigationIndex = Mathf.Abs((_selectedInputComponent.SuggestionsNavigationIndex + 1) % (suggestionsNavigationCount+1));
            }

            if ((directionMod == -1 && Input.GetKeyDown(KeyCode.UpArrow)) ||
                (directionMod == 1 && Input.GetKeyDown(KeyCode.DownArrow)))
            {
                // Stepping back from 0 wraps to the last suggestion. With 3 suggestions, 0 becomes
                // 3.
                _selectedInputComponent.SuggestionsNavigationIndex = _selectedInputComponent.SuggestionsNavigationIndex - 1 == -1
                    ? suggestionsNavigationCount
                    : _selectedInputComponent.SuggestionsNavigationIndex - 1;
            }

            ClearNavigationView();

            if (_selectedInputComponent.SuggestionsNavigationIndex == 0)
            {
                _selectedInputComponent.RestoreText();
            }
            else
            {
                // The navigation index is one-based for suggestions, so index 1 selects component
                // 0.
                var activeSuggestionComponent = _autoCompleteCanvas.GetSuggestionComponent(_selectedInputComponent.SuggestionsNavigationIndex-1);
                activeSuggestionComponent.SetSelected(true);
                _selectedInputComponent.SuggestInput = activeSuggestionComponent.Text;
            }
        }
        
        /// <summary>
        /// Clears the highlight on every suggestion component, not only the active ones.
        /// </summary>
        private void ClearNavigationView()
        {
            foreach (var suggestionComponent in _autoCompleteCanvas.SuggestionComponents)
            {
                suggestionComponent.SetSelected(false);
            }
        }

        /// <summary>
        /// Ignores changes while the field isn't selected or its SuggestionInput flag is set. This
        /// stops text set during navigation from re-querying and replacing the list.
        /// </summary>
        public void OnInputValueChanged(string field, AutoCompleteInputComponent inputComponent)
        {
            if (!inputComponent.IsSelected)
            {
                return;
            }

            if (inputComponent.SuggestionInput)
            {
                return;
            }
            
            var text = inputComponent.InputText;
            var suggestions = _autoCompleteController.GetAutoCompleteSuggestions(field, text);
            PopulateSuggestions(inputComponent, field, text, suggestions);
        }

        /// <summary>
        /// Queries right away on selection, so an empty or prefilled field shows suggestions
        /// immediately.
        /// </summary>
        public void OnInputSelected(string field, AutoCompleteInputComponent inputComponent)
        {
            var text = inputComponent.InputText;
            var suggestions = _autoCompleteController.GetAutoCompleteSuggestions(field, text);
            PopulateSuggestions(inputComponent, field, text, suggestions);
        }

        /// <summary>
        /// Submit runs even when no field is tracked. Suggestions stay open while the mouse is over
        /// one so the click can still land; a null eventData always dismisses.
        /// </summary>
        public void OnInputDeselected(BaseEventData eventData, AutoCompleteInputComponent autoCompleteInputComponent)
        {
            autoCompleteInputComponent.Submit();
            
            if (_selectedInputComponent == null)
            {
                return;
            }

            // Only dismiss suggestions if the pointer is not currently hovering over a suggestion.
            if (eventData == null || !IsMouseOverASuggestion(eventData)) 
            {
                _selectedInputComponent.IsSelected = false;
                ClearSuggestions();  
            }
        }

        /// <summary>
        /// Projects the mouse to world space at Camera.main's near clip plane, then runs the same
        /// corner-box test against each active suggestion. Camera.main must exist.
        /// </summary>
        private bool IsMouseOverASuggestion(BaseEventData eventData)
        {
            // Get the mouse position
            Vector3 mousePosition = Input.mousePosition;
            mousePosition.z = Camera.main.nearClipPlane; // Set z to the near clip plane of the camera

            // Convert mouse position to world space
            Vector3 mouseWorldPosition = Camera.main.ScreenToWorldPoint(mousePosition);

            foreach (var suggestion in _autoCompleteCanvas.ActiveSuggestionComponents)
            {
                RectTransform rectTransform = suggestion.GetComponent<RectTransform>();
            
                // Get the world corners of the RectTransform
                Vector3[] worldCorners = new Vector3[4];
                rectTransform.GetWorldCorners(worldCorners);

                // Calculate the bounding box in world space
                float width = worldCorners[2].x - worldCorners[0].x;
                float height = worldCorners[2].y - worldCorners[0].y;
                Rect boundingBox = new Rect(worldCorners[0].x, worldCorners[0].y, width, height);

                // Check if mouse is within the bounding box
                if (boundingBox.Contains(mouseWorldPosition))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Forwards a field's XML node, tagged with the dive id and date, to the suggestion engine.
        /// </summary>
        public void WriteNode(string field, XMLNode node, string diveId, System.DateTime diveDate)
        {
            _autoCompleteController.WriteNode(field, node, diveId, diveDate);
        }

        public void BuildIndex(List<DiveLog> diveLogs)
        {
            _autoCompleteController.BuildIndex(diveLogs);
        }
    }
}
