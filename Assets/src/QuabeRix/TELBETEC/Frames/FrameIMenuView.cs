/*
 * Adapts a Frame to the menu-view and mobile-window interfaces. Open and Close go through the
 * frame's controller delegates, while IsOpen reports visibility rather than stack membership.
 */
using Assets.Scripts.UI.GUI.Desktop.HeaderMenu;
using Assets.Scripts.UI.GUI.Mobile;

namespace QuabeRix.TELBETEC.Frames
{
    public class FrameIMenuView : IMenuView, IMobileWindow
    {
        private Frame _frame;

        public FrameIMenuView(Frame frame) { _frame = frame; }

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
