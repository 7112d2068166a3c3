/*
 * Inspector-assigned counterpart of FrameIMenuView. Open and Close use the frame's delegates,
 * while IsOpen reports the frame's visibility.
 */
using Assets.Scripts.UI.GUI.Desktop.HeaderMenu;
using Assets.Scripts.UI.GUI.Mobile;
using UnityEngine;

namespace QuabeRix.TELBETEC.Frames
{
    public class FrameMenuView : MonoBehaviour, IMenuView, IMobileWindow
    {
        [SerializeField]
        private Frame _frame;

        public void Open()
        {
            _frame.Open();
        }

        public void Close()
        {
            _frame.Close();
        }

        public bool IsOpen()
        {
            return _frame.IsVisible();
        }
    }
}
