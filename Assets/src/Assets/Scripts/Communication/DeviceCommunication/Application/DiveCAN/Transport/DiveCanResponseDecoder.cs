/*
 * Turns a SLIP-framed buffer into a SlipDecodeResponse: a null result from SLIPUtil.Decode becomes
 * a failure carrying SLIP_ERROR and a message, and any other result becomes a success holding the
 * decoded bytes.
 */
using Assets.Scripts.Communication.DeviceCommunication.DataLink.Helpers.SLIP;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Application.DiveCAN.Transport;

namespace Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.Transport
{
    static class DiveCanResponseDecoder
    {
        public const int SLIP_ERROR = 1;

        public static SlipDecodeResponse DecodeDiveCanResponse(byte[] data)
        {
            byte[] result = SLIPUtil.Decode(data);
            // Only null counts as failure, so an empty decoded array still comes back as a
            // success.
            if (result == null)
            {
                return new SlipDecodeResponse
                {
                    ErrorCode = SLIP_ERROR,
                    ErrorMessage = "Slip Decode failed",
                    Success = false
                };
            }

            return new SlipDecodeResponse
            {
                Success = true,
                Data = result
            };
        }
    }
}
