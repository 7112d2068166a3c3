/*
 * Switches tabs of the panel holding the current UI selection when Ctrl is held with Tab, PageDown
 * or PageUp, repeating while the key stays down using KeyboardUtilities timing. Each step changes
 * the active tab, wrapping at both ends. It then selects the first selectable in the new tab's
 * content and, for an InputField, simulates a click to activate it. Releasing the navigation key
 * or either Ctrl key clears both flags, so the next press starts with the full initial delay.
 */
using DynamicPanels;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI.Desktop
{
    public class PanelNavigationController : MonoBehaviour
    {
        /// <summary>
        /// Time of the last tab change, used as the reference for repeat timing.
        /// </summary>
        private DateTime LastNavigationTime { get; set; }
        private bool _isRepeatingNavigationKeyPress;
        /// <summary>
        /// Set only by a fresh key press while Ctrl is held, so a key already down before Ctrl was
        /// pressed does not start repeating.
        /// </summary>
        private bool _isUserNavigating;

        public void Update()
        {
            if (IsControlKeyHeld())
            {
                // Continue navigating even if hold the key down
                if (IsNavigationKeyDown())
                {
                    LastNavigationTime = DateTime.Now;
                    _isUserNavigating = true;

                    NavigateToNextPanel(IsUserNavigatingForwards());
                }
                
                // On the press frame LastNavigationTime was just set, so elapsed time is about
                // zero and no second step happens in that frame.
                if (IsNavigationKeyHeldDown() && _isUserNavigating && KeyboardUtilities.IsKeystrokeDelayPassed(DateTime.Now, LastNavigationTime, ref _isRepeatingNavigationKeyPress))
                {
                    LastNavigationTime = DateTime.Now;
                    NavigateToNextPanel(IsUserNavigatingForwards());
                }

                if (IsNavigationKeyReleased())
                {
                    _isUserNavigating = false;
                    _isRepeatingNavigationKeyPress = false;
                }
            }

            if (IsAControlKeyUp())
            {
                _isUserNavigating = false;
                _isRepeatingNavigationKeyPress = false;
            }
        }

        private static bool IsNavigationKeyDown()
        {
            return Input.GetKeyDown(KeyCode.Tab) || Input.GetKeyDown(KeyCode.PageDown) || Input.GetKeyDown(KeyCode.PageUp);
        }

        private static bool IsNavigationKeyReleased()
        {
            return Input.GetKeyUp(KeyCode.Tab) || Input.GetKeyUp(KeyCode.PageDown) || Input.GetKeyUp(KeyCode.PageUp);
        }

        private static bool IsNavigationKeyHeldDown()
        {
            return Input.GetKey(KeyCode.Tab) || Input.GetKey(KeyCode.PageUp) || Input.GetKey(KeyCode.PageDown);
        }

        public static bool IsControlKeyHeld()
        {
            return Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
        }

        private static bool IsAControlKeyUp()
        {
            return Input.GetKeyUp(KeyCode.LeftControl) || Input.GetKeyUp(KeyCode.RightControl);
        }

        /// <summary>
        /// PageDown wins over PageUp when both are held; with Tab, only left Shift reverses the
        /// direction.
        /// </summary>
        private static bool IsUserNavigatingForwards()
        {
            if(Input.GetKey(KeyCode.PageDown))
            {
                return true;
            }

            if(Input.GetKey(KeyCode.PageUp))
            {
                return false;
            }

            if (!Input.GetKey(KeyCode.LeftShift))
            {
                return true;
            }

            return false;
        }

        private static void NavigateToNextPanel(bool isUserNavigatingForwards)
        {
            GameObject go = EventSystem.current.currentSelectedGameObject;
            if (go == null)
            {
                return;
            }

            Panel currentPanel = go.GetComponent<Panel>();

            if (currentPanel == null)
            {
                currentPanel = go.GetComponentInParent<Panel>();
            }

            if (currentPanel == null)
            {
                return;
            }

            // Negative indexes stop here, leaving the panel unchanged.
            int newIndex = currentPanel.ActiveTab;
            if (newIndex < 0 || newIndex > currentPanel.NumberOfTabs)
            {
                return;
            }

            // Forward wraps with modulo, e.g. 3 tabs at index 2 gives 0; backward wraps from 0 to
            // the last tab, index 2.
            if (isUserNavigatingForwards)
            {
                newIndex = ++newIndex % currentPanel.NumberOfTabs;
            }
            else
            {
                newIndex = --newIndex;
                if (newIndex < 0)
                {
                    newIndex = currentPanel.NumberOfTabs - 1;
                }
            }

            currentPanel.ActiveTab = newIndex;

            PanelTab currentTab = currentPanel[currentPanel.ActiveTab];
            if (currentTab == null)
            {
                return;
            }

            RectTransform contentRoot = currentTab.Content;
            if (contentRoot == null)
            {
                return;
            }

            // The content root itself is also checked, and the first match in hierarchy order
            // wins. If it is not interactable the selection stays where it was, although the tab
            // has already changed.
            Selectable selectedChild = contentRoot.GetComponentInChildren<Selectable>();
            if (selectedChild == null)
            {
                return;
            }

            if (!selectedChild.IsInteractable())
            {
                return;
            }

            EventSystem.current.SetSelectedGameObject(selectedChild.gameObject, new BaseEventData(EventSystem.current));

            InputField originalInputField = selectedChild.GetComponent<InputField>();

            // Selecting alone does not put an InputField into edit mode; the simulated click
            // activates it.
            if (originalInputField != null)
            {
                originalInputField.OnPointerClick(new PointerEventData(EventSystem.current));
            }
        }
    }
}
