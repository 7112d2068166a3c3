/*
 * Lays out and shows a dropdown of suggestion rows next to an autocomplete input field, reusing a
 * growing pool of row instances. Initialize must run first: it caches the background Image, stores
 * the owner's callbacks, creates the pool and hides the background. PopulateSuggestions fills and
 * activates one pooled row per suggestion, creating rows when the pool is too small, and stacks
 * them from the input's bottom edge, flipping the stack upward when it would run past the canvas.
 * Pointer, resize and per-frame Update events are passed straight to the owner's callbacks, and
 * the canvas counts as shown when its background Image is enabled.
 */
using Assets.QuabeRix.TELBETEC.Animators;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace QuabeRix.Modules.AutoComplete
{
    public class AutoCompleteCanvas : UIBehaviour, IPointerDownHandler, IPointerClickHandler, IPointerUpHandler
    {
        public AutoCompleteSuggestionComponent AutoCompleteSuggestionComponentPrefab;

        [HideInInspector]
        private List<AutoCompleteSuggestionComponent> _suggestionComponents;

        private Action _onDimensionsChangeAction;
        private Action<PointerEventData> _onPointerDownAction;
        private Action<PointerEventData> _onPointerClickAction;
        private Action<PointerEventData> _onPointerUpAction;
        private Action _onUpdateAction;

        private AutoCompleteInputComponent _lastInputComponent;

        private TELBETEC_ScaleAnimator _scaleAnimator;
        private Image _backgroundImage;

        /// <summary>
        /// False until Initialize has cached the background Image.
        /// </summary>
        public bool IsEnabled { get => _backgroundImage != null && _backgroundImage.enabled; }
        /// <summary>
        /// Stacking direction of the rows: -1 places each next row lower, 1 places it higher; reset
        /// on every PopulateSuggestions call.
        /// </summary>
        public int DirectionMod { get; set; }

        #region MonoBehaviours

        private void Update()
        {
            _onUpdateAction?.Invoke();
        }

        #endregion MonoBehaviours

        public List<AutoCompleteSuggestionComponent> ActiveSuggestionComponents
        {
            // Leaves out rows hidden by ClearSuggestions and spare rows kept from an earlier,
            // longer list; builds a fresh list on each read.
            get => _suggestionComponents.FindAll(component => component.isActiveAndEnabled).ToList();
        }

        /// <summary>
        /// The pool itself, inactive rows included.
        /// </summary>
        public List<AutoCompleteSuggestionComponent> SuggestionComponents { get => _suggestionComponents; }

        public void Initialize(Action onDimensionsChangeAction, Action<PointerEventData> onPointerDownAction, Action<PointerEventData> onPointerUpAction, Action<PointerEventData> onPointerClickAction, Action onUpdateAction)
        {
            _backgroundImage = GetComponent<Image>();
            _onDimensionsChangeAction = onDimensionsChangeAction;
            _onPointerDownAction = onPointerDownAction;
            _onPointerClickAction = onPointerClickAction;
            _onPointerUpAction = onPointerUpAction;
            _suggestionComponents = new List<AutoCompleteSuggestionComponent>();
            // Must come after the Image is cached, since SetActive writes to it.
            SetActive(false);
            _onUpdateAction = onUpdateAction;
        }

        /// <summary>
        /// Indexes the whole pool, inactive rows included, so an index past the pool size throws.
        /// </summary>
        public AutoCompleteSuggestionComponent GetSuggestionComponent(int i)
        {
            return _suggestionComponents[i];
        }

        public void PopulateSuggestions(AutoCompleteInputComponent inputComponent, List<string> suggestions, Action<string> onClickSuggestionAction)
        {
            var inputContainerRectTransform = inputComponent.GetComponent<RectTransform>();
            var inputWidth = inputContainerRectTransform.rect.width;
            var mobileUIScale = transform.localScale.y; // The scale of the mobile app UI
            // Reserves room for one row more than there are suggestions, from the prefab's height:
            // a 40-high prefab with 3 suggestions gives 160.
            var suggestionContainersHeight = AutoCompleteSuggestionComponentPrefab.GetComponent<RectTransform>().rect.height * (suggestions.Count + 1);
            // Start point at the input's bottom edge: rect.y is the rect's lowest y relative to
            // its pivot, scaled by the canvas scale. With position.y 500, rect.y -30 and scale 2,
            // yPos is 440.
            var yPos = inputContainerRectTransform.position.y + (mobileUIScale * inputContainerRectTransform.rect.y);
            var uiHeight = GetComponent<RectTransform>().rect.height;

            DirectionMod = -1;

            // With yPos 440, 160 reserved and a canvas 200 high, 280 is not below -200, so rows go
            // downward; otherwise they start just above the input's pivot and go upward.
            if (yPos - suggestionContainersHeight < -uiHeight)
            {
                DirectionMod = 1;
                yPos = inputContainerRectTransform.position.y + (inputContainerRectTransform.rect.height * 0.1f);
            }

            // Running offset from yPos, in scaled units, grown by each placed row.
            float heightModifier = 0f;

            for (int i = 0; i < suggestions.Count; i++)
            {
                // The pool only grows; rows beyond the current count stay around for later calls.
                if (i >= _suggestionComponents.Count)
                {
                    var newSuggestionContainer = Instantiate(AutoCompleteSuggestionComponentPrefab);
                    newSuggestionContainer.Initialize();
                    _suggestionComponents.Add(newSuggestionContainer);
                }

                var suggestionComponent = _suggestionComponents[i];

                // Down and up handlers do nothing, so only a click reports the suggestion;
                // SetSuggestion also activates the row.
                suggestionComponent.SetSuggestion(
                    (string suggestion) => { },
                    (string suggestion) => { },
                    onClickSuggestionAction,
                    suggestions[i]
                );

                var suggestionRectTransform = suggestionComponent.GetComponent<RectTransform>();

                // Passing false keeps the prefab's local layout instead of its old world
                // placement.
                suggestionRectTransform.SetParent(transform, false);
                suggestionRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, inputWidth);
                // Rows share the input's x; with scale 2 and 40-high rows going down from 440 they
                // land at 440, 360, 280.
                suggestionRectTransform.position = new Vector2(inputContainerRectTransform.position.x, yPos + (heightModifier * DirectionMod));
                heightModifier += suggestionRectTransform.rect.height * mobileUIScale;
            }

            // Runs before the input is recorded, so AnimateIn compares against the previously used
            // input.
            AnimateIn(inputComponent);
            _lastInputComponent = inputComponent;
        }

        /// <summary>
        /// Hides every pooled row and the background but keeps the rows for reuse.
        /// </summary>
        public void ClearSuggestions()
        {
            _suggestionComponents.ForEach(container =>
            {
                container.SetActive(false);
            });

            this.SetActive(false);
        }

        private void AnimateIn(AutoCompleteInputComponent inputComponent)
        {
            // Replays the grow animation only when suggestions move to a different input, so
            // typing in the same field does not restart it; every pooled row is animated.
            if (_lastInputComponent == null || _lastInputComponent != inputComponent)
            {
                foreach (var component in _suggestionComponents)
                {
                    component.AnimateIn();
                }
            }
        }

        /// <summary>
        /// Toggles only the background Image; row GameObjects are shown and hidden separately.
        /// </summary>
        public void SetActive(bool active)
        {
            _backgroundImage.enabled = active;
        }

        /// <summary>
        /// Raised by the UI system on every size change; a no-op until Initialize stores the
        /// callback.
        /// </summary>
        protected override void OnRectTransformDimensionsChange()
        {
            _onDimensionsChangeAction?.Invoke();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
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
