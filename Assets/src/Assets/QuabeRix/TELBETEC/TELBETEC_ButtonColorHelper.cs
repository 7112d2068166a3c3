/*
 * Colours a button's Image and SpriteRenderer, whichever are present and enabled. It uses the
 * hover colour while the pointer is over the button; otherwise it uses the selected colour or the
 * background colour, depending on a selected flag. Disabling the component resets the colour, and
 * pointer enter is ignored while the component is disabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.QuabeRix.TELBETEC
{
    public class TELBETEC_ButtonColorHelper : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private Image _image;
        private SpriteRenderer _spriteRenderer;
        private bool _isSelected;

        private void Awake()
        {
            _image = GetComponent<Image>();
            _spriteRenderer = GetComponent<SpriteRenderer>();
            SetDefaultColour();
        }
        
        private void OnDisable()
        {
            SetDefaultColour();
        }

        /// <summary>
        /// The new colour applies at once, so changing selection during a hover replaces the hover
        /// colour until the next pointer enter.
        /// </summary>
        public void SetSelected(bool IsSelected)
        {
            _isSelected = IsSelected;
            SetDefaultColour();
        }
        
        private void SetDefaultColour()
        {
            var targetColor = _isSelected 
                ? TordefenColorPallete.SelectedColor 
                : TordefenColorPallete.ButtonBackgroundColor;
            
            if (_image != null && _image.enabled)
            {
                _image.color = targetColor;
            }

            if (_spriteRenderer != null && _spriteRenderer.enabled)
            {
                _spriteRenderer.color = targetColor;
            }
        }
        
        public void OnPointerEnter(PointerEventData eventData)
        {
            if (!enabled) return;
            
            if (_image != null && _image.enabled)
            {
                _image.color = TordefenColorPallete.ButtonHoverColor;
            }

            if (_spriteRenderer != null && _spriteRenderer.enabled)
            {
                _spriteRenderer.color = TordefenColorPallete.ButtonHoverColor;
            }

        }

        /// <summary>
        /// Exit does not check enabled, so it restores the normal colour even when the component is
        /// disabled.
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            SetDefaultColour();
        }
    }
}
