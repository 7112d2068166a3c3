/*
 * Splash screen image formats, with explicit values 0x01 and 0x02.
 */
namespace Assets.Scripts.Communication.DeviceCommunication.Helpers
{
    public enum SplashScreenFormat {
        FORMAT_PETREL = 0x01,
        FORMAT_PERDIX = 0x02
    }
}
