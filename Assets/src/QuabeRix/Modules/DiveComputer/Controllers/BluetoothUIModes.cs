namespace QuabeRix.Modules.DiveComputer.Controllers
{
    /// <summary>
    /// The values of Settings.BluetoothUiMode, in the order of the settings list.
    /// </summary>
    public enum BluetoothUIModes
    {
        DiveComputer = 0,
        CableConnection = 1
    }
}
