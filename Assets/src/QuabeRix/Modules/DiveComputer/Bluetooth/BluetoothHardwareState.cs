/*
 * Routes Bluetooth enable, disable, reset, status and log-level calls through one static field
 * that holds the active platform implementation. Until SetImplementation or a direct assignment
 * replaces it, that field holds a do-nothing implementation. So calls made before setup have no
 * effect, and the status check reports Bluetooth as on.
 */
namespace QuabeRix.Modules.DiveComputer.Bluetooth
{
    public class BluetoothHardwareState
    {
        public interface IBluetoothHardwareStateImplementation
        {
            void Enable();
            void Disable();
            void Reset();
            bool IsBluetoothEnabled();
            void SetLogLevel(int level);
        }

        /// <summary>
        /// The default target. Every command does nothing, so code can run where no platform
        /// Bluetooth layer has been installed.
        /// </summary>
        public class BluetoothHardwareStateImplementationNotImplemented : IBluetoothHardwareStateImplementation
        {
            public void Enable()
            {
            }

            public void Disable()
            {
            }

            public void Reset()
            {
            }

            public bool IsBluetoothEnabled()
            {
                // Reports true so that callers gated on Bluetooth being on still go ahead when no
                // real implementation exists.
                return true;
            }

            public void SetLogLevel(int level)
            {
            }
        }

        /// <summary>
        /// Swaps the target for every later static call. Calls made before the swap went to
        /// whichever implementation was installed at the time.
        /// </summary>
        public static void SetImplementation(IBluetoothHardwareStateImplementation hardwareStateImplementation)
        {
            BluetoothAdministrator = hardwareStateImplementation;
        }


        public static void EnableBluetooth()
        {
            BluetoothAdministrator.Enable();
        }

        public static void DisableBluetooth()
        {
            BluetoothAdministrator.Disable();
        }

        public static void ResetBluetooth()
        {
            BluetoothAdministrator.Reset();
        }

        public static bool IsBluetoothEnabled
        {
            get { return BluetoothAdministrator.IsBluetoothEnabled(); }
        }

        public static void SetLogLevel(int level)
        {
            BluetoothAdministrator.SetLogLevel(level);
        }

        /// <summary>
        /// This field is public and can be assigned directly, which has the same effect as
        /// SetImplementation.
        /// </summary>
        public static IBluetoothHardwareStateImplementation BluetoothAdministrator = new BluetoothHardwareStateImplementationNotImplemented();
    }
}
