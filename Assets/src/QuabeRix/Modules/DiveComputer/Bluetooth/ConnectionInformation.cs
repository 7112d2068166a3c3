using Assets.Scripts.Communication.DeviceCommunication.Discovery;

namespace QuabeRix.Modules.DiveComputer.Bluetooth
{
    /// <summary>
    /// Names for the Bluetooth kinds a linked device is stored with (its ConnectionType value).
    /// </summary>
    public static class ConnectionInformation
    {
        public static class BluetoothType
        {
            public const int BtClassic = ConnectionType.BLUETOOTH_CLASSIC;
            public const int BtLe = ConnectionType.BLUETOOTH_LOW_ENERGY;
        }
    }
}
