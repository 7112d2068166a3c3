/*
 * Holds the fully qualified names of the native Android classes and interfaces used for device
 * connection, discovery, background scanning and transmitter callbacks. Each property builds its
 * name by appending a subpackage and class name to BasePackage, so changing BasePackage moves them
 * all at once, except BACKGROUND_PACKAGE, which returns its own fixed name.
 */
using UnityEngine;

namespace QuabeRix.Modules.DiveComputer.DeviceCommunication.Discovery.Android
{
    public class AndroidProxyIds
    {
        public const string BasePackage = "quararel.device.communication";

        /// <summary>
        /// These properties are built again on each read rather than stored, so unlike BasePackage
        /// they are not compile-time constants and cannot be used where a const is required.
        /// </summary>
        public static string DEVICE_CONNECTOR_CLASS
        {
            get { return BasePackage + ".connection.DeviceConnector"; }
        }

        public static string DEVICE_DISCOVERER_CLASS
        {
            get { return BasePackage + ".discovery.DeviceDiscoverer"; }
        }

        public static string BLUETOOTH_GATT_INTERFACE_CLASS
        {
            get { return BasePackage + ".connection.BluetoothGattInterface"; }
        }

        public static string BACKGROUND_SCANNER_CLASS
        {
            get { return BasePackage + ".backgroundServices.BackgroundScanner"; }
        }

        public static string BLUETOOTH_CONTROLLER_CLASS
        {
            get { return BasePackage + ".BluetoothController"; }
        }

        public static string SCAN_FOR_DEVICES_CALLBACK_CLASS
        {
            get { return BasePackage + ".discovery.IScanForDevicesCallback"; }
        }

        public static string TRANSMITTER_STATE_CALLBACK_CLASS
        {
            get { return BasePackage + ".transmitter.ITransmitterStateCallback"; }
        }

        public static string BROADCAST_RECEIVER_CALLBACK_CLASS
        {
            get { return BasePackage + ".transmitter.IBroadcastReceiverCallback"; }
        }

        public static string BACKGROUND_RECEIVER_CLASS
        {
            get { return BasePackage + ".backgroundServices.BackgroundReceiver"; }
        }

        public static string BACKGROUND_PACKAGE
        {
            get { return "com.example.devuser.androidbluetoothprototype"; }
        }
    }

}
