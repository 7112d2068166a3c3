/*
 * Integer codes for the kinds of Bluetooth link, used by scan requests, scan results and
 * discovered devices, with a helper that turns a code into display text.
 */
namespace Assets.Scripts.Communication.DeviceCommunication.Discovery
{
    public static class ConnectionType
    {
        public const int UNKNOWN = 0x00000000;
        public const int BLUETOOTH_CLASSIC = 0x00000001;
        public const int BLUETOOTH_LOW_ENERGY = 0x00000002;
        /// <summary>
        /// Its value, 3, equals the bitwise OR of the classic code (1) and the LE code (2).
        /// </summary>
        public const int BLUETOOTH_DUAL = 0x00000003;
        // The names newer callers use: Bluetooth is the wireless link that auto-connect is on for (LE).
        public const int Bluetooth = BLUETOOTH_LOW_ENERGY;
        public const int BLE = BLUETOOTH_LOW_ENERGY;
        public const int BluetoothLe = BLUETOOTH_LOW_ENERGY;
        /// <summary>
        /// The three aliases above share the LE value, so passing Bluetooth gives "Bluetooth LE".
        /// UNKNOWN (0) and any unlisted value, such as 7, fall to the default text.
        /// </summary>
        public static string Stringify(int connectionType)
        {
            switch (connectionType)
            {
                case BLUETOOTH_CLASSIC:
                    return "Bluetooth Classic";
                case BLUETOOTH_LOW_ENERGY:
                    return "Bluetooth LE";
                case BLUETOOTH_DUAL:
                    return "Bluetooth Dual-mode";
                default:
                    return "Unknown mode";
            }
        }
    }
}
