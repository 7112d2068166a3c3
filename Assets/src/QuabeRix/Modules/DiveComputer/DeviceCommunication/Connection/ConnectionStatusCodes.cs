namespace QuabeRix.Modules.DiveComputer.DeviceCommunication.Connection
{
    /// <summary>
    /// Codes for connection via BLE or Bluetooth.
    /// </summary>
    public class ConnectionStatusCodes
    {
        /// <summary>
        ///  Connection status code for connecting.
        /// </summary>
        public const int STATE_CONNECTING = 1;
        
        /// <summary>
        /// Connection status code for connected.
        /// </summary>
        public const int STATE_CONNECTED = 2;
        
        /// <summary>
        /// Connection status code for disconnected.
        /// </summary>
        public const int STATE_DISCONNECTED = 0;
        
        /// <summary>
        /// Connection status code for disconnecting.
        /// </summary>
        public const int STATE_DISCONNECTING = 3;
        
        /// <summary>
        /// Bluetooth GATT Code, error: 133.
        /// </summary>
        public const int STATUS_GATTERROR = 133;
        
        /// <summary>
        /// Bluetooth GATT Code, user cancelled pairing.
        /// </summary>
        public const int STATUS_PAIRING_CANCELLED = 40970;
    }
}
