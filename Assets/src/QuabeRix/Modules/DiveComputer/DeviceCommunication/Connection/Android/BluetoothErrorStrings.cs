/*
 * Holds the error message string raised for GATT 133 failures.
 */
namespace QuabeRix.Modules.DiveComputer.DeviceCommunication.Connection.Android
{
    public class BluetoothErrorStrings
    {
        public const string ERROR_GATT133 = "ERROR_GATT133";
    }
}
