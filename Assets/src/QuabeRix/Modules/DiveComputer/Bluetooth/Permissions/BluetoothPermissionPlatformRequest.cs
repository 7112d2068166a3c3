namespace QuabeRix.Modules.DiveComputer.Bluetooth.Permissions
{
    /// <summary>
    /// Asks the platform for Bluetooth permission and for the Bluetooth service. Only mobile platforms
    /// ask the user; the desktop has both already, so both requests are granted.
    /// </summary>
    public static class BluetoothPermissionPlatformRequest
    {
        public static bool RequestPermissions()
        {
            return true;
        }

        public static bool RequestBluetoothService()
        {
            return true;
        }
    }
}
