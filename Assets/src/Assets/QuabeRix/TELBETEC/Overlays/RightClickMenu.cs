/*
 * Context menu built from a serialized set of text buttons. SetRightClickMenu fills buttons with
 * labels, hides the rest, sizes the menu to the label count and positions it near a given point
 * before showing it. Clicking a button hides the menu, reports the closure, then reports the
 * chosen index. Init must run first, because it caches the camera stack and the rect that
 * positioning and hit tests use.
 */
using Assets.QuabeRix.TELBETEC.Buttons;
using Assets.QuabeRix.TELBETEC.Helpers;
using Castle.Core.Internal;
using System;
using UnityEngine;

namespace Assets.QuabeRix.TELBETEC.Overlays
{
    public class RightClickMenu : MonoBehaviour
    {
        [SerializeField] private TELBETEC_ColumnTextButton[] _buttons = null;

        private Action<int> _buttonSelectedAction = null;
        private Action _closedAction = null;
        private RectTransform _menuRect;
        private Assets.Scripts.CameraStack _cameraStack;

        public void Init(Action<int> buttonClickedAction, Action closedAction)
        {
            _cameraStack = FindObjectOfType<Assets.Scripts.CameraStack>();
            _menuRect = GetComponent<RectTransform>();
            _buttonSelectedAction = buttonClickedAction;
            _closedAction = closedAction;

            for (int i = 0; i < _buttons.Length; i++)
            {
                _buttons[i].Init(i, UserClickedButton);
            }
            // _closedAction is already stored, so the closed callback also fires once during Init.
            DisableMenu();
        }

        public void SetRightClickMenu(string[] labels, Vector3 targetPosition)
        {
            // Null or empty labels leave the menu as it was.
            if(labels.IsNullOrEmpty() == true)
            {
                return;
            }

            transform.position = targetPosition;

            SetAndDisplayButtonsWithLabels(labels);
            // The size must be set before SetPosition, which reads the new height.
            AdjustRectSize(labels.Length);
            SetPosition(targetPosition);

            gameObject.SetActive(true);
        }

        private void SetPosition(Vector3 targetPosition)
        {
            targetPosition.x += 35;

            // Below zero, the menu moves up by 2.2 times its height; otherwise it moves down by
            // 10. For example, three buttons 30 high give a height of 90, so y = -50 becomes 148.
            // x always moves right by 35.
            if (targetPosition.y < 0)
            {
                targetPosition.y += _menuRect.sizeDelta.y * 2.2f;
            }
            else
            {
                targetPosition.y -= 10;
            }

            transform.position = targetPosition;
            // The shifted position is then passed to the offscreen adjuster together with the
            // scene camera.
            OverlayOffscreenAdjuster.AdjustOverlayPositionIfOffscreen(_menuRect, _cameraStack.GetSceneCamera());
        }

        public void DisableMenu()
        {
            gameObject.SetActive(false);
            _closedAction?.Invoke();
        }

        private void UserClickedButton(int index)
        {
            // The closed callback runs before the selection callback.
            DisableMenu();
            _buttonSelectedAction?.Invoke(index);
        }

        private void SetAndDisplayButtonsWithLabels(string[] labels)
        {
            for (int i = 0; i < _buttons.Length; i++)
            {
                // parse through button text
                if (i >= labels.Length)
                {
                    // there is no text left to place, this button will get deactivated
                    _buttons[i].gameObject.SetActive(false);
                }
                else
                {
                    // place button text and set button as active.
                    _buttons[i].SetText(labels[i]);
                    _buttons[i].gameObject.SetActive(true);
                }
            }
        }

        private void AdjustRectSize(int buttonCount)
        {
            // Uses the first button's height for every button, so four labels at height 30 give a
            // menu 120 high.
            float buttonHeight = _buttons[0].GetButtonHeight();
            _menuRect.sizeDelta = new Vector2(_menuRect.sizeDelta.x, buttonHeight * buttonCount);
        }

        public bool MouseIsInMenuRect()
        {
            // A hidden menu never counts as containing the mouse.
            return gameObject.activeInHierarchy && _cameraStack.MouseIsInRect(_menuRect);
        }

    }
}
