/*
 * Presents an array of child windows as a single mobile window. A caller first picks a child with
 * SetActiveWindowIndex, which also closes every child, and then Open and Close act only on that
 * child. OpenWindowIndex is -1 while nothing is open and otherwise holds the index that was
 * opened. The OnOpen and OnClose callbacks fire after each change, and every child GameObject
 * needs an IMobileWindow component.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.UI.GUI.Mobile
{
    public class NavigationNestedWindowWrapper : MonoBehaviour, IMobileWindow
    {
        [SerializeField] private GameObject[] _mobileWindows;

        public int ActiveWindowIndex { get; set; }
        public int OpenWindowIndex { get; private set; } = -1;

        public Action OnOpen;
        public Action OnClose;

        public bool AnyOpen => OpenWindowIndex >= 0;

        /// <summary>
        /// Does not check the index against the array; an index outside it makes the next Open or
        /// Close throw IndexOutOfRangeException.
        /// </summary>
        public void SetActiveWindowIndex(int index)
        {
            ActiveWindowIndex = index;
            foreach (var window in _mobileWindows)
            {
                window.GetComponent<IMobileWindow>().Close();
            }
        }
        public void Open()
        {
            _mobileWindows[ActiveWindowIndex].GetComponent<IMobileWindow>().Open();
            OpenWindowIndex = ActiveWindowIndex;
            OnOpen?.Invoke();
        }

        public void Close()
        {
            // Closes whichever child is currently selected, not necessarily the one recorded in
            // OpenWindowIndex.
            _mobileWindows[ActiveWindowIndex].GetComponent<IMobileWindow>().Close();
            OpenWindowIndex = -1;
            OnClose?.Invoke();
        }

        public bool IsOpen()
        {
            return OpenWindowIndex >= 0;
        }
    }
}
