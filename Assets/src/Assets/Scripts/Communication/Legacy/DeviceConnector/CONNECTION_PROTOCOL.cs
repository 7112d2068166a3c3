/*
 * Legacy connection protocols, numbered implicitly from 0, so DONT_CARE is 0.
 */
namespace Assets.Scripts.Communication.Legacy.DeviceConnector
{
    public enum CONNECTION_PROTOCOL {
        DONT_CARE,
        BLUETOOTH_CLASSIC,
        BLUETOOTH_LOW_ENERGY,
        IRDA
    }
}
