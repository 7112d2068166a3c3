/*
 * Dive log format codes, stored as uint with explicit hex values.
 */
namespace Assets.Scripts.UI.DeviceCommunication
{
    public enum LogSupportedFormat : uint
    {
        Predator = 0xDD,
        PredatorLike = 0xC0,
        PetrelNativeFormat = 0x80
    }
}
