/*
 * Text button for a column or menu that reports its index to a callback on click. It also exposes
 * its height so that a parent can size itself around a number of buttons.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.QuabeRix.TELBETEC.Buttons
{
    internal class TELBETEC_ColumnTextButton : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _buttonText = null;

        private int _buttonIndex = -1;
        private Button _button = null;
        private RectTransform _rect = null;
        private Action<int> _buttonClickedAction = null;

        public void Init(int index, Action<int> buttonAction)
        {
            _button = GetComponent<Button>();
            _rect = GetComponent<RectTransform>();

            _buttonIndex = index;
            _buttonClickedAction = buttonAction;
            _button.onClick.AddListener(ButtonClicked);

            // Shows a placeholder until the owner sets real text; SetText ignores a missing label
            // field.
            SetText("Not Set");
        }

        public void SetText(string targetText)
        {
            if(_buttonText == null)
            {
                return;
            }
            _buttonText.text = targetText;
        }

        private void ButtonClicked()
        {
            _buttonClickedAction?.Invoke(_buttonIndex);
        }

        public float GetButtonHeight()
        {
            // sizeDelta.y equals the rect's height only while its vertical anchors coincide;
            // RightClickMenu multiplies this value by its label count.
            return _rect.sizeDelta.y;
        }
    }
}
