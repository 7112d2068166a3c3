/*
 * One row of the suggestion dropdown: shows a suggestion string and passes it to handlers on
 * pointer down, up and click. Initialize caches the row's starting background colour as its
 * unselected colour, plus its Selectable and scale animator, and must run before SetSelected.
 * SetSuggestion rebinds handlers and text and activates the row, so one instance serves many
 * suggestions.
 */
using Assets.QuabeRix.TELBETEC.Animators;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace QuabeRix.Modules.AutoComplete
{
    public class AutoCompleteSuggestionComponent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        [SerializeField]
        private TextMeshProUGUI TextComponent;
        [SerializeField]
        private Image _backgroundImage;

        private TELBETEC_ScaleAnimator _scaleAnimator;
        private Selectable _selectable;
        private Color _unselectedColor, _mouseOverColor;
        private Action<string> _onPointerDownAction, _onPointerUpAction, _onPointerClicked;

        public string Text { get => TextComponent.text; }

        public void Initialize()
        {
            // The colour at this moment becomes what SetSelected(false) restores.
            _unselectedColor = _backgroundImage.color;
            _selectable = GetComponent<Selectable>();
            _scaleAnimator = GetComponent<TELBETEC_ScaleAnimator>();
        }

        public void SetSuggestion(Action<string> onPointerDownAction, Action<string> onPointerUpAction, Action<string> onPointerClicked, string text)
        {
            _onPointerDownAction = onPointerDownAction;
            _onPointerUpAction = onPointerUpAction;
            _onPointerClicked = onPointerClicked;
            TextComponent.text = text;
            SetActive(true);
        }

        public void SetActive(bool active)
        {
            this.gameObject.SetActive(active);
        }

        public void AnimateIn()
        {
            // Grows the row from zero width to full size over 0.15, height unchanged; skipped when
            // no animator was found.
            _scaleAnimator?.AnimateScale(new Vector3(0f, 1f, 1f), new Vector3(1f, 1f, 1f), 0.15f);
        }

        public void SetSelected(bool selected)
        {
            if (selected)
            {
                // Highlight uses the Selectable's highlighted colour in place of the background
                // colour.
                _backgroundImage.color = _selectable.colors.highlightedColor;
            }
            else
            {
                _backgroundImage.color = _unselectedColor;
            }
        }

        /// <summary>
        /// Each pointer handler reports the displayed text, and does nothing when no handler is
        /// bound.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            _onPointerDownAction?.Invoke(this.Text);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            _onPointerUpAction?.Invoke(this.Text);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            _onPointerClicked?.Invoke(this.Text);
        }
    }
}
