/*
 * Encodes transfer direction as a sign: -1 means receive, +1 means send.
 */
namespace Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS
{
    public static class TransferDirection {
        public const int Receive = -1;
        public const int Send = 1;
    }
}
