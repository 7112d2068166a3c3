namespace QuabeRix.TELBETEC.Buttons
{
    /// <summary>
    /// A part of a toggle button that shows the on or off state.
    /// </summary>
    public interface IToggleable
    {
        void OnToggle(bool isOn);
    }
}
