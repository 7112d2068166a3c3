namespace Assets.Scripts.UI.GUI.Mobile
{
    /// <summary>
    /// A full-screen window of the mobile layout.
    /// </summary>
    public interface IMobileWindow
    {
        void Open();
        void Close();
        bool IsOpen();
    }
}
