/*
 * Integer scan type codes and their display names.
 */
namespace Assets.Scripts.Communication.DeviceCommunication.Discovery
{
    public static class ScanType
    {
        public const int UNKNOWN = 0;
        public const int BLUETOOTH_CLASSIC = 1;
        public const int BLUETOOTH_LOW_ENERGY = 2;
        public const int BLUETOOTH_DUAL = 3;
        public const int DONT_CARE = 4;

        /// <summary>
        /// DONT_CARE gets its own label. Every other value, including UNKNOWN, is passed unchanged
        /// to ConnectionType.Stringify.
        /// </summary>
        public static string Stringify(int scanType)
        {
            return scanType == DONT_CARE ? "Any mode" : ConnectionType.Stringify(scanType);
        }
    }
}
