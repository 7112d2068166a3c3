namespace SWC_CONSOLE_SCHEMA.DeviceCommunication.Discovery
{
    /// <summary>
    /// The same values as ConnectionType.BLUETOOTH_CLASSIC and BLUETOOTH_LOW_ENERGY.
    /// </summary>
    public enum DeviceConnectionType
    {
        BTClassic = 1,
        BTLE = 2
    }
}
