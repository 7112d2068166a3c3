/*
 * Numbered styles a DiveCAN set-time request may take, where zero means unsupported.
 */
namespace Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN
{

    public enum SetTimeStyle
    {
        NOT_SUPPORTED = 0x00,
        NO_TIMEZONE = 0x01,
        TERIC_V6 = 0x02,
        TERIC_V7 = 0x03
    }
}
