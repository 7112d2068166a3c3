/*
 * Drives one image button in a column: on click it reports its column index to a shared callback,
 * and it tints its Image for hover and disabled looks. Init and SetImage store a base colour that
 * pointer exit and re-enabling return to. The disabled flag blocks hover tinting.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.QuabeRix.TELBETEC.Buttons
{
    public class TELBETEC_ColumnButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private int _buttonIndex = -1;
        private Button _button = null;
        private Image _buttonImage = null;
        private Action<int> _buttonClickedAction = null;
        private Color _buttonColor = default;
        private Color _hoverColor = TordefenColorPallete.DefaultColorHover;
        private bool _isDisabled = false;

        /// <summary>
        /// GetComponent needs a Button and an Image on the same GameObject. Each Init call adds
        /// another click listener, so two calls would invoke the callback twice per click.
        /// </summary>
        public void Init(int index, Action<int> buttonAction)
        {
            _button = GetComponent<Button>();
            _buttonImage = GetComponent<Image>();
            SetColor(TordefenColorPallete.DefaultColor);

            _buttonIndex = index;
            _buttonClickedAction = buttonAction;
            _button.onClick.AddListener(ButtonClicked);
        }

        public void SetImage(Sprite sprite, Color color)
        {
            _buttonImage.sprite = sprite;
            SetColor(color);
        }

        private void SetColor(Color targetColor)
        {
            _buttonImage.color = targetColor;
            // Stores the shown colour as the base colour.
            _buttonColor = targetColor;
        }

        /// <summary>
        /// Disabling changes only the colour and hover handling; Button clicks still reach the
        /// callback.
        /// </summary>
        public void SetDisabled(bool toDisabled)
        {
            _isDisabled = toDisabled;
            // The disabled colour is only displayed; re-enabling shows the base colour again.
            Color switchTo = toDisabled ? TordefenColorPallete.DisabledColor : _buttonColor;
            _buttonImage.color = switchTo;
        }

        private void ButtonClicked()
        {
            _buttonClickedAction?.Invoke(_buttonIndex);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // The null check covers pointer events that arrive before Init has fetched the Image.
            if(_buttonImage == null || _isDisabled)
            {
                return;
            }
            _buttonImage.color = _hoverColor;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (_buttonImage == null || _isDisabled)
            {
                return;
            }
            _buttonImage.color = _buttonColor;
        }
    }
}
