namespace Assets.Scripts.UI.GUI.Desktop.HeaderMenu
{
    /// <summary>
    /// A menu or panel that a header or navigation button opens and closes.
    /// </summary>
    public interface IMenuView
    {
        void Open();
        void Close();
        bool IsOpen();
    }
}
