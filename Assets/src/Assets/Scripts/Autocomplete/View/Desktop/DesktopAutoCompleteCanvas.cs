/*
 * Lays out a pooled list of suggestion components below an input field, or above it when there is
 * no room below. It forwards pointer, per-frame and resize events to callbacks supplied through
 * Initialize. Initialize must run before PopulateSuggestions or ClearSuggestions, because it
 * creates the pool. Pool components are created on demand and reused but never destroyed, and the
 * background image's enabled flag doubles as the canvas's visible state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Autocomplete.View.Common;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using QuabeRix.Modules.AutoComplete;

namespace Assets.Scripts.Autocomplete.View.Desktop
{
    public class DesktopAutoCompleteCanvas : UIBehaviour, IPointerDownHandler, IPointerClickHandler, IPointerUpHandler
    {
        /// <summary>
        /// Cloned for each slot past the current pool size; its height also sets the estimated list
        /// height.
        /// </summary>
        public AutoCompleteSuggestionComponent AutoCompleteSuggestionComponentPrefab;
        public Image BackgroundImage;

        /// <summary>
        /// Null until Initialize runs.
        /// </summary>
        [HideInInspector]
        private List<AutoCompleteSuggestionComponent> _suggestionComponents;

        private Action _onDimensionsChangeAction;
        private Action<PointerEventData> _onPointerDownAction;
        private Action<PointerEventData> _onPointerClickAction;
        private Action<PointerEventData> _onPointerUpAction;
        private Action _onUpdateAction;

        /// <summary>
        /// Visibility is tracked only through the background image, which SetActive toggles.
        /// </summary>
        public bool IsEnabled => BackgroundImage.enabled;
        /// <summary>
        /// -1 stacks suggestions downward from the input and +1 upward. PopulateSuggestions sets
        /// this on each call.
        /// </summary>
        public int DirectionMod { get; set; }
        /// <summary>
        /// Builds a new filtered list on every read.
        /// </summary>
        public List<AutoCompleteSuggestionComponent> ActiveSuggestionComponents
        {
            get { return _suggestionComponents.FindAll(component => component.isActiveAndEnabled).ToList(); }
        }

        public List<AutoCompleteSuggestionComponent> SuggestionComponents => _suggestionComponents;

        public void Initialize(Action onDimensionsChangeAction, Action<PointerEventData> onPointerDownAction, Action<PointerEventData> onPointerUpAction, Action<PointerEventData> onPointerClickAction, Action onUpdateAction)
        {
            _onDimensionsChangeAction = onDimensionsChangeAction;
            _onPointerDownAction = onPointerDownAction;
            _onPointerClickAction = onPointerClickAction;
            _onPointerUpAction = onPointerUpAction;
            _suggestionComponents = new List<AutoCompleteSuggestionComponent>();
            SetActive(false);
            _onUpdateAction = onUpdateAction;
        }

        /// <summary>
        /// Relies on the list indexer for bounds, so i must be below the pool count.
        /// </summary>
        public AutoCompleteSuggestionComponent GetSuggestionComponent(int i)
        {
            return _suggestionComponents[i];
        }

        /// <summary>
        /// Components past suggestions.Count are left as they were, and ClearSuggestions is what
        /// deactivates all of them.
        /// </summary>
        public void PopulateSuggestions(DesktopAutoCompleteInputComponent inputComponent, List<string> suggestions, Action<string> onClickSuggestionAction)
        {
            var inputComponentRectTransform = inputComponent.GetComponent<RectTransform>();
            var parentWidth = inputComponentRectTransform.rect.width;
            var scale = transform.localScale.y;
            // One extra row is counted as margin: with 30-unit rows and 4 suggestions the estimate
            // is 150.
            var boundsHeight = AutoCompleteSuggestionComponentPrefab.GetComponent<RectTransform>().rect.height * (suggestions.Count + 1);
            // rect.y is the offset of the input's bottom edge from its pivot, so this gives the
            // input's bottom edge scaled into world y.
            var startingY = inputComponentRectTransform.position.y + scale * inputComponentRectTransform.rect.y;
            var canvasSize = this.GetComponent<RectTransform>().rect.height;
            DirectionMod = -1;
            // Flips upward when the list would pass below the canvas: with startingY -500, bounds
            // 150 and canvas height 600, -650 < -600, so the list grows upward from 10% above the
            // input's y.
            if (startingY - boundsHeight < (-canvasSize))
            {
                DirectionMod = 1;
                startingY = inputComponentRectTransform.position.y + inputComponentRectTransform.rect.height * 0.1f;
            }
            var TotalHeight = 0.0f;
            for (int i = 0; i < suggestions.Count; i++)
            {
                // Grows the pool lazily, one component per suggestion index not seen before.
                if (i >= _suggestionComponents.Count)
                {
                    var suggestionObject = Instantiate(AutoCompleteSuggestionComponentPrefab);
                    suggestionObject.Initialize();
                    _suggestionComponents.Add(suggestionObject);
                }
                var suggestionComponent = _suggestionComponents[i];
                // Press and release callbacks are no-ops, so only clicks act on a suggestion.
                suggestionComponent.SetSuggestion(onPointerDownAction: suggestion => { }, onPointerUpAction: suggestion => { },
                    onPointerClicked: onClickSuggestionAction, text: suggestions[i]);
                var rectTransform = suggestionComponent.GetComponent<RectTransform>();

                // worldPositionStays is false, so the component keeps its local layout values
                // under this canvas.
                rectTransform.SetParent(transform, false);
                rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, parentWidth);
                // Rows stack from startingY. With 30-unit rows, scale 1, DirectionMod -1 and
                // startingY -100, they land at -100, -130 and -160.
                rectTransform.position = new Vector2(inputComponentRectTransform.position.x, startingY + TotalHeight * DirectionMod);
                TotalHeight += rectTransform.rect.height * scale;
            }
        }
        /// <summary>
        /// Deactivates every pooled component and hides the background; the pool itself is kept for
        /// reuse.
        /// </summary>
        public void ClearSuggestions()
        {
            _suggestionComponents.ForEach(container => container.SetActive(false));
            SetActive(false);
        }
        public void SetActive(bool active)
        {
            BackgroundImage.enabled = active;
        }

        /// <summary>
        /// Unity calls this each frame while the behaviour is enabled, and it does nothing before
        /// Initialize.
        /// </summary>
        private void Update()
        {
            _onUpdateAction?.Invoke();
        }

        /// <summary>
        /// The null check makes resize events that arrive before Initialize do nothing.
        /// </summary>
        protected override void OnRectTransformDimensionsChange()
        {
            _onDimensionsChangeAction?.Invoke();
        }

        /// <summary>
        /// Logs every press on the canvas before forwarding it.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            Debug.Log("Clicked Canvas");
            _onPointerDownAction?.Invoke(eventData);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            _onPointerClickAction?.Invoke(eventData);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            _onPointerUpAction?.Invoke(eventData);
        }
    }
}
