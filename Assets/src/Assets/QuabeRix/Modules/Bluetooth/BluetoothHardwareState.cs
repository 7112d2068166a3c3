/*
 * Holds one process-wide, swappable implementation of Bluetooth hardware control, and its static
 * Enable, Disable, Reset, enabled check and log-level members forward to it. Until
 * SetImplementation is called, the default does nothing and reports Bluetooth as enabled.
 */
namespace Assets.QuabeRix.Modules.Bluetooth
{
    public class BluetoothHardwareState
    {
        public static IBluetoothHardwareStateImplementation BluetoothAdministrator = new BluetoothHardwareStateImplementationNotImplemented();
        /// <summary>
        /// Default placeholder in which every operation is a no-op.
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
                // Reporting enabled lets code that checks IsBluetoothEnabled carry on when no real
                // implementation is set.
                return true;
            }

            public void SetLogLevel(int level)
            {
            }
        }

        /// <summary>
        /// Affects every later static call; the argument must not be null, because the forwarding
        /// members call it without a check.
        /// </summary>
        public static void SetImplementation(IBluetoothHardwareStateImplementation hardwareStateImplementation)
        {
            BluetoothAdministrator = hardwareStateImplementation;
        }

        public interface IBluetoothHardwareStateImplementation
        {
            public void Enable();
            public void Disable();
            public void Reset();
            public bool IsBluetoothEnabled();
            public void SetLogLevel(int level);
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

        /// <summary>
        /// The implementation is queried again on every read; the value is not cached.
        /// </summary>
        public static bool IsBluetoothEnabled => BluetoothAdministrator.IsBluetoothEnabled();

        public static void SetLogLevel(int level)
        {
            BluetoothAdministrator.SetLogLevel(level);
        }
    }
}
