/*
 * Defers creating a Frame until it is first opened, exposing it through the menu-view and
 * mobile-window interfaces. Open calls the factory only while no frame is held.
 */
using Assets.Scripts.UI.GUI.Desktop.HeaderMenu;
using Assets.Scripts.UI.GUI.Mobile;
using System;
using UnityEngine;

namespace QuabeRix.TELBETEC.Frames
{
    public class DeferredFrame : IMenuView, IMobileWindow
    {
        private Frame _frame;
        private Func<Frame> _frameInstantiator;
        public Frame Frame => _frame;

        public DeferredFrame(Func<Frame> frameInstantiator)
        {
            _frameInstantiator = frameInstantiator;
        }

        public void Open()
        {
            if (_frame == null)
            {
                _frame = _frameInstantiator.Invoke();
            }

            _frame.Open();
        }

        public void Close()
        {
            if (_frame != null)
            {
                _frame.Close();
            }

            // A DestroyOnClose frame is destroyed by its close, so the reference is dropped and
            // the next Open builds a fresh frame through the factory.
            if (_frame != null && _frame.DestroyOnClose)
            {
                _frame = null;
            }
        }

        public bool IsOpen()
        {
            // Reports closed before the first Open, without instantiating anything.
            if (_frame == null)
            {
                return false;
            }

            return _frame.IsOpen();
        }
    }
}
