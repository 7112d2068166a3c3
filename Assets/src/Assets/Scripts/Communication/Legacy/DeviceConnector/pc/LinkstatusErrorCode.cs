namespace Assets.Scripts.Communication.Legacy.DeviceConnector.pc
{
    /// <summary>
    /// Link errors the windows pass over quietly; they follow the connect errors of LinkStatusCode.
    /// </summary>
    public enum LinkstatusErrorCode
    {
        BadBluetoothPair = 163,
        BadBluetoothAddress = 164,
        WriteNotSupported = 165
    }
}
