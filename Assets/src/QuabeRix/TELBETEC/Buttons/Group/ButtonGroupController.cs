/*
 * Makes a list of composite buttons behave as a single-choice group. A press on a new index
 * switches the other buttons off, calls the listener and records the index. A press on the already
 * selected button forces it back on. SetOption selects an index without raising any callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QuabeRix.TELBETEC.Buttons.Group
{
    public class ButtonGroupController : MonoBehaviour
    {
        public List<CompositeButton> Buttons = new List<CompositeButton>();

        private Action<int> _pressedIndexCallback;

        public int SelectedIndex { get; private set; }

        public void Awake()
        {
            for (int i = 0; i < Buttons.Count; i++)
            {
                int indexClosure = i;
                // indexClosure copies i so each lambda keeps its own index instead of the loop
                // variable's final value. Every listed button needs a ButtonToggleHandler for
                // Toggle to be set.
                Buttons[i].Toggle.OnToggle += isOn => { OnButtonPressed(indexClosure); };
            }
        }

        private void OnButtonPressed(int index)
        {
            // SelectedIndex starts at 0, so pressing button 0 before any selection counts as
            // pressing the selected button again, and the listener is not called.
            if (index == SelectedIndex)
            {
                Buttons[index].Toggle.SetIsOnWithoutNotify(true);
                return;
            }

            for (int i = 0; i < Buttons.Count; i++)
            {
                if (i != index)
                {
                    // The IsOn setter refreshes visuals and OnValueChanged but not OnToggle, so
                    // this does not call OnButtonPressed again.
                    Buttons[i].Toggle.IsOn = false;
                }
            }

            _pressedIndexCallback?.Invoke(index);
            SelectedIndex = index;
        }

        public void SetListener(Action<int> pressedIndexCallback)
        {
            _pressedIndexCallback = pressedIndexCallback;
        }

        public void SetOption(int index)
        {
            // Out-of-range indices are ignored and the current selection stays as it is.
            if (index < 0 || index >= Buttons.Count)
            {
                return;
            }

            Buttons[index].Toggle.SetIsOnWithoutNotify(true);

            for (int i = 0; i < Buttons.Count; i++)
            {
                if (i != index)
                {
                    Buttons[i].Toggle.SetIsOnWithoutNotify(false);
                }
            }

            SelectedIndex = index;
        }
    }
}
